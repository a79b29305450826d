using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace ZennoVik
{
    public static class DeviceUtil
    {
        /// GUIの基準位置
        public enum GUIPosition
        {
            BottomLeft = 1,
        }

        /// GUIの基準の高さ（画面の高さに合わせて拡大縮小する）
        private const float GUI_BASE_HEIGHT = 1536f;

        /// <summary>
        /// SHA-1 of the engine's device identifier as 40 lower-case hex digits: the same on every
        /// run on one device, and the identifier itself never leaves it.
        /// </summary>
        public static string CreateDeviceHash()
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
            }
        }

        /// <summary>
        /// IMGUI matrix that scales GUI units so 1536 of them span the screen height, with the
        /// origin at the given corner. GUI y grows downward, so with BottomLeft anything drawn at
        /// negative y sits above the bottom edge.
        /// </summary>
        public static Matrix4x4 GenerateGUIMatrix(GUIPosition position)
        {
            float scale = Screen.height / GUI_BASE_HEIGHT;
            Vector3 origin = Vector3.zero;
            switch (position)
            {
                case GUIPosition.BottomLeft:
                    origin = new Vector3(0f, Screen.height, 0f);
                    break;
            }
            return Matrix4x4.TRS(origin, Quaternion.identity, new Vector3(scale, scale, 1f));
        }
    }
}
