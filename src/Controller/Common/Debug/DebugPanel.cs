/*
 * Draws an immediate-mode debug panel with two buttons and two labels. One button deletes every
 * stored preference and the other cleans Unity's asset bundle cache. The labels show the stored
 * device id and device hash. Start only resets the transform; all drawing happens in OnGUI, which
 * Unity calls for each GUI event.
 */
using UnityEngine;

using ZennoVik;
using ZennoVik.Component;

using Controller;
using Controller.Common.Debug;

namespace Controller.Common.Debug
{
    public class DebugPanel : Base
    {
        public GUISkin skin;

        public override System.Collections.IEnumerator Start()
        {
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;

            yield break;
        }

        public void OnGUI()
        {
            GUI.matrix = DeviceUtil.GenerateGUIMatrix (DeviceUtil.GUIPosition.BottomLeft);

            GUI.skin = skin;

            const float WIDTH  = 600f;
            const float HEIGHT = 700f;
            const float MARGIN = 10f;
            const float PADDING = 30f;

            // With y = -(HEIGHT + MARGIN) = -710, the 700-high box ends 10 units above y = 0 in
            // the coordinate space the matrix above sets, leaving a 10-unit margin below it.
            UnityEngine.Rect rectPanel = new UnityEngine.Rect (MARGIN, -(HEIGHT + MARGIN), WIDTH, HEIGHT);
            GUI.Box (rectPanel, "Debug Panel");

            // The layout area uses the same rect as the box, so layout starts at the box's
            // top-left corner. Every Begin call here needs its matching End below, or GUILayout
            // reports a mismatch.
            GUILayout.BeginArea (rectPanel);
            GUIStyle guiStyle = new GUIStyle();
            guiStyle.padding = new RectOffset((int)PADDING, (int)PADDING, 0, 0);
            GUILayout.BeginVertical(guiStyle);

            // This gap keeps the first button clear of the box's title text.
            GUILayout.Space(80f);

            // Remove All PlayerPrefs
            GUILayout.BeginHorizontal();
            if (GUILayout.Button ("Reset PlayerPrefs", GUILayout.Width(480f)))
            {
                PreviewLabs.PlayerPrefs.DeleteAll();
            }
            GUILayout.EndHorizontal();
            GUILayout.Space(10f);

            // Remove All AssetBundle Cache
            GUILayout.BeginHorizontal();
            if (GUILayout.Button ("Clear AssetBundle Cache", GUILayout.Width(480f)))
            {
                Caching.CleanCache ();
            }
            GUILayout.EndHorizontal();
            GUILayout.Space(10f);

            // These labels read the same store the first button clears, so after a reset they show
            // whatever the store returns for missing keys.
            GUILayout.Label("Device ID: " + PreviewLabs.PlayerPrefs.GetInt("userDeviceId"));

            GUILayout.Space(10f);

            GUILayout.Label("Device Hash: " + PreviewLabs.PlayerPrefs.GetString("userDeviceHash"));

            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }
}
