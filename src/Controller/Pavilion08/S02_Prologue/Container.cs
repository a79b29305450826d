/*
 * Plays the scripted prologue. Once its atlases and background texture report ready, it places the
 * mother and child and then steps through a fixed run of voice lines, one slide-in and one image
 * swap. It finishes by switching to the apron screen. All timing lives in the WaitForSeconds calls
 * inside Perform, so the scene's length is their sum.
 */
using UnityEngine;
using System.Collections;
using ZennoVik;
using System.Collections.Generic;
using Controller.Pavilion08.S03_Apron;

namespace Controller.Pavilion08.S02_Prologue
{
	public class Container : ZennoVik.Component.Container, IBase
	{
		private enum OrderEnum
		{
			Background,
			Mama,
			Child,
		};

		private Pav08Texture _background;
		private Pav08Sprite _button;
		private Pav08Sprite _mama;
		private Pav08Sprite _child;
		private List<string> _startUpAtlas = new List<string>
		{
            "Pavilion08/Common/CommonMama",
            "Pavilion08/Prologue/PrologueChar"
        };

        private List<string> _startUpTexture = new List<string> {
            "Background/bg_pro_dining"
        };
        
		public Container()
		{
		}

		public override void Prepare()
		{
			// Escape goes through confirmBackToTitle instead of quitting directly.
			this.Root ().keyEventManager.RegisterKeyUpEvent ( this, KeyCode.Escape, this.Root().confirmBackToTitle<Container> );
            prepareDelegate += delegate
            {
                return true;
            };
			base.Prepare();
            Pav08Sound.PlayBGM("BGM_kitchen", 0.4f);
		}

		override public IEnumerator Perform ()
		{
			yield return StartCoroutine ( base.Perform () );

			Pav08Util.PrepareForStart();

            while (!Pav08Util.IsReadyAtlas(_startUpAtlas)) yield return 0;
            while (!Pav08Util.IsReadyTexture(_startUpTexture)) yield return 0;

            _background = this.Instantiate<Pav08Texture>();
            _background.Setup("Background/bg_pro_dining", 0.0f, 0.0f, (int)OrderEnum.Background);

            _mama = this.Instantiate<Pav08Sprite>();
            _mama.Setup("img_char_mom_01", "Pavilion08/Common/CommonMama", 604.0f, -139.0f, (int)OrderEnum.Mama);

			_child = this.Instantiate<Pav08Sprite>();
			// The child starts at x -2000 and later slides to x -490 over 1.5 s.
			_child.Setup ("img_char_ch_01", "Pavilion08/Prologue/PrologueChar", -2000.0f, -400.0f, (int)OrderEnum.Child);

            Pav08Util.ReadyForStart();

			performed = true;

			// From here the waits add up to 15.25 s (0.75 + 3 + 2.5 + 3.5 + 1.5 + 2.5 + 1.5)
			// before the container toggles to the apron screen.
			yield return new WaitForSeconds(0.75f);
			Pav08Sound.PlayVoice("VO_03_morningmama");

			yield return new WaitForSeconds(3.0f);
			// The slide is started without waiting for it, so it overlaps the next voice line.
			_child.ExecAction ( new CAMoveTo(-490.0f, -400.0f, 1.5f) );
			
			Pav08Sound.PlayVoice("VO_05_morningboy&girl");
			yield return new WaitForSeconds(2.5f);
			
			Pav08Sound.PlayVoice("VO_06_mamawith");
			yield return new WaitForSeconds(3.5f);
			
			_mama.imageName = "img_char_mom_02";
			// Running Setup again swaps the child's image. It passes -490, -400 so the sprite
			// stays where the slide left it.
			_child.Setup("img_char_ch_02", "Pavilion08/Prologue/PrologueChar", -490.0f, -400.0f, (int)OrderEnum.Child);

			Pav08Sound.PlayVoice("VO_07_yesboy&girl");
			yield return new WaitForSeconds(1.5f);
			
			Pav08Sound.PlayVoice("VO_09_fightcook");
			yield return new WaitForSeconds(2.5f);

            Pav08Sound.PlaySE("SE_00_change");
			yield return new WaitForSeconds(1.5f);
			
			Pav08Util.BeforeSceneChange();
			this.Root ().ToggleContainer<S03_Apron.Container, Container>();
		}
	}
}
