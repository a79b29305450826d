namespace ZennoVik
{
    /// <summary>
    /// Server addresses for the default domain, the same hosts HTTP.CreateURL builds for it:
    /// "api.", "www." and "wv." in front of content.example, all over https.
    /// </summary>
    public class ConstantBase
    {
        public const string API_PROTOCOL = "https";
        public const string API_BASE_DOMAIN = "api.content.example";

        public const string WEBPAGE_PROTOCOL = "https";
        public const string WEBPAGE_BASE_DOMAIN = "www.content.example";

        public const string WEBVIEW_PROTOCOL = "https";
        public const string WEBVIEW_BASE_DOMAIN = "wv.content.example";
    }
}
