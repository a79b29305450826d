using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Server;
using UnityEngine;
using Xunit;
using ZennoVik.UI.Menu;
using static Game.Tests.Play;

namespace Game.Tests
{
    // The app menu opened from the title: its data from the content server stand-in (or the bundled copy),
    // the carousel, the character, and the banners, advertisement and movies that open their links.
    public class MenuTests
    {
        [Fact] public void MenuComesFromTheServerAndTheCarouselMoves() => Isolated.Run(GetType(), nameof(Carousel));
        [Fact] public void BannerAdvertisementAndMovieOpenBehindTheLock() => Isolated.Run(GetType(), nameof(Links));
        [Fact] public void WithoutTheServerTheBundledMenuShowsAndANewOneReplacesIt() => Isolated.Run(GetType(), nameof(Fallback));

        const string MenuPath = "/ja_JP/common/get/application/menu";
        const string LinkPath = "/ja_JP/common/get/application/link";
        const string Menu = "Root/Camera/ContainerMenu";
        const string MenuButton = "tap Root/Camera/ContainerS01_Title/btn_top_menu";

        // A menu of eight (or count) entries whose banners are 10 to 17 pixels wide (so a banner tells its entry): apps,
        // but a pavilion (scene "Main") at 5 and a bundle at 6; the even ones have a movie. The images its
        // URLs name (the server's /img folder) are made in folder when one is given.
        static string MenuJson(int id, bool updated, string folder = null, int count = 8)
        {
            List<string> items = new List<string>();
            for (int i = 0; i < count; i++)
            {
                items.Add("{\"id\":" + (i + 1) + ",\"application_id\":" + (100 + i) + ",\"type\":" + (i == 5 ? 3 : i == 6 ? 2 : 1) + ",\"code\":\"Main\","
                    + "\"url_market\":\"https://market.example/app/" + i + "\",\"url_scheme\":\"menuapp" + i + "://open\","
                    + "\"url_image_banner\":\"https://www.content.example/img/banner" + i + ".png\","
                    + "\"url_image_building1\":\"https://www.content.example/img/building1.png\",\"url_image_building2\":\"https://www.content.example/img/building2.png\","
                    + "\"url_image_movie\":\"" + (i % 2 == 0 ? "https://www.content.example/img/movie.png" : "") + "\"}");
                if (folder != null)
                {
                    Png(Path.Combine(folder, "banner" + i + ".png"), 10 + i);
                }
            }
            if (folder != null)
            {
                Png(Path.Combine(folder, "building1.png"), 4);
                Png(Path.Combine(folder, "building2.png"), 5);
                Png(Path.Combine(folder, "movie.png"), 6);
            }
            return "{\"is_updated\":" + (updated ? "true" : "false") + ",\"application_menu_id\":" + id + ",\"application_menu_item_list\":[" + string.Join(",", items) + "]}";
        }

        static void Png(string file, int width)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new Texture2D(width, 4).EncodeToPNG());
        }

        static Item[] Items()
        {
            return Find(Menu).GetComponentsInChildren<Item>().OrderBy(item => item.transform.localPosition.x).ToArray();
        }

        // The banner widths across the screen, left to right.
        static int[] Banners()
        {
            return Items().Select(item => item.GetComponentInChildren<ItemBannerImage>().texture.mainTexture.width).ToArray();
        }

        static Item Centre()
        {
            return Items().Single(item => item.relativePosition == Item.RelativePosition.Center);
        }

        static void Carousel()
        {
            using (ContentServer server = Serve())
            {
                Put(server, MenuPath, MenuJson(5, true, Path.Combine(Folder(server), "img")));
                Start(null, "--host", "127.0.0.1:" + server.port);
                Do("wait 12", MenuButton, "wait 3");

                // The API is asked with what is stored (nothing yet); the answer and its images are kept.
                JsonElement request = Requests(server, MenuPath).Single();
                Assert.Equal("api.appmenu.example", Field(request, "headers", "Host"));
                Assert.Equal(new[] { "0", "0", "-1" }, new[] { "application_id", "last_retrieve_timestamp", "last_retrieve_application_menu_id" }.Select(name => Field(request, "query", name)));
                string folder = Path.Combine(Data, "ZennoVikMenu", "0000000005");
                Assert.Equal(File.ReadAllText(Path.Combine(Folder(server), MenuPath.TrimStart('/'))), File.ReadAllText(Path.Combine(folder, "data.json")));
                Assert.Equal(11, Directory.GetFiles(Path.Combine(folder, "image")).Length);
                Assert.Equal(5, ZennoVik.PlayerPrefs.GetInt("ZennoVikMenu_LastRetrieve_ApplicationMenuID", -1));
                Assert.True(ZennoVik.PlayerPrefs.GetInt("ZennoVikMenu_LastRetrieve_Timestamp", 0) > 0);

                // Seven entries around the fourth; the arrows move one step and wrap at the ends.
                Assert.Equal(new[] { 10, 11, 12, 13, 14, 15, 16 }, Banners());
                Do("tap " + Menu + "/ButtonMoveRight", "wait 1", "tap " + Menu + "/ButtonMoveRight", "wait 1");
                Assert.Equal(new[] { 12, 13, 14, 15, 16, 17, 10 }, Banners());
                for (int i = 0; i < 5; i++)
                {
                    Do("tap " + Menu + "/ButtonMoveLeft", "wait 1");
                }
                Assert.Equal(new[] { 15, 16, 17, 10, 11, 12, 13 }, Banners());
                Assert.Equal(-1f, Find(Menu + "/Character").transform.localScale.x);

                // The character changes costume under its effect, taking no tap until it is over.
                Do("tap " + Menu + "/Character", "wait 0.5");
                Assert.NotEqual("character_costume_default_", Find(Menu + "/Character").GetComponent<ZennoVik.Behaviour.SpriteAnimation>().imageNamePrefix);
                Assert.False(Find(Menu + "/Character").GetComponent<Collider2D>().enabled);
                Do("wait 1");
                Assert.True(Find(Menu + "/Character").GetComponent<Collider2D>().enabled);

                Do("tap " + Menu + "/ButtonBack", "wait 1");
                Assert.Null(Find(Menu));

                // A menu of two entries repeats them around the carousel, and moves both ways.
                Put(server, MenuPath, MenuJson(7, true, Path.Combine(Folder(server), "img"), 2));
                Do(MenuButton, "wait 3", "tap " + Menu + "/ButtonBack", "wait 1", MenuButton, "wait 3");
                Assert.Equal(new[] { 10, 11, 10, 11, 10, 11, 10 }, Banners());
                Do("tap " + Menu + "/ButtonMoveRight", "wait 1", "tap " + Menu + "/ButtonMoveRight", "wait 1", "tap " + Menu + "/ButtonMoveLeft", "wait 1");
                Assert.Equal(new[] { 11, 10, 11, 10, 11, 10, 11 }, Banners());
            }
        }

        static GameObject CentreOf<T>() where T : Component
        {
            return Centre().GetComponentInChildren<T>().gameObject;
        }

        static void Links()
        {
            using (ContentServer server = Serve())
            {
                Put(server, MenuPath, MenuJson(5, true, Path.Combine(Folder(server), "img")));
                Put(server, LinkPath, "{\"found_count\":1,\"application_link\":{\"destination_application_map\":{\"code\":\"adapp://open\"},"
                    + "\"failover_url\":\"https://market.example/ad\",\"image\":\"data:image/png;base64," + Convert.ToBase64String(new Texture2D(8, 6).EncodeToPNG()) + "\"}}");
                Put(server, "/ja_JP/common/app/introduction", "<html>movie</html>");
                Start(null, "--host", "127.0.0.1:" + server.port);
                Do("wait 12", MenuButton, "wait 3");

                // The advertisement comes in with the service's image and opens its app, then its page.
                Assert.Equal("10003", Field(Requests(server, LinkPath).Last(), "query", "type"));
                Assert.Equal(986f, Find(Menu + "/Advertise").transform.localPosition.x, 1);
                Assert.Equal(8, Find(Menu + "/Advertise/AdvertiseFrame/AdvertiseImage").GetComponent<UITexture>().mainTexture.width);
                Do("tap " + Menu + "/Advertise/AdvertiseFrame/AdvertiseImage");
                PassChildLock();
                Do("wait 1");
                Assert.Equal(new[] { "adapp://open", "https://market.example/ad" }, OpenedURLs());

                // A banner beside the centre does nothing; the centre's opens its app, then its market page.
                Tap(Items()[2].GetComponentInChildren<ItemBannerImage>().gameObject);
                Do("wait 1");
                Assert.Null(Find("Root/Camera/ContainerChildLock"));
                Tap(CentreOf<ItemBannerImage>());
                PassChildLock();
                Assert.Equal(new[] { "menuapp3://open", "https://market.example/app/3" }, OpenedURLs().Skip(2));

                // A movie plays in the web view with the music down, and its close button ends it.
                Do("tap " + Menu + "/ButtonMoveRight", "wait 1");
                AudioSource music = ZennoVik.ResourceLoader.instance.audioSourceBGM;
                float volume = music.volume;
                Tap(CentreOf<ButtonMoviePlay>());
                PassChildLock();
                Assert.True(WebViewShown());
                Assert.Equal("https://webview.service.example/ja_JP/common/app/introduction?application_id=104", WebMediator.url);
                Assert.Equal("104", Field(Requests(server, "/ja_JP/common/app/introduction").Single(), "query", "application_id"));
                Assert.Equal(0f, music.volume);
                Assert.NotNull(Find(Menu + "/ItemMovieBackground"));
                Do("tap " + Menu + "/ButtonMovieClose", "wait 1");
                Assert.False(WebViewShown());
                Assert.Equal("about:blank", WebMediator.url);
                Assert.Equal(volume, music.volume);
                Assert.Null(Find(Menu + "/ItemMovieBackground"));
                Assert.Null(Find(Menu + "/ButtonMovieClose"));
                Assert.Equal(4, OpenedURLs().Length);

                // A pavilion's banner loads its scene, with no lock.
                List<string> loaded = new List<string>();
                UnityEngine.SceneManagement.SceneManager.activeSceneChanged += (previous, scene) => loaded.Add(scene.name);
                Do("tap " + Menu + "/ButtonMoveRight", "wait 1");
                Tap(CentreOf<ItemBannerImage>());
                Do("wait 0.1");
                Assert.Equal(new[] { "Main" }, loaded);
                Assert.Null(Find(Menu));
                Assert.Equal(4, OpenedURLs().Length);
            }
        }

        static void Fallback()
        {
            using (ContentServer server = Serve())
            {
                // The server has no menu and no advertisement: the bundled copy is kept as menu 0 and shown.
                Start(null, "--host", "127.0.0.1:" + server.port);
                Do("wait 12", MenuButton, "wait 3");
                Assert.Equal(1, Count("[ServerError] 404 Not Found"));
                string bundled = Path.Combine(Player.Host.RepoRoot(), "StreamingAssets", "ZennoVikMenu", "0000000000");
                string saved = Path.Combine(Data, "ZennoVikMenu");
                Assert.Equal(File.ReadAllText(Path.Combine(bundled, "data.json")), File.ReadAllText(Path.Combine(saved, "0000000000", "data.json")));
                Assert.Equal(new[] { "blank.png" }, Directory.GetFiles(Path.Combine(saved, "0000000000", "image")).Select(Path.GetFileName));
                Assert.Equal(0, ZennoVik.PlayerPrefs.GetInt("ZennoVikMenu_LastRetrieve_ApplicationMenuID", -1));
                // Seven entries, each with the blank 180-pixel placeholder.
                Assert.Equal(Enumerable.Repeat(180, 7), Banners());
                Assert.Null(Find(Menu + "/Advertise"));
                Do("tap " + Menu + "/ButtonBack", "wait 1");
                // A failed request answers its callback once, and no later request answers it again.
                List<bool> results = new List<bool>();
                ZennoVik.Coroutiner.instance.StartCoroutine(Container.Retrieve(results.Add));
                Do("wait 1");

                // A new menu arrives while the bundled one shows; that one's folder stays until it is closed.
                Put(server, MenuPath, MenuJson(6, true, Path.Combine(Folder(server), "img")).Replace("img/banner", "img/wide"));
                for (int i = 0; i < 8; i++)
                {
                    Png(Path.Combine(Folder(server), "img", "wide" + i + ".png"), 20 + i);
                }
                Do(MenuButton, "wait 3");
                JsonElement request = Requests(server, MenuPath).Last();
                Assert.Equal(new[] { "0", "0" }, new[] { "last_retrieve_timestamp", "last_retrieve_application_menu_id" }.Select(name => Field(request, "query", name)));
                Assert.Equal(Enumerable.Repeat(180, 7), Banners());
                Assert.Equal(6, ZennoVik.PlayerPrefs.GetInt("ZennoVikMenu_LastRetrieve_ApplicationMenuID", -1));
                Assert.Equal(new[] { "0000000000", "0000000006" }, Directory.GetDirectories(saved).Select(Path.GetFileName).OrderBy(name => name));
                Assert.Equal(new[] { true }, results);
                Do("tap " + Menu + "/ButtonBack", "wait 1");

                // Unchanged on the server, the stored menu shows with nothing fetched, and the old one goes.
                Put(server, MenuPath, MenuJson(6, false));
                int images = Requests(server, "/img/wide0.png").Count;
                Do(MenuButton, "wait 3");
                request = Requests(server, MenuPath).Last();
                Assert.True(int.Parse(Field(request, "query", "last_retrieve_timestamp")) > 0);
                Assert.Equal("6", Field(request, "query", "last_retrieve_application_menu_id"));
                Assert.Equal(new[] { 20, 21, 22, 23, 24, 25, 26 }, Banners());
                Assert.Equal(images, Requests(server, "/img/wide0.png").Count);
                Assert.Equal(new[] { "0000000006" }, Directory.GetDirectories(saved).Select(Path.GetFileName));

                // With nothing stored, a new menu with an image the server lacks is not kept: the bundled one shows.
                Do("tap " + Menu + "/ButtonBack", "wait 1");
                Container.Clear();
                Put(server, MenuPath, MenuJson(8, true).Replace("img/banner", "img/none"));
                Do(MenuButton, "wait 3");
                Assert.Equal(Enumerable.Repeat(180, 7), Banners());
                Assert.Equal(0, ZennoVik.PlayerPrefs.GetInt("ZennoVikMenu_LastRetrieve_ApplicationMenuID", -1));
            }
        }
    }
}
