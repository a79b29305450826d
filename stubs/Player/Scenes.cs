// The start's scenes, built as the project's scene files would build them: build index 0 is the main scene,
// build index 1 is "AlvitroInit" with the SDK's object. Every inspector field a scene must set is set here.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using ValraDex;

namespace Player
{
    public static class Scenes
    {
        public const string MainScene = "Main";
        public const string AlvitroInit = "AlvitroInit";

        public static void Register()
        {
            SceneManager.AddToBuild(MainScene, BuildMain);
            SceneManager.AddToBuild(AlvitroInit, BuildAlvitroInit);
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        static void BuildMain()
        {
            GameObject root = Child(null, "Root");
            root.AddComponent<UIRoot>();
            root.AddComponent<Controller.Pavilion08.Root>();
            Camera camera = Child(root, "Camera").AddComponent<Camera>();
            camera.orthographicSize = 1f;
            // Its rays start at z -10, in front of every widget.
            camera.nearClipPlane = -10f;
            Child(root, "Event");
            Child(root, "FingerGestures").AddComponent<FingerGestures>();
        }

        // The SDK's art is not here, and nothing is drawn: a sprite is its name.
        static Sprite BlankSprite(string name)
        {
            Sprite sprite = Sprite.Create(null, new UnityEngine.Rect(), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        static Button NewButton(GameObject parent, string name, string label)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            if (label != null)
            {
                Child(go, "Text").AddComponent<Text>().text = label;
            }
            return button;
        }

        static void BuildAlvitroInit()
        {
            GameObject sdk = Child(null, "AlvitroGlobal");
            sdk.tag = "alvitro";
            AlvitroGlobal global = sdk.AddComponent<AlvitroGlobal>();
            sdk.AddComponent<AlvitroHelper>();
            sdk.AddComponent<AudioSource>();
            VideoPlayer video = sdk.AddComponent<VideoPlayer>();

            GameObject canvas = Child(sdk, "Canvas");
            RawImage videoImage = Child(canvas, "VideoRawImage").AddComponent<RawImage>();
            videoImage.gameObject.SetActive(false);
            Image endImage = Child(canvas, "EndOpImage").AddComponent<Image>();
            endImage.gameObject.SetActive(false);

            ValraDexUIRoot uiRoot = Child(canvas, "ValraDexUIRoot").AddComponent<ValraDexUIRoot>();
            GameObject buttonsObject = Child(uiRoot.gameObject, "ValraDexButtons");
            ValraDexButtons buttons = buttonsObject.AddComponent<ValraDexButtons>();
            buttons.parentButton = NewButton(buttonsObject, "ParentButton", null);
            buttons.appstoreButton = NewButton(buttonsObject, "AppstoreButton", null);
            uiRoot.valraDexUI = buttons;
            uiRoot.sprite1_1 = BlankSprite("sprite1_1");
            uiRoot.sprite1_2 = BlankSprite("sprite1_2");
            uiRoot.sprite2_1 = BlankSprite("sprite2_1");
            uiRoot.sprite2_2 = BlankSprite("sprite2_2");
            uiRoot.sprite3_1 = BlankSprite("sprite3_1");
            uiRoot.sprite3_2 = BlankSprite("sprite3_2");
            uiRoot.sprite4_1 = BlankSprite("sprite4_1");
            uiRoot.sprite4_2 = BlankSprite("sprite4_2");

            global.valraDexUI = uiRoot;
            global._mIntroPlayer = video;
            global._mVideoRawImage = videoImage;
            global.parentIcon = buttons.parentButton.gameObject;
            global.markerIcon = buttons.appstoreButton.gameObject;
            global.camera = Child(sdk, "Camera").AddComponent<Camera>();
            global.endOpImage = endImage;
            global.endOpSprite = BlankSprite("AlvitroEndOp");
            global.endOpSecondsTime = 1f;
            global.mainSceneNames = new[] { MainScene };
            global.saveLog = true;

            GameObject debug = Child(null, "DebugTools");
            DebugTools tools = debug.AddComponent<DebugTools>();
            tools.DebugToolsButton = NewButton(debug, "DebugToolsButton", "Debug");
            tools.DebugToolsPanel = Child(debug, "DebugToolsPanel");
            tools.DebugToolsPanel.SetActive(false);
            tools.CurrentState = Child(tools.DebugToolsPanel, "CurrentState").AddComponent<Text>();
            tools.AuthReturnButton = NewButton(debug, "AuthReturnButton", "Auth Return");
            tools.AuthChangeButton = NewButton(debug, "AuthChangeButton", "Auth Change");
        }
    }
}
