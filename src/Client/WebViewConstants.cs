/*
 * Supplies one fixed user agent string that identifies the client as desktop Safari on macOS.
 */
namespace Client
{
    public static class WebViewConstants
    {
        public const string CustomUserAgent = "Mozilla/5.0 (Macintosh; Intel Mac OS X 10_12_5) AppleWebKit/603.2.4 (KHTML, like Gecko) Version/10.1.1 Safari/603.2.4";
    }
}
