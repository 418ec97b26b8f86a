/*
 * Wraps HttpWebRequest so a single shared cookie container and referer chain carry across
 * successive GET and POST calls. Every request goes through CreateRequest, which applies the fixed
 * headers and timeouts, then the instance's settings, and records the URL as the next referer.
 * After a response arrives, its cookies are also stored in the cookies dictionary under the
 * response's origin (scheme, host and any non-default port). GetString reads and closes a response
 * body, and GetPage uses it to add an error response's body to the exception message.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System;

namespace miriLio.Helpers
{

    public class WebConnector
    {
        private const string UserAgent = "Welnetec Webconnector/3.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; SALT 1.0.5507.1 0111 Developer; .NET CLR 1.0.3705; .NET CLR 1.1.4322; .NET CLR 2.0.40607";
        /// <summary>
        /// Milliseconds, as HttpWebRequest.Timeout expects.
        /// </summary>
        private const int Timeout = 600000;
        /// <summary>
        /// Milliseconds, as HttpWebRequest.ReadWriteTimeout expects.
        /// </summary>
        private const int ReadWriteTimeout = 300000000;

        public const string ERROR_LOG = "http://dev.welnetec.example/errorlog/logerror.php";

        /// <summary>
        /// Set by CreateRequest to each requested page. When RefererAutoSet is on, the next request
        /// sends it as its Referer.
        /// </summary>
        public string LastURL { get; set; }

        public bool RefererAutoSet { get; set; }

        /// <summary>
        /// When not null, ConfigureRequest applies it after the automatic referer, so it takes
        /// precedence over LastURL.
        /// </summary>
        public string Referer { get; set; }

        public bool SendChunked { get; set; }

        public bool Expect100Continue { get; set; }

        public bool KeepAlive { get; set; }

        public bool AllowAutoRedirect { get; set; }

        /// <summary>
        /// Maps each response origin to every cookie received from it. It is filled alongside
        /// CookiesContainer, which is what actually sends cookies back.
        /// </summary>
        public Dictionary<Uri, CookieCollection> cookies { get; private set; }

        /// <summary>
        /// The other flags keep their default of false, so keep-alive, Expect: 100-continue and
        /// redirects start off.
        /// </summary>
        public WebConnector()
        {
            CookiesContainer = new CookieContainer();
            cookies = new Dictionary<Uri, CookieCollection>();
            SendChunked = false;
            RefererAutoSet = true;
        }

        private static void ConfigureProxy(WebRequest request)
        {
            request.Proxy = WebRequest.DefaultWebProxy;
        }

        public CookieContainer CookiesContainer { get; set; }

        public async Task<HttpWebResponse> GetPage(Uri page)
        {
            return await GetPage(page, null, null);
        }

        public async Task<HttpWebResponse> PostPage(Uri page, Dictionary<string, string> data)
        {
            return await PostPage(page, data, null, null);
        }

        public async Task<HttpWebResponse> PostPage(Uri page, string data)
        {
            return await PostPage(page, data, null, null);
        }

        /// <summary>
        /// Form-encodes the pairs, escaping keys and values and joining them with "&amp;". For
        /// example {"a":"1","b":"x y"} becomes "a=1&amp;b=x%20y". An empty dictionary yields an
        /// empty string, so no body is sent.
        /// </summary>
        public async Task<HttpWebResponse> PostPage(Uri page, Dictionary<string, string> data, string login, string password)
        {
            var dataCode = "";
            var dataPair = new StringBuilder();
            foreach (var pair in data)
            {
                dataPair.Append(dataCode);
                dataPair.Append(Uri.EscapeDataString(pair.Key));
                dataPair.Append("=");
                dataPair.Append(Uri.EscapeDataString(pair.Value));
                dataCode = "&";
            }

            return await PostPage(page, dataPair.ToString(), login, password);
        }

        private void ConfigureRequest(HttpWebRequest webRequest)
        {
            webRequest.AllowAutoRedirect = AllowAutoRedirect;
            webRequest.UserAgent = UserAgent;
            webRequest.ConnectionGroupName = "Welnetec_Download";
            webRequest.KeepAlive = KeepAlive;
            webRequest.ServicePoint.Expect100Continue = Expect100Continue;
            webRequest.SendChunked = SendChunked;
            if (Referer != null)
            {
                webRequest.Referer = Referer;
            }

            ConfigureProxy(webRequest);
        }

        public HttpWebRequest CreateRequest(Uri page, ICredentials credentials, string method)
        {
            // Uses the absolute URI string, so relative URIs cannot be passed here.
            var webRequest = (HttpWebRequest)WebRequest.Create(page.AbsoluteUri);
            webRequest.UseDefaultCredentials = credentials != null || webRequest.UseDefaultCredentials;
            webRequest.Credentials = credentials;
            webRequest.Method = method;
            webRequest.CookieContainer = CookiesContainer;
            webRequest.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            webRequest.Timeout = Timeout;
            webRequest.ReadWriteTimeout = ReadWriteTimeout;
            // This runs before ConfigureRequest, so a non-null Referer property overwrites this
            // value.
            if (RefererAutoSet && !string.IsNullOrEmpty(LastURL))
                webRequest.Referer = LastURL;
            ConfigureRequest(webRequest);
            // Overrides the AllowAutoRedirect property that ConfigureRequest just applied, so
            // callers always receive 3xx responses themselves.
            webRequest.AllowAutoRedirect = false;
            LastURL = page.AbsoluteUri;
            return webRequest;
        }

        /// <summary>
        /// The request body is written only when data is non-empty, as UTF-8 with a form content
        /// type. Unlike GetPage, an error response here surfaces as the plain WebException without
        /// its body.
        /// </summary>
        public async Task<HttpWebResponse> PostPage(Uri page, string data, string login, string password)
        {
            var webRequest = CreateRequest(page, string.IsNullOrEmpty(login) ? null : new NetworkCredential(login, password), "POST");
            if (!string.IsNullOrEmpty(data))
            {
                var encoding = new UTF8Encoding();
                var bytes = encoding.GetBytes(data);
                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.ContentLength = bytes.Length;
                webRequest.CookieContainer = CookiesContainer;
                webRequest.Headers.Add("x-ms-version", "2012-08-01");

                using (var requestStream = await webRequest.GetRequestStreamAsync())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Flush();
                    requestStream.Close();
                }
            }
            
            var webResponse = (HttpWebResponse) await webRequest.GetResponseAsync();

            var domain = string.Format("{0}://{1}", webResponse.ResponseUri.Scheme, webResponse.ResponseUri.Host);
            if (!(webResponse.ResponseUri.Scheme == "http" && webResponse.ResponseUri.Port == 80))
            {
                if (!(webResponse.ResponseUri.Scheme == "https" && webResponse.ResponseUri.Port == 443))
                    domain += ":" + webResponse.ResponseUri.Port;
            }

            var uri = new Uri(domain);
            foreach (Cookie cookie in webResponse.Cookies)
            {
                if (!cookies.ContainsKey(uri))
                {
                    cookies.Add(uri, new CookieCollection());
                }
                // Cookies from each response are appended to that origin's collection.
                cookies[uri].Add(cookie);
            }
            return webResponse;
        }
        
        public async Task<HttpWebResponse> GetPage(Uri page, string login, string password)
        {
            HttpWebResponse webResponse;
            try
            {
                var webRequest = CreateRequest(page, string.IsNullOrEmpty(login) ? null : new NetworkCredential(login, password), "GET");
                webResponse = (HttpWebResponse) await webRequest.GetResponseAsync();
                var domain = string.Format("{0}://{1}", webResponse.ResponseUri.Scheme, webResponse.ResponseUri.Host);
                if (!(webResponse.ResponseUri.Scheme == "http" && webResponse.ResponseUri.Port == 80))
                {
                    if (!(webResponse.ResponseUri.Scheme == "https" && webResponse.ResponseUri.Port == 443))
                        domain += ":" + webResponse.ResponseUri.Port;
                }
                var uri = new Uri(domain);
                foreach (Cookie cookie in webResponse.Cookies)
                {
                    if (!cookies.ContainsKey(uri))
                    {
                        cookies.Add(uri, new CookieCollection());
                    }
                    cookies[uri].Add(cookie);
                }
            }
            catch (WebException wex)
            {
                // Without a response, for example on a connection or timeout failure, there is no
                // body to add, so the error is rethrown.
                if (wex.Response == null)
                    throw wex;
                string content;
                try
                {
                    content = GetString((HttpWebResponse) wex.Response);
                }
                catch
                {
                    // If the body cannot be read, the original error is rethrown unchanged.
                    throw wex;
                }

                // Adds the server's error page text to the message and keeps the original
                // exception, status and response.
                throw new WebException(wex.Message + ": " + content, wex, wex.Status, wex.Response);
            }
            return webResponse;
        }

        public string GetString(HttpWebResponse webresponse)
        {
            try
            {
                // The reader decodes the body as UTF-8 whatever charset the response declares.
                using (var streamReader = new StreamReader(webresponse.GetResponseStream(), Encoding.UTF8))
                {
                    var response = new StringBuilder();
                    try
                    {
                        // ReadLine drops line breaks, so lines are joined with no separator. A
                        // read error stops the loop and returns whatever was read up to that
                        // point.
                        while (!streamReader.EndOfStream)
                            response.Append(streamReader.ReadLine());
                    }
                    catch (Exception)
                    {
                    }
                    var s = response.ToString();
                    streamReader.Close();
                    streamReader.Dispose();
                    // Closes the response, so it cannot be read again after this call.
                    webresponse.Close();
                    return s;
                }
            }
            catch (Exception ex)
            {
                // Failures outside the read loop, such as obtaining the stream, are wrapped with
                // the response's length, status code and description.
                throw new Exception("Http response " + webresponse.ContentLength + " " + webresponse.StatusCode + " " + webresponse.StatusDescription, ex);
            }
        }
    }
}
