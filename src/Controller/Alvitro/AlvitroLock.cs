/*
 * Shows a padlock texture: Prepare adds a delegate that sets the name, image, 300 by 300 size,
 * position and depth, and only then calls the base Prepare.
 */
using UnityEngine;

using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;

namespace Controller.Alvitro
{
    /// <summary> 南京錠画像表示クラス </summary>
    public class AlvitroLock : ZennoVik.Component.Texture
    {
        public override void Prepare()
        {
            prepareDelegate += delegate()
            {
                name = "book_lock";
                imageName = "alvitro_lock";
                textureSize = new Vector2(300f, 300f);
                position = new Vector3(0f, 30f, 0f);
                depth = 2;
                return true;
            };
            base.Prepare();
        }
    }
}
