/// <summary>
/// Paths are relative and are joined to a server base that this class does not define.
/// </summary>
public class Constant : ZennoVik.ConstantBase
{
    #region APIのURI

    /// <summary>
    /// ゲームに遊びに来たという情報をサーバー側へ送るための API URI
    /// </summary>
    public const string API_URI_COUNT_PLAY = "/ja/pretendLand/set/count/play";

    #endregion

    #region WebviewのURI

    /// <summary>
    /// 広告WebView URI
    /// </summary>
    public const string WEBVIEW_URI_ADVERTISE = "/ja/common/moreApps/pretendLunchBox";

    /// <summary>
    /// 使用規約WebView URI
    /// </summary>
    public const string WEBPAGE_URI_AGREEMENT = "/ja/app/code0017/agreement/Android";

    /// <summary>
    /// その他のアプリ WebView URI
    /// </summary>
    public const string WEBVIEW_URI_MORE_APPS = "";

    /// <summary>
    /// 紹介動画 WebView URI
    /// </summary>
    public const string WEBVIEW_URI_INTRODUCTION_MOVIE = "/ja_JP/common/app/introduction?application_id={0}";

    #endregion
}
