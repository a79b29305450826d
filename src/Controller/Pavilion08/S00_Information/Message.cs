namespace Controller.Pavilion08.S00_Information
{
	/// <summary>
	/// Label that shows the fallback text of the notice screen: one string when no notices exist,
	/// another when fetching them failed.
	/// </summary>
	public class Message : ZennoVik.Component.Label, IBase
	{
		public Message()
		{
		}

		public void SetNotfoundMessage ()
		{
			text = "お知らせはありません";
		}

		public void SetErrorMessage ()
		{
			text = "お知らせの取得に失敗しました";
		}

	}
}
