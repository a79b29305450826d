/*
 * Static helpers that find the GameObject named Root, ask its Root component to show a container
 * of a given type and fetch that container. They then fill in its fields and return it so callers
 * can adjust it further. The Alert, Overlay, ChildLock and AppLink overloads only supply defaults
 * and pass everything to one full-parameter version each. Alert defaults take their button labels
 * from I18N. Overlay sets some values at once and leaves others to a Root sequence step.
 */
using System;
using UnityEngine;

using ZennoVik.Component;
using ZennoVik.UI.CommonLinks;

namespace ZennoVik.Utility
{
    /// <summary>
    /// UIコントールに関するUtilityクラス
    /// </summary>
    public class UI : MonoBehaviour
    {
        /// <summary>
        /// スプラッシュ画面を表示する
        /// </summary>
        public static ZennoVik.UI.Splash.Container Splash(ZennoVik.UI.Splash.Container.DidFinishDelegate callback)
        {
            // GameObject.Find returns null when no active object named Root exists, and the next
            // line would then throw; every helper here that looks Root up this way needs an active
            // Root in the scene.
            GameObject gameObject = GameObject.Find("Root");
            Root root = gameObject.GetComponent<Root>();
            // The container is shown first and then fetched from Root, so the callback is stored
            // on that shown instance.
            root.ShowContainer<ZennoVik.UI.Splash.Container>();
            ZennoVik.UI.Splash.Container container = root.GetContainer<ZennoVik.UI.Splash.Container>();
            container.didFinish = callback;
            return container;
        }

        /// <summary>
        /// アラートを表示する
        /// </summary>
        /// <param name="textTitle">アラータイトルテキスト</param>
        /// <param name="textMessage">アラートメッセージテキスト</param>
        public static ZennoVik.UI.Alert.Container Alert(string textTitle, string textMessage)
        {
            // Single-button alert: the positive label comes from I18N, and the negative label and
            // both callbacks are null.
            return Alert(textTitle, textMessage, I18N.GetString("Alert.ButtonPositive"), null, null, null);
        }

        /// <summary>
        /// アラートを表示する
        /// </summary>
        /// <param name="textTitle">アラータイトルテキスト</param>
        /// <param name="textMessage">アラートメッセージテキスト</param>
        /// <param name="onSingleTapButtonPositive">ポジティブボタン押下イベント</param>
        public static ZennoVik.UI.Alert.Container Alert(string textTitle, string textMessage, ZennoVik.UI.Alert.Container.OnSingleTapButtonDelegate onSingleTapButtonPositive)
        {
            // Single-button alert with the I18N positive label and only a positive callback.
            return Alert(textTitle, textMessage, I18N.GetString("Alert.ButtonPositive"), null, onSingleTapButtonPositive, null);
        }

        /// <summary>
        /// アラートを表示する
        /// </summary>
        /// <param name="textTitle">アラータイトルテキスト</param>
        /// <param name="textMessage">アラートメッセージテキスト</param>
        /// <param name="onSingleTapButtonPositive">ポジティブボタン押下イベント</param>
        /// <param name="onSingleTapButtonNegative">ネガティブボタン押下イベント</param>
        public static ZennoVik.UI.Alert.Container Alert(string textTitle, string textMessage, ZennoVik.UI.Alert.Container.OnSingleTapButtonDelegate onSingleTapButtonPositive, ZennoVik.UI.Alert.Container.OnSingleTapButtonDelegate onSingleTapButtonNegative)
        {
            // Two-button alert: both labels come from I18N, and each callback may be null.
            return Alert(textTitle, textMessage, I18N.GetString("Alert.ButtonPositive"), I18N.GetString("Alert.ButtonNegative"), onSingleTapButtonPositive, onSingleTapButtonNegative);
        }

        /// <summary>
        /// アラートを表示する
        /// </summary>
        /// <param name="textTitle">アラータイトルテキスト</param>
        /// <param name="textMessage">アラートメッセージテキスト</param>
        /// <param name="textButtonPositive">ポジティブボタンテキスト</param>
        public static ZennoVik.UI.Alert.Container Alert(string textTitle, string textMessage, string textButtonPositive)
        {
            // Caller-chosen positive label with no negative button text and no callbacks.
            return Alert(textTitle, textMessage, textButtonPositive, null, null, null);
        }

        /// <summary>
        /// アラートを表示する
        /// </summary>
        /// <param name="textTitle">アラータイトルテキスト</param>
        /// <param name="textMessage">アラートメッセージテキスト</param>
        /// <param name="textButtonPositive">ポジティブボタンテキスト</param>
        /// <param name="onSingleTapButtonPositive">ポジティブボタン押下イベント</param>
        public static ZennoVik.UI.Alert.Container Alert(string textTitle, string textMessage, string textButtonPositive, ZennoVik.UI.Alert.Container.OnSingleTapButtonDelegate onSingleTapButtonPositive)
        {
            return Alert(textTitle, textMessage, textButtonPositive, null, onSingleTapButtonPositive, null);
        }

        /// <summary>
        /// アラートを表示する
        /// </summary>
        /// <param name="textTitle">アラータイトルテキスト</param>
        /// <param name="textMessage">アラートメッセージテキスト</param>
        /// <param name="textButtonPositive">ポジティブボタンテキスト</param>
        /// <param name="textButtonNegative">ネガティブボタンテキスト</param>
        /// <param name="onSingleTapButtonPositive">ポジティブボタン押下イベント</param>
        /// <param name="onSingleTapButtonNegative">ネガティブボタン押下イベント</param>
        public static ZennoVik.UI.Alert.Container Alert(string textTitle, string textMessage, string textButtonPositive, string textButtonNegative, ZennoVik.UI.Alert.Container.OnSingleTapButtonDelegate onSingleTapButtonPositive, ZennoVik.UI.Alert.Container.OnSingleTapButtonDelegate onSingleTapButtonNegative)
        {
            // The defaults are a black background with backgroundAlpha 0, the low end of the 0.0
            // to 1.0 range.
            return Alert(textTitle, textMessage, textButtonPositive, textButtonNegative, onSingleTapButtonPositive, onSingleTapButtonNegative, Color.black, 0f);
        }

        /// <summary>
        /// アラートを表示する
        /// </summary>
        /// <param name="textTitle">アラータイトルテキスト</param>
        /// <param name="textMessage">アラートメッセージテキスト</param>
        /// <param name="textButtonPositive">ポジティブボタンテキスト</param>
        /// <param name="textButtonNegative">ネガティブボタンテキスト</param>
        /// <param name="onSingleTapButtonPositive">ポジティブボタン押下イベント</param>
        /// <param name="onSingleTapButtonNegative">ネガティブボタン押下イベント</param>
        /// <param name="backgroundColor">背景色</param>
        /// <param name="backgroundAlpha">背景透過度（0.0 から 1.0）</param>
        public static ZennoVik.UI.Alert.Container Alert(string textTitle, string textMessage, string textButtonPositive, string textButtonNegative, ZennoVik.UI.Alert.Container.OnSingleTapButtonDelegate onSingleTapButtonPositive, ZennoVik.UI.Alert.Container.OnSingleTapButtonDelegate onSingleTapButtonNegative, Color backgroundColor, float backgroundAlpha)
        {
            GameObject gameObject = GameObject.Find("Root");
            Root root = gameObject.GetComponent<Root>();
            root.ShowContainer<ZennoVik.UI.Alert.Container>();
            ZennoVik.UI.Alert.Container container = root.GetContainer<ZennoVik.UI.Alert.Container>();
            // Every field is assigned after the container is shown. Null texts and callbacks are
            // stored as they are, so the container decides what a null negative label means.
            container.backgroundColor = backgroundColor;
            container.backgroundAlpha = backgroundAlpha;
            container.textTitle = textTitle;
            container.textMessage = textMessage;
            container.textButtonPositive = textButtonPositive;
            container.textButtonNegative = textButtonNegative;
            container.onSingleTapButtonPositive = onSingleTapButtonPositive;
            container.onSingleTapButtonNegative = onSingleTapButtonNegative;
            return container;
        }

        /// <summary>
        /// ネットワークエラーのアラートを表示する
        /// </summary>
        public static ZennoVik.UI.Alert.Container AlertNetworkError()
        {
            // Single-button alert whose title, message and button label come from I18N, with no
            // tap callback.
            return Alert(I18N.GetString("Alert.NetworkError.Title"), I18N.GetString("Alert.NetworkError.Message"), I18N.GetString("Alert.NetworkError.ButtonPositive"));
        }

        /// <summary>
        /// オーバーレイ表示
        /// </summary>
        /// <param name="alpha">透過度</param>
        /// <param name="backgroundColor">背景色</param>
        /// <param name="showLoading">ローディングアニメを表示するか</param>
        public static ZennoVik.UI.Overlay.Container Overlay(float alpha, Color backgroundColor, bool showLoading)
        {
            // Uses the Default sorting layer and order 0.
            return Overlay(alpha, backgroundColor, showLoading, SortingLayerType.Default, 0);
        }

        /// <summary>
        /// オーバーレイ表示
        /// </summary>
        /// <param name="alpha">透過度</param>
        /// <param name="backgroundColor">背景色</param>
        /// <param name="showLoading">ローディングアニメを表示するか</param>
        /// <param name="sortingLayerType">ソートレイヤー</param>
        /// <param name="sortingOrder">ソートオーダー</param>
        public static ZennoVik.UI.Overlay.Container Overlay(float alpha, Color backgroundColor, bool showLoading, SortingLayerType sortingLayerType, int sortingOrder)
        {
            // Nulls for the atlas and image names keep the container's own values, because the
            // full overload skips null or empty strings.
            return Overlay(alpha, backgroundColor, showLoading, sortingLayerType, sortingOrder, null, null, null);
        }

        /// <summary>
        /// オーバーレイ表示
        /// </summary>
        /// <param name="alpha">透過度</param>
        /// <param name="backgroundColor">背景色</param>
        /// <param name="showLoading">ローディングアニメを表示するか</param>
        /// <param name="sortingLayerType">ソートレイヤー</param>
        /// <param name="sortingOrder">ソートオーダー</param>
        /// <param name="atlasName">Atlas名</param>
        /// <param name="imageNameAnimationPrefix">ローディングアニメ用画像名 Prefix</param>
        /// <param name="imageNameText">テキスト画像名</param>
        public static ZennoVik.UI.Overlay.Container Overlay(float alpha, Color backgroundColor, bool showLoading, SortingLayerType sortingLayerType, int sortingOrder, string atlasName, string imageNameAnimationPrefix, string imageNameText)
        {
            // The default type is PigeonSpriteAnime.
            return Overlay(alpha, backgroundColor, showLoading, sortingLayerType, sortingOrder, atlasName, imageNameAnimationPrefix, imageNameText, ZennoVik.UI.Overlay.Container.Type.PigeonSpriteAnime);
        }

        /// <summary>
        /// オーバーレイ表示
        /// </summary>
        /// <param name="alpha">透過度</param>
        /// <param name="backgroundColor">背景色</param>
        /// <param name="showLoading">ローディングアニメを表示するか</param>
        /// <param name="sortingLayerType">ソートレイヤー</param>
        /// <param name="sortingOrder">ソートオーダー</param>
        /// <param name="atlasName">Atlas名</param>
        /// <param name="imageNameAnimationPrefix">ローディングアニメ用画像名 Prefix</param>
        /// <param name="imageNameText">テキスト画像名</param>
        /// <param name="type">オーバーレイ表示の種類</param>
        public static ZennoVik.UI.Overlay.Container Overlay(float alpha, Color backgroundColor, bool showLoading, SortingLayerType sortingLayerType, int sortingOrder, string atlasName, string imageNameAnimationPrefix, string imageNameText, ZennoVik.UI.Overlay.Container.Type type)
        {
            GameObject gameObject = GameObject.Find("Root");
            Root root = gameObject.GetComponent<Root>();
            root.ShowContainer<ZennoVik.UI.Overlay.Container>();
            var overlay = root.GetContainer<ZennoVik.UI.Overlay.Container>();
            // Sorting is applied immediately, before the sequence step below runs.
            overlay.sortingLayerType = sortingLayerType;
            overlay.sortingOrder = sortingOrder;
            // A null or empty string leaves the container's current value, so passing null from
            // the shorter overloads keeps its defaults.
            if (!string.IsNullOrEmpty(atlasName))
            {
                overlay.atlasName = atlasName;
            }
            if (!string.IsNullOrEmpty(imageNameAnimationPrefix))
            {
                overlay.imageNameAnimationPrefix = imageNameAnimationPrefix;
            }
            if (!string.IsNullOrEmpty(imageNameText))
            {
                overlay.imageNameText = imageNameText;
            }
            // Type, mode, colour and alpha are set in a step added after
            // WaitForInstantiate(overlay) in the sequence named InitOverlay. The overlay is
            // returned right after Run, so callers should not assume these four values are in
            // place yet.
            root.sequence
                .Init("InitOverlay")
                .WaitForInstantiate(overlay)
                .Add(delegate() {
                    overlay.type = type;
                    // showLoading only picks the mode with or without the loading animation; the
                    // alpha argument is applied separately.
                    overlay.mode = showLoading ? ZennoVik.UI.Overlay.Container.Mode.WithLoading : ZennoVik.UI.Overlay.Container.Mode.WithoutLoading;
                    overlay.backgroundColor = backgroundColor;
                    overlay.alpha = alpha;
                })
                .Run();
            return overlay;
        }

        /// <summary>
        /// クチコミを促すポップアップを表示する
        /// </summary>
        public static ZennoVik.UI.Review.Container Review()
        {
            // Shows and returns the review popup without setting any of its fields.
            GameObject gameObject = GameObject.Find("Root");
            Root root = gameObject.GetComponent<Root>();
            root.ShowContainer<ZennoVik.UI.Review.Container>();
            return root.GetContainer<ZennoVik.UI.Review.Container>();
        }

        /// <summary>
        /// 子供ロック
        /// </summary>
        /// <param name="onUnlock">ロック解除イベント</param>
        public static ZennoVik.UI.ChildLock.Container ChildLock(ZennoVik.UI.ChildLock.Container.OnUnlockDelegate onUnlock)
        {
            // No show or hide callbacks, only the unlock callback.
            return ChildLock(onUnlock, null, null);
        }

        /// <summary>
        /// 子供ロック
        /// </summary>
        /// <param name="onUnlock">ロック解除イベント</param>
        /// <param name="onShow">表示イベント</param>
        /// <param name="onHide">非表示イベント</param>
        public static ZennoVik.UI.ChildLock.Container ChildLock(ZennoVik.UI.ChildLock.Container.OnUnlockDelegate onUnlock, ZennoVik.UI.ChildLock.Container.OnShowDelegate onShow, ZennoVik.UI.ChildLock.Container.OnHideDelegate onHide)
        {
            GameObject gameObject = GameObject.Find("Root");
            Root root = gameObject.GetComponent<Root>();
            root.ShowContainer<ZennoVik.UI.ChildLock.Container>();
            ZennoVik.UI.ChildLock.Container container = root.GetContainer<ZennoVik.UI.ChildLock.Container>();
            // All three callbacks are assigned after ShowContainer, and each may be null.
            container.onShow = onShow;
            container.onHide = onHide;
            container.onUnlock = onUnlock;
            return container;
        }

        /// <summary>
        /// アプリリンクを設置
        /// </summary>
        /// <param name="container">親Container</param>
        /// <param name="type">アプリ種別</param>
        /// <param name="mode">表示モード</param>
        /// <param name="anchor">アンカー位置</param>
        /// <param name="position">コンポーネント位置</param>
        /// <param name="imageSize">表示サイズ</param>
        /// <param name="depth">深度</param>
        public static void AppLink(ZennoVik.Component.Container container, int type, AppLink.Mode mode, Anchor.Side anchor, Vector2 position, Vector2 imageSize, int depth)
        {
            // Uses sortingOrder 0.
            AppLink(container, type, mode, anchor, position, imageSize, depth, 0);
        }

        /// <summary>
        /// アプリリンクを設置
        /// </summary>
        /// <param name="container">親Container</param>
        /// <param name="type">アプリ種別</param>
        /// <param name="mode">表示モード</param>
        /// <param name="anchor">アンカー位置</param>
        /// <param name="position">コンポーネント位置</param>
        /// <param name="imageSize">表示サイズ</param>
        /// <param name="depth">深度</param>
        /// <param name="sortingOrder">表示順番</param>
        public static void AppLink(ZennoVik.Component.Container container, int type, AppLink.Mode mode, Anchor.Side anchor, Vector2 position, Vector2 imageSize, int depth, int sortingOrder)
        {
            // The container instantiates the link with the anchor passed in. The method returns
            // nothing, so callers cannot reach the AppLink afterwards.
            AppLink appLink = container.Instantiate<AppLink>(anchor);
            appLink.depth = depth;
            appLink.mode = mode;
            appLink.position = position;
            appLink.imageSize = imageSize;
            appLink.type = type;
            appLink.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// アプリリンクを設置
        /// </summary>
        /// <param name="rect">親Rect</param>
        /// <param name="type">アプリ種別</param>
        /// <param name="mode">表示モード</param>
        /// <param name="anchor">アンカー位置</param>
        /// <param name="position">コンポーネント位置</param>
        /// <param name="imageSize">表示サイズ</param>
        /// <param name="depth">深度</param>
        public static void AppLinkInRect(ZennoVik.Component.Rect rect, int type, AppLink.Mode mode, Anchor.Side anchor, Vector2 position, Vector2 imageSize, int depth)
        {
            // Uses sortingOrder 0.
            AppLinkInRect(rect, type, mode, anchor, position, imageSize, depth, 0);
        }

        /// <summary>
        /// アプリリンクを設置
        /// </summary>
        /// <param name="rect">親Rect</param>
        /// <param name="type">アプリ種別</param>
        /// <param name="mode">表示モード</param>
        /// <param name="anchor">アンカー位置</param>
        /// <param name="position">コンポーネント位置</param>
        /// <param name="imageSize">表示サイズ</param>
        /// <param name="depth">深度</param>
        /// <param name="sortingOrder">表示順番</param>
        public static void AppLinkInRect(ZennoVik.Component.Rect rect, int type, AppLink.Mode mode, Anchor.Side anchor, Vector2 position, Vector2 imageSize, int depth, int sortingOrder)
        {
            // Instantiate on a Rect takes no anchor here, so the anchor is looked up in the
            // anchorMap of the nearest Root above rect and set as targetAnchor. rect must sit
            // under a Root, or GetComponentInParent returns null and this line throws.
            AppLink appLink = rect.Instantiate<AppLink>();
            appLink.targetAnchor = rect.GetComponentInParent<Root>().anchorMap[anchor];
            appLink.depth = depth;
            appLink.mode = mode;
            appLink.position = position;
            appLink.imageSize = imageSize;
            appLink.type = type;
            appLink.sortingOrder = sortingOrder;
        }
    }
}
