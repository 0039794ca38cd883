/*
 * Clears Google sign-in cookies from the application's cookie store for four fixed Google
 * addresses. For each address, the current cookie string is read, split into names, and each name
 * is overwritten with an empty value that expired a day ago. A read that throws Win32Exception
 * counts as having no cookies, and write failures are only logged.
 */
using System;
using System.Windows;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.Login
{
    public class BrowserCookieHelper
    {
        private static readonly ILogger _logger = Logger.Logger.Current.Get(typeof(BrowserCookieHelper));

        public static void DeleteGoogleCookies()
        {
            DeleteCookiesForDomain(new Uri("https://accounts.google.com/"));
            DeleteCookiesForDomain(new Uri("https://google.com/"));
            DeleteCookiesForDomain(new Uri("https://mail.google.com/"));
            DeleteCookiesForDomain(new Uri("https://mail.google.com/mail/"));
        }
     
        private static void DeleteCookiesForDomain(Uri uri)
        {
            string cookieString = string.Empty;

            try
            {
                cookieString = Application.GetCookie(uri);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // suppress the Exception which will occur if no cookies exist for the domain (no biggie).
            }

            if (!string.IsNullOrEmpty(cookieString))
            {
                string[] ckList = cookieString.Split(';');

                foreach (string c in ckList)
                {
                    // Entries with no '=' or an empty name are skipped; " SID=abc" yields the name
                    // "SID" after Trim.
                    if (c.IndexOf('=') > 0)
                    {
                        // delete the cookie by passing the uri and cookie-key-name
                        DeleteCookie(c.Substring(0, c.IndexOf('=')).Trim(), uri);
                    }
                }
            }
        }

        private static void DeleteCookie(string key, Uri uri)
        {
            try
            {
                // A date one day in the past makes the store treat the rewritten cookie as
                // expired.
                DateTime expiration = DateTime.UtcNow - TimeSpan.FromDays(1);

                // The path comes from the address ("/mail/" for the last one, "/" for the others).
                // The domain is fixed to .google.com, and "R" writes the expiry in RFC 1123 form.
                string s = string.Format("{0}=; expires={1:R}; path={2}; domain=.google.com",
                                key, expiration, uri.PathAndQuery);

                Application.SetCookie(uri, s);
            }
            catch (Exception er)
            {
                _logger.Error(er + " seen deleting a cookie.");
            }
        }
    }
}
