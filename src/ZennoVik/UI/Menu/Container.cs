/*
 * Shows a carousel menu of items read from a saved JSON document, and keeps that document and its
 * images on local storage. Retrieve asks the server whether the menu changed and saves the JSON
 * under a folder named by the ten-digit menu id. It then starts one download coroutine per image
 * and an observer that stores the id in PlayerPrefs once every counted unit has finished.
 * RetrieveFromStreamingAssets seeds the same layout from bundled files as id 0. Perform calls
 * Load, which builds seven Item slots from the stored menu and prunes old folders; Move shifts
 * everything one slot and swaps the outermost item. The static counters and ids are shared by all
 * these paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using ZennoVik.Component;
using ZennoVik.Setting;
using ZennoVik.Utility;
using Application = UnityEngine.Application;

namespace ZennoVik.UI.Menu
{
    public class Container : ZennoVik.Component.Container, IBase
    {
        // 出入ゲート移動 - 移動に利用されるポジション
        public enum MoveDirection
        {
            /// <summary>
            /// The values serve as signed steps: added to currentIndex, multiplied by 3 to find the
            /// incoming slot, and by -400 for the x offset of a move.
            /// </summary>
            Left = -1,
            Right = 1
        }

        #region Constant
        // View - 移動にかかる時間
        public const float MOVE_DURATION = 0.25f;

        // Download - 同時ダウンロード件数
        private const int MAX_PARALELL_DOWNLOAD_COUNT = 3;

        // Cloud - 雲の個数
        private const int CLOUD_COUNT = 4;

        // File
        private const string BASE_DIRECTORY_PATH = "ZennoVikMenu";
        /// <summary>
        /// {0:D10} pads the menu id to ten digits, so id 42 gives the folder 0000000042 with image/
        /// plus the URL's file name, or data.json; CleanUp compares folder names in the same
        /// format.
        /// </summary>
        private const string IMAGE_FILE_PATH = "{0:D10}/image/{1}";
        private const string JSON_FILE_PATH = "{0:D10}/data.json";

        // PlayerPrefsKey
        private const string PPKEY_LAST_RETRIEVE_TIMESTAMP = "ZennoVikMenu_LastRetrieve_Timestamp";
        /// <summary>
        /// Readiness checks read this key with a default of -1, meaning no menu stored yet; any id
        /// of 0 or more counts as ready.
        /// </summary>
        private const string PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID = "ZennoVikMenu_LastRetrieve_ApplicationMenuID";
        #endregion

        #region Attributes
        // Background
        public Background background;

        // Field
        public Field field;

        // Billboard (広告バナー)
        public Advertise advertise;

        // Character
        public Character character;

        // ItemMovieBackground
        public ItemMovieBackground itemMovieBackground;

        // BGMの音量
        private float _originalBGMVolume;

        // メニュー画面を閉じた時に実行されるコールバック
        private OnCloseMenu _onCloseMenu;

        // パビリオンアイコンをタップした時に実行されるコールバック
        private OnStartPavilion _onStartPavilion;

        // 現在の表示位置
        private int _currentIndex;

        // DLの状態
        private static int _countDownloading;
        /// <summary>
        /// During one Retrieve, the first counter holds units started and the second units
        /// finished; the request is one unit and each image another. They are static, so they
        /// outlive any Container instance.
        /// </summary>
        private static int _countDownloaded;

        // Itemデータ一覧
        private List<Item.Data> itemDataList = new List<Item.Data>();

        // 表示中のItem
        private LinkedList<Item> itemList = new LinkedList<Item>();

        // DL対象ApplicationMenuID
        private static int _retrievingApplicationMenuId = -1;

        // 表示対象ApplicationMenuID
        private static int _displayingApplicationMenuId = -1;
        #endregion

        #region Delegate
        // メニュー画面を閉じた時に実行されるコールバック
        public delegate void OnCloseMenu();

        // パビリオンアイコンをタップした時に実行されるコールバック
        public delegate void OnStartPavilion(string pavilionName);

        // イベント取得完了コールバック
        public delegate void OnCompleteRetrieve(bool result);
        #endregion

        #region Property
        public float originalBGMVolume
        {
            get
            {
                return _originalBGMVolume;
            }
            set
            {
                if (_originalBGMVolume != value)
                {
                    _originalBGMVolume = value;
                }
            }
        }

        public OnCloseMenu onCloseMenu
        {
            get
            {
                return _onCloseMenu;
            }
            set
            {
                if (_onCloseMenu != value)
                {
                    _onCloseMenu = value;
                }
            }
        }

        public OnStartPavilion onStartPavilion
        {
            get
            {
                return _onStartPavilion;
            }
            set
            {
                if (_onStartPavilion != value)
                {
                    _onStartPavilion = value;
                }
            }
        }

        /// <summary>
        /// Index into itemDataList of the entry shown in the centre slot.
        /// </summary>
        public int currentIndex
        {
            get
            {
                return _currentIndex;
            }
            set
            {
                if (_currentIndex != value)
                {
                    _currentIndex = value;
                }
            }
        }
        #endregion

        #region Public method
        // Prepare
        public override void Prepare()
        {
            base.Prepare();

            // データ取得済かどうか判定
            prepareDelegate += () => {
                // The added check reports not ready until a menu id has been stored, the same test
                // as CanRender.
                if (PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1) < 0) return false;
                return true;
            };
        }

        // Perform
        public override IEnumerator Perform()
        {
            // Perform親
            yield return StartCoroutine(base.Perform());

            // Background
            background = Instantiate<Background>();

            // Field
            field = Instantiate<Field>();

            // Button
            Instantiate<ButtonBack>(Anchor.Side.TopLeft);
            Instantiate<ButtonMoveLeft>(Anchor.Side.BottomLeft);
            Instantiate<ButtonMoveRight>(Anchor.Side.BottomRight);

            // Billboard(広告バナー)
            advertise = Instantiate<Advertise>(Anchor.Side.MiddleRight);

            // Character
            character = Instantiate<Character>();

            // Cloud
            Cloud.ShufflePositionList();
            // The fixed clouds are numbered 0 to CLOUD_COUNT - 1 and marked BeforeRender, after
            // the position list has been shuffled once; GenerateRandomCloud adds AfterRender
            // clouds later.
            for (int index = 0; index < CLOUD_COUNT; index++)
            {
                var cloud = Instantiate<Cloud>();
                cloud.index = index;
                cloud.generateType = Cloud.GenerateType.BeforeRender;
            }
            GenerateRandomCloud();

            // Load
            Load();

            // Offset調整
            position = new Vector3(0, 0, position.z);
        }

        // OnDestroy
        public override void OnDestroy()
        {
            // After the base teardown, the displayed id is cleared so a later CleanUp may delete
            // this menu's folder if it is neither stored nor being retrieved.
            base.OnDestroy();

            // 表示対象ID初期化
            _displayingApplicationMenuId = -1;
        }

        // 表示可能かどうかチェック
        public static bool CanRender()
        {
            // True once ObserveCompleteRetrieve or RetrieveFromStreamingAssets has stored an id;
            // Clear makes it false again.
            return PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1) >= 0;
        }

        // 表示
        public static void Show()
        {
            if (null != GameObject.Find("Root") && GameObject.Find("Root").HasComponent<Root>())
            {
                GameObject.Find("Root").GetComponent<Root>().ShowContainer<Container>();
            }
        }

        // API Requestで取得&保存
        public static IEnumerator Retrieve(OnCompleteRetrieve callback = null)
        {
            // オフラインの場合
            if (!HTTP.isConnected)
            {
                // With no connection nothing is requested and the counters are untouched; the
                // callback only learns whether an earlier menu is stored.
                if (null != callback)
                {
                    // 画像が最低1つ取得できていたら表示可とする
                    callback(PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1) >= 0);
                }

                yield break;
            }

            // 取得開始(リクエスト試行中)
            _countDownloading = 0;
            // Both counts are reset before the request. The observer starts only once a new menu
            // is to be saved, so a failed or unchanged request leaves none behind.
            _countDownloaded = 0;

            // Request
            _countDownloading++;
            // The request has already been counted as one started unit, so the observer cannot see
            // the counts equal before the success handler ends. Each URL part is a localized
            // lookup, and for the scheme and host its second literal differs between debug and
            // release builds.
            var url =
                I18N.GetString("api_protocol", Debug.isDebugBuild ? "http" : "https")
                + "://" + I18N.GetString("api_hostname", Debug.isDebugBuild ? "api.stage.appmenu.example" : "api.appmenu.example")
                + I18N.GetString("api_path_get_application_menu", "/ja_JP/common/get/application/menu");

            // Example: with nothing retrieved the headers carry timestamp 0 and menu id -1; after
            // only the bundled menu, 0 and 0.
            var headers = new Dictionary<string, string>();
            headers.Add("application_id", ZennoVikSetting.instance.ksApplicationId.ToString());
            headers.Add("last_retrieve_timestamp", PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_TIMESTAMP, 0).ToString());
            headers.Add("last_retrieve_application_menu_id", PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1).ToString());

            // Retrieve ends right after issuing the request, so its callback is answered later
            // from the success handler, the observer or the failure handler.
            HTTP.GET(url, headers,
             (string responseText, Dictionary<string, string> responseHeaders) =>
             {
                 // [Success]
                 var json = (IDictionary)MiniJSON.Json.Deserialize(responseText);
                 // If is_updated is false but that id's data.json is missing, for example after
                 // Clear, the full save and download path below runs instead.
                 if (!(bool)json["is_updated"] &&
                     File.Exists(IO.Path.CombineAll(Application.persistentDataPath, BASE_DIRECTORY_PATH, string.Format(JSON_FILE_PATH, json["application_menu_id"]))))
                 {
                     // 有効期限内、かつ、画像が最低1つ取得できていたら表示可とする
                     if (null != callback)
                     {
                         callback(PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1) >= 0);
                     }
                     return;
                 }

                 // DL完了監視
                 Coroutiner.instance.StartCoroutine(ObserveCompleteRetrieve(callback));

                 // JSON文字列保存
                 var savePath = IO.Path.CombineAll(Application.persistentDataPath, BASE_DIRECTORY_PATH, string.Format(JSON_FILE_PATH, json["application_menu_id"]));
                 // Creates the ten-digit id folder on the first save; WriteAllText replaces an
                 // earlier data.json for the same id.
                 if (!Directory.Exists(Path.GetDirectoryName(savePath)))
                 {
                     Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                 }
                 File.WriteAllText(savePath, responseText);

                 // 画像保存
                 var applicationMenuId = (int)(long)json["application_menu_id"];
                 var itemList = (IList)json["application_menu_item_list"];
                 if (null != itemList)
                 {
                     var index = 0;
                     foreach (var entry in itemList)
                     {
                         var data = new Item.Data(applicationMenuId, (IDictionary)entry, index++);

                         // 画像取得
                         Coroutiner.instance.StartCoroutine(RetrieveImage(applicationMenuId, data.URLImageBanner));
                         // Unity runs each coroutine up to its first yield inside StartCoroutine,
                         // so every image unit is counted as started before the request unit is
                         // closed below. The banner and both building images are always requested;
                         // the movie image only when a URL is given.
                         Coroutiner.instance.StartCoroutine(RetrieveImage(applicationMenuId, data.URLImageBuilding1));
                         Coroutiner.instance.StartCoroutine(RetrieveImage(applicationMenuId, data.URLImageBuilding2));
                         if (!string.IsNullOrEmpty(data.URLImageMovie))
                         {
                             Coroutiner.instance.StartCoroutine(RetrieveImage(applicationMenuId, data.URLImageMovie));
                         }
                     }
                 }

                 // The id is kept here until the observer stores it; an image failure resets it to
                 // -1 so nothing is stored.
                 _retrievingApplicationMenuId = applicationMenuId;
                 // Closes the request unit. Example: three items without movies give 1 + 9 = 10
                 // started units, and the observer proceeds when the tenth finishes.
                 _countDownloaded++;
             },
             null,
             (HTTP.ErrorCode errorCode, string errorMessage) =>
             {
                 // [Failure]
                 Debug.LogError(string.Format("[{0}] {1}", errorCode, errorMessage));

                 // No observer was started for a failed request, so the callback is answered here.
                 if (null != callback)
                 {
                     // 有効期限内、かつ、画像が最低1つ取得できていたら表示可とする
                     callback(PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1) >= 0);
                 }
             }
            );

            yield break;
        }

        // 同梱データを保存
        public static IEnumerator RetrieveFromStreamingAssets()
        {
            // すでに取得済みであれば処理しない
            if (PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1) >= 0) yield break;

            // Jsonファイル取得
            var jsonText = string.Empty;
            // The bundled JSON sits in the id 0 folder of streaming assets. A path containing ://
            // cannot be read through File, so WWW loads it; otherwise it is read directly.
            var localJsonPath = IO.Path.CombineAll(Application.streamingAssetsPath, BASE_DIRECTORY_PATH, string.Format(JSON_FILE_PATH, 0));
            if (localJsonPath.Contains("://"))
            {
                var wwwJSON = new WWW(localJsonPath);
                yield return wwwJSON;
                jsonText = wwwJSON.text;
                wwwJSON.Dispose();
            }
            else
            {
                jsonText = File.ReadAllText(localJsonPath);
            }
            var json = (IDictionary)MiniJSON.Json.Deserialize(jsonText);
            // The copy is written under the id the JSON declares, and only when that file is
            // absent.
            var jsonPath = IO.Path.CombineAll(Application.persistentDataPath, BASE_DIRECTORY_PATH, string.Format(JSON_FILE_PATH, json["application_menu_id"]));
            if (!File.Exists(jsonPath))
            {
                if (!Directory.Exists(Path.GetDirectoryName(jsonPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(jsonPath));
                }
                File.WriteAllText(jsonPath, jsonText);
            }

            var itemList = (IList)json["application_menu_item_list"];
            if (null != itemList)
            {
                var index = 0;
                foreach (var entry in itemList)
                {
                    // Items use menu id 0, and images are copied one after another, each waiting
                    // for the previous coroutine; the download counters are not touched.
                    var data = new Item.Data(0, (IDictionary)entry, index++);

                    // 画像取得
                    yield return Coroutiner.instance.StartCoroutine(RetrieveImageFromStreamingAssets(data.URLImageBanner));
                    yield return Coroutiner.instance.StartCoroutine(RetrieveImageFromStreamingAssets(data.URLImageBuilding1));
                    yield return Coroutiner.instance.StartCoroutine(RetrieveImageFromStreamingAssets(data.URLImageBuilding2));
                    if (!string.IsNullOrEmpty(data.URLImageMovie))
                    {
                        yield return Coroutiner.instance.StartCoroutine(RetrieveImageFromStreamingAssets(data.URLImageMovie));
                    }
                }
            }

            // Path更新
            PlayerPrefs.SetInt(PPKEY_LAST_RETRIEVE_TIMESTAMP, 0);
            // Id 0 is stored even if an image copy failed, since those failures are only logged.
            PlayerPrefs.SetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, 0);
        }

        /// <summary>
        /// Deletes every menu folder except the one stored as last retrieved, the one on screen and
        /// the one being retrieved.
        /// It throws if the base directory is missing.
        /// </summary>
        public static void CleanUp()
        {
            // データ一覧取得
            var directory = new DirectoryInfo(IO.Path.CombineAll(Application.persistentDataPath, BASE_DIRECTORY_PATH));
            // Only subfolders are listed, so files directly in the base folder stay. Example:
            // stored id 5, nothing displayed and id 7 retrieving keep 0000000005 and 0000000007
            // and delete 0000000000.
            foreach (var subDirectory in directory.GetDirectories())
            {
                // 表示対象は残す
                if (PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1) >= 0 && subDirectory.Name == string.Format("{0:D10}", PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1))) continue;
                // 表示中データがあるなら残す
                if (_displayingApplicationMenuId >= 0 && subDirectory.Name == string.Format("{0:D10}", _displayingApplicationMenuId)) continue;
                // 取得中のデータも残す
                if (_retrievingApplicationMenuId >= 0 && subDirectory.Name == string.Format("{0:D10}", _retrievingApplicationMenuId)) continue;

                // 削除
                IO.Directory.DeleteRecursive(subDirectory.FullName);
            }
        }

        /// <summary>
        /// Resets persisted and static state, so CanRender turns false, the next Retrieve sends no
        /// previous id, and RetrieveFromStreamingAssets would seed the bundled menu again.
        /// </summary>
        public static void Clear()
        {
            // 取得状態
            _countDownloading = 0;
            _countDownloaded = 0;

            // 保存データ削除
            IO.Directory.DeleteRecursive(IO.Path.CombineAll(Application.persistentDataPath, BASE_DIRECTORY_PATH));

            // Path更新
            PlayerPrefs.SetInt(PPKEY_LAST_RETRIEVE_TIMESTAMP, 0);
            PlayerPrefs.SetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1);
            _retrievingApplicationMenuId = -1;
            _displayingApplicationMenuId = -1;
        }

        // 画像ダウンロード
        private static IEnumerator RetrieveImage(int applicationMenuID, string url)
        {
            // The unit is counted as started before it waits, so the counts cannot match while it
            // waits; a file already on disk still counts and is finished below.
            var countStartedBefore = _countDownloading++;

            // 同時ダウンロード調整
            while (countStartedBefore - _countDownloaded > MAX_PARALELL_DOWNLOAD_COUNT)
            {
                // Polls each frame while more than three units started before it are not finished.
                yield return null;
            }

            // 保存先
            var absolutePath = IO.Path.CombineAll(Application.persistentDataPath, BASE_DIRECTORY_PATH, string.Format(IMAGE_FILE_PATH, applicationMenuID, Path.GetFileName(url)));

            // 保存先が無ければ取得
            if (!File.Exists(absolutePath))
            {
                // Reached only when the file is not on disk yet. Example of the wait above: the
                // request is unit 0, so the fourth image, with countStartedBefore 4, waits while
                // nothing has finished, since 4 - 0 > 3.
                var www = new WWW(url);
                yield return www;

                // [Error]
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError(www.error);
                    www.Dispose();
                    // The menu lacks this image, so it is not stored; the unit still finishes.
                    _retrievingApplicationMenuId = -1;
                    _countDownloaded++;
                    yield break;
                }

                // [Success]
                if (!Directory.Exists(Path.GetDirectoryName(absolutePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(absolutePath));
                }
                // The image is re-encoded as PNG but saved under the URL's file name, which is the
                // name LoadImageToTexture looks up; URLs with the same file name share one file
                // within a menu.
                File.WriteAllBytes(absolutePath, www.texture.EncodeToPNG());

                www.Dispose();
            }

            _countDownloaded++;
        }

        // 画像コピー
        private static IEnumerator RetrieveImageFromStreamingAssets(string url)
        {
            // 保存先
            var absolutePath =
                IO.Path.CombineAll(
                    Application.persistentDataPath,
                    BASE_DIRECTORY_PATH,
                    string.Format(IMAGE_FILE_PATH, 0, Path.GetFileName(url))
                );
            var localImagePath = IO.Path.CombineAll(Application.streamingAssetsPath, BASE_DIRECTORY_PATH, string.Format(IMAGE_FILE_PATH, 0, Path.GetFileName(url)));

            // コピー
            if (!File.Exists(absolutePath))
            {
                if (!Directory.Exists(Path.GetDirectoryName(absolutePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(absolutePath));
                }

                // http(s) || jar:file:// || file://
                if (localImagePath.Contains("://"))
                {
                    // This branch re-encodes the image as PNG; the File branch below copies the
                    // bytes unchanged.
                    var www = new WWW(localImagePath);
                    yield return www;

                    // [Error]
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogError(www.error);
                        www.Dispose();
                        // Nothing is written, and the copy loop in RetrieveFromStreamingAssets
                        // continues with the next image.
                        yield break;
                    }

                    // [Success]
                    File.WriteAllBytes(absolutePath, www.texture.EncodeToPNG());

                    www.Dispose();
                }
                else
                {
                    File.WriteAllBytes(absolutePath, File.ReadAllBytes(localImagePath));
                }
            }
        }

        // 全ダウンロード完了監視
        private static IEnumerator ObserveCompleteRetrieve(OnCompleteRetrieve callback)
        {
            // Retrieve counts the request before starting this observer, so this first loop falls
            // straight through.
            while (_countDownloading <= 0)
            {
                yield return new WaitForSeconds(0.01f);
            }
            // Failed image units also count as finished, so this loop ends even when downloads
            // fail.
            while (_countDownloading != _countDownloaded)
            {
                yield return new WaitForSeconds(0.01f);
            }

            // 取得完了
            if (_retrievingApplicationMenuId >= 0)
            {
                // The timestamp is sent back as last_retrieve_timestamp by the next Retrieve.
                PlayerPrefs.SetInt(PPKEY_LAST_RETRIEVE_TIMESTAMP, ZennoVik.Utility.DateTime.currentTimestamp);
                // The id and timestamp are stored only after all images exist, so Load never reads
                // a menu with missing images; a failed image leaves the stored menu as it was.
                PlayerPrefs.SetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, _retrievingApplicationMenuId);
            }
            if (null != callback)
            {
                // 有効期限内、かつ、画像が最低1つ取得できていたら表示可とする
                callback(PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1) >= 0);
            }

            // Runs after the new id is stored, so that id's folder is kept; with none stored it
            // would take the bundled copy that the callback may be saving.
            if (_retrievingApplicationMenuId >= 0) CleanUp();
        }

        /// <summary>
        /// Builds item data in list order from the stored id's JSON and renders it; with no stored
        /// id the container stays empty. The displayed id is set before CleanUp so that this folder
        /// is kept.
        /// </summary>
        public void Load()
        {
            if (PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID, -1) < 0) return;

            // 保存データからItemデータ取得
            var json = (IDictionary)MiniJSON.Json.Deserialize(
                File.ReadAllText(IO.Path.CombineAll(Application.persistentDataPath, BASE_DIRECTORY_PATH, string.Format(JSON_FILE_PATH, PlayerPrefs.GetInt(PPKEY_LAST_RETRIEVE_APPLICATION_MENU_ID))))
            );

            // When the list is null, nothing is rendered and no folders are pruned.
            var itemList = (IList)json["application_menu_item_list"];
            if (null != itemList)
            {
                var index = 0;
                var applicationMenuId = (int)(long)json["application_menu_id"];
                _displayingApplicationMenuId = applicationMenuId;
                foreach (var entry in itemList)
                {
                    itemDataList.Add(new Item.Data(applicationMenuId, (IDictionary)entry, index++));
                }
                // RenderItems needs at least one entry, since slot data is taken modulo the entry
                // count.
                RenderItems();

                // すでに見終わったメニューデータは削除する
                CleanUp();
            }
        }

        /// <summary>
        /// Creates the seven visible slots, Left3 to Right3, from the first seven data entries. A
        /// menu of fewer entries repeats them around the carousel.
        /// </summary>
        public void RenderItems()
        {
            // All生成
            for (var index = 0; index < 7; index++)
            {
                // Slots are made left to right, so the list order matches relativePosition -3 to 3
                // and AppendItem and RemoveItem can work on its ends. Example with two entries:
                // the slots show 0,1,0,1,0,1,0 and currentIndex becomes 3 % 2 = 1, the centre
                // entry.
                var item = Instantiate<Item>();
                item.relativePosition = (Item.RelativePosition)(index - 3);
                item.data = itemDataList[index % itemDataList.Count];
                itemList.AddLast(item);
            }

            // 現在の表示位置を中央にする
            currentIndex = 3 % itemDataList.Count;
        }

        // 指定した領域に画像を読み込み
        public void LoadImageToTexture(int applicationMenuID, string url, ZennoVik.Component.Texture component)
        {
            // 保存データから画像読み込み
            var localImagePath = IO.Path.CombineAll(Application.persistentDataPath, BASE_DIRECTORY_PATH, string.Format(IMAGE_FILE_PATH, applicationMenuID, Path.GetFileName(url)));

            // Texture
            var texture = new Texture2D(0, 0);
            // LoadImage replaces the placeholder size with the decoded one. The file must exist
            // under the id and URL file name used when it was saved, or ReadAllBytes throws.
            texture.LoadImage(File.ReadAllBytes(localImagePath));
            texture.wrapMode = TextureWrapMode.Clamp;
            component.texture2D = texture;
        }

        // 移動
        public void Move(MoveDirection moveDirection)
        {
            // 先に背景を最前面に配置しておく
            background.BringToFront();

            // New Items made later by AppendItem call BringToBack on the background in their
            // Perform. The second step waits 0.5 s, longer than MOVE_DURATION, so the index and
            // slot changes come after the tweens end.
            sequence.InitOrLoad("Move").
                Add(
                    () =>
                    {
                        // キャラクター左右反転
                        character.Flip(moveDirection);

                        // Field
                        field.Move(moveDirection);

                        // All
                        foreach (var item in itemList)
                        {
                            item.Move(moveDirection);
                        }
                    }
            ).
                Wait(0.5f).
                Add(
                    () =>
                    {
                        // currentIndex
                        currentIndex += (int)moveDirection;
                        // A single step of wrap is enough because each Move changes the index by
                        // one. Example: five entries at index 4 moving Right give 5, which wraps
                        // to 0.
                        if (currentIndex < 0) currentIndex = itemDataList.Count - 1;
                        else if (currentIndex >= itemDataList.Count) currentIndex = 0;

                        // Item追加
                        AppendItem(moveDirection);

                        // 画面外のItem削除
                        RemoveItem(moveDirection);
                    }
            ).
                Run();
        }

        // 移動に対応してItemを追加する
        public void AppendItem(MoveDirection moveDirection)
        {
            // 次に遷移するアイテムのインデックスを算出
            var nextIndex = currentIndex + 3 * (int)moveDirection;
            // nextIndex is the entry three slots from the new centre, for the slot just emptied.
            // C# % keeps the left operand's sign, so a negative value is reduced and then shifted
            // into range. Example: two entries, index 0, moving Left: -3 % 2 = -1, and (2 - 1) % 2
            // = 1.
            if (nextIndex < 0)
            {
                nextIndex = (itemDataList.Count + nextIndex % itemDataList.Count) % itemDataList.Count;
            }
            else if (nextIndex >= itemDataList.Count)
            {
                // Example: five entries, index 4, moving Right: 4 + 3 = 7, and 7 % 5 = 2.
                nextIndex %= itemDataList.Count;
            }

            // Item追加
            var item = Instantiate<Item>();
            // The new item enters at Right3 or Left3, the slot freed by the shift; AddFirst and
            // AddLast keep the list ordered left to right.
            item.relativePosition = (Item.RelativePosition)(3 * (int)moveDirection);
            item.data = itemDataList[nextIndex];
            switch (moveDirection)
            {
                case MoveDirection.Left: itemList.AddFirst(item); break;
                case MoveDirection.Right: itemList.AddLast(item); break;
            }
        }

        // 移動に対応してItemを削除する
        public void RemoveItem(MoveDirection moveDirection)
        {
            // Drops the item the shift pushed to Left4 or Right4, at the end opposite
            // AppendItem's, so seven items remain; Hide fades it before destroying it.
            switch (moveDirection)
            {
                case MoveDirection.Left:
                    {
                        itemList.Last.Value.Hide();
                        itemList.RemoveLast();
                        break;
                    }
                case MoveDirection.Right:
                    {
                        itemList.First.Value.Hide();
                        itemList.RemoveFirst();
                        break;
                    }
            }
        }

        private void GenerateRandomCloud()
        {
            // Each step creates an AfterRender cloud and returns a random 2.5 to 5 seconds, which
            // AddWithWait uses as that step's wait.
            sequence.InitOrLoad("GenerateRandomCloud", true).
                AddWithWait(
                    () =>
                    {
                        var cloud = Instantiate<Cloud>();
                        cloud.generateType = Cloud.GenerateType.AfterRender;

                        return UnityEngine.Random.Range(2.5f, 5.0f);
                    }
            ).
                Run();
        }
        #endregion
    }
}
