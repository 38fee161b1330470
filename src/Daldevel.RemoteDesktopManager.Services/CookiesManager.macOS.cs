/*
 * Saves, clears and restores Foundation's process-wide shared cookie store. SuppressCookies takes
 * a snapshot of every cookie and then empties the store, and RestoreCookies later empties it again
 * before putting a saved array back. GetCookies only reads the cookies for one URL.
 */
using System;
using System.Net.Http;
using CookieContainer = System.Net.CookieContainer;
using Uri = System.Uri;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Services
{
    public static class CookiesManager
    {
        public static NSHttpCookie[] GetCookies(NSUrl url)
        {
            return NSHttpCookieStorage.SharedStorage.CookiesForUrl(url);
        }

        public static void RestoreCookies(NSHttpCookie[] cookies)
        {
            // A null array returns at once and leaves the current cookies in place; an empty array
            // still clears the store.
            if (cookies == null) return;

            var shared = NSHttpCookieStorage.SharedStorage;
            SuppressCookies(shared);

            foreach (var cookie in cookies)
            {
                shared.SetCookie(cookie);
            }
        }
        
        /// <summary>
        /// Suppress all the current cookies and return the old ones.
        /// </summary>
        public static NSHttpCookie[] SuppressCookies()
        {
            var shared = NSHttpCookieStorage.SharedStorage;
            var cookies = shared.Cookies;

            SuppressCookies(shared);
            return cookies;
        }

        private static void SuppressCookies(NSHttpCookieStorage storage)
        {
            // The loop walks backwards and reads storage.Cookies again on each pass, so each
            // deletion shrinks the array from the end and index i stays in range.
            for (var i = (storage.Cookies.Length - 1); i >= 0; i--)
            {
                storage.DeleteCookie(storage.Cookies[i]);
            }
        }
    }
}
