/*
 * Checks framework screens that the game itself never opens, by opening them as a caller would and
 * driving them with scripted waits, taps and key presses. Each [Fact] hands a private static body
 * to Isolated.Run, which runs it in a freshly loaded copy of the game. Each body starts the player
 * and waits 8 seconds so the title is up, then opens a screen through the Root or Utility.UI and
 * checks its objects by their scene paths. The Tap, ReviewButton and AlertButton helpers locate
 * buttons under "Root/Camera" and press them the way the player's input would.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The framework's screens (src/ZennoVik/UI) that the game does not open, as a caller opens
    // them through the Root and Utility.UI, driven by the player's input.
    public class FrameworkUiTests
    {
        /// <summary>
        /// The body is named with nameof because Isolated.Run looks it up by that string through
        /// reflection. The body must stay static, because it is invoked with no instance.
        /// </summary>
        [Fact] public void TransitionCoverShowsTheOverlayInBothModes() => Isolated.Run(GetType(), nameof(Overlay));

        [Fact] public void ReviewPromptButtonsRunTheirDelegates() => Isolated.Run(GetType(), nameof(Review));

        [Fact] public void AlertSizesFromItsTextRunsItsDelegatesAndClosesOnEscape() => Isolated.Run(GetType(), nameof(Alert));

        [Fact] public void DebugPanelResetsPrefsAndClearsTheCache() => Isolated.Run(GetType(), nameof(DebugPanel));
        [Fact] public void SkeletonScreensShowEmpty() => Isolated.Run(GetType(), nameof(Skeletons));

        static ZennoVik.Component.Root Root()
        {
            // GameObject.Find gives null when nothing is named Root, so this can only be called
            // after Play.Start has built the scene.
            return GameObject.Find("Root").GetComponent<ZennoVik.Component.Root>();
        }

        static void Overlay()
        {
            Play.Start();
            Play.Do("wait 8");
            ZennoVik.Component.Root root = Root();
            root.transitionAtlasName = "Overlay";
            root.transitionAlpha = 0f;
            // With the atlas set to "Overlay" and alpha set to 0, the fade-out returns 0.75. The
            // waits that follow are measured from this call: the container exists after 0.1 s and
            // is fully opaque by 0.6 s.
            Assert.Equal(0.75f, root.TransitionFadeOut());
            Play.Do("wait 0.1");
            ZennoVik.UI.Overlay.Container overlay = root.GetContainer<ZennoVik.UI.Overlay.Container>();
            Assert.NotNull(overlay);
            Play.Do("wait 0.5");
            Assert.True(overlay.isVisible);
            Assert.Equal(1f, overlay.alpha, 3);
            Assert.Equal("text_now_loading", Play.Find("Root/Camera/ContainerOverlay/LoadingText").GetComponent<UISprite>().spriteName);
            Assert.StartsWith("loading_girl_", Play.Find("Root/Camera/ContainerOverlay/LoadingCharacter").GetComponent<UISprite>().spriteName);
            Assert.NotNull(Play.Find("Root/Camera/ContainerOverlay/Background").GetComponent<UITexture>().mainTexture);
            Assert.Equal(0.75f, root.TransitionFadeIn());
            Play.Do("wait 1");
            // A second after the fade-in starts, the overlay container is gone, so fading in
            // removes the overlay as well as hiding it.
            Assert.Null(root.GetContainer<ZennoVik.UI.Overlay.Container>());

            // Passing false as the third argument gives the WithoutLoading mode. The background
            // takes the given red with the first argument as its alpha, (1, 0, 0, 0.5), and no
            // loading character is made.
            ZennoVik.UI.Overlay.Container plain = ZennoVik.Utility.UI.Overlay(0.5f, new Color(1f, 0f, 0f), false);
            Play.Do("wait 0.5");
            Assert.Equal(ZennoVik.UI.Overlay.Container.Mode.WithoutLoading, plain.mode);
            Assert.Equal(new Color(1f, 0f, 0f, 0.5f), Play.Find("Root/Camera/ContainerOverlay/Background").GetComponent<UITexture>().color);
            Assert.Null(Play.Find("Root/Camera/ContainerOverlay/LoadingCharacter"));
            root.HideContainer<ZennoVik.UI.Overlay.Container>();
            Play.Do("wait 0.1");
            // The truck variant shows an animated LoadingCharacterSS in place of the sprite
            // character. Its animation and its 0.6 scale are checked at 1.5 s, and a fade-in
            // removes it within 0.3 s.
            Assert.Equal(0.75f, root.TransitionFadeOutTruckSS());
            Play.Do("wait 1.5");
            ZennoVik.UI.Overlay.LoadingCharacterSS truck = Play.Find("Root/Camera/ContainerOverlay/LoadingCharacterSS").GetComponent<ZennoVik.UI.Overlay.LoadingCharacterSS>();
            Assert.Equal("track_run", truck.animeName);
            Assert.Equal(0.6f, truck.transform.localScale.x, 3);
            Assert.NotNull(truck.partsRoot);
            root.TransitionFadeIn();
            Play.Do("wait 0.3");
            Assert.Null(Play.Find("Root/Camera/ContainerOverlay/LoadingCharacterSS"));
        }

        // A tap on an object, at its screen point.
        static void Tap(Component target)
        {
            // The object's world position is projected through the scene camera, because the "tap"
            // command takes screen coordinates.
            Vector3 p = GameObject.Find("Root/Camera").GetComponent<Camera>().WorldToScreenPoint(target.transform.position);
            // InvariantCulture writes the coordinates with a period as the decimal separator
            // whatever the current culture is. The trailing 0.6 s wait lets the tap's effect
            // settle before the caller asserts.
            Play.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y), "wait 0.6");
        }

        static ZennoVik.UI.Review.Button ReviewButton(ZennoVik.UI.Review.Button.ButtonType type)
        {
            // Array.Find returns the first button of the type, or null when there is none.
            return System.Array.Find(Play.Find("Root/Camera/ContainerReview").GetComponentsInChildren<ZennoVik.UI.Review.Button>(), b => b.buttonType == type);
        }

        static void Review()
        {
            Play.Start();
            Play.Do("wait 8");
            List<string> clicks = new List<string>();
            bool close = false;
            ZennoVik.UI.Review.Container review = ZennoVik.Utility.UI.Review();
            review.onButtonClickWrite = () => { clicks.Add("write"); return true; };
            // This delegate returns the captured close flag, so the test can change whether the
            // same "later" tap closes the prompt.
            review.onButtonClickLator = () => { clicks.Add("later"); return close; };
            review.onButtonClickNever = () => { clicks.Add("never"); return true; };
            Play.Do("wait 1");
            Assert.Equal(3, Play.Find("Root/Camera/ContainerReview").GetComponentsInChildren<ZennoVik.UI.Review.Button>().Length);
            Assert.Equal(new Vector3(-510f, -400f, -20f), ReviewButton(ZennoVik.UI.Review.Button.ButtonType.Write).position);
            Assert.Equal(new[] { "[666666]レビューを書く[-]", "[666666]あとで[-]", "[666666]表示しない[-]" },
                new[] { ZennoVik.UI.Review.Button.ButtonType.Write, ZennoVik.UI.Review.Button.ButtonType.Lator, ZennoVik.UI.Review.Button.ButtonType.Never }.Select(type => ReviewButton(type).GetComponentInChildren<UILabel>().text));

            Tap(ReviewButton(ZennoVik.UI.Review.Button.ButtonType.Lator));
            Assert.Equal(new[] { "later" }, clicks);
            // The delegate returned false, so the prompt fades to alpha 0 but its container stays
            // open.
            Assert.Equal(0f, review.alpha);
            Assert.NotNull(Root().GetContainer<ZennoVik.UI.Review.Container>());
            close = true;
            Tap(ReviewButton(ZennoVik.UI.Review.Button.ButtonType.Lator));
            Assert.Null(Root().GetContainer<ZennoVik.UI.Review.Container>());

            review = ZennoVik.Utility.UI.Review();
            review.onButtonClickWrite = () => { clicks.Add("write"); return true; };
            Play.Do("wait 1");
            // Writing a review goes through the child lock first. The write delegate runs only
            // after the lock is passed, which is why "write" is recorded after that point.
            Tap(ReviewButton(ZennoVik.UI.Review.Button.ButtonType.Write));
            ZennoVik.UI.ChildLock.Container childLock = Root().GetContainer<ZennoVik.UI.ChildLock.Container>();
            Assert.NotNull(childLock);
            Play.Do("wait 1");
            // The star to tap is the one whose colour matches the lock's starColor, and it is
            // tapped three times to pass the lock.
            ZennoVik.UI.ChildLock.ButtonStar star = System.Array.Find(Play.Find("Root/Camera/ContainerChildLock").GetComponentsInChildren<ZennoVik.UI.ChildLock.ButtonStar>(), b => b.starColor == childLock.starColor);
            for (int i = 0; i < 3; i++)
            {
                Tap(star);
            }
            Play.Do("wait 1");
            Assert.Equal(new[] { "later", "later", "write" }, clicks);
            Assert.Null(Root().GetContainer<ZennoVik.UI.Review.Container>());

            review = ZennoVik.Utility.UI.Review();
            review.onButtonClickNever = () => { clicks.Add("never"); return true; };
            Play.Do("wait 1");
            Tap(ReviewButton(ZennoVik.UI.Review.Button.ButtonType.Never));
            // Index 3 holds the fourth click, after "later", "later" and "write".
            Assert.Equal("never", clicks[3]);
            Assert.Null(Root().GetContainer<ZennoVik.UI.Review.Container>());
        }
    
        static ZennoVik.UI.Alert.Button AlertButton(ZennoVik.UI.Alert.Button.ButtonType type)
        {
            return System.Array.Find(Play.Find("Root/Camera/ContainerAlert").GetComponentsInChildren<ZennoVik.UI.Alert.Button>(), b => b.buttonType == type);
        }

        static void Alert()
        {
            Play.Start();
            Play.Do("wait 8");
            List<string> calls = new List<string>();
            // Twelve lines joined with newlines give a message tall enough to push the content
            // size past the short case.
            string message = string.Join("\n", System.Linq.Enumerable.Repeat("line", 12));
            ZennoVik.UI.Alert.Container alert = ZennoVik.Utility.UI.Alert("Title", message, "Yes", "No",
                () => { calls.Add("yes"); return true; }, () => { calls.Add("no"); return false; });
            Play.Do("wait 1");
            // A 12-line message measures 1050 by 600, while "short" measures 570 by 60. The
            // content sprite is 120 wider and 435 taller than the message area: 1170 by 1035.
            Assert.Equal(new Vector2(1050, 600), alert.CalculateSizeContentMessage());
            UISprite content = alert.content.sprite;
            Assert.Equal(1170, content.width);
            Assert.Equal(1035, content.height);
            GameObject outer = Play.Find("Root/Camera/ContainerAlert").GetComponentInChildren<ZennoVik.UI.Alert.ContentMessage>().transform.parent.gameObject;
            // The clip region of the message's parent panel matches the computed size, so long
            // text is clipped to 1050 by 600.
            Assert.Equal(new Vector4(0, 0, 1050, 600), outer.GetComponent<UIPanel>().baseClipRegion);

            // The negative delegate returns false, so the alert stays open. The positive delegate
            // returns true, so the alert closes.
            Tap(AlertButton(ZennoVik.UI.Alert.Button.ButtonType.Negative));
            Assert.Equal(new[] { "no" }, calls);
            Assert.NotNull(Root().GetContainer<ZennoVik.UI.Alert.Container>());
            Tap(AlertButton(ZennoVik.UI.Alert.Button.ButtonType.Positive));
            Assert.Equal(new[] { "no", "yes" }, calls);
            Assert.Null(Root().GetContainer<ZennoVik.UI.Alert.Container>());

            alert = ZennoVik.Utility.UI.Alert("Title", "short", () => { calls.Add("yes"); return true; });
            Play.Do("wait 1");
            Assert.Equal(new Vector2(570, 60), alert.CalculateSizeContentMessage());
            Assert.Null(AlertButton(ZennoVik.UI.Alert.Button.ButtonType.Negative));
            // The time scale is changed before Escape to show that closing the alert sets it back
            // to 1.
            Time.timeScale = 0.5f;
            Play.Do("key Escape", "wait 0.1");
            Assert.Null(Root().GetContainer<ZennoVik.UI.Alert.Container>());
            Assert.Equal(1f, Time.timeScale);
            // Escape closed the alert without calling its positive delegate, so only the two
            // earlier calls are recorded.
            Assert.Equal(2, calls.Count);

            alert = ZennoVik.Utility.UI.AlertNetworkError();
            Play.Do("wait 1");
            Assert.Equal("通信エラー", alert.textTitle);
            Assert.Equal("OK", alert.textButtonPositive);
            Tap(AlertButton(ZennoVik.UI.Alert.Button.ButtonType.Positive));
            Assert.Null(Root().GetContainer<ZennoVik.UI.Alert.Container>());
        }
    
        static void DebugPanel()
        {
            // The setup action runs before start, marking the build as a debug build so the title
            // gets its DebugPanel.
            Play.Start(() => Debug.isDebugBuild = true);
            Play.Do("wait 8");
            Assert.NotNull(Play.Find("Root/Camera/ContainerS01_Title/DebugPanel"));
            PreviewLabs.PlayerPrefs.SetInt("userDeviceId", 42);
            string cache = System.IO.Path.Combine(Play.Data, "AssetBundleCache");
            System.IO.Directory.CreateDirectory(cache);
            Play.Do("wait 0.1");
            Assert.Equal(42, PreviewLabs.PlayerPrefs.GetInt("userDeviceId"));
            // The debug panel's buttons are clicked by their labels. One click removes the stored
            // key and the other deletes the cache folder.
            GUILayout.Click("Reset PlayerPrefs");
            GUILayout.Click("Clear AssetBundle Cache");
            Play.Do("wait 0.02");
            Assert.False(PreviewLabs.PlayerPrefs.HasKey("userDeviceId"));
            Assert.False(System.IO.Directory.Exists(cache));
        }

        static void Skeletons()
        {
            Play.Start();
            Play.Do("wait 8");
            Root().ShowContainer<ZennoVik.UI.ChildTimer.Container>();
            Root().ShowContainer<ZennoVik.UI.Agreement.Container>();
            Play.Do("wait 0.5");
            // Both containers report prepared while their objects have no children, so these
            // screens open empty.
            Assert.True(Root().GetContainer<ZennoVik.UI.ChildTimer.Container>().prepared);
            Assert.True(Root().GetContainer<ZennoVik.UI.Agreement.Container>().prepared);
            Assert.Equal(0, Play.Find("Root/Camera/ContainerChildTimer").transform.childCount);
            Assert.Equal(0, Play.Find("Root/Camera/ContainerAgreement").transform.childCount);
        }
    }
}
