using UnityEngine;
using System.Collections;

namespace ZennoVik.Behaviour {

	/// <summary>
	/// Scrolls a sprite or texture inside a mask by swapping in a clipping shader and moving the
	/// material's texture offset.
	/// </summary>
	public class ClippingContent : Base {

		/// <summary>
		/// Specifies a scroll axis.
		/// </summary>
		public enum ScrollAxis {
			/// <summary>
			/// Numbering starts at 1, so an unset axis matches no case and leaves the offset
			/// unchanged.
			/// </summary>
			TopToBottom = 1,
			BottomToTop,
			LeftToRight,
			RightToLeft
		}


		/// <summary>
		/// Holds an axis to scroll.
		/// </summary>
		private ScrollAxis scrollAxis;

		/// <summary>
		/// Holds a shared instance of a texture material.
		/// </summary>
		/// <seealso cref="UnityEngine.Material"/>
		private Material targetMaterial;

		/// <summary>
		/// Holds a ZennoVik Widget component instance related in the target component instance.
		/// This is used to refresh panel.
		/// </summary>
		private ZennoVik.Component.Widget widget;

		/// <summary>
		/// Stores an original size of its target material's texture.
		/// </summary>
		private Vector2 originalSize;

		/// <summary>
		/// Stores an original offset of its target material's texture.
		/// </summary>
		private Vector2 originalOffset;

		/// <summary>
		/// Stores an original scale of its target material's texture.
		/// </summary>
		private Vector2 originalScale;

		/// <summary>
		/// Stores an original shader of its target material.
		/// </summary>
		private Shader originalShader;

		
		/// <summary>
		/// Gets a current offset.
		/// </summary>
		/// <value>The current offset</value>
		private Vector2 currentOffset {
			get {
				if(null == this.targetMaterial) {
					return Vector2.zero;
				}

				// Without a material the offset counts as zero, so the conversion helpers still
				// return a value.
				return targetMaterial.GetTextureOffset("_MainTex");
			}
		}


		/// <summary>
		/// Initializes the instance variables required to perform the actions of the script.
		/// </summary>
		public IEnumerator Start() {

			// Loads the target material's instance, to store an original shader.
			if(component is ZennoVik.Component.Sprite) {
				var componentSprite = (ZennoVik.Component.Sprite)component;
				// The sprite and its material may not exist yet on the first frame, so this waits
				// one frame at a time until both do.
				while(null == componentSprite.sprite || null == componentSprite.sprite.material) {
					yield return 0;  // to be not enough instance.
				}
				targetMaterial = componentSprite.sprite.material;
				widget = (ZennoVik.Component.Widget)component;
				// Sprites measure pixel distances against the whole atlas texture, not the single
				// sprite.
				originalSize = new Vector2(componentSprite.sprite.atlas.texture.width, componentSprite.sprite.atlas.texture.height);
			}
			else if(component is ZennoVik.Component.Texture) {
				var componentTexture = (ZennoVik.Component.Texture)component;
				while(null == componentTexture.texture || null == componentTexture.texture.material) {
					yield return 0;  // to be not enough instance.
				}
				targetMaterial = componentTexture.texture.material;
				widget = (ZennoVik.Component.Widget)component;
				originalSize = componentTexture.textureSize;
			}

			// Stays null when the component is neither a sprite nor a texture, and then the shader
			// is never swapped and every move call returns early.
			if(null != targetMaterial) {

				// Store its original state.
				originalOffset = targetMaterial.GetTextureOffset("_MainTex");
				originalScale = targetMaterial.GetTextureScale("_MainTex");
				// The original shader, offset and scale are kept so OnDestroy can put the material back.
				originalShader = targetMaterial.shader;

				// Changes the material's shader to the clipping one.
				targetMaterial.shader = Shader.Find("ZennoVik/ClippingMasked");

				// Adjusts its offset and scale to become clipping the target material by the masking texture.
				var sourceTexture = targetMaterial.GetTexture("_MainTex");  // source
				var maskTexture = targetMaterial.GetTexture("_MaskTex");  // mask
				// Scale is mask size over source size, for example a 256-wide mask on a 1024-wide
				// texture gives 0.25, so one mask's width of the texture shows at a time.
				targetMaterial.SetTextureScale("_MainTex", new Vector2((float)maskTexture.width / (float)sourceTexture.width, (float)maskTexture.height / (float)sourceTexture.height));

			}

		}


		/// <summary>
		/// Rolls the target material's texture as it is an infinite loop.
		/// This is equivalent to flow a clipping content.
		/// </summary>
		/// <seealso cref="ClippingContent.ScrollTextureOffset(ScrollAxis, float, EaseType, LoopType)"/>
		/// <param name="scrollAxis">Specifies an axis to roll the texture.</param>
		/// <param name="duration">Specifies a duration to complete one cycle.</param>
		public void ScrollTextureOffset(ScrollAxis scrollAxis, float duration) {
			this.ScrollTextureOffset(scrollAxis, duration, ZennoVik.Tween.EaseType.linear);
		}

		/// <summary>
		/// Rolls the target material's texture as it is an infinite loop.
		/// This is equivalent to flow a clipping content.
		/// </summary>
		/// <seealso cref="ClippingContent.ScrollTextureOffset(ScrollAxis, float, EaseType, LoopType)"/>
		/// <param name="scrollAxis">Specifies an axis to roll the texture.</param>
		/// <param name="duration">Specifies a duration to complete one cycle.</param>
		/// <param name="easeType">Specifies an ease type of iTween animation.</param>
		public void ScrollTextureOffset(ScrollAxis scrollAxis, float duration, ZennoVik.Tween.EaseType easeType) {
			this.ScrollTextureOffset(scrollAxis, duration, easeType, ZennoVik.Tween.LoopType.loop);
		}

		/// <summary>
		/// Rolls the target material's texture as it is an infinite loop.
		/// This is equivalent to flow a clipping content.
		/// </summary>
		/// <remarks>
		/// Some comments in the texture.
		/// - X-axis: -0.5(Texture's offset is "Left.")
		/// - X-axis: +0.5(Texture's offset is "Right.")
		/// - Y-axis: -0.5("Top")
		/// - Y-axis: +0.5("Bottom")
		/// </remarks>
		/// <param name="scrollAxis">Specifies an axis to roll the texture.</param>
		/// <param name="duration">Specifies a duration to complete one cycle.</param>
		/// <param name="easeType">Specifies an ease type of iTween animation.</param>
		/// <param name="loopType">Specifies a loop type of iTween animation.</param>
		public void ScrollTextureOffset(ScrollAxis scrollAxis, float duration, ZennoVik.Tween.EaseType easeType, ZennoVik.Tween.LoopType loopType) {

			// Store a scroll axis.
			this.scrollAxis = scrollAxis;

			// An action from here is performed by a custom function every frame, since ZennoVik.Behaviour.Slide doesn't support to change a texture's offset.
			Hashtable args = new Hashtable();
			// Each call stops the scroll started before, by its name, and starts another ValueTo on
			// this object.
			args.Add("name", "ClippingContent:ScrollTextureOffset");
			args.Add("time", duration);
			args.Add("easetype", (iTween.EaseType)easeType);
			args.Add("looptype", (iTween.LoopType)loopType);
			args.Add("onupdate", "OnScrollTextureOffsetUpdate");
			args.Add("oncomplete", "OnScrollTextureOffsetComplete");
			switch(this.scrollAxis) {
				case ScrollAxis.TopToBottom:
				case ScrollAxis.LeftToRight:
					// One cycle runs from -0.5 to 0.5; the update callback negates the value for
					// these two axes.
					args.Add("from", -0.5F);
					args.Add("to", 0.5F);
					break;
				case ScrollAxis.BottomToTop:
				case ScrollAxis.RightToLeft:
					args.Add("from", 0.5F);
					args.Add("to", -0.5F);
					break;
			}
			iTween.StopByName(this.gameObject, "ClippingContent:ScrollTextureOffset");
			// The value tween calls OnScrollTextureOffsetUpdate by name each frame, so that
			// method's name and float parameter must stay as they are.
			iTween.ValueTo(this.gameObject, args);

		}


		/// <summary>
		/// Moves a texture offset's x-axis.
		/// </summary>
		/// <param name="x">A value to move a texture offset's x-axis.</param>
		public void MoveTextureOffsetX(float x) {
			// The y offset is kept at its current value and only x is set.
			MoveTextureOffset(this.ConvertTextureOffsetAbsoluteToRelative(x, null));
		}

		/// <summary>
		/// Moves a texture offset's y-axis.
		/// </summary>
		/// <param name="y">A value to move a texture offset's y-axis.</param>
		public void MoveTextureOffsetY(float y) {
			MoveTextureOffset(this.ConvertTextureOffsetAbsoluteToRelative(null, y));
		}

		/// <summary>
		/// Moves a texture offset.
		/// </summary>
		/// <param name="x">Distance to move the texture offset of the target material, to the x-axis.</param>
		/// <param name="y">Distance to move the texture offset of the target material, to the y-axis.</param>
		/// <seealso cref="ZennoVik.Behaviour.ClippingContent.MoveTextureOffset(Vector2)"/>
		public void MoveTextureOffset(float x, float y) {
			MoveTextureOffset(this.ConvertTextureOffsetAbsoluteToRelative(x, y));
		}

		/// <summary>
		/// Moves a texture offset.
		/// </summary>
		/// <param name="offset">Distance to move the texture offset of the target material.</param>
		/// <seealso cref="ZennoVik.Behaviour.ClippingContent.MoveTextureOffset(float, float)"/>
		public void MoveTextureOffset(Vector2 offset) {

			if(null == targetMaterial) return;

			// Update the texture offset.
			targetMaterial.SetTextureOffset("_MainTex", offset);

			// In order to display it correctly, it have to refresh panel.
			widget.widget.panel.Refresh();

		}

		/// <summary>
		/// Converts texture offset to relative point from absolute value.
		/// In precise terms, offset is 0.0 - 1.0 floating value versus texture scale, but actual size can be way to measure distance.
		/// </summary>
		/// <param name="x">Texture offset's x-axis pixel distance relative from the original texture offset's x-axis pixel distance</param>
		/// <param name="y">Texture offset's y-axis pixel distance relative from the original texture offset's y-axis pixel distance</param>
		/// <returns>Texture offset relative point from absolute value.</returns>
		private Vector2 ConvertTextureOffsetAbsoluteToRelative(float? x, float? y) {

			Vector2 offset = Vector2.zero;

			// A null axis keeps its current offset, and a given axis is pixels over original size,
			// for example 128 over 512 gives 0.25.
			offset.x = (null == x) ? currentOffset.x : (float)x / originalSize.x;
			offset.y = (null == y) ? currentOffset.y : (float)y / originalSize.y;

			return offset;

		}


		#region Callback methods

		/// <summary>
		/// The texture's offset is updated in proportion to the value.
		/// </summary>
		/// <param name="value">The update value in proportion to the elapsed time. (-0.5 - 0.5)</param>
		/// <seealso cref="ClippingContent.ScrollTextureOffset(ScrollAxis, float, EaseType, LoopType)"/>
		private void OnScrollTextureOffsetUpdate(float value) {

			if(null == targetMaterial) return;

			Vector2 offset = targetMaterial.GetTextureOffset("_MainTex");

			// Update the texture offset.
			switch(scrollAxis) {
				case ScrollAxis.TopToBottom:
					// The tween value is negated here, so the offset goes from 0.5 down to -0.5
					// for top-to-bottom.
					offset.y = -value;
					break;
				case ScrollAxis.BottomToTop:
					offset.y = value;
					break;
				case ScrollAxis.LeftToRight:
					offset.x = -value;
					break;
				case ScrollAxis.RightToLeft:
					offset.x = value;
					break;
			}
			targetMaterial.SetTextureOffset("_MainTex", offset);

			// In order to display it correctly, it have to refresh panel.
			widget.widget.panel.Refresh();

		}

		/// <summary>
		/// This block is executed after the completion of the animation.
		/// </summary>
		private void OnScrollTextureOffsetComplete() {}

		#endregion  // Callback methods


		/// <summary>
		/// Reset the target material's texture offset to the beginning and load back the shader used before.
		/// This is released before the actual deletion, and it is automatically called when there are no references.
		/// In addition, you don't have to release it manually when an instance variable of 'ZennoVik.Behaviour.ClippingContent' type is a member.
		/// </summary>
		public void OnDestroy() {
			// The offset, scale and shader are restored only if a material was ever found.
			if(null != targetMaterial) {
				targetMaterial.SetTextureOffset("_MainTex", originalOffset);
				targetMaterial.SetTextureScale("_MainTex", originalScale);
				targetMaterial.shader = originalShader;
			}
		}


		/// <summary>
		/// Adds it to any component as a clipping component.
		/// </summary>
		/// <param name="component">A component to add clipping component.</param>
		/// <returns>The clipping component itself.</returns>
		public static ClippingContent AddComponentTo(ZennoVik.Component.Base component) {
			var clippingContent = component.gameObject.AddComponent<ClippingContent>();
			clippingContent.component = component;
			return clippingContent;
		}

	}

}
