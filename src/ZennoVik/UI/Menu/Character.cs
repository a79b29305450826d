/*
 * Tappable menu character whose costume changes with a short effect. Perform starts a
 * SpriteAnimation on the default costume's frame prefix and creates the two effect sprites. Each
 * tap plays a sound and runs ChangeCostume, which switches the animation's prefix to a random
 * different costume partway through the effect. Flip mirrors the character according to a move
 * direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using global::ZennoVik.Behaviour;
using global::ZennoVik.Tween;

namespace ZennoVik.UI.Menu
{
    public class Character : global::ZennoVik.Component.Sprite, IBase
    {
        const string SPRITE_NAME_FORMAT = "character_costume_{0}_";

        /// <summary>
        /// Each name fills SPRITE_NAME_FORMAT; for example, flower gives character_costume_flower_,
        /// the prefix for that costume's animation frames.
        /// </summary>
        static List<string> _costumeList = new List<string>{ "default", "flower", "hamburger", "icecream", "lunchbox" };

        /// <summary>
        /// Perform sets this to the default prefix, so the first change never picks default again.
        /// </summary>
        string _currentImageNamePrefix = string.Empty;

        SpriteAnimation _spriteAnimation;

        CharacterEffect01 effect01;

        CharacterEffect02 effect02;

        public Character()
        {

        }

        override public void Prepare()
        {

            prepareDelegate += delegate()
            {
                return true;
            };

            base.Prepare();
        }

        override public IEnumerator Perform()
        {
            yield return StartCoroutine(base.Perform());

            _currentImageNamePrefix = "character_costume_default_";
            _spriteAnimation = SpriteAnimation.AddComponentTo(this, _currentImageNamePrefix);

            effect01 = this.Instantiate<CharacterEffect01>();
            effect02 = this.Instantiate<CharacterEffect02>();

        }

        public void DidFingerDown(FingerDownEvent e)
        {
            ResourceLoader.instance.PlaySE("ZennoVikMenu/tap_character");

            ChangeCostume();
        }

        public void ChangeCostume()
        {

            // Timeline: at 0 s the colliders go off and effect01 pops from 0.1 to 1.2 scale over
            // 0.25 s. At 0.125 s the costume swaps, and at 0.25 s effect02 fades in as effect01
            // fades out. At 0.75 s effect02 fades out, and at 1 s effect01 is reset and the
            // colliders come back.
            sequence.Init("Effect")
                    .Add(delegate()
            {
                // Both 3D and 2D colliders are checked because the object may carry either; they
                // are turned off here and back on in the last step, so they stay disabled for the
                // whole 1 s effect.
                if (base.gameObject.HasComponent<Collider>())
                {
                    base.gameObject.GetComponent<Collider>().enabled = false;
                }
                if (base.gameObject.HasComponent<Collider2D>())
                {
                    base.gameObject.GetComponent<Collider2D>().enabled = false;
                }

                effect01.alpha = 1f;
                effect01.scale = Vector3.one * 0.1f;
                effect01.ScaleTo(1.2f, 1.2f, 0.25f, EaseType.easeOutBack);
            }).Wait(0.125f).Add(delegate()
            {
                string imageNamePrefix = SPRITE_NAME_FORMAT.Sprintf(_costumeList.GetRandom());
                // Redraws while the pick equals the current prefix, so every change shows a
                // different costume.
                while (_currentImageNamePrefix == imageNamePrefix)
                {
                    imageNamePrefix = SPRITE_NAME_FORMAT.Sprintf(_costumeList.GetRandom());
                }
                _currentImageNamePrefix = imageNamePrefix;

                _spriteAnimation.imageNamePrefix = _currentImageNamePrefix;
            }).Wait(0.125f).Add(delegate()
            {
                effect02.FadeIn(0.25f);
                effect01.FadeOut(0.25f);
            }).Wait(0.5f).Add(delegate()
            {
                effect02.FadeOut(0.25f);
            }).Wait(0.25f).Add(delegate()
            {
                // Scale and alpha return to their start values so the next ChangeCostume pops
                // effect01 from the same state.
                effect01.scale = Vector3.one * 0.1f;
                effect01.alpha = 0f;

                if (base.gameObject.HasComponent<Collider>())
                {
                    base.gameObject.GetComponent<Collider>().enabled = true;
                }
                if (base.gameObject.HasComponent<Collider2D>())
                {
                    base.gameObject.GetComponent<Collider2D>().enabled = true;
                }
            }).Run();

        }

        public void Flip(Container.MoveDirection moveDirection)
        {
            // The enum's numeric value becomes the x scale directly, so MoveDirection's values
            // decide which way the sprite faces.
            this.scale = new Vector3((float)moveDirection, 1f, 1f);
        }
    }
}
