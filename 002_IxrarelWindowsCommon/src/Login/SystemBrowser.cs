/*
 * Acts as an OidcClient browser that runs login in the user's default browser and receives the
 * answers on a loopback HttpListener bound to a port from 9036 to 9056. StartupWiz must be called
 * first: it starts the listener, opens the wizard page and keeps the first accepted /login request
 * in _context, with its query copied into the static respons dictionary. InvokeAsync then answers
 * that held request with a redirect to the authorize URL and waits for the form POST carrying the
 * result. Logout uses its own short-lived listener. /openExternal requests met while waiting open
 * an http or https link externally.
 */
using IdentityModel.OidcClient.Browser;
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Common.UI.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ixrarel.Windows.Common.Login
{
    public class SystemBrowser : IBrowser
    {
        /// <summary>
        /// Fixed at construction by GetReservedPortNumber. StartupWiz listens on it, and
        /// OidcClientFactory.Create copies it into LoginUris.RandomPort so the redirect URIs point
        /// here.
        /// </summary>
        public int Port { get; }

        private static readonly ILogger log = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(SystemBrowser));
        private HttpListener _httpListener;
        /// <summary>
        /// The /login request taken by StartupWiz, left unanswered until InvokeAsync writes the
        /// redirect into it. InvokeAsync dereferences it, so that method needs a prior StartupWiz
        /// on the same instance.
        /// </summary>
        private HttpListenerContext _context;
        /// <summary>
        /// Base URL of the account pages. The post-login redirect is built by plain concatenation
        /// with "Account/LoggedIn", so it needs a trailing slash.
        /// </summary>
        private string authenticator;
        private string clientId;
        private static string startupWizUrl;

        private const int Timeout = 20;
        public const int ReservedPortStart = 9036;
        public const int ReservedPortEnd = 9056;

        /// <summary>
        /// Static, so every instance shares it, and keys from earlier /login requests stay until
        /// overwritten. StartupWiz returns this same object.
        /// </summary>
        static Dictionary<string, string> respons = new Dictionary<string, string>();

        /// <summary>
        /// Probes for a free port first; the listener only gets its prefix later, in StartupWiz.
        /// This form leaves clientId null, so the LoggedIn redirect then carries an empty clientid
        /// value.
        /// </summary>
        public SystemBrowser()
        {
            Port = GetReservedPortNumber();
            _httpListener = new HttpListener();

            authenticator = "https://localhost:44332/";
            startupWizUrl = authenticator + "startupwiz/welcome?";

            log.Debug("Random port assigned: " + Port);
        }

        /// <summary>
        /// Runs the parameterless constructor first, then replaces its default authenticator and
        /// the static wizard URL with the given base.
        /// </summary>
        public SystemBrowser(string authenticator, string clientId) : this()
        {
            this.authenticator = authenticator;
            this.clientId = clientId;
            startupWizUrl = authenticator + "startupwiz/welcome?";
        }

        // Pick a port from Reserved Port Range that is not used
        public static int GetReservedPortNumber()
        {
            // Each port is tried by binding a TcpListener on loopback and releasing it at once,
            // which leaves it free for the HttpListener; the first port that binds is returned. If
            // 9036 and 9037 are taken, 9038 is returned. Only the last failure is kept for the
            // log, and 0 comes back when all 21 ports fail.
            Exception ex = null;
            for (int port = ReservedPortStart; port <= ReservedPortEnd; port++)
            {
                try
                {
                    TcpListener tcpListener = new TcpListener(IPAddress.Loopback, port);
                    tcpListener.Start();
                    tcpListener.Stop();
                    return port;
                }
                catch (Exception e)
                {
                    ex = e;
                    continue;
                }
            }
            log.Error($"All ports in {ReservedPortStart}-{ReservedPortEnd} are busy. Returning 0.", ex);
            return 0;
        }

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            log.Debug("WA-1009-DBG: InvokeAsync started");
            // Completes the /login request held from StartupWiz by redirecting the browser to
            // options.StartUrl, with a tiny HTML body of known length.
            _context.Response.RedirectLocation = options.StartUrl;

            var redirectHandler = _context.Response;
            redirectHandler.Redirect(options.StartUrl);

            var bytes = Encoding.UTF8.GetBytes("<HTML><BODY></BODY></HTML>");
            redirectHandler.ContentLength64 = bytes.Length;

            var output = redirectHandler.OutputStream;
            output.Write(bytes, 0, bytes.Length);

            output.Close();
            output.Flush();

            // Cleared so the held request is not answered a second time.
            _context = null;

            // The infinite delay completes only when cancellationToken fires, so WhenAny picks it
            // solely on cancellation. In that case the listener is stopped and UserCancel is
            // reported.
            var callbackTask = WaitForCallback();
            var completedTask = await Task.WhenAny(callbackTask, Task.Delay(global::System.Threading.Timeout.Infinite, cancellationToken));
            if (completedTask != callbackTask)
            {
                _httpListener.Stop();
                return new BrowserResult { ResultType = BrowserResultType.UserCancel };
            }
            var rresult = await callbackTask;

            log.Debug("WA-1009-DBG: InvokeAsync finished");
            // Shows the splash window once the callback has been handled; the cancel path returns
            // before reaching this.
            SplashScreenHelper.Instance.ShowWindow(true);

            return rresult;
        }

        async Task<BrowserResult> WaitForCallback()
        {
            var sw = Stopwatch.StartNew();

            HttpListenerContext httpListenerContext = null;
            bool loggedIn = false;

            // Every request passes through HandleRedirectRequest, so /openExternal links still
            // open during login. GET requests keep the loop going, and the first POST to any path
            // ends it.
            while (!loggedIn)
            {
                //await retrieving query or form
                httpListenerContext = await _httpListener.GetContextAsync();

                HandleRedirectRequest(httpListenerContext);

                if (httpListenerContext.Request.HttpMethod == "POST")
                {
                    loggedIn = true;
                }
            }

            var result = "";
            if (httpListenerContext.Request.HttpMethod == "GET")
            {
                httpListenerContext.Response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                return new BrowserResult
                {
                    ResultType = BrowserResultType.HttpError,
                    Error = "USE ResponseMode = OidcClientOptions.AuthorizeResponseMode.FormPost",
                    Response = result
                };
            }
            else if (httpListenerContext.Request.HttpMethod == "POST")
            {
                if (!httpListenerContext.Request.ContentType.Equals("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                {
                    httpListenerContext.Response.StatusCode = (int)HttpStatusCode.UnsupportedMediaType;
                }
                else
                {
                    // Reads the whole form body as UTF-8. A read failure is logged and rethrown to
                    // the caller.
                    using (var reader = new System.IO.StreamReader(httpListenerContext.Request.InputStream, Encoding.UTF8))
                    {
                        try
                        {
                            result = await reader.ReadToEndAsync();
                        }
                        catch (Exception e)
                        {
                            log.Error(e);
                            throw;
                        }
                    }
                }
            }
            else
            {
                httpListenerContext.Response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                return new BrowserResult
                {
                    ResultType = BrowserResultType.HttpError,
                    Error = "USE ResponseMode = OidcClientOptions.AuthorizeResponseMode.FormPost, 405 Method Not Allowed",
                    Response = result
                };
            }

            var response = httpListenerContext.Response;
            // After the form is read, the browser is sent to the account LoggedIn page. The raw
            // urlencoded body is returned as a Success response for OidcClient to parse.
            string responseString = this.authenticator + "Account/LoggedIn?clientid=" + this.clientId;
            Redirect(response, responseString);

            log.Debug($"WA-1009-DBG: LoginResult: {sw.ElapsedMilliseconds}");

            var rresult = new BrowserResult { ResultType = BrowserResultType.Success, Response = result };
            return rresult;
        }

        /// <summary>
        /// Answers a request with 404 and an empty HTML page. The length is set before writing so
        /// the response carries a fixed Content-Length.
        /// </summary>
        void Fail(HttpListenerContext context)
        {
            var response = context.Response;
            response.StatusCode = (int)HttpStatusCode.NotFound;

            var bytes = Encoding.UTF8.GetBytes("<HTML><BODY></BODY></HTML>");
            response.ContentLength64 = bytes.Length;

            var output = response.OutputStream;
            output.Write(bytes, 0, bytes.Length);

            output.Close();
            output.Flush();
        }

        /// <summary>
        /// Checks if request is a response from startup wiz to client and should not be responded to on natively.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool HandleRedirectRequest(HttpListenerContext context)
        {
            // An openExternal request is honoured only when its uri query value is an absolute
            // http or https URI; anything else is logged. Returning false keeps the caller
            // waiting.
            if (context.Request.RawUrl.StartsWith("/openExternal"))
            {
                var uri = context.Request.QueryString.Get("uri");
                if (Uri.TryCreate(uri, UriKind.Absolute, out var externalUri)
                    && (externalUri.Scheme == Uri.UriSchemeHttp || externalUri.Scheme == Uri.UriSchemeHttps))
                {
                    openBrowser(externalUri.AbsoluteUri);
                }
                else
                {
                    log.Warn("Ignoring openExternal request with unsupported uri: " + uri);
                }
                return false;
            }
            else if (context.Request.RawUrl.StartsWith("/login") && context.Request.QueryString.HasKeys())
            {
                // Each query key of a /login request is stored in respons, replacing a value from
                // an earlier request. A bare /login with no query falls through as unknown.
                foreach (string key in context.Request.QueryString.Keys)
                {
                    if (!respons.ContainsKey(key))
                    {
                        respons.Add(key, context.Request.QueryString.Get(key));
                    }
                    else
                    {
                        respons[key] = context.Request.QueryString.Get(key);
                    }

                }
                return true;
            }
            log.Warn("Unknown request: " + context.Request.RawUrl);
            return false;
        }

        public async Task<bool> Logout(string url, string redirectUrl)
        {
            var listener = new HttpListener();

            var loopback = redirectUrl;
            // HttpListener prefixes must end in "/", so one is appended; ":9040" becomes ":9040/".
            if (!loopback.EndsWith("/"))
            {
                loopback += "/";
            }

            listener.Prefixes.Add(loopback);
            listener.Start();
            try
            {

            // The listener is started before the browser opens url, so the return trip cannot
            // arrive before anyone listens. Only the first request is handled.
            var contextTask = listener.GetContextAsync();

            Process.Start(url);

            var context = await contextTask;

            // That first request is answered with a redirect to the account LoggedOut page. The
            // finally block closes the listener even when waiting or redirecting throws; failures
            // surface as exceptions, never as false.
            var endSession = OidcClientFactory.AccountAuthUrl + "Account/LoggedOut?clientid=" + OidcClientFactory.AccountClientId;
            Redirect(context.Response, endSession);

            context.Response.Close(new byte[0], true);
            return true;
            }
            finally
            {
                listener.Close();
            }
        }

        void Redirect(HttpListenerResponse response, string redirectAddress)
        {
            // Sets the 302 Location header, then writes a small HTML body whose byte length is set
            // first, so the client gets a complete response when the stream closes.
            response.Redirect(redirectAddress);

            var bytes = Encoding.UTF8.GetBytes("<HTML><BODY> You</BODY></HTML>");
            response.ContentLength64 = bytes.Length;

            var output = response.OutputStream;
            output.Write(bytes, 0, bytes.Length);

            output.Close();
            output.Flush();
        }

        public void openBrowser(string url)
        {
            // Process.Start on a bare URL throws where shell execution is off. The fallback then
            // uses the platform opener: cmd start on Windows, xdg-open on Linux and open on macOS;
            // other platforms rethrow.
            try
            {
                Process.Start(url);
            }
            catch
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    // cmd treats & and similar characters as syntax, so they are escaped first.
                    // Unescaped, "a=1&b=2" would be split into two commands.
                    url = EscapeForCmd(url);
                    Process.Start(new ProcessStartInfo("cmd", $"/c start {url}") { CreateNoWindow = true });
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    Process.Start("xdg-open", url);
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    Process.Start("open", url);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Puts a caret before each cmd metacharacter in the set ^ &amp; | &lt; &gt; ( ) % ! " and
        /// copies every other character unchanged. For example, a=1&amp;b=2 becomes a=1^&amp;b=2.
        /// </summary>
        private static string EscapeForCmd(string value)
        {
            var sb = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                if ("^&|<>()%!\"".IndexOf(c) >= 0)
                {
                    sb.Append('^');
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Startup wiz: Open browser on the start page, wait for callback.
        /// </summary>
        /// <param name="startUri"></param>
        /// <returns></returns>
        public async Task<Dictionary<string, string>> StartupWiz(string startUri, CancellationToken token = default)
        {
            bool httpOk = false;
            _httpListener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", Port));
            log.Debug("StartupWiz: Started Listening...");
            _httpListener.Start();
            openBrowser(startUri);
            // Requests are taken one at a time until HandleRedirectRequest accepts a /login with a
            // query. /openExternal and unknown requests loop again.
            while (!httpOk)
            {
                //await retrieving query or form
                var getContext = _httpListener.GetContextAsync();

                //waiting cancellation token
                while (!getContext.IsCompleted)
                {
                    // The GetContextAsync task is polled rather than awaited, so the token is
                    // checked on every spin. Cancellation surfaces as TaskCanceledException.
                    if (token.IsCancellationRequested)
                    {
                        throw new TaskCanceledException();
                    }
                }
                // Each request is kept in _context. The last one, the accepted /login, stays
                // unanswered for InvokeAsync to complete.
                _context = getContext.Result;

                httpOk = HandleRedirectRequest(_context);

            }


            return respons;
        }

    }
}
