/*
 * Runs each network scenario as a private static method whose name an xUnit fact hands to
 * Isolated.Run. A scenario opens a ContentServer with Serve, stores its answers with Put, and
 * starts the player with a --host option aimed at that server. It then drives the game with
 * Play.Do waits, taps and the child lock. Finally it checks both the game's state and the requests
 * the server recorded, read back through Requests and Field. The download scenarios share a data
 * folder that DownloadOptions builds once per process, so DownloadSkipped relies on Download
 * having saved its bundle version first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Server;
using UnityEngine;
using Xunit;
using ZennoVik;
using static Game.Tests.Play;

namespace Game.Tests
{
    // Every job that goes over the network, run through the player against the content server stand-in with
    // data the test makes: HTTP, the API, Slack, the app links, the information, for-parents and advertise
    // screens, the app menu and the content download.
    public class NetworkTests
    {
        /// <summary>
        /// Each fact passes the class and the name of one scenario below, so renaming a scenario
        /// through nameof keeps the fact pointing at it.
        /// </summary>
        [Fact] public void HttpSendsQueryOrFormAndReportsSuccess() => Isolated.Run(GetType(), nameof(HttpRequests));
        [Fact] public void HttpFailsOnErrorAndRetriesOnTimeout() => Isolated.Run(GetType(), nameof(HttpFailures));
        [Fact] public void ApiCallsReachTheServerAndStoreTheDevice() => Isolated.Run(GetType(), nameof(ApiCalls));
        [Fact] public void SlackPostsItsPayloadToTheHook() => Isolated.Run(GetType(), nameof(SlackPosts));
        [Fact] public void AppLinkIconAndEpilogueAdOpenTheirAppBehindTheLock() => Isolated.Run(GetType(), nameof(AppLinks));

        /// <summary>
        /// The two runs go in this order on purpose: DownloadSkipped reads the bundle version that
        /// Download saved under the same per-process data folder, and run alone it would find
        /// nothing saved.
        /// </summary>
        [Fact] public void DownloadFollowsTheBundlesSavesTheVersionAndIsSkippedNextStart()
        {
            Isolated.Run(GetType(), nameof(Download));
            Isolated.Run(GetType(), nameof(DownloadSkipped));
        }
        [Fact] public void DownloadFailureAlertsAndBacksOutToTheTitle() => Isolated.Run(GetType(), nameof(DownloadFails));

        [Fact] public void InformationPagesMoveAndOpenTheirLinkBehindTheLock() => Isolated.Run(GetType(), nameof(InformationPages));
        [Fact] public void NoAnswerShowsNoLinkAndTheNewsMessageCloses() => Isolated.Run(GetType(), nameof(NothingToShow));
        [Fact] public void OfflineAsksNothing() => Isolated.Run(GetType(), nameof(Offline));

        [Fact] public void ForParentsAdvertiseAndAppLinksPagesOpenTheirPages() => Isolated.Run(GetType(), nameof(ParentAndWebPages));

        /// <summary>
        /// The advertise API path, used both to store the answer and to count the requests the
        /// title and the epilogue make.
        /// </summary>
        const string LinkPath = "/ja_JP/common/get/application/link";
        const string TitleIcon = "Root/Camera/ContainerS01_Title/AppLink/AppLinkIconPedestal/AppLinkIcon";

        /// <summary>
        /// Passes the server's loopback port as --host, so every host the player treats as its own
        /// is sent to this server; beforeStart is handed to Play.Start unchanged, for set-up that
        /// must happen before the game starts.
        /// </summary>
        static void Start(ContentServer server, Action beforeStart = null)
        {
            Play.Start(beforeStart, "--host", "127.0.0.1:" + server.port);
        }

        // A small PNG, as base64 for the API's "image" fields.
        static string Image(int width, int height)
        {
            // A new Texture2D of the given size, encoded as PNG; the tests later recognise the
            // picture only by its width, such as 8 for the ad.
            return Convert.ToBase64String(new Texture2D(width, height).EncodeToPNG());
        }

        static string Advertise(string code, string failover)
        {
            // Builds the answer by plain concatenation with no escaping, so code and failover must
            // not hold quotes or backslashes. The title and epilogue tests expect the code, not
            // the failover URL, to be opened, and they find the 8-pixel-wide image on screen.
            return "{\"found_count\":1,\"application_link\":{\"destination_application_map\":{\"code\":\"" + code + "\"},"
                + "\"failover_url\":\"" + failover + "\",\"image\":\"data:image/png;base64," + Image(8, 6) + "\"}}";
        }

        static void HttpRequests()
        {
            // Stores one plain file and one JSON answer, then makes a bare GET to the server's own
            // address and a form POST to a house host, comparing what each callback got with what
            // the server logged.
            using (ContentServer server = Serve())
            {
                Put(server, "/files/page.txt", "page body");
                Put(server, "/ja_JP/echo", "{\"ok\":true}");
                Start(server);
                // The two-second wait lets the player finish starting before HTTP is called
                // directly.
                Play.Do("wait 2");
                string body = null;
                Dictionary<string, string> headers = null;
                // Read just before the GET because the request's "_" query field holds Time.time
                // truncated to whole seconds; after the 2-second wait a time of about 2.3 gives
                // "2".
                int time = (int)Time.time;
                HTTP.GET("http://127.0.0.1:" + server.port + "/files/page.txt", new Dictionary<string, string> { { "q", "a b" } },
                    (text, h) => { body = text; headers = h; }, null, null);
                // A short wait is enough for the local server's answer to reach the success
                // callback, which stores the body and the header map.
                Play.Do("wait 0.1");
                Assert.Equal("page body", body);
                Assert.Contains("200", headers["STATUS"]);
                JsonElement get = Requests(server, "/files/page.txt").Single();
                Assert.Equal("GET", get.GetProperty("method").GetString());
                Assert.Equal("a b", Field(get, "query", "q"));
                Assert.Equal(time.ToString(), Field(get, "query", "_"));
                // A request to the bare loopback address carries no app headers; only the house
                // host below gets them.
                Assert.Null(Field(get, "headers", "X-APPLICATION-ID"));

                // A house host gets a form POST with the app's headers, https sent as http to the server.
                body = null;
                HTTP.POST("https://api.content.example/ja_JP/echo", new Dictionary<string, string> { { "name", "値" } }, (text, h) => body = text, null, null);
                Play.Do("wait 0.1");
                Assert.Equal("{\"ok\":true}", body);
                JsonElement post = Requests(server, "/ja_JP/echo").Single();
                Assert.Equal("POST", post.GetProperty("method").GetString());
                // The non-ASCII value checks that the form field arrives unchanged at the server.
                Assert.Equal("値", Field(post, "form", "name"));
                Assert.NotNull(Field(post, "form", "_"));
                Assert.Equal("api.content.example", Field(post, "headers", "Host"));
                Assert.Equal("0", Field(post, "headers", "X-APPLICATION-ID"));
                Assert.Equal("2272", Field(post, "headers", "X-DEVICE-WIDTH"));
                // No user device is registered in this run, so the device-id header is absent.
                Assert.Null(Field(post, "headers", "X-USER-DEVICE-ID"));
            }
        }

        static void HttpFailures()
        {
            // Checks two kinds of failure: an HTTP error status that is not retried, and a timeout
            // against a listener that accepts connections but never replies, which is retried
            // once.
            using (ContentServer server = Serve())
            {
                // A server that takes connections and never answers.
                TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
                // Port 0 lets the system pick a free loopback port, read back from LocalEndpoint
                // for the request URL.
                silent.Start();
                int connections = 0;
                List<TcpClient> held = new List<TcpClient>();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            // Accepted clients are kept in the list so their connections stay open
                            // and the request can only end by timing out.
                            held.Add(silent.AcceptTcpClient());
                            Interlocked.Increment(ref connections);
                        }
                    }
                    catch (SocketException)
                    {
                    }
                }) { IsBackground = true }.Start();

                Start(server);
                Play.Do("wait 2");
                List<string> failures = new List<string>();
                bool succeeded = false;
                // The house host is sent to the content server, which has no file at /missing and
                // answers 404.
                HTTP.GET("https://www.content.example/missing", null, (t, h) => succeeded = true, null, (code, message) => failures.Add(code + " " + message));
                Play.Do("wait 0.1");
                // The failure callback gets the error kind and the status text, joined here as
                // "ServerError 404 Not Found"; the success callback must not run.
                Assert.Equal(new[] { "ServerError 404 Not Found" }, failures);
                // Exactly one request proves an error status is not retried.
                Assert.Single(Requests(server, "/missing"));

                failures.Clear();
                // The extra arguments set a one-second timeout and one retry for this GET; the
                // failure callback runs once, after the retry also times out.
                HTTP.GET("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/slow", null, null, true, 1f, 1,
                    (t, h) => succeeded = true, null, (code, message) => failures.Add(code + " " + message));
                Play.Do("wait 0.2");
                Assert.Equal(new[] { "Timeout The request timed out (via program)." }, failures);
                // The accept thread counts the retry's connection on its own time.
                Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref connections) == 2, 5000));
                Assert.False(succeeded);
                silent.Stop();
            }
        }

        static void ApiCalls()
        {
            // Calls the API helpers directly and checks both what their callbacks receive and the
            // form fields and headers the server logged for each call.
            using (ContentServer server = Serve())
            {
                Put(server, "/ja_JP/common/get/application/link", "{\"found_count\":1,\"application_link\":{}}");
                // A JSON array rather than an object, so the announcement callback is expected to
                // get null.
                Put(server, "/ja_JP/common/get/announcement", "[1,2]");
                Put(server, "/ja_JP/common/set/user/device/register", "{\"user_device\":{\"id\":42}}");
                Put(server, "/ja_JP/common/set/user/token/register", "{}");
                Put(server, "/ja_JP/common/set/user/token/remove", "{}");
                Put(server, "/ja/pretendLand/set/count/play", "{}");
                Start(server);
                Play.Do("wait 2");

                IDictionary advertise = null;
                bool announcementAnswered = false;
                // Starts as a non-null Hashtable so that the Null assertion below can only pass if
                // the callback really ran and replaced it.
                IDictionary announcement = new Hashtable();
                // The third argument becomes the form's type field, checked as "2" below; the
                // announcement call passes none and sends an empty type.
                ZennoVik.Utility.APIBase.GetAdvertise(json => advertise = json, null, 2);
                ZennoVik.Utility.APIBase.GetAnnouncement(json => { announcementAnswered = true; announcement = json; }, null);
                ZennoVik.Utility.APIBase.RegisterUserDevice();
                Play.Do("wait 0.1");
                // The number in the JSON answer comes back boxed as a long, hence 1L.
                Assert.Equal(1L, advertise["found_count"]);
                Assert.True(announcementAnswered);
                Assert.Null(announcement);
                string hash = DeviceUtil.CreateDeviceHash();
                // RegisterUserDevice stores the id from the answer, 42, and the same hash
                // CreateDeviceHash gives, which the later token calls then send as headers.
                Assert.Equal(42, ZennoVik.PlayerPrefs.GetInt("userDeviceId", 0));
                Assert.Equal(hash, ZennoVik.PlayerPrefs.GetString("userDeviceHash", ""));

                // These two token calls run after the device was stored, so both must carry
                // X-USER-DEVICE-ID 42 and its hash.
                ZennoVik.Utility.APIBase.RegisterUserToken("token-1");
                ZennoVik.Utility.APIBase.RemoveUserToken("token-1");
                // This call goes to a /ja/pretendLand path rather than /ja_JP/common, with 3 sent
                // as its type field.
                global::Utility.API.SendCountPlay(3);
                Play.Do("wait 0.1");

                Assert.Equal("2", Field(Requests(server, "/ja_JP/common/get/application/link").Single(), "form", "type"));
                Assert.Equal("", Field(Requests(server, "/ja_JP/common/get/announcement").Single(), "form", "type"));
                JsonElement device = Requests(server, "/ja_JP/common/set/user/device/register").Single();
                Assert.Equal("POST", device.GetProperty("method").GetString());
                Assert.Equal(hash, Field(device, "form", "hash"));
                foreach (string path in new[] { "/ja_JP/common/set/user/token/register", "/ja_JP/common/set/user/token/remove" })
                {
                    JsonElement token = Requests(server, path).Single();
                    Assert.Equal("token-1", Field(token, "form", "token"));
                    Assert.Equal("42", Field(token, "headers", "X-USER-DEVICE-ID"));
                    Assert.Equal(hash, Field(token, "headers", "X-USER-DEVICE-HASH"));
                }
                Assert.Equal("3", Field(Requests(server, "/ja/pretendLand/set/count/play").Single(), "form", "type"));

                // A failed call reaches the failure callback and the log; the device stays as stored.
                File.Delete(Path.Combine(Play.Folder(server), "ja_JP/common/get/application/link"));
                bool failed = false;
                ZennoVik.Utility.APIBase.GetAdvertise(json => advertise = null, () => failed = true);
                Play.Do("wait 0.1");
                Assert.True(failed);
                // Exactly one log line shows that the error is logged once for the call, besides
                // reaching its failure callback.
                Assert.Equal(1, Play.Count("An error occured! [ServerError: 404 Not Found]"));
            }
        }

        static void SlackPosts()
        {
            // Posts to a Slack hook URL, which reaches the local server, and checks the JSON
            // payload sent in the form field "payload".
            using (ContentServer server = Serve())
            {
                Start(server);
                Play.Do("wait 2");
                Slack.PostMessage("https://hooks.slack.com/services/T1/B1/hook", "ビルド完了");
                // This wait keeps the plain message ahead of the attachment, which the indexes
                // posts[0] and posts[1] below depend on.
                Play.Do("wait 0.1");
                // Pure red, Color(1, 0, 0), should be sent as "#FF0000"; pretext is left unset and
                // must not appear in the payload.
                Slack.PostAttachment("https://hooks.slack.com/services/T1/B1/hook", new Slack.Attachment { title = "Build 12", text = "ok", color = new Color(1f, 0f, 0f) });
                // PostMessageToBuild posts to its own hook path, checked separately at the end, so
                // only two posts reach the hook above.
                Slack.PostMessageToBuild("build");
                Play.Do("wait 0.1");

                List<JsonElement> posts = Requests(server, "/services/T1/B1/hook");
                Assert.Equal(2, posts.Count);
                Assert.All(posts, p => Assert.Equal("POST", p.GetProperty("method").GetString()));
                // The hook is not a house host, so the app headers are left off.
                Assert.All(posts, p => Assert.Null(Field(p, "headers", "X-APPLICATION-ID")));
                JsonElement message = JsonDocument.Parse(Field(posts[0], "form", "payload")).RootElement;
                Assert.Equal("ビルド完了", message.GetProperty("text").GetString());
                JsonElement attachment = JsonDocument.Parse(Field(posts[1], "form", "payload")).RootElement.GetProperty("attachments")[0];
                Assert.Equal("Build 12", attachment.GetProperty("title").GetString());
                Assert.Equal("#FF0000", attachment.GetProperty("color").GetString());
                Assert.False(attachment.TryGetProperty("pretext", out _));
                Assert.Equal("build", JsonDocument.Parse(Field(Requests(server, "/services/BUILD_WEBHOOK_PLACEHOLDER").Single(), "form", "payload")).RootElement.GetProperty("text").GetString());
            }
        }

        static void AppLinks()
        {
            // Checks the title's app-link icon first, then the epilogue's ad. Each one takes its
            // image from the advertise answer, and a tap passes the child lock before the answer's
            // code is opened.
            using (ContentServer server = Serve())
            {
                Put(server, LinkPath, Advertise("zennovik-app://open/7", "https://market.example/app/7"));
                Start(server);
                // Twelve seconds lets the title load and show the icon from the advertise answer.
                Play.Do("wait 12");
                UITexture icon = Play.Find(TitleIcon).GetComponent<UITexture>();
                // Width 8 is the image built by Advertise, and alpha 1 means the icon is fully
                // shown.
                Assert.Equal(8, icon.mainTexture.width);
                Assert.Equal(1f, icon.alpha);
                Assert.Equal("1", Field(Requests(server, LinkPath).Single(), "form", "type"));
                Play.Do("tap " + TitleIcon);
                PassChildLock();
                // The code is opened, not the failover URL.
                Assert.Equal(new[] { "zennovik-app://open/7" }, Play.OpenedURLs());

                // The epilogue's ad: the image of the answer, a tap through the lock to the app link.
                Put(server, LinkPath, Advertise("zennovik-app://open/9", "https://market.example/app/9"));
                // A captured photo is written and set on the Root controller before the switch to
                // the epilogue, which reads capturedImagePath.
                string photo = Path.Combine(Play.Data, "photo.png");
                File.WriteAllBytes(photo, new Texture2D(1900, 1216).EncodeToPNG());
                Controller.Pavilion08.Root root = Play.Find("Root").GetComponent<Controller.Pavilion08.Root>();
                root.capturedImagePath = photo;
                root.ToggleContainer<Controller.Pavilion08.S10_Epilogue.Container, Controller.Pavilion08.S01_Title.Container>();
                Play.Do("wait 26");
                GameObject epilogue = Play.Find("Root/Camera/ContainerS10_Epilogue");
                // The ad is only reached after the epilogue's next-page button is tapped.
                Tap(epilogue.GetComponentsInChildren<UISprite>().First(s => s.spriteName == "img_nav_next").gameObject);
                Play.Do("wait 10");
                // The only texture 8 pixels wide in the epilogue is the ad from the new answer.
                UITexture ad = epilogue.GetComponentsInChildren<UITexture>().Single(t => t.mainTexture != null && t.mainTexture.width == 8);
                Assert.Equal(1f, ad.alpha);
                // The epilogue's request is the last one the server logged, and it is sent with an
                // empty type, unlike the title's "1".
                Assert.Equal("", Field(Requests(server, LinkPath).Last(), "form", "type"));
                Tap(ad.gameObject);
                PassChildLock();
                // The opened URLs build up over the test, so the title's code comes first and the
                // epilogue's second.
                Assert.Equal(new[] { "zennovik-app://open/7", "zennovik-app://open/9" }, Play.OpenedURLs());
            }
        }

        /// <summary>
        /// The title's start button; it starts the bundle download when the bundles are not yet
        /// saved.
        /// </summary>
        const string StartButton = "Root/Camera/ContainerS01_Title/btn_top_start";
        /// <summary>
        /// The folder on the server where the player asks for the bundles; every bundle name below
        /// is joined to it.
        /// </summary>
        const string BundleFolder = "/bundles/0000/000003/Android/";

        // A Resources folder beside the repository's: its resource list adds five Pavilion08 atlases in asset
        // bundles of version 3, and BuildSetting names the bundle hosts. The data folder is the same for every
        // start of one test process, so a second start finds what the first saved.
        static string[] DownloadOptions(ContentServer server, string data)
        {
            // Keyed by process id, so each test process gets its own folder and the two download
            // runs in one process share it.
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", "download-" + Environment.ProcessId);
            string resources = Path.Combine(dir, "Resources");
            // The copy and its edits happen only the first time; later calls in the same process
            // reuse the folder unchanged, with whatever the player saved under it.
            if (!Directory.Exists(resources))
            {
                string repo = Path.Combine(Player.Host.RepoRoot(), "Resources");
                foreach (string file in Directory.GetFiles(repo, "*", SearchOption.AllDirectories))
                {
                    string copy = Path.Combine(resources, Path.GetRelativePath(repo, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
                string list = Path.Combine(resources, "TextAssets", "ResourceList", "Android.txt");
                // Five extra tab-separated lines, one per pack numbered 1 to 5, are appended to
                // the Android resource list.
                File.AppendAllLines(list, Enumerable.Range(1, 5).Select(i => "1\t1-0\tPavilion08/Download/Pack0" + i + "\t0\t0\t3"));
                // The build setting is replaced outright with the bundle version and the two
                // bundle hosts; the Download test checks that bundles are fetched through the raw
                // host.
                File.WriteAllText(Path.Combine(resources, "Settings", "BuildSetting.asset"), "{ \"m_Script\": \"ZennoVik.Setting.BuildSetting\", "
                    + "\"_assetBundleVersion\": 3, \"_URLProductionCDN\": \"https://cdn.bundles.example/bundles\", \"_URLProductionRaw\": \"https://raw.bundles.example/bundles\" }");
            }
            // The data argument picks a subfolder under the shared folder, so "data-fail" keeps
            // the failing run apart from the saved version of "data".
            return new[] { "--host", "127.0.0.1:" + server.port, "--resources", resources, "--data", Path.Combine(dir, data) };
        }

        // The server holds the first count of the five bundles; the game starts and its start button is tapped.
        static void StartDownload(ContentServer server, int count, string data, string wait)
        {
            for (int i = 1; i <= count; i++)
            {
                // Each stored bundle is a small text body, so the server only needs to hold a file
                // under the name the player asks for; count below 5 leaves the later packs
                // missing.
                Put(server, BundleFolder + "Atlas@Pavilion08@Download@Pack0" + i + ".unity3d", "Pack0" + i + " Atlases/Pavilion08/Download/Pack0" + i + "\n");
            }
            Play.Start(null, DownloadOptions(server, data));
            // The last step's wait is the caller's own, chosen so the download is still running
            // when the caller starts looking.
            Play.Do("wait 12", "tap " + StartButton, wait);
        }

        static void Download()
        {
            using (ContentServer server = Serve())
            {
                // All five packs are stored, so the download should finish.
                StartDownload(server, 5, "data", "wait 1");

                // One bundle is asked for a frame, and the bar's clip grows by a fifth as each one arrives.
                List<float> bar = new List<float>();
                // Samples the clip x every 0.02 s for at most 100 samples, skipping samples taken
                // before the bar appears and stopping once it is gone after at least one sample.
                for (int frame = 0; frame < 100; frame++)
                {
                    GameObject mask = Play.Find("Root/Camera/ContainerS00_Download/Progress/ProgressMask");
                    if (mask != null && mask.GetComponent<UIPanel>() != null)
                    {
                        bar.Add((float)Math.Round(mask.GetComponent<UIPanel>().baseClipRegion.x, 1));
                    }
                    else if (bar.Count > 0)
                    {
                        break;
                    }
                    Play.Do("wait 0.02");
                }
                // Each arrival adds a fifth of 867, that is 173.4: -867, -693.6, -520.2, -346.8,
                // -173.4, each rounded to one place.
                Assert.Equal(new[] { -867f, -693.6f, -520.2f, -346.8f, -173.4f }, bar.Distinct());
                // Four samples above the start value means each of the later values was seen in
                // exactly one sample, one bundle after another, while the start value may repeat.
                Assert.Equal(4, bar.Count(x => x > -867f));
                Assert.All(Enumerable.Range(1, 5), i => Assert.Single(Requests(server, BundleFolder + "Atlas@Pavilion08@Download@Pack0" + i + ".unity3d")));
                Assert.Equal("raw.bundles.example", Field(Requests(server, BundleFolder + "Atlas@Pavilion08@Download@Pack01.unity3d")[0], "headers", "Host"));
                // Version 3 from the build setting is saved once every pack has arrived;
                // DownloadSkipped later relies on this value.
                Assert.Equal(3, PreviewLabs.PlayerPrefs.GetInt("loadedAssetBundleVersionPavilion08Japanese", -1));
                Play.Do("wait 3");
                Assert.NotNull(Play.Find("Root/Camera/ContainerS02_Prologue"));
                Assert.Null(Play.Find("Root/Camera/ContainerS00_Download"));
            }
        }

        // The next start reads the saved version from the file and goes straight on, asking nothing.
        static void DownloadSkipped()
        {
            using (ContentServer server = Serve())
            {
                // Same "data" subfolder as Download, so the saved version is found and no download
                // is needed.
                Play.Start(null, DownloadOptions(server, "data"));
                Play.Do("wait 12", "tap " + StartButton, "wait 1.2");
                // Shortly after the tap, the download screen's character is not there, showing
                // that the download screen was not shown.
                Assert.Null(Play.Find("Root/Camera/ContainerS00_Download/Character"));
                Play.Do("wait 3");
                Assert.NotNull(Play.Find("Root/Camera/ContainerS02_Prologue"));
                // No line of the server log names a bundle path, so nothing was fetched.
                Assert.DoesNotContain(File.ReadAllLines(server.logFile), line => line.Contains("/bundles/"));
            }
        }

        // The last bundle is missing: its failure comes after every bundle was asked for, and OK backs out to the title.
        static void DownloadFails()
        {
            using (ContentServer server = Serve())
            {
                // Only four packs are stored, so Pack05 answers 404 and the download fails.
                StartDownload(server, 4, "data-fail", "wait 2");
                // While the alert is up, the start button's collider is off, so the title cannot
                // be tapped behind it.
                Assert.False(Play.Find(StartButton).GetComponent<Collider2D>().enabled);
                Assert.Contains("网络异常", Play.Find("Root/Camera/ContainerAlert/Content/ContentTitle").GetComponent<UILabel>().text);
                Play.Do("tap Root/Camera/ContainerAlert/Content/Button", "wait 1");
                Assert.Null(Play.Find("Root/Camera/ContainerAlert"));
                Assert.Null(Play.Find("Root/Camera/ContainerS00_Download"));
                Assert.NotNull(Play.Find("AlvitroGlobal/Canvas/ValraDexUIRoot/ValraDexButtons"));
                // A failed download saves no version, so the key keeps the default -1.
                Assert.Equal(-1, PreviewLabs.PlayerPrefs.GetInt("loadedAssetBundleVersionPavilion08Japanese", -1));
                Play.Do("tap " + StartButton, "wait 2");
                Assert.NotNull(Play.Find("Root/Camera/ContainerAlert/Content/ContentTitle"));
                // Two requests for Pack05, one per tap of start, show that a new try asks again
                // rather than reusing the failure.
                Assert.Equal(2, Requests(server, BundleFolder + "Atlas@Pavilion08@Download@Pack05.unity3d").Count);
            }
        }

        const string NewsPath = "/ja_JP/common/get/announcement";
        const string News = "Root/Camera/ContainerS00_Information";

        static void InformationPages()
        {
            using (ContentServer server = Serve())
            {
                // One image string is shared by both announcements; the second one has an empty
                // app URL.
                string image = "data:image/png;base64," + Image(8, 6);
                Put(server, NewsPath, "{\"found_count\":2,\"announcement_list\":[{\"image\":\"" + image + "\",\"url_app\":\"zennovik-news://1\",\"url_web\":\"https://www.content.example/news/1\"},"
                    + "{\"image\":\"" + image + "\",\"url_app\":\"\",\"url_web\":\"https://www.content.example/news/2\"}]}");
                Start(server);
                Play.Do("wait 12", "tap Root/Camera/ContainerS01_Title/btn_top_info", "wait 2");
                Controller.Pavilion08.S00_Information.Items items = Play.Find(News + "/Items").GetComponent<Controller.Pavilion08.S00_Information.Items>();
                Assert.Equal(2, items.itemList.Count);
                Assert.Equal(8, items.itemList[1].itemContent.texture.mainTexture.width);
                // On the first page the left button has no collider, so it cannot be tapped.
                Assert.Null(Play.Find(News + "/ButtonMoveLeft").GetComponent<BoxCollider2D>());

                Play.Do("tap " + News + "/ButtonMoveRight", "wait 2");
                Assert.Equal(1, items.currentIndex);
                // Each page is 1200 wide, so index 1 puts the items at x = -1200.
                Assert.Equal(-1200f, items.transform.localPosition.x, 1);
                Assert.Null(Play.Find(News + "/ButtonMoveRight").GetComponent<BoxCollider2D>());
                Tap(items.itemList[1].itemContent.gameObject);
                PassChildLock();
                // The second announcement has no app URL, so passing the lock opens nothing, not
                // even its web URL.
                Assert.Empty(Play.OpenedURLs());

                Play.Do("tap " + News + "/ButtonMoveLeft", "wait 2");
                Assert.Equal(0, items.currentIndex);
                Tap(items.itemList[0].itemContent.gameObject);
                PassChildLock();
                Assert.Equal(new[] { "zennovik-news://1" }, Play.OpenedURLs());
                Play.Do("tap " + News + "/ButtonClose", "wait 1");
                Assert.Null(Play.Find(News));
            }
        }

        static string NewsMessage()
        {
            // Play.Find returns null once the news screen has closed, so this helper is only used
            // while the screen is open.
            return Play.Find(News + "/Message").GetComponent<UILabel>().text;
        }

        static void NothingToShow()
        {
            using (ContentServer server = Serve())
            {
                // A found_count of 0 in each answer means there is no ad and no news.
                Put(server, LinkPath, "{\"found_count\":0}");
                Put(server, NewsPath, "{\"found_count\":0,\"announcement_list\":[]}");
                Start(server);
                Play.Do("wait 12");
                Assert.Single(Requests(server, LinkPath));
                // With no ad, the title does not create the icon pedestal at all.
                Assert.Null(Play.Find("Root/Camera/ContainerS01_Title/AppLink/AppLinkIconPedestal"));

                Play.Do("tap Root/Camera/ContainerS01_Title/btn_top_info", "wait 2");
                Assert.Equal("お知らせはありません", NewsMessage());
                // The empty-news message closes the screen by itself within 4.5 s.
                Play.Do("wait 4.5");
                Assert.Null(Play.Find(News));

                // Deleting the news answer makes the second request return 404, which gives the
                // failure message instead of the empty one.
                File.Delete(Path.Combine(Play.Folder(server), NewsPath.TrimStart('/')));
                Play.Do("tap Root/Camera/ContainerS01_Title/btn_top_info", "wait 2");
                Assert.Equal("お知らせの取得に失敗しました", NewsMessage());
                Play.Do("wait 4.5");
                Assert.Null(Play.Find(News));
            }
        }

        // With the network unreachable, the title asks for no ad and the news screen fails at once.
        static void Offline()
        {
            using (ContentServer server = Serve())
            {
                Put(server, LinkPath, Advertise("zennovik-app://open/7", "https://market.example/app/7"));
                // Reachability is set before start, so the title's first ad request already sees
                // the device as offline.
                Start(server, () => Application.internetReachability = NetworkReachability.NotReachable);
                Play.Do("wait 12", "tap Root/Camera/ContainerS01_Title/btn_top_info", "wait 2");
                Assert.Null(Play.Find("Root/Camera/ContainerS01_Title/AppLink/AppLinkIconPedestal"));
                Assert.Equal("お知らせの取得に失敗しました", NewsMessage());
                // The server never got any request, so no log file was written.
                Assert.False(File.Exists(server.logFile));
            }
        }

        static void ParentAndWebPages()
        {
            // Visits the for-parents, advertise and app-links pages, and checks the URL each one
            // opens or loads in the web view, with its margin and host.
            using (ContentServer server = Serve())
            {
                Put(server, "/ja/common/moreApps/pretendLunchBox", "<html>apps</html>");
                Start(server);
                Play.Do("wait 12", "tap Root/Camera/ContainerS01_Title/btn_top_parents", "wait 2");
                const string parents = "Root/Camera/ContainerS00_ForParent";
                // After the two-second wait the for-parents page sits at y = 0.
                Assert.Equal(0f, Play.Find(parents).transform.localPosition.y, 1);
                Play.Do("tap " + parents + "/ButtonAgreement");
                PassChildLock();
                // The agreement link opens in the system only after the child lock is passed.
                Assert.Equal(new[] { "https://www.content.example/ja/app/code0017/agreement/Android" }, Play.OpenedURLs());
                Play.Do("tap " + parents + "/ButtonClose", "wait 2");
                Assert.Null(Play.Find(parents));

                // The advertise page opens behind the lock and loads its page from the web view host.
                Play.Do("tap Root/Camera/ContainerS01_Title/btn_top_recommend");
                PassChildLock();
                Assert.True(Play.WebViewShown());
                // The page is fetched from the web view host, which also goes to the local server,
                // as the Host header below shows.
                Assert.Equal("https://wv.content.example/ja/common/moreApps/pretendLunchBox", WebMediator.url);
                // The advertise page sets a top margin of 156 for its web view; the app-links page
                // uses 140.
                Assert.Equal(1, Play.Count("WebMediator: SetMargin 0 156 0 0"));
                Assert.Equal("wv.content.example", Field(Requests(server, "/ja/common/moreApps/pretendLunchBox").Single(), "headers", "Host"));
                Assert.Equal(1, Play.Count("WebMediator: loaded https://wv.content.example/ja/common/moreApps/pretendLunchBox"));
                Play.Do("tap Root/Camera/ContainerS00_Advertise/ButtonClose", "wait 2");
                Assert.False(Play.WebViewShown());
                // Closing the page resets the web view to about:blank as well as hiding it.
                Assert.Equal("about:blank", WebMediator.url);
                Assert.Null(Play.Find("Root/Camera/ContainerS00_Advertise"));

                // The app links page: the web page host's top, under a 140 margin; a missing page still closes.
                Play.Find("Root").GetComponent<Controller.Pavilion08.Root>().ShowContainer<ZennoVik.UI.CommonLinks.Container>();
                Play.Do("wait 2");
                Assert.True(Play.WebViewShown());
                Assert.Equal("https://www.content.example", WebMediator.url);
                Assert.Equal(1, Play.Count("WebMediator: SetMargin 0 140 0 0"));
                Assert.Single(Requests(server, "/"));
                // The server has nothing stored at "/", so the page loads with a 404 and still
                // shows, and it can be closed.
                Assert.Equal(1, Play.Count("WebMediator: loaded https://www.content.example (404 Not Found)"));
                Play.Do("tap Root/Camera/ContainerCommonLinks/ButtonClose", "wait 2");
                Assert.False(Play.WebViewShown());
                Assert.Null(Play.Find("Root/Camera/ContainerCommonLinks"));
                // The back key closes it with its web view too.
                Play.Find("Root").GetComponent<Controller.Pavilion08.Root>().ShowContainer<ZennoVik.UI.CommonLinks.Container>();
                // The page is opened again to check that Escape closes it along with its web view,
                // the same as its close button.
                Play.Do("wait 2", "key Escape", "wait 1");
                Assert.False(Play.WebViewShown());
                Assert.Null(Play.Find("Root/Camera/ContainerCommonLinks"));
            }
        }
    }
}
