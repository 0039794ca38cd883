/*
 * Implements the OIDC client's IBrowser with an embedded WPF WebBrowser. InvokeAsync points the
 * control at the start URL, then awaits a semaphore that its local Navigating handler releases
 * when a navigation matches a known address prefix. The handlers share the result and signal
 * locals by closure, and they are attached only for the length of one call. Matches on the login,
 * post-logout and postpone prefixes cancel the navigation and return a JSON command or the page's
 * input fields as the response. The open-external prefix launches the address without ending the
 * wait, and LoadCompleted only adjusts visibility and Google page layout.
 */
using IdentityModel.OidcClient.Browser;
using Ixrarel.Windows.Logger;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Screen = System.Windows.Forms.Screen;

namespace Ixrarel.Windows.Common.Login
{
    public class WpfEmbeddedBrowser : IBrowser
    {
        private static readonly ILogger _logger = Logger.Logger.Current.Get(typeof(WpfEmbeddedBrowser));
        /// <summary>
        /// Set on each InvokeAsync call and read by IsEndUriMatch to compare against EndUrl.
        /// </summary>
        BrowserOptions browserOptions;
        WebBrowser webBrowser;
        System.Windows.Window window;

        public WpfEmbeddedBrowser(WebBrowser browser)
        {
            webBrowser = browser;
        }

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default(CancellationToken))
        {
            browserOptions = options;

            if (window == null)
            {
                // Takes the first entry in the screen list, which the code does not check is the
                // primary screen.
                var workingArea = Screen.AllScreens[0].WorkingArea;

                window = new System.Windows.Window()
                {
                    Width = 900,
                    Height = 800,
                    Top = workingArea.Top,
                    Left = workingArea.Left / 2,
                    Title = "IdentityServer Demo Login",
                    WindowStartupLocation = System.Windows.WindowStartupLocation.Manual,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                    VerticalAlignment = System.Windows.VerticalAlignment.Center      
                };
            }

            // The semaphore starts at 0, so the wait blocks until a handler calls Release. The
            // maximum of 1 allows one release before the wait resumes; a second one throws
            // SemaphoreFullException.
            var signal = new SemaphoreSlim(0, 1);
            // If the token is cancelled before any match, this default UserCancel result is what
            // gets returned.
            var result = new BrowserResult
            {
                ResultType = BrowserResultType.UserCancel
            };
            // The Navigating handler is subscribed before Source is set so that the first
            // navigation also passes through it.
            webBrowser.Navigating += WebBrowser_Navigating;
            webBrowser.Source = new Uri(browserOptions.StartUrl);
            webBrowser.LoadCompleted += WebBrowser_LoadCompleted;
            
            // Waits until one of the matching navigations releases the signal or the token is
            // cancelled, in which case the result stays UserCancel.
            try
            {
                await signal.WaitAsync(cancellationToken);
            }
            catch (OperationCanceledException)
            {
            }

            // Detaching stops later calls on the same control from running handlers that still
            // hold an earlier call's semaphore and result.
            webBrowser.Navigating -= WebBrowser_Navigating;
            webBrowser.LoadCompleted -= WebBrowser_LoadCompleted;
            return result;

            void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
            {
                webBrowser.Visibility = System.Windows.Visibility.Visible;

                // The checks run in order and the first matching prefix wins. An EndUrl match does
                // not cancel the navigation and sets no Response.
                if (IsEndUriMatch(e.Uri))
                {
                    result = new BrowserResult
                    {
                        ResultType = BrowserResultType.Success
                    };
                    signal.Release();

                }
                else if (IsReturnUriMatch(e.Uri))
                {
                    // The navigation is cancelled, so the current document is still the page that
                    // issued it, and GetPostData reads its inputs.
                    e.Cancel = true;

                    var ss = GetPostData(webBrowser);
                    result = new BrowserResult
                    {
                        ResultType = BrowserResultType.Success,
                        Response = ss
                    };
                    signal.Release();
                }
                else if (IsLoginUriMatch(e.Uri))
                {
                    e.Cancel = true;
                    StartupWizResponse postReturnObj = new StartupWizResponse();
                    // ParseQueryString decodes the values; a key missing from the query gives null
                    // for that field.
                    NameValueCollection qscoll = HttpUtility.ParseQueryString(e.Uri.Query);
                    postReturnObj.provider = qscoll.Get("provider");
                    postReturnObj.login_hint = qscoll.Get("login_hint");
                    postReturnObj.licensekey = qscoll.Get("licensekey");
                    postReturnObj.hide_feide_login = qscoll.Get("hide_feide_login");
                    postReturnObj.ScreenDpi = qscoll.Get("ScreenDpi");
                    postReturnObj.NetworkIniFileExists = qscoll.Get("NetworkIniFileExists");
                    postReturnObj.IsSharedLicense = qscoll.Get("IsSharedLicense");
                    postReturnObj.Version = qscoll.Get("Version");
                    postReturnObj.callbackUri = qscoll.Get("callbackUri");
                    // The command field tells the caller which action the response stands for,
                    // here together with the copied login parameters.
                    postReturnObj.command = "startLogin";
                    string ss = JsonConvert.SerializeObject(postReturnObj);
                    result = new BrowserResult
                    {
                        ResultType = BrowserResultType.Success,
                        Response = ss
                    };
                    signal.Release();
                }
                else if (IsOpenExternalUriMatch(e.Uri))
                {
                    e.Cancel = true;
                    StartupWizResponse postReturnObj = new StartupWizResponse();
                    NameValueCollection qscoll = HttpUtility.ParseQueryString(e.Uri.Query);
                    // The target address travels in the provider field.
                    postReturnObj.provider = qscoll.Get("uri");
                    postReturnObj.command = "openExternal";
                    string ss = JsonConvert.SerializeObject(postReturnObj);
                    result = new BrowserResult
                    {
                        ResultType = BrowserResultType.Success,
                        Response = ss
                    };

                    // No Release happens here, so the wait continues. This result is returned only
                    // if a cancelled token ends the wait before a later match replaces it.
                    OpenExternal(postReturnObj.provider);
                    webBrowser.Visibility = System.Windows.Visibility.Visible;
                }
                else if (IsPostPoneUriMatch(e.Uri))
                {
                    e.Cancel = true;
                    StartupWizResponse postReturnObj = new StartupWizResponse();
                    postReturnObj.command = "postpone";
                    string ss = JsonConvert.SerializeObject(postReturnObj);
                    result = new BrowserResult
                    {
                        ResultType = BrowserResultType.Success,
                        Response = ss
                    };
                    signal.Release();
                }
            }

            void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
            {
                // This local shadows the field, so this.webBrowser is used below to refer to the
                // field.
                var webBrowser = (WebBrowser)sender;

                // The control stays hidden while loopback pages or the authorize callback load.
                if (!webBrowser.Source.Host.ToLower().Contains("127.0.0.1") && !webBrowser.Source.AbsoluteUri.ToLower().Contains("/connect/authorize/callback"))
                {
                    this.webBrowser.Visibility = System.Windows.Visibility.Visible;
                }

                if (webBrowser.Source.Host.ToLower().Contains("google"))
                {
                   // The cast gives access to execScript, which stretches the body to full size
                   // and halves the width of its first child.
                   var doc = this.webBrowser.Document as mshtml.IHTMLDocument2;
                    doc.parentWindow.execScript("document.body.style.width='100%';", "JScript"); 
                    doc.parentWindow.execScript("document.body.style.height='100%';", "JScript");
                    doc.parentWindow.execScript("document.body.children[0].style.width='50%';", "JScript");
                }
            }

            bool IsLoginUriMatch(Uri uri)
            {
                return uri.AbsoluteUri.StartsWith(LoginUris.Login);
            }

            bool IsOpenExternalUriMatch(Uri uri)
            {
                return uri.AbsoluteUri.StartsWith(LoginUris.OpenExternal);
            }

            bool IsPostPoneUriMatch(Uri uri)
            {
                return uri.AbsoluteUri.StartsWith(LoginUris.Postpone);
            }

            bool IsEndUriMatch(Uri uri)
            {
                return uri.AbsoluteUri.StartsWith(browserOptions.EndUrl);
            }

            bool IsReturnUriMatch(Uri uri)
            {
                return uri.AbsoluteUri.StartsWith(LoginUris.OptionsPostLogoutRedirect);
            }
        }

        /// <summary>
        /// Builds a query string from every INPUT element of the loaded document, for example
        /// "?code=abc&amp;state=xyz" for two inputs. Values are not URL-encoded, and a missing
        /// attribute concatenates as an empty string.
        /// </summary>
        string GetPostData(WebBrowser WebBrowser1)
        {
            IEnumerable<mshtml.IHTMLElement> tags =
                                ((mshtml.IHTMLDocument3)WebBrowser1.Document).getElementsByTagName("INPUT").OfType<mshtml.IHTMLElement>();

            string postData = "?";

            foreach (mshtml.IHTMLElement item in tags)
            {
                postData += (string)(item.getAttribute("name") + "=");
                postData += (string)(item.getAttribute("value") + "&");
            }

            // Only the trailing '&' is removed, so a page with no inputs returns "?".
            postData = postData.TrimEnd('&');


            return postData;
        }

        public static void OpenExternal(string uri)
        {
            try
            {
                // Only https addresses on these hosts are opened in the default handler.
                // Anything else is ignored without a log entry.
                if (Uri.TryCreate(uri, UriKind.Absolute, out Uri parsed) && parsed.Scheme == Uri.UriSchemeHttps && (parsed.Host == "vendor.example" || parsed.Host == "account.vendor.example" || parsed.Host == "developaccount.vendor.example"))
                {
                    Process.Start(new ProcessStartInfo(uri));
                }
            } catch(Exception er)
            {
                // Any exception, including one from Process.Start, is logged here and not
                // rethrown.
                _logger.Error("Unexpected Error when opening external", er);
            }
        }
    }
}
