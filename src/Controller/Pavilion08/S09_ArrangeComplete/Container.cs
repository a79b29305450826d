/*
 * Builds the finished-lunchbox scene and moves on to the epilogue. Prepare registers Escape and
 * adds a full-screen collider, appends the chosen lunchbox textures to the start-up list and
 * resolves the two riceball sprite names. Perform waits for the base step and for every listed
 * atlas and texture. It then builds background, lunchbox back, contents and front layers and
 * signals readiness. Finally it plays a closing voice and switches to the epilogue container. The
 * helpers must fill the start-up lists before Perform polls them.
 */
using UnityEngine;
using System.Collections;

using ZennoVik.Component;
using ZennoVik.Utility;

namespace Controller.Pavilion08.S09_ArrangeComplete
{
    public class Container : ZennoVik.Component.Container, IBase
    {
        private enum OrderEnum
        {
            /// <summary>
            /// Stacking values 0 to 3. The contents panel draws above the lunchbox back and below
            /// the front.
            /// </summary>
            Background,
            LunchboxBack,
            LunchboxContent,
            LunchboxFront
        }

        private Pav08Texture _background;

        /// <summary>
        /// Paths that Perform waits on before building anything. PrepareLunchboxTexture adds two
        /// more entries to the texture list.
        /// </summary>
        private System.Collections.Generic.List<string> _startUpAtlas;
        private System.Collections.Generic.List<string> _startUpTexture;

        private string _lbFrontTexture;
        private string _lbBackTexture;

        private string _lbRiceballImg1;
        private string _lbRiceballImg2;

        //
        //
        // ◆ コンストラクタ

        public Container()
            : base()
        {
            // 起動時に読み込むAtlasの一覧
            _startUpAtlas = new System.Collections.Generic.List<string>();
            _startUpAtlas.Add("Pavilion08/Arrange/ArrangeMain");
            _startUpAtlas.Add("Pavilion08/Arrange/ArrangeRice");
            _startUpAtlas.Add("Pavilion08/Arrange/ArrangeLarge");
            _startUpAtlas.Add("Pavilion08/Arrange/ArrangeMedium1");
            _startUpAtlas.Add("Pavilion08/Arrange/ArrangeMedium2");
            _startUpAtlas.Add("Pavilion08/Arrange/ArrangeSmall");
            _startUpAtlas.Add("Pavilion08/Arrange/ArrangeGrid");

            // 起動時に読み込むTextureの一覧
            _startUpTexture = new System.Collections.Generic.List<string>();
            _startUpTexture.Add("Background/bg_pro_slct");
        }

        //
        //
        // ◆ 各種呼び出しメソッド

        public override void Prepare()
        {
            // キーボード操作の登録
            this.Root().keyEventManager.RegisterKeyUpEvent(
                this,
                KeyCode.Escape,
                this.Root().confirmBackToTitle<Container>
            );

            // Added before base.Prepare() runs at the end of this method. The collider covers a
            // 2272 by 1536 area centred on the container, so a touch anywhere on screen registers.
            prepareDelegate += () =>
            {
                // 画面全体のタッチ判定
                transform.localPosition = Vector3.zero;
                transform.localScale = Vector3.one;
                BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
                boxCollider.center = new Vector3(0f, 0f, 0f);
                boxCollider.size = new Vector3(2272f, 1536f, 1f);
                return true;
            };

            // お弁当箱の表と裏の画像の準備
            PrepareLunchboxTexture();

            // おにぎりの準備
            PrepareRiceball();

            base.Prepare();
        }

        //お弁当箱のテクスチャーを読み込むための文字列を取得
        private void PrepareLunchboxTexture()
        {
            // Both paths come from the stored selection and are appended to the list, so Perform's
            // texture wait also covers them.
            _lbFrontTexture = Pav08Storage.GetLunchboxFrontTexture();
            _lbBackTexture = Pav08Storage.GetLunchboxBackTexture();
            _startUpTexture.Add(_lbFrontTexture);
            _startUpTexture.Add(_lbBackTexture);
        }

        //おにぎりの画像の名前を取得
        private void PrepareRiceball()
        {
            // Each stored riceball choice becomes a sprite name in the ArrangeRice atlas, which
            // Perform uses for the two riceballs.
            Pav08Storage.RiceBallEnum riceball = Pav08Storage.Instance.Riceball1;
            _lbRiceballImg1 = Pav08Storage.GetRiceballImgName(riceball);
            riceball = Pav08Storage.Instance.Riceball2;
            _lbRiceballImg2 = Pav08Storage.GetRiceballImgName(riceball);
        }

        /// <summary>
        /// パフォーマンスのコルーチン
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Perform()
        {
            yield return StartCoroutine(base.Perform());

            Pav08Util.PrepareForStart();

            // Polls once per frame until every start-up atlas and then every texture reports
            // ready. There is no timeout, so an entry that never loads keeps the scene waiting
            // here.
            while(!Pav08Util.IsReadyAtlas(_startUpAtlas))
            {
                yield return 0;
            }
            while(!Pav08Util.IsReadyTexture(_startUpTexture))
            {
                yield return 0;
            }

            // 背景
            _background = this.Instantiate<Pav08Texture>();
            _background.Setup("Background/bg_pro_slct",
                 0f, 0f, (int)OrderEnum.Background);

            // お弁当箱の表
            Pav08Panel lbFrontPanel = this.Instantiate<Pav08Panel>();
            lbFrontPanel.Setup(0f, 0f, (int)OrderEnum.LunchboxFront);
            Pav08Texture txFront = lbFrontPanel.Instantiate<Pav08Texture>();
            txFront.Setup(_lbFrontTexture, 0f, 0f, 0);

            // お弁当箱の裏
            Pav08Panel lbBackPanel = this.Instantiate<Pav08Panel>();
            lbBackPanel.Setup(0f, 0f, (int)OrderEnum.LunchboxBack);
            Pav08Texture txBack = lbBackPanel.Instantiate<Pav08Texture>();
            txBack.Setup(_lbBackTexture, 0f, 0f, 0);

            // お弁当の中身
            Pav08Panel lbContent = this.Instantiate<Pav08Panel>();
            lbContent.Setup(0f, 0f, (int)OrderEnum.LunchboxContent);

            // Two riceballs share x 520, one 200 above centre and one 200 below.
            // CreateLunchBoxContent adds the rest of the contents to the same panel.
            Pav08Sprite lbRiceball1 = lbContent.Instantiate<Pav08Sprite>();
            lbRiceball1.Setup(_lbRiceballImg1, "Pavilion08/Arrange/ArrangeRice",
                520f, 200f, 0);
            Pav08Sprite lbRiceball2 = lbContent.Instantiate<Pav08Sprite>();
            lbRiceball2.Setup(_lbRiceballImg2, "Pavilion08/Arrange/ArrangeRice",
                520f, -200f, 0);

            Pav08Util.CreateLunchBoxContent(lbContent, 0);

            // 読み込み完了したことを親に通知
            Pav08Util.ReadyForStart();
            // Set after the readiness signal. From here the scene only runs timed steps: 2 s wait,
            // voice, 7 s wait, list cleanup, then the switch to the epilogue.
            performed = true;

            yield return new WaitForSeconds(2f);
            Pav08Sound.PlayVoice("VO_93_allfinish");
            yield return new WaitForSeconds(7f);

            Pav08Util.BeforeSceneChange();

            // 次のシーンに移動
            this.Root().ToggleContainer<Controller.Pavilion08.S10_Epilogue.Container, Container>();
        }
    }
}
