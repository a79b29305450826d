/*
 * Shows the finished deep-fried dish for the chosen menu on a tray background and then moves on to
 * the lunchbox step. Prepare picks the dish image, atlas and voice from Pav08Storage.
 * PerformInternal waits for the assets, draws the tray, dish and a steam loop, plays a change
 * sound, and after 2 s plays the praise voice. After another 2 s a navigator sprite slides up, and
 * tapping it switches to the S07_Lunchbox container.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ZennoVik;
using ZennoVik.Component;


namespace Controller.Pavilion08.S06_DeepfryComplete
{
    public class Container : ZennoVik.Component.Container, IBase
    {
        #region Layer Order
        /// <summary>
        /// Sprite depths; Cloud is highest, so steam draws over the navigator.
        /// </summary>
        private enum OrderEnum
        {
            Background = 0,
            Tray,
            Dish,
            Button,
            Mama,
            Cloud,
        };
        #endregion

        #region State


        private Pav08Storage.MainDishEnum _menu;

        #endregion

        #region Fields

        private Pav08Texture _background;

        private Pav08Sprite _dish;
        private Pav08Sprite _mama;
        private bool _createCloudFlag = true;

        /// <summary>
        /// All three fried-dish atlases are always loaded, so this list does not depend on the
        /// menu.
        /// </summary>
        private List<string> _startUpAtlas = new List<string> {
                    "Pavilion08/Common/Common",
                    "Pavilion08/Common/CommonMamaNavi",
                    "Pavilion08/Deepfry/DeepfryCommon",
                    "Pavilion08/Deepfry/DeepfrySteam",
                    "Pavilion08/Deepfry/DeepfryKaraageFried",
                    "Pavilion08/Deepfry/DeepfryCroquetteFried",
                    "Pavilion08/Deepfry/DeepfryMeatballFried",
        };
        private List<string> _startUpTexture = new List<string>{
                    "Background/bg_ck_tray",
        };
        private List<Pav08Sprite> _cloudList = new List<Pav08Sprite>();
        private string _dishAtlas;
        private string _dishImgName;
        private string _completeVoice;
        #endregion

        #region Prepare & Perform
        public override void Prepare()
        {
            this.Root().keyEventManager.RegisterKeyUpEvent(this, KeyCode.Escape, this.Root().confirmBackToTitle<Container>);
            // The container's transform and screen-sized collider are set inside the delegate
            // rather than directly in Prepare.
            prepareDelegate += () =>
            {
                this.transform.localPosition = Vector3.zero;
                this.transform.localScale = Vector3.one;
                BoxCollider collider = gameObject.AddComponent<BoxCollider>();
                collider.center = new Vector3(0, 0, 0);
                collider.size = new Vector3(2272, 1536, 1);
                return true;
            };

            //============================================

            //料理に応じた情報を保持
            _menu = Pav08Storage.Instance.Maindish;
            // A menu outside these three cases leaves the dish image, atlas and voice null.
            switch (_menu)
            {
                case Pav08Storage.MainDishEnum.Karaage:
                    _dishAtlas = "Pavilion08/Deepfry/DeepfryKaraageFried";
                    _dishImgName = "img_ma01_dish";
                    _completeVoice = "VO_34_goodmama";
                    break;
                case Pav08Storage.MainDishEnum.Croquette:
                    _dishAtlas = "Pavilion08/Deepfry/DeepfryCroquetteFried";
                    _dishImgName = "img_ma02_dish";
                    _completeVoice = "VO_51_goodmama";
                    break;
                case Pav08Storage.MainDishEnum.MeatBall:
                    _dishAtlas = "Pavilion08/Deepfry/DeepfryMeatballFried";
                    _dishImgName = "img_ma03_dish";
                    _completeVoice = "VO_70_goodmama";
                    break;
            }

            //============================================


            base.Prepare();

        }

        public override IEnumerator Perform()
        {
            yield return StartCoroutine(base.Perform());
            yield return StartCoroutine(PerformInternal());

        }

        IEnumerator PerformInternal()
        {
            Pav08Util.PrepareForStart();

            while (!Pav08Util.IsReadyAtlas(_startUpAtlas))
            {
                yield return 0;
            }
            while (!Pav08Util.IsReadyTexture(_startUpTexture))
            {
                yield return 0;
            }

            //--------------------------
            _background = Instantiate<Pav08Texture>();
            _background.Setup("Background/bg_ck_tray", 0f, 0f, (int)OrderEnum.Background);

            //--------------------------
            _dish = Instantiate<Pav08Sprite>();
            _dish.Setup(_dishImgName, _dishAtlas, 0f, -66f, (int)OrderEnum.Dish);

            //--------------------------
            StartCoroutine("CreateCloud");

            //--------------------------
            Pav08Util.ReadyForStart();

            Pav08Sound.PlaySE("SE_00_change");

            // Marked performed before the timed voice and navigator sequence, which continues in
            // this coroutine.
            performed = true;

            yield return new WaitForSeconds(2f);

            Pav08Sound.PlayVoice(_completeVoice);

            yield return new WaitForSeconds(2f);

            //--------------------------
            _mama = Instantiate<Pav08Sprite>();
            // Starts below the screen at y -1000 and slides up to -340 once loaded.
            _mama.Setup("img_nav_next", "Pavilion08/Common/CommonMamaNavi", 650f, -1000f, (int)OrderEnum.Mama);
            _mama.SetOnEndOfLoadImageDelegate(() =>
            {
                _mama.SetCollision(400f, 400f);

                _mama.ExecAction(new CAMoveTo(650f, -340f, 0.2f));
                _mama.DidFingerDownCallback += (ev, self) =>
                {
                    // Removing the collision first stops further taps from repeating the sound and
                    // the container switch.
                    _mama.RemoveCollision();

                    Pav08Sound.PlaySE("SE_00_nexttogo2");

                    Pav08Util.BeforeSceneChange();
                    this.Root().ToggleContainer<Controller.Pavilion08.S07_Lunchbox.Container, Container>();
                };
            });
        }
        #endregion

        /// <summary>
        /// Spawns a full-size steam puff every 0.5 s while _createCloudFlag stays true.
        /// </summary>
        public IEnumerator CreateCloud()
        {
            while (_createCloudFlag)
            {
                Pav08Sprite cloud = Instantiate<Pav08Sprite>();
                cloud.Setup("img_ck_pod_steam", "Pavilion08/Deepfry/DeepfrySteam", 0f, 0f, (int)OrderEnum.Cloud);
                cloud.ExecAction(Pav08Util.CreateCloudAnimation(cloud));
                _cloudList.Add(cloud);

                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
