namespace ZennoVik.Component {
	/// <summary>
	/// Markers for where a component belongs in the tree Root → Container → Anchor → TopPanel →
	/// Panel → Widget → Label; each names the parent it is made in.
	/// </summary>
	public interface IInstantiatableInRoot {}
	public interface IInstantiatableInContainer {}
	public interface IInstantiatableInAnchor {}
	public interface IInstantiatableInPanel {}
	public interface IInstantiatableInWidget {}
}
