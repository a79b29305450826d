/*
 * Starts the player and checks the SDK layer around the game: the intro video and the move to the
 * main scene, sign-in and the premium answers, the SDK buttons, the lock components, the editor
 * debug tools and the SDK log file. Each scenario begins with Play.Start. Handlers or settings
 * that must catch the first events go into its beforeStart callback, or are attached before the
 * call. Purchases come in through Play.PushPremium, and most results are read from the log counts
 * Play collects.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValraDex;
using Xunit;

namespace Game.Tests
{
    // The SDK part (src/ValraDex and the lock, debug and start scripts beside it) as the player starts it: intro, sign-in, premium, buttons, locks, debug tools, log.
    public class ValraDexTests
    {
        /// <summary>
        /// Each fact runs the named private static scenario through Isolated.Run, and each scenario
        /// starts its own game.
        /// </summary>
        [Fact] public void ColdStartPlaysTheIntroThenActivatesTheMainScene() => Isolated.Run(GetType(), nameof(ColdStart));
        [Fact] public void MissingIntroVideoKeepsTheMainSceneHeld() => Isolated.Run(GetType(), nameof(MissingIntro));
        [Fact] public void SignInRunsOnceAndPushesNotPremium() => Isolated.Run(GetType(), nameof(SignIn));
        [Fact] public void AuthAnswersOnceForTwoCallsAndAPurchasePushMakesPremium() => Isolated.Run(GetType(), nameof(PremiumAuth));
        [Fact] public void SdkButtonsFollowTheSceneAndReachTheAdapter() => Isolated.Run(GetType(), nameof(SdkButtons));
        [Fact] public void LockComponentsFollowThePremiumState() => Isolated.Run(GetType(), nameof(LockComponents));
        [Fact] public void DebugToolsWorkOnlyInTheEditor() => Isolated.Run(GetType(), nameof(DebugToolsInEditor));
        [Fact] public void SdkLogFileIsRenewedAndAppended() => Isolated.Run(GetType(), nameof(SdkLogFile));

        /// <summary>
        /// Timeline from start: at 1 s the intro is playing and the buttons are not yet shown. At
        /// 3.5 s the end image has replaced the video. At 5 s Main is active. The != comparisons
        /// use Unity's equality, which treats a destroyed object as null. After reloading
        /// AlvitroInit, one alvitro-tagged object remains and it is still the first one.
        /// </summary>
        static void ColdStart()
        {
            Play.Start();
            Assert.Equal("AlvitroInit", SceneManager.GetActiveScene().name);
            Play.Do("wait 1");
            Assert.Null(Play.Find("AlvitroGlobal/Canvas/ValraDexUIRoot/ValraDexButtons"));
            Image parentIcon = AlvitroGlobal._alvitroGlobal.parentIcon.GetComponent<Image>();
            Assert.NotNull(parentIcon.sprite);
            Assert.NotNull(AlvitroGlobal._alvitroGlobal.markerIcon.GetComponent<Image>().sprite);
            Assert.Equal(UnityEngine.Video.VideoAspectRatio.FitVertically, AlvitroGlobal._alvitroGlobal._mIntroPlayer.aspectRatio);
            Assert.True(Play.Find("AlvitroGlobal/Canvas/VideoRawImage") != null);

            Play.Do("wait 2.5");
            Assert.Equal("AlvitroInit", SceneManager.GetActiveScene().name);
            Assert.True(Play.Find("AlvitroGlobal/Canvas/EndOpImage") != null);
            Assert.Null(Play.Find("AlvitroGlobal/Canvas/VideoRawImage"));

            Play.Do("wait 1.5");
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Null(Play.Find("AlvitroGlobal/Canvas/EndOpImage"));
            AlvitroGlobal first = AlvitroGlobal._alvitroGlobal;
            Assert.True(first != null && Play.Find("Root/Camera") != null);

            SceneManager.LoadScene("AlvitroInit");
            Play.Do("wait 0.1");
            Assert.Single(GameObject.FindGameObjectsWithTag("alvitro"));
            Assert.True(first != null);
            AlvitroGlobal.ShowSDKUI(true);
            Assert.NotNull(Play.Find("AlvitroGlobal/Canvas/ValraDexUIRoot/ValraDexButtons"));
        }

        static void MissingIntro()
        {
            // The path is changed before Host.Start, so the intro is looked for under this run's
            // data folder. The scene must still be AlvitroInit after 8 s, with two open failures
            // and one play failure logged.
            Play.Start(() => Application.streamingAssetsPath = Path.Combine(Play.Data, "none"));
            Play.Do("wait 8");
            Assert.Equal("AlvitroInit", SceneManager.GetActiveScene().name);
            Assert.Equal(2, Play.Count("Couldn't open file"));
            Assert.Equal(1, Play.Count("VideoPlayer cannot play url"));
        }

        static void SignIn()
        {
            // The handler is attached before Start so that the push made at startup is counted.
            // Within 0.1 s it arrives as not premium, before sign-in. A later Login call, made
            // once signed in, adds no second login line.
            int events = 0;
            AlvitroHelper.AuthEvent += premium => events++;
            Play.Start();
            Play.Do("wait 0.1");
            Assert.Equal(1, events);
            Assert.False(AlvitroHelper.IsPremiumAccount);
            Assert.False(AlvitroHelper.IsLogged);

            Play.Do("wait 5");
            Assert.True(AlvitroHelper.IsLogged);
            Assert.Equal(1, Play.Count("Zenvalor Login Android"));
            Assert.Equal(1, Play.Count("receive alvitro info (login)"));
            AlvitroHelper.Login();
            Play.Do("wait 6");
            Assert.Equal(1, Play.Count("Zenvalor Login Android"));
        }

        static void PremiumAuth()
        {
            bool? answer = null;
            AlvitroHelper.AuthEvent += premium => answer = premium;
            Play.Start();
            Play.Do("wait 5");
            // Clears the answer from sign-in so that only the two Auth calls can set it. Together
            // they produce one auth line and one false answer.
            answer = null;
            AlvitroHelper.Auth();
            AlvitroHelper.Auth();
            Play.Do("wait 0.1");
            Assert.False(answer);
            Assert.Equal(1, Play.Count("receive alvitro info (auth)"));

            Play.PushPremium();
            Play.Do("wait 0.1");
            Assert.True(answer);
            Assert.True(AlvitroHelper.IsPremiumAccount);
        }

        static void SdkButtons()
        {
            Play.Start();
            string buttons = "AlvitroGlobal/Canvas/ValraDexUIRoot/ValraDexButtons";
            Play.Do("wait 1");
            Assert.Null(Play.Find(buttons));
            Play.Do("wait 4");
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.NotNull(Play.Find(buttons));

            // Both buttons reach the adapter's log lines. Rate does the same without a button.
            // ParentalLock reports false within 0.1 s.
            Play.Do("tap " + buttons + "/ParentButton", "tap " + buttons + "/AppstoreButton");
            Assert.Equal(1, Play.Count("[Alvitro] opens the parent screen"));
            Assert.Equal(1, Play.Count("[Alvitro] opens the market page"));
            Alvitro.Rate();
            Assert.Equal(1, Play.Count("[Alvitro] opens the rating page"));
            bool? passed = null;
            AlvitroHelper.ParentalLock(ok => passed = ok);
            Play.Do("wait 0.1");
            Assert.False(passed);

            // Hiding the buttons removes them. With mainSceneNames emptied, loading AlvitroInit
            // shows them again, so the names listed there decide where they appear.
            AlvitroGlobal.ShowSDKUI(false);
            Assert.Null(Play.Find(buttons));
            AlvitroGlobal._alvitroGlobal.mainSceneNames = new string[0];
            SceneManager.LoadScene("AlvitroInit");
            Play.Do("wait 0.1");
            Assert.NotNull(Play.Find(buttons));
        }

        static void LockComponents()
        {
            Play.Start();
            Play.Do("wait 5");
            // The lock components are built at runtime. One frame later both locked targets are
            // active while not premium, and the alwaysUnlock target is inactive. Tapping the lock
            // button asks for auth once, and the pushed purchase hides both targets.
            GameObject holder = new GameObject("Locks");
            Button lockButton = new GameObject("LockButton").AddComponent<Button>();
            holder.AddComponent<AlvitroLockButton>().lockButton = lockButton;
            GameObject lockObject = new GameObject("LockObject");
            holder.AddComponent<AlvitroLockGameObject>().lockGameObject = lockObject;
            GameObject always = new GameObject("AlwaysUnlocked");
            AlvitroLockGameObject alwaysLock = new GameObject("Always").AddComponent<AlvitroLockGameObject>();
            alwaysLock.lockGameObject = always;
            alwaysLock.alwaysUnlock = true;
            Play.Do("wait 0.1");
            Assert.True(lockButton.gameObject.activeSelf && lockObject.activeSelf);
            Assert.False(always.activeSelf);

            Play.Do("tap LockButton", "wait 0.1");
            Assert.Equal(1, Play.Count("receive alvitro info (auth)"));
            Assert.True(lockButton.gameObject.activeSelf);

            Play.PushPremium();
            Play.Do("wait 0.1");
            Assert.False(lockButton.gameObject.activeSelf || lockObject.activeSelf);

            // After the holder is destroyed, a premium change must not touch the targets or log an
            // AlvitroLock error.
            Object.Destroy(holder);
            Play.Do("wait 0.1");
            AlvitroHelper.DebugAuthChange(false);
            Assert.False(lockButton.gameObject.activeSelf || lockObject.activeSelf);
            Assert.DoesNotContain(Play.Errors, error => error.Contains("AlvitroLock"));
        }

        static void DebugToolsInEditor()
        {
            // Running as the editor logs one unsupported-platform line and enables the debug
            // panel. With auth return set to false, Auth leaves the account non-premium. Auth
            // change flips it to premium at once and updates the label and the state text. Sign-in
            // still completes and the tools stay in the scene.
            Play.Start(() => Application.platform = RuntimePlatform.WindowsEditor);
            Play.Do("wait 0.1");
            Assert.Equal(1, Play.Count("Unsupported platform!"));
            Text state = Play.Find("DebugTools/DebugToolsButton").GetComponentInParent<DebugTools>().CurrentState;
            Play.Do("tap DebugTools/DebugToolsButton");
            Assert.NotNull(Play.Find("DebugTools/DebugToolsPanel"));
            Assert.Equal("Auth : False", state.text);

            Play.Do("tap DebugTools/AuthReturnButton");
            Assert.Equal("Auth Return :False", Play.Find("DebugTools/AuthReturnButton/Text").GetComponent<Text>().text);
            AlvitroHelper.Auth();
            Assert.False(AlvitroHelper.IsPremiumAccount);

            Play.Do("tap DebugTools/AuthChangeButton");
            Assert.True(AlvitroHelper.IsPremiumAccount);
            Assert.Equal("Auth Change :True->False", Play.Find("DebugTools/AuthChangeButton/Text").GetComponent<Text>().text);
            Assert.Equal("Auth : True", state.text);

            Play.Do("wait 5");
            Assert.True(AlvitroHelper.IsLogged);
            Assert.NotNull(Play.Find("DebugTools"));
        }

        static void SdkLogFile()
        {
            // Writes the old line to persistentDataPath before start. After 5 s the file in
            // Play.Data no longer holds it but does hold this run's login message and login info.
            Play.Start(() => File.WriteAllText(Path.Combine(Application.persistentDataPath, "outLog.txt"), "old run\n"));
            Play.Do("wait 5");
            string[] lines = File.ReadAllLines(Path.Combine(Play.Data, "outLog.txt"));
            Assert.DoesNotContain("old run", lines);
            Assert.Contains("ValraDex: receive alvitro message: {\"code\":100,\"data\":{\"result\":1}}", lines);
            Assert.Contains(lines, line => line.StartsWith("ValraDex: receive alvitro info (login)"));
        }
    }
}
