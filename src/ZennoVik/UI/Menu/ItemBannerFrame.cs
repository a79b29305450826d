/*
 * Sizes and raises an Item's banner by the item's slot: largest and highest at the centre, smaller
 * and lower toward the sides, with both maps covering Left3 to Right3. Prepare applies the values
 * at once, and Move tweens to those of the slot the item has just entered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace ZennoVik.UI.Menu
{
    public class ItemBannerFrame : ZennoVik.Component.Sprite, IBase
    {
        #region Constant
        // Itemの少し上に位置するようにする
        private static Dictionary<Item.RelativePosition, float> _positionYMap = new Dictionary<Item.RelativePosition, float>() {
            { Item.RelativePosition.Left3, -20.0f },
            { Item.RelativePosition.Left2, -20.0f },
            { Item.RelativePosition.Left1, 20.0f },
            { Item.RelativePosition.Center, 200.0f },
            { Item.RelativePosition.Right1, 20.0f },
            { Item.RelativePosition.Right2, -20.0f },
            { Item.RelativePosition.Right3, -20.0f }
        };

        // 中央のBannerに次ぐ大きさにする
        // Note
        // Left4,Right4もあるが、Item領域外で見ることがないので、Item幅には含めないようにしている
        private static Dictionary<Item.RelativePosition, float> _scaleMap = new Dictionary<Item.RelativePosition, float>() {
            { Item.RelativePosition.Left3, 0.5f },
            { Item.RelativePosition.Left2, 0.5f },
            { Item.RelativePosition.Left1, 0.6f },
            { Item.RelativePosition.Center, 1.0f },
            { Item.RelativePosition.Right1, 0.6f },
            { Item.RelativePosition.Right2, 0.5f },
            { Item.RelativePosition.Right3, 0.5f }
        };
        #endregion

        #region Public method
        // Prepare
        public override void Prepare()
        {
            // Items are created only at Left3 to Right3, so both lookups find their key here.
            prepareDelegate += () =>
            {
                // 大きさ・位置は設定済み値を適用
                scale = Vector3.one * _scaleMap[this.item().relativePosition];
                position = new Vector3(0, _positionYMap[this.item().relativePosition], 0);

                return true;
            };
            base.Prepare();
        }

        // Perform
        public override IEnumerator Perform()
        {
            // Perform親
            yield return StartCoroutine(base.Perform());

            // BannerImage
            Instantiate<ItemBannerImage>();
        }

        // 移動
        public void Move(Container.MoveDirection moveDirection)
        {
            // Note
            // Left4,Right4もあるが、Item領域外で見ることがないので、Item幅には含めないようにしている
            if (this.item().relativePosition == Item.RelativePosition.Left4 || this.item().relativePosition == Item.RelativePosition.Right4) return;

            // 大きさと位置を移動後の値まで変更して移動する
            ScaleTo(_scaleMap[this.item().relativePosition], _scaleMap[this.item().relativePosition], Container.MOVE_DURATION, EaseType.linear);
            // Both tweens run over MOVE_DURATION alongside the item's slide. Example: Right1 to
            // Center grows the frame from 0.6 to 1.0 and lifts it from y 20 to 200. An item
            // leaving to Left4 or Right4 returns early above, as neither map has those keys, and
            // keeps its last size.
            MoveToY(_positionYMap[this.item().relativePosition], Container.MOVE_DURATION, EaseType.linear);
        }
        #endregion
    }
}
