/*
 * One carousel slot, holding an entry's Data and a slot position from Left4 to Right4. It builds
 * the building, banner frame and optional movie children, and animates itself when the Container
 * moves. The slot fixes x at 400 units per step, and sets z and depth from the distance to the
 * centre. During a move the slot changes at once, depth halfway and z at the end. The movie hides
 * on leaving the centre and shows on arriving there; Hide fades and destroys an item pushed off
 * the carousel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace ZennoVik.UI.Menu
{
    public class Item : ZennoVik.Component.Rect, IBase
    {
        // Itemアイコン種別
        public enum Type
        {
            App = 1,
            Bundle = 2,
            Pavilion = 3
        }

        // 出入ゲート移動 - 移動に利用されるポジション
        public enum RelativePosition
        {
            /// <summary>
            /// Left4 and Right4 are reached only by moving out of Left3 or Right3, just before
            /// RemoveItem hides that item.
            /// </summary>
            Left4 = -4,
            Left3 = -3,
            Left2 = -2,
            Left1 = -1,
            Center = 0,
            Right1 = 1,
            Right2 = 2,
            Right3 = 3,
            Right4 = 4
        }

        // 移動基準位置
        private RelativePosition _relativePosition;

        // Itemデータ
        private Data _data;

        // Child
        public ItemBannerFrame itemBannerFrame;
        public ItemMovie itemMovie;

        #region Property
        public RelativePosition relativePosition
        {
            get
            {
                return _relativePosition;
            }
            set
            {
                if (_relativePosition != value)
                {
                    _relativePosition = value;
                }
            }
        }

        public Data data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }
        #endregion

        #region Public method
        // Prepare
        public override void Prepare()
        {
            prepareDelegate += () =>
            {
                // Not ready until Container has assigned data. Example for Right2: x = 800, z =
                // -(100 - 40) = -60, and depth is lowered by 40.
                if (data == null) return false;

                position = new Vector3((int)relativePosition * 400.0f, 0, -(100 - (Mathf.Abs((int)relativePosition) * 20)));
                depth -= Mathf.Abs((int)relativePosition) * 20;

                return true;
            };
            base.Prepare();
        }

        // Perform
        public override IEnumerator Perform()
        {
            // Perform親
            yield return StartCoroutine(base.Perform());

            // Building
            Instantiate<ItemBuilding>();

            // BannerFrame
            itemBannerFrame = Instantiate<ItemBannerFrame>();

            // Movie
            if (!string.IsNullOrEmpty(data.URLImageMovie))
            {
                itemMovie = Instantiate<ItemMovie>();
            }

            // Background - 最背面に配置する
            this.Container().background.BringToBack();
        }

        // 移動
        public void Move(Container.MoveDirection moveDirection)
        {
            sequence.InitOrLoad("Move").
                Add(
                    () =>
                    {
                        if (relativePosition == RelativePosition.Center && null != itemMovie)
                        {
                            itemMovie.Hide();
                        }

                        // The slot moves against the direction: on a Right move, Right1 becomes
                        // Center and Left3 becomes Left4. It changes before the banner frame's
                        // Move, which reads it to pick its target scale and height.
                        relativePosition -= (int)moveDirection;
                        MoveByX(400.0f * (float)-(int)moveDirection, Container.MOVE_DURATION, EaseType.linear);
                        itemBannerFrame.Move(moveDirection);
                    }
            ).
                Wait(Container.MOVE_DURATION / 2).
                Add(
                    () =>
                    {
                        // Example: arriving at Center sets depth 100, and Right2 gives 60. Each
                        // child widget then has its depth recomputed through its Rect so it
                        // follows the item.
                        depth = 100 - ((Mathf.Abs((int)relativePosition) * 20));
                        foreach(var rect in gameObject.GetComponentsInChildren<ZennoVik.Component.Rect>())
                        {
                            if(rect.gameObject.HasComponent<UIWidget>())
                            {
                                rect.gameObject.GetComponent<UIWidget>().depth = rect.CalculateDepth();
                            }
                        }
                    }
            ).
                Wait(Container.MOVE_DURATION / 2).
                Add(
                    () =>
                    {
                        // z follows the same distance rule as in Prepare.
                        position = new Vector3(position.x, position.y, -(100 - (Mathf.Abs((int)relativePosition) * 20)));
                        if (relativePosition == RelativePosition.Center && null != itemMovie)
                        {
                            itemMovie.Show();
                        }
                    }
            ).
                Run();
        }

        // Item画像削除
        public void Hide()
        {
            // Fades over half of MOVE_DURATION, then destroys the game object with its children.
            sequence.Init("Hide").
                Add(
                    () =>
                    {
                        FadeOut(Container.MOVE_DURATION / 2);
                    }
            ).
                Wait(Container.MOVE_DURATION / 2).
                Add(
                    () =>
                    {
                        Destroy(gameObject);
                    }
            ).
                Run();
        }
        #endregion

        #region Inner Class
        // データ
        public class Data
        {
            // 画面上に表示するインデックス
            public int index;

            public int id;
            public int applicationMenuId;
            public int applicationId;
            public Type type;
            public string code;
            public string URLMarket;
            public string URLScheme;
            public string URLImageBanner;
            public string URLImageBuilding1;
            public string URLImageBuilding2;
            public string URLImageMovie;

            public Data(
                int applicationMenuId,
                IDictionary item,
                int index
            )
            {
                // index is the entry's position in the JSON list. Numbers arrive from MiniJSON as
                // long and are narrowed to int, and the type number maps straight onto Type.
                // URLImageMovie may be null or empty; callers treat both as no movie.
                this.index = index;

                id = (int)(long)item["id"];
                this.applicationMenuId = applicationMenuId;
                applicationId = (int)(long)item["application_id"];
                type = (Type)((int)(long)item["type"]);
                code = (string)item["code"];
                URLMarket = (string)item["url_market"];
                URLScheme = (string)item["url_scheme"];
                URLImageBanner = (string)item["url_image_banner"];
                URLImageBuilding1 = (string)item["url_image_building1"];
                URLImageBuilding2 = (string)item["url_image_building2"];
                URLImageMovie = (string)item["url_image_movie"];
            }
        }
        #endregion

    }
}
