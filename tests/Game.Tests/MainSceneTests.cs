/*
 * Checks the main scene's start as a player sees it: the splash, the title screen and the first
 * taps and keys on it. Each [Fact] runs its body through Isolated.Run, so every test starts from a
 * fresh launch. Each body calls Play.Start, moves time forward with Play.Do waits, taps or keys,
 * then checks the Root's containers, sprite names, counted log lines and logged errors. Root is
 * internal so that other test classes can reuse the same lookup.
 */
using Controller.Pavilion08;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The main scene's start as the player runs it: Root, splash, title, and touches reaching the title.
    public class MainSceneTests
    {
        [Fact] public void StartShowsTheTitle() => Isolated.Run(GetType(), nameof(StartToTitle));
        [Fact] public void StartButtonStartsTheGameOnce() => Isolated.Run(GetType(), nameof(StartTheGame));
        [Fact] public void EscapeOnTheTitleQuits() => Isolated.Run(GetType(), nameof(EscapeQuits));
        [Fact] public void TitleButtonsOpenTheirScreens() => Isolated.Run(GetType(), nameof(TitleButtons));

        internal static Root Root() { return GameObject.Find("Root").GetComponent<Root>(); }

        static void StartToTitle()
        {
            Play.Start();
            Play.Do("wait 7");
            // At 7 s the splash is still up. By 8.5 s the title has performed and the splash
            // container is gone.
            Assert.NotNull(Root().GetContainer<ZennoVik.UI.Splash.Container>());
            Play.Do("wait 1.5");
            var title = Root().GetContainer<Controller.Pavilion08.S01_Title.Container>();
            Assert.True(title.performed);
            Assert.Equal("Root/Camera/ContainerS01_Title", "Root/Camera/" + title.name);
            Assert.Equal("bg_ttl_top", title.GetComponentInChildren<UITexture>().mainTexture.name);
            foreach (string sprite in new[] { "txt_age", "img_ttl_logo_01", "img_ttl_logo_02", "img_ttl_char_ch", "img_ttl_char_mom", "btn_top_start" })
            {
                Assert.Equal(sprite, Play.Find("Root/Camera/ContainerS01_Title/" + sprite).GetComponent<UISprite>().spriteName);
            }
            Assert.Null(Root().GetContainer<ZennoVik.UI.Splash.Container>());
            Assert.Equal(1f, title.buttonStart.GetComponent<UISprite>().alpha);
            // Exactly one match is expected, so music or a voice line that started twice would
            // fail here.
            Assert.Equal(1, Play.Count("BGM plays BGM_title"));
            Assert.Equal(1, Play.Count("plays VO_01_title"));
            Assert.NotNull(Play.Find("AlvitroGlobal/Canvas/ValraDexUIRoot/ValraDexButtons"));
            Assert.Empty(Play.Errors);
        }

        static void StartTheGame()
        {
            Play.Start();
            // The start button is tapped twice. One log event, one sound and a disabled collider
            // show that the first tap shuts the button off, so the second tap does nothing.
            Play.Do("wait 8.5", "tap ContainerS01_Title/btn_top_start", "tap ContainerS01_Title/btn_top_start");
            Assert.Equal(1, Play.Count("logEvent Action:Tap:Pavilion08:Start"));
            Assert.Equal(1, Play.Count("plays SE_00_button"));
            Assert.False(Play.Find("ContainerS01_Title/btn_top_start").GetComponent<Collider2D>().enabled);
            Assert.Null(Play.Find("AlvitroGlobal/Canvas/ValraDexUIRoot/ValraDexButtons"));
            var download = Root().GetContainer<Controller.Pavilion08.S00_Download.Container>();
            // Frames are stepped one at a time, at most 60, until the download container appears.
            for (int frame = 0; frame < 60 && download == null; frame++)
            {
                UnityEngine.Engine.Step();
                download = Root().GetContainer<Controller.Pavilion08.S00_Download.Container>();
            }
            // The download screen appears only after more than 0.9 s past the tap at 8.5 s.
            Assert.True(Time.time > 8.5f + 0.9f);
            Assert.Equal("Pavilion08", download.pavilionName);
        }

        static void EscapeQuits()
        {
            Play.Start();
            Play.Do("wait 8.5", "key Escape");
            Assert.True(UnityEngine.Engine.quitRequested);
        }

        static void TitleButtons()
        {
            Play.Start();
            Play.Do("wait 8.5", "tap ContainerS01_Title/btn_top_info", "wait 0.5");
            Assert.Equal(1, Play.Count("logEvent Action:Tap:Pavilion08:Information"));
            Assert.NotNull(Root().GetContainer<Controller.Pavilion08.S00_Information.Container>());
            Root().HideContainer<Controller.Pavilion08.S00_Information.Container>();

            Play.Do("wait 0.5", "tap ContainerS01_Title/btn_top_parents", "wait 0.5");
            Assert.NotNull(Root().GetContainer<Controller.Pavilion08.S00_ForParent.Container>());
            Root().HideContainer<Controller.Pavilion08.S00_ForParent.Container>();

            // Offline, the menu opens from the bundled data, its arrow moves the carousel and its back button closes it.
            Play.Do("wait 0.5", "tap ContainerS01_Title/btn_top_menu", "wait 0.5", "tap ContainerMenu/ButtonMoveLeft", "wait 1");
            // The menu opens from the bundled data and shows seven items after the left arrow is
            // tapped once.
            Assert.Equal(7, Root().GetContainer<ZennoVik.UI.Menu.Container>().GetComponentsInChildren<ZennoVik.UI.Menu.Item>().Length);
            Play.Do("tap ContainerMenu/ButtonBack", "wait 1");
            Assert.Equal(1, Play.Count("plays tap_button_back"));
            Assert.Null(Root().GetContainer<ZennoVik.UI.Menu.Container>());
            Assert.DoesNotContain(Play.Errors, error => error.Contains("Exception"));

            Play.Do("wait 0.5", "tap ContainerS01_Title/btn_top_recommend", "wait 0.5");
            Assert.Equal(1, Play.Count("logEvent Action:Tap:Pavilion08:Recommend"));
            Assert.NotNull(Root().GetContainer<ZennoVik.UI.ChildLock.Container>());
            // The recommend button opens the child lock and not the advertise screen, which stays
            // closed until the lock is passed.
            Assert.Null(Root().GetContainer<Controller.Pavilion08.S00_Advertise.Container>());
        }
    }
}
