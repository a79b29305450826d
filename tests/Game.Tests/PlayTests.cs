/*
 * Drives the Pavilion08 game from launch through its scenes by replaying lists of player commands,
 * then checks the shown containers, the stored choices, the logged sounds and voices, and the
 * resource caches. Each scenario starts a fresh run with Through, which calls Play.Start and then
 * feeds the step arrays in order. A later scene is therefore reached by replaying every earlier
 * scene's steps from launch, so the arrays must stay in game order. The waits give the game's
 * timed transitions time to finish before an assertion reads its state.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Controller.Pavilion08;
using UnityEngine;
using ValraDex;
using Xunit;

namespace Game.Tests
{
    // The game (Controller.Pavilion08) played through the player as it joins its scenes: title, download,
    // S02 to S10 and back, the loading cover, the alert and the parental lock.
    public class PlayTests
    {
        /// <summary>
        /// Each fact passes its own type and the name of a private static scenario to Isolated.Run.
        /// Every scenario begins with Play.Start through Through, so each one replays the game from
        /// a fresh launch.
        /// </summary>
        [Fact] public void DownloadWithoutBundlesGoesOnAndEscapeBacksOut() => Isolated.Run(GetType(), nameof(Download));
        [Fact] public void SceneChangeShowsTheLoadingCoverAndUnloads() => Isolated.Run(GetType(), nameof(SceneChange));
        [Fact] public void PrologueRunsToTheApron() => Isolated.Run(GetType(), nameof(Prologue));
        [Fact] public void ApronIsPutOnByDragAndTheMamaGoesOn() => Isolated.Run(GetType(), nameof(Apron));
        [Fact] public void MenuKeepsPremiumDishesLockedUntilPremium() => Isolated.Run(GetType(), nameof(Menu));
        [Fact] public void MixTakesIngredientsInOrderThenElevenStrokes() => Isolated.Run(GetType(), nameof(Mix));
        [Fact] public void DeepfryThenItsCompleteSceneGoOn() => Isolated.Run(GetType(), nameof(Deepfry));
        [Fact] public void LunchboxIsChosenByDrop() => Isolated.Run(GetType(), nameof(Lunchbox));
        [Fact] public void ArrangeFillsTheBoxAndAsksOkOrNg() => Isolated.Run(GetType(), nameof(Arrange));
        [Fact] public void EpilogueShowsThePhotoSavesAndGoesBackToTheTitle() => Isolated.Run(GetType(), nameof(Epilogue));
        [Fact] public void EscapeAsksBeforeGoingBackToTheTitle() => Isolated.Run(GetType(), nameof(EscapeToTitle));
        [Fact] public void ChildLockUnlocksAfterThreeTapsOnTheNamedStar() => Isolated.Run(GetType(), nameof(ChildLock));
        [Fact] public void RiceAndArrangeCompleteWorkWhenShown() => Isolated.Run(GetType(), nameof(UnjoinedScenes));

        // The game's own steps from the launch to each scene (screen points are 1136 + x, 768 + y).
        static readonly string[] ToApron = { "wait 10", "tap ContainerS01_Title/btn_top_start", "wait 26" };
        /// <summary>
        /// Puts apron 02 on the character, then leaves for the menu. The epilogue later shows the
        /// sprite for this apron.
        /// </summary>
        static readonly string[] ApronDone =
        {
            "drag ContainerS03_Apron/icn_pro_apron_02 ContainerS03_Apron/img_char_ch_03", "wait 2",
            "tap ContainerS03_Apron/img_nav_next", "wait 8",
        };
        /// <summary>
        /// Picks the first dish banner, the only one the menu leaves unlocked without premium.
        /// </summary>
        static readonly string[] MenuDone = { "tap ContainerS04_Menu/img_pro_ma01_bnr", "wait 12" };
        /// <summary>
        /// Drops the four ingredients in the order the bowl accepts. The closing "down" presses at
        /// 836 614 (x −300, y −154) and holds, so the pointer is already down for the first stroke.
        /// </summary>
        static readonly string[] Ingredients =
        {
            "wait 3",
            "drag ContainerS05_Mix/icn_ck_01_ckn ContainerS05_Mix/img_ck_bowl", "wait 1",
            "drag ContainerS05_Mix/icn_ck_02_soy ContainerS05_Mix/img_ck_bowl", "wait 4",
            "drag ContainerS05_Mix/icn_ck_03_sake ContainerS05_Mix/img_ck_bowl", "wait 1",
            "drag ContainerS05_Mix/icn_ck_04_sap ContainerS05_Mix/img_ck_bowl", "wait 4",
            "down 836 614",
        };
        /// <summary>
        /// Eleven moves alternate between 1436 and 836, which is ±300 around the centre. Even i
        /// gives 1436, so i = 0…10 makes six right moves and five left ones. The release follows,
        /// 13 entries in all; Mix relies on the eleventh move being entry 10.
        /// </summary>
        static readonly string[] Strokes = Enumerable.Range(0, 11).Select(i => i % 2 == 0 ? "move 1436 614" : "move 836 614")
            .Concat(new[] { "up 1436 614", "wait 6" }).ToArray();
        /// <summary>
        /// Drags the five pieces to a cross 100 points around 1136 733: the centre, left, right, up
        /// and down.
        /// </summary>
        static readonly string[] Pieces =
        {
            "drag ContainerS06_Deepfry/icn_ma01_pwd_03 1136 733", "drag ContainerS06_Deepfry/icn_ma01_pwd_01 1036 733",
            "drag ContainerS06_Deepfry/icn_ma01_pwd_02 1236 733", "drag ContainerS06_Deepfry/icn_ma01_pwd_04 1136 633",
            "drag ContainerS06_Deepfry/icn_ma01_pwd_05 1136 833", "wait 12",
        };
        /// <summary>
        /// A leftward swipe from 1136 to 800 at y 1000 (x 0 to −336, y 232). After the wait the
        /// complete screen is shown, and tapping next leads on to the lunchbox.
        /// </summary>
        static readonly string[] DeepfryDone =
        {
            "drag 1136 1000 800 1000", "wait 10", "tap ContainerS06_DeepfryComplete/img_nav_next", "wait 6",
        };
        static readonly string[] LunchboxDone =
        {
            "drag ContainerS07_Lunchbox/icn_lb_box03 ContainerS07_Lunchbox/img_lb_box01", "wait 2",
            "tap ContainerS07_Lunchbox/img_nav_next", "wait 8",
        };
        /// <summary>
        /// Drops two rice balls at x 260, one 200 below and one 200 above the centre. The first
        /// dropped fills Riceball1 and the second fills Riceball2.
        /// </summary>
        static readonly string[] Rice =
        {
            "drag ContainerS09_Arrange/Pav08Panel/icn_lb_ri_01 1396 968",
            "drag ContainerS09_Arrange/Pav08Panel/icn_lb_ri_07 1396 568", "wait 1",
            "tap ContainerS09_Arrange/img_nav_next", "wait 4",
        };
        // Main dish at cell (0,0), two large at (3,0) and (3,2), three medium on row 2, five small on row 4.
        static readonly string[] Dishes =
        {
            "drag ContainerS09_Arrange/Pav08Panel/icn_lb_ma_01 936 368", "wait 1", "tap ContainerS09_Arrange/img_nav_next", "wait 2",
            "drag ContainerS09_Arrange/Pav08Panel/icn_lb_l_01 1536 368", "drag ContainerS09_Arrange/Pav08Panel/icn_lb_l_02 1536 768",
            "wait 1", "tap ContainerS09_Arrange/img_nav_next", "wait 2",
            "drag ContainerS09_Arrange/Pav08Panel/icn_lb_m_01 936 768", "drag ContainerS09_Arrange/Pav08Panel/icn_lb_m_02 1136 768",
            "drag ContainerS09_Arrange/Pav08Panel/icn_lb_m_03 1336 768", "wait 1", "tap ContainerS09_Arrange/img_nav_next", "wait 2",
            "drag ContainerS09_Arrange/Pav08Panel/icn_lb_s_01 936 1168", "drag ContainerS09_Arrange/Pav08Panel/icn_lb_s_02 1136 1168",
            "drag ContainerS09_Arrange/Pav08Panel/icn_lb_s_03 1336 1168", "drag ContainerS09_Arrange/Pav08Panel/icn_lb_s_04 1536 1168",
            "drag ContainerS09_Arrange/Pav08Panel/icn_lb_s_05 1736 1168", "wait 2",
        };
        /// <summary>
        /// Confirms the filled box. The wait covers the capture and the move to the epilogue.
        /// </summary>
        static readonly string[] ArrangeOk = { "tap ContainerS09_Arrange/img_nav_ok", "wait 15" };

        /// <summary>
        /// Starts the game without options and runs each part's commands in the order given. Parts
        /// are plain command arrays, so any prefix of the scene chain can be replayed.
        /// </summary>
        static void Through(params string[][] parts)
        {
            Play.Start();
            foreach (string[] part in parts)
            {
                Play.Do(part);
            }
        }

        /// <summary>
        /// Gets the Pavilion08 Root component, whose container and capture-path members the
        /// scenarios use to read and drive the game directly.
        /// </summary>
        static Controller.Pavilion08.Root Root()
        {
            return Play.Find("Root").GetComponent<Controller.Pavilion08.Root>();
        }

        /// <summary>
        /// A container counts as shown only while it is found under Root/Camera. Finding it
        /// anywhere else does not count.
        /// </summary>
        static bool Shown(string container)
        {
            return Play.Find("Root/Camera/" + container) != null;
        }

        // The names of what the resource loader holds in one of its caches (atlases, materials, audioClips).
        static string[] Cached(string cache)
        {
            // Reads a private instance field of the loader singleton by name. A name that matches
            // no field makes GetField return null, and the call then throws before any assertion.
            IDictionary map = (IDictionary)typeof(ZennoVik.ResourceLoader).GetField(cache, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ZennoVik.ResourceLoader.instance);
            return map.Keys.Cast<string>().ToArray();
        }

        /// <summary>
        /// Projects a world position through the scene camera and taps there. The invariant culture
        /// keeps a dot as the decimal separator whatever the machine's locale.
        /// </summary>
        static void TapAt(Vector3 world)
        {
            Vector3 p = Play.Find("Root/Camera").GetComponent<Camera>().WorldToScreenPoint(world);
            Play.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
        }

        /// <summary>
        /// At 1.02 s after start the download screen is up and the start button's collider is off,
        /// so it can't be tapped twice. Escape returns to the title and turns the collider back on.
        /// A second start goes to the prologue, and the −1 default shows no bundle version was
        /// written.
        /// </summary>
        static void Download()
        {
            Through(new[] { "wait 10", "tap ContainerS01_Title/btn_top_start", "wait 1.02" });
            Assert.True(Shown("ContainerS00_Download"));
            Assert.False(Play.Find("ContainerS01_Title/btn_top_start").GetComponent<Collider2D>().enabled);
            Play.Do("key Escape", "wait 3");
            Assert.False(Shown("ContainerS00_Download"));
            Assert.False(Shown("ContainerS02_Prologue"));
            Assert.True(Play.Find("ContainerS01_Title/btn_top_start").GetComponent<Collider2D>().enabled);
            Assert.NotNull(Play.Find("AlvitroGlobal/Canvas/ValraDexUIRoot/ValraDexButtons"));

            Play.Do("tap ContainerS01_Title/btn_top_start", "wait 4");
            Assert.True(Shown("ContainerS02_Prologue"));
            Assert.False(Shown("ContainerS00_Download"));
            Assert.False(Shown("ContainerS01_Title"));
            Assert.Equal(-1, PreviewLabs.PlayerPrefs.GetInt("loadedAssetBundleVersionPavilion08Japanese", -1));
        }

        /// <summary>
        /// Follows the loading cover. At 1.3 s the title is still shown and its material is still
        /// cached. Tapping the icon plays one sound and swaps loading_1 for action_1. At 2 s the
        /// title is gone and the title's atlas, material and music have left the caches. At 4 s the
        /// cover and its atlas are gone and the prologue has performed.
        /// </summary>
        static void SceneChange()
        {
            Through(new[] { "wait 10", "tap ContainerS01_Title/btn_top_start", "wait 1.3" });
            Assert.True(Shown("ContainerS01_Title"));
            Assert.Equal("loading_1", Play.Find("ContainerLoading/LoadingIcon").GetComponent<UISprite>().spriteName);
            Assert.NotNull(Play.Find("ContainerLoading/LoadingLabel"));
            Assert.Contains(Cached("materials"), k => k.Contains("bg_ttl_top"));
            Play.Do("tap ContainerLoading/LoadingIcon");
            Assert.Equal(1, Play.Count("SE plays SE_92_again"));
            Assert.Equal("action_1", Play.Find("ContainerLoading/LoadingIcon").GetComponent<UISprite>().spriteName);

            Play.Do("wait 0.7");
            Assert.False(Shown("ContainerS01_Title"));
            Assert.True(Shown("ContainerLoading"));
            string[] atlases = Play.Find("Root/Camera/Atlases").transform.Cast<Transform>().Select(t => t.name).ToArray();
            Assert.Contains("Pavilion08@Loading@Loading", atlases);
            Assert.DoesNotContain(atlases, a => a.StartsWith("Pavilion08@Title@"));
            Assert.DoesNotContain(Cached("materials"), k => k.Contains("bg_ttl_top"));
            Assert.DoesNotContain(Cached("audioClips"), k => k.Contains("BGM_title"));

            Play.Do("wait 2");
            Assert.False(Shown("ContainerLoading"));
            Assert.Null(Play.Find("Root/Camera/Atlases/Pavilion08@Loading@Loading"));
            Assert.True(Root().GetContainer<Controller.Pavilion08.S02_Prologue.Container>().performed);
        }

        /// <summary>
        /// At 14 s the prologue is still running. By 26 s, the same total ToApron waits, the apron
        /// scene is shown and its voice has played once.
        /// </summary>
        static void Prologue()
        {
            Through(new[] { "wait 10", "tap ContainerS01_Title/btn_top_start", "wait 14" });
            Assert.True(Shown("ContainerS02_Prologue"));
            Play.Do("wait 12");
            Assert.False(Shown("ContainerS02_Prologue"));
            Assert.True(Shown("ContainerS03_Apron"));
            Assert.Equal(1, Play.Count("Voice plays VO_10_choiceapron"));
        }

        static void Apron()
        {
            Through(ToApron);
            // An apron dropped on the empty background is cancelled: the next one dragged is the one put on.
            Play.Do("drag ContainerS03_Apron/icn_pro_apron_03 1636 1368", "wait 1");
            Assert.Null(Play.Find("ContainerS03_Apron/img_nav_next"));
            Assert.Null(Play.Find("ContainerS03_Apron/img_pro_apron_03"));
            Assert.Single(Play.Find("Root/Camera/ContainerS03_Apron").transform.Cast<Transform>(), t => t.name == "icn_pro_apron_03");

            Play.Do("drag ContainerS03_Apron/icn_pro_apron_01 ContainerS03_Apron/img_char_ch_03", "wait 2");
            Assert.NotNull(Play.Find("ContainerS03_Apron/img_pro_apron_01"));
            Assert.NotNull(Play.Find("ContainerS03_Apron/img_nav_next"));
            Play.Do("tap ContainerS03_Apron/img_nav_next", "wait 8");
            Assert.Equal(Pav08Storage.ApronTypeEnum.ApronCat, Pav08Storage.Instance.ApronType);
            Assert.True(Shown("ContainerS04_Menu"));
            Assert.False(Shown("ContainerS03_Apron"));
        }

        /// <summary>
        /// Without premium, tapping a locked banner asks for auth once and leaves the menu locked
        /// and open. After the pushed purchase, both locks are gone within 0.5 s, and banner 03
        /// stores MeatBall and moves to the mix.
        /// </summary>
        static void Menu()
        {
            Through(ToApron, ApronDone);
            Assert.Null(Play.Find("ContainerS04_Menu/img_pro_ma01_bnr/book_lock"));
            Assert.NotNull(Play.Find("ContainerS04_Menu/img_pro_ma02_bnr/book_lock"));
            Assert.NotNull(Play.Find("ContainerS04_Menu/img_pro_ma03_bnr/book_lock"));
            Play.Do("tap ContainerS04_Menu/img_pro_ma02_bnr", "wait 6");
            Assert.Equal(1, Play.Count("receive alvitro info (auth)"));
            Assert.False(AlvitroHelper.IsPremiumAccount);
            Assert.NotNull(Play.Find("ContainerS04_Menu/img_pro_ma02_bnr/book_lock"));
            Assert.Null(Play.Find("ContainerS04_Menu/img_pro_bnr_frame"));
            Assert.True(Shown("ContainerS04_Menu"));

            Play.PushPremium();
            Play.Do("wait 0.5");
            Assert.Null(Play.Find("ContainerS04_Menu/img_pro_ma02_bnr/book_lock"));
            Assert.Null(Play.Find("ContainerS04_Menu/img_pro_ma03_bnr/book_lock"));
            Play.Do("tap ContainerS04_Menu/img_pro_ma03_bnr", "wait 7");
            Assert.Equal(Pav08Storage.MainDishEnum.MeatBall, Pav08Storage.Instance.Maindish);
            Assert.True(Shown("ContainerS05_Mix"));
        }

        static void Mix()
        {
            Through(ToApron, ApronDone, MenuDone);
            // Soy before chicken is refused with NG and the icon stays. Skipping the first entry
            // of Ingredients avoids repeating its wait, since this test has already waited 3 s.
            Play.Do("wait 3", "drag ContainerS05_Mix/icn_ck_02_soy ContainerS05_Mix/img_ck_bowl", "wait 1");
            Assert.Equal(1, Play.Count("SE plays SE_00_NG"));
            Assert.NotNull(Play.Find("ContainerS05_Mix/icn_ck_02_soy"));
            Assert.Equal(0, Play.Count("SE plays SE_00_OK"));
            Play.Do(Ingredients.Skip(1).ToArray());
            Assert.Equal(4, Play.Count("SE plays SE_00_OK"));
            Assert.Null(Play.Find("ContainerS05_Mix/icn_ck_04_sap"));

            // Ten strokes plus a 4 s wait still leave the mix shown. Only the eleventh stroke and
            // the release move to the deep fryer, after exactly eleven mix sounds.
            Play.Do(Strokes.Take(10).ToArray());
            Play.Do("wait 4");
            Assert.True(Shown("ContainerS05_Mix"));
            Play.Do(Strokes.Skip(10).ToArray());
            Assert.Equal(11, Play.Count("SE plays SE_00_mix2"));
            Assert.True(Shown("ContainerS06_Deepfry"));
        }

        static void Deepfry()
        {
            Through(ToApron, ApronDone, MenuDone, Ingredients, Strokes, Pieces);
            Assert.Equal(1, Play.Count("SE plays SE_00_friedin"));
            Assert.NotNull(Play.Find("ContainerS06_Deepfry/img_ck_net"));
            Assert.True(Shown("ContainerS06_Deepfry"));
            Play.Do("drag 1136 1000 800 1000", "wait 10");
            Assert.True(Shown("ContainerS06_DeepfryComplete"));
            Assert.NotNull(Play.Find("ContainerS06_DeepfryComplete/img_ma01_dish"));
            Play.Do("tap ContainerS06_DeepfryComplete/img_nav_next", "wait 6");
            Assert.False(Shown("ContainerS06_DeepfryComplete"));
            Assert.True(Shown("ContainerS07_Lunchbox"));
        }

        static void Lunchbox()
        {
            // Box1 is the stored box before anything is dropped. Each drop replaces the stored box
            // and the target's sprite, and an icon used once still works on a later drop. The
            // arrange scene then shows the large texture for the last box chosen.
            Through(ToApron, ApronDone, MenuDone, Ingredients, Strokes, Pieces, DeepfryDone);
            Assert.Equal(Pav08Storage.LunchBoxTypeEnum.Box1, Pav08Storage.Instance.LunchBox);
            Play.Do("drag ContainerS07_Lunchbox/icn_lb_box05 ContainerS07_Lunchbox/img_lb_box01", "wait 2");
            Assert.Equal(Pav08Storage.LunchBoxTypeEnum.Box5, Pav08Storage.Instance.LunchBox);
            Assert.Equal("img_lb_box05", Play.Find("ContainerS07_Lunchbox/img_lb_box01").GetComponent<UISprite>().spriteName);
            // An icon dragged before can be dragged again.
            Play.Do("drag ContainerS07_Lunchbox/icn_lb_box03 ContainerS07_Lunchbox/img_lb_box01", "wait 2",
                "drag ContainerS07_Lunchbox/icn_lb_box05 ContainerS07_Lunchbox/img_lb_box01", "wait 2");
            Assert.Equal(Pav08Storage.LunchBoxTypeEnum.Box5, Pav08Storage.Instance.LunchBox);
            Play.Do("tap ContainerS07_Lunchbox/img_nav_next", "wait 8");
            Assert.True(Shown("ContainerS09_Arrange"));
            Assert.Contains(Play.Find("Root/Camera/ContainerS09_Arrange").GetComponentsInChildren<UITexture>(), t => t.mainTexture != null && t.mainTexture.name == "img_lb_box05_l");
        }

        static void Arrange()
        {
            Through(ToApron, ApronDone, MenuDone, Ingredients, Strokes, Pieces, DeepfryDone, LunchboxDone, Rice);
            Assert.Equal("img_lb_ri_01", Play.Find("ContainerS09_Arrange/Pav08Panel/img_lb_ri_01").GetComponent<UISprite>().spriteName);
            Assert.Equal(Pav08Storage.RiceBallEnum.Riceball1, Pav08Storage.Instance.Riceball1);
            Assert.Equal(Pav08Storage.RiceBallEnum.Riceball7, Pav08Storage.Instance.Riceball2);
            // Main dish, then a medium one dropped on its place: NG, and the place stays as it was.
            Play.Do(Dishes.Take(9).ToArray());
            Play.Do("drag ContainerS09_Arrange/Pav08Panel/icn_lb_m_01 936 368");
            Assert.Equal(1, Play.Count("SE plays SE_00_NG"));
            Assert.Null(Play.Find("ContainerS09_Arrange/Pav08Panel/img_lb_m_01"));
            Assert.StartsWith("Main:", Pav08Storage.Instance.LunchBoxSpace[0, 0]);
            Play.Do(Dishes.Skip(9).ToArray());
            Assert.DoesNotContain("empty", Pav08Storage.Instance.LunchBoxSpace.Cast<string>());
            Assert.NotNull(Play.Find("ContainerS09_Arrange/img_nav_ok"));

            // The no button clears every cell back to "empty" and removes the placed main dish. It
            // restores that dish's icon but keeps the rice, so Dishes can be replayed whole.
            Play.Do("tap ContainerS09_Arrange/img_nav_no", "wait 5");
            Assert.All(Pav08Storage.Instance.LunchBoxSpace.Cast<string>(), s => Assert.Equal("empty", s));
            Assert.Null(Play.Find("ContainerS09_Arrange/Pav08Panel/img_lb_ma_01"));
            Assert.NotNull(Play.Find("ContainerS09_Arrange/Pav08Panel/img_lb_ri_01"));
            Assert.NotNull(Play.Find("ContainerS09_Arrange/Pav08Panel/icn_lb_ma_01"));

            Play.Do(Dishes);
            Play.Do(ArrangeOk);
            string path = Root().capturedImagePath;
            Assert.StartsWith(Path.Combine(Application.persistentDataPath, "DCIM", "ZennoVik", "PretendLunchbox-"), path);
            Assert.True(Shown("ContainerS10_Epilogue"));
            Assert.False(Shown("ContainerS09_Arrange"));
            // Music stopped and asked for again by the same name plays again.
            Pav08Sound.StopBGM();
            Pav08Sound.PlayBGM("BGM_kitchen", 0.4f);
            Play.Do("wait 0.1");
            Assert.True(ZennoVik.ResourceLoader.instance.audioSourceBGM.isPlaying);
        }

        /// <summary>
        /// The photo texture is 1900 wide, and the captured file is not on disk at this point.
        /// Confirming the camera alert saves exactly one image to the gallery folder and sets
        /// isNotFirstTime. Next plays each closing voice once and leaves the back button fully
        /// opaque, and back returns to the title.
        /// </summary>
        static void Epilogue()
        {
            Through(ToApron, ApronDone, MenuDone, Ingredients, Strokes, Pieces, DeepfryDone, LunchboxDone, Rice, Dishes, ArrangeOk);
            UITexture photo = Play.Find("ContainerS10_Epilogue/Pav08Panel/Pav08Panel/Pav08Texture").GetComponent<UITexture>();
            Assert.Equal(1900, photo.mainTexture.width);
            Assert.False(File.Exists(Root().capturedImagePath));
            Assert.Equal("img_epi_apron_02_2", Play.Find("ContainerS10_Epilogue/img_epi_apron_02_2").GetComponent<UISprite>().spriteName);

            Play.Do("wait 13", "tap ContainerS10_Epilogue/Pav08Panel/icon_camera", "wait 1");
            Assert.Equal("[666666]拍照会保存到相册哟[-]", Play.Find("ContainerAlert/Content/ContentMessageOuter/ContentMessage").GetComponent<UILabel>().text);
            Play.Do("tap ContainerAlert/Content/Button", "wait 3");
            Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Gallery", "GokkoLand")));
            Assert.True(Pav08Storage.Instance.isNotFirstTime);

            Play.Do("tap ContainerS10_Epilogue/Pav08Panel/img_nav_next", "wait 12");
            Assert.Equal(1, Play.Count("Voice plays VO_98_goodboygirl"));
            Assert.Equal(1, Play.Count("Voice plays VO_99_happyboy&girl"));
            Assert.Null(Play.Find("ContainerS10_Epilogue/Pav08Texture").GetComponent<Collider2D>());
            Assert.Equal(1f, Play.Find("ContainerS10_Epilogue/btn_fin_back").GetComponent<UISprite>().alpha);
            Play.Do("tap ContainerS10_Epilogue/btn_fin_back", "wait 3");
            Assert.True(Shown("ContainerS01_Title"));
            Assert.False(Shown("ContainerS10_Epilogue"));
        }

        static void EscapeToTitle()
        {
            // Escape in the prologue opens the asking alert. 851 640 (x −285, y −128) is tapped as
            // a point, not a path. It closes the alert and play goes on to the apron. Confirming
            // the second alert's button returns to the title without an exception, and start then
            // works again.
            Through(new[] { "wait 10", "tap ContainerS01_Title/btn_top_start", "wait 5", "key Escape", "wait 1" });
            Assert.Equal("[666666]想要返回重新开始吗？[-]", Play.Find("ContainerAlert/Content/ContentMessageOuter/ContentMessage").GetComponent<UILabel>().text);
            Play.Do("tap 851 640", "wait 1");
            Assert.False(Shown("ContainerAlert"));
            Play.Do("wait 20");
            Assert.True(Shown("ContainerS03_Apron"));

            Play.Do("key Escape", "wait 1", "tap ContainerAlert/Content/Button", "wait 3");
            Assert.False(Shown("ContainerAlert"));
            Assert.False(Shown("ContainerS03_Apron"));
            Assert.True(Shown("ContainerS01_Title"));
            Assert.DoesNotContain(Play.Errors, error => error.Contains("Exception"));
            Play.Do("tap ContainerS01_Title/btn_top_start", "wait 4");
            Assert.True(Shown("ContainerS02_Prologue"));
        }

        static void ChildLock()
        {
            // The recommend button opens the lock with three stars. The TextColor sprite names the
            // wanted colour in lower case, for example text_ plus the enum name. Exactly one star
            // has that colour.
            Through(new[] { "wait 10", "tap ContainerS01_Title/btn_top_recommend", "wait 1" });
            ZennoVik.UI.ChildLock.Container childLock = Root().GetContainer<ZennoVik.UI.ChildLock.Container>();
            ZennoVik.UI.ChildLock.ButtonStar[] stars = Play.Find("Root/Camera/ContainerChildLock").GetComponentsInChildren<ZennoVik.UI.ChildLock.ButtonStar>();
            Assert.Equal(3, stars.Length);
            Assert.Equal("text_" + childLock.starColor.ToString().ToLower(), Play.Find("ContainerChildLock/Content/TextColor").GetComponent<UISprite>().spriteName);
            Vector3 right = stars.Single(s => s.starColor == childLock.starColor).transform.position;
            Vector3 wrong = stars.First(s => s.starColor != childLock.starColor).transform.position;
            // Right, right, wrong, right, right does not unlock, so the wrong tap restarts the
            // count. The sixth tap makes three right in a row, which logs Correct and opens the
            // advertise screen.
            TapAt(right);
            TapAt(right);
            TapAt(wrong);
            TapAt(right);
            TapAt(right);
            Play.Do("wait 1");
            Assert.True(Shown("ContainerChildLock"));
            Assert.Equal(0, Play.Count("ChildLock:Correct"));
            TapAt(right);
            Play.Do("wait 1");
            Assert.Equal(1, Play.Count("ChildLock:Correct"));
            Assert.False(Shown("ContainerChildLock"));
            Assert.True(Shown("ContainerS00_Advertise"));

            // Neither dismissal, by the close button or by Escape, runs the callback. After both,
            // the log holds one ChildLock:Close line.
            int unlocked = 0;
            ZennoVik.Utility.UI.ChildLock(() => unlocked++);
            Play.Do("wait 1", "tap ContainerChildLock/Content/ButtonClose", "wait 1");
            Assert.False(Shown("ContainerChildLock"));
            ZennoVik.Utility.UI.ChildLock(() => unlocked++);
            Play.Do("wait 1", "key Escape", "wait 1");
            Assert.False(Shown("ContainerChildLock"));
            Assert.Equal(0, unlocked);
            Assert.Equal(1, Play.Count("ChildLock:Close"));
        }

        static void UnjoinedScenes()
        {
            // Shows S08_Rice directly, since it is not joined to the chain. Drops at x 520 store
            // Riceball3 and Riceball5 in drop order, and next leads to the arrange scene.
            Through(new[] { "wait 10" });
            Root().HideContainer<Controller.Pavilion08.S01_Title.Container>();
            Root().ShowContainer<Controller.Pavilion08.S08_Rice.Container>();
            Play.Do("wait 3", "drag ContainerS08_Rice/icn_lb_ri_03 1656 968", "drag ContainerS08_Rice/icn_lb_ri_05 1656 568", "wait 1");
            Assert.Equal(Pav08Storage.RiceBallEnum.Riceball3, Pav08Storage.Instance.Riceball1);
            Assert.Equal(Pav08Storage.RiceBallEnum.Riceball5, Pav08Storage.Instance.Riceball2);
            Assert.NotNull(Play.Find("ContainerS08_Rice/img_lb_ri_03"));
            Play.Do("tap ContainerS08_Rice/img_nav_next", "wait 8");
            Assert.False(Shown("ContainerS08_Rice"));
            Assert.True(Shown("ContainerS09_Arrange"));

            Root().HideContainer<Controller.Pavilion08.S09_Arrange.Container>();
            // Cell strings have the form kind:atlas path:icon name. The assertions below expect
            // the complete scene to show an image named after the icon with img_ in place of icn_,
            // for example icn_lb_ma_02 becomes img_lb_ma_02.
            Pav08Storage.Instance.LunchBoxSpace[0, 0] = "Main:Pavilion08/Arrange/ArrangeMain:icn_lb_ma_02";
            Pav08Storage.Instance.LunchBoxSpace[4, 4] = "Small:Pavilion08/Arrange/ArrangeSmall:icn_lb_s_07";
            string photo = Path.Combine(Application.persistentDataPath, "photo.png");
            // Writes a 4×4 PNG as the captured photo, so the complete scene has an image file to
            // read.
            File.WriteAllBytes(photo, new Texture2D(4, 4).EncodeToPNG());
            Root().capturedImagePath = photo;
            Play.Do("wait 1");
            Root().ShowContainer<Controller.Pavilion08.S09_ArrangeComplete.Container>();
            Play.Do("wait 3");
            Assert.NotNull(Play.Find("ContainerS09_ArrangeComplete/Pav08Panel/img_lb_ma_02"));
            Assert.NotNull(Play.Find("ContainerS09_ArrangeComplete/Pav08Panel/img_lb_s_07"));
            Assert.NotNull(Play.Find("ContainerS09_ArrangeComplete/Pav08Panel/img_lb_ri_05"));
            // At 8 s after showing, the complete scene is still up. By 13 s it has handed over to
            // the epilogue by itself.
            Play.Do("wait 5");
            Assert.True(Shown("ContainerS09_ArrangeComplete"));
            Play.Do("wait 5");
            Assert.False(Shown("ContainerS09_ArrangeComplete"));
            Assert.True(Shown("ContainerS10_Epilogue"));
        }
    }
}
