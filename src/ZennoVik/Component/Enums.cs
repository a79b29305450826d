/*
 * Component options. DimensionMode starts at 1, so 0 is not a named member. SortingLayerType runs
 * from Farthest at 0 to Nearest at 4.
 */
using UnityEngine;

namespace ZennoVik
{
    namespace Component
    {
        public enum DimensionMode
        {
            Automatic = 1,
            Unity2D,
            Unity3D,
        }

        // アサインするレイヤータイプ
        public enum LayerType
        {
            Default,
            Background,
            Ground,
            Rigidbody,
            Static,
            ScreenCapture,
        }

        // アサインするソーティングレイヤータイプ
        public enum SortingLayerType
        {
            Farthest = 0,
            Farther,
            Default,
            Nearer,
            Nearest
        }
    }
}
