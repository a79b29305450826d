namespace ZennoVik
{
    public static class NativeUtil
    {
        /// <summary>
        /// Opens url1 (an app link), or url2 (its store or web page) when url1 is empty. Whether
        /// an app link opened cannot be seen from here, so url2 is not tried after url1.
        /// </summary>
        public static void openURL(string url1, string url2)
        {
            if (!string.IsNullOrEmpty(url1))
            {
                UnityEngine.Application.OpenURL(url1);
            }
            else if (!string.IsNullOrEmpty(url2))
            {
                UnityEngine.Application.OpenURL(url2);
            }
        }
    }
}
