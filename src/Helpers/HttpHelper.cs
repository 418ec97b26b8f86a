/*
 * Sends form-encoded POST requests and returns the response body as text, or deserializes the
 * <xml> element inside it into a typed object. The generic overloads call the string overload and
 * pass its result to MakeObject. Overloads without a CookieContainer pass null. A shared
 * CookieContainer carries cookies from one response into later calls that reuse it.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace miriLio.Helpers
{
    public static class HttpHelper
    {
        /// <summary>
        /// Every request built here goes through the system default proxy.
        /// </summary>
        static public void ConfigureProxy(WebRequest request)
        {
            request.Proxy = WebRequest.DefaultWebProxy;
        }

        static public async Task<T> MakeRequest<T>(string URL, string args)
        {
            string S = await MakeRequest(URL, args, null);
            return MakeObject<T>(S);
        }

        static public async Task<T> MakeRequest<T>(string URL, string args, System.Net.CookieContainer CC)
        {
            string S = await MakeRequest(URL, args, CC);
            return MakeObject<T>(S);
        }

        static public async Task<string> MakeRequest(string URL, string args)
        {
            return await MakeRequest(URL, args, null);
        }

        /// <summary>
        /// args must already be URL-encoded form text. ContentLength counts the UTF-8 bytes, not
        /// the characters, so multi-byte text is sized correctly. The request stream is closed
        /// before the response is awaited.
        /// </summary>
        static public async Task<string> MakeRequest(string URL, string args, CookieContainer CC)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("{0}", URL));
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.UserAgent = "Dibby Webbrowser";
            request.KeepAlive = true;
            request.UseDefaultCredentials = true;
            ConfigureProxy(request);

            if (CC != null)
                request.CookieContainer = CC;

            byte[] PostData = Encoding.UTF8.GetBytes(args);
            request.ContentLength = PostData.Length;
            Stream stream = await request.GetRequestStreamAsync();
            stream.Write(PostData, 0, PostData.Length);
            stream.Flush();
            stream.Close();
            HttpWebResponse httpResponse = (HttpWebResponse)await request.GetResponseAsync();
            try
            {
                using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    StringBuilder sb = new StringBuilder();
                    Exception E = null;
                    // A read failure partway through is logged, and the text read so far is
                    // returned instead of an exception.
                    try
                    {
                        // ReadLine drops line breaks, so each line is put back with its own.
                        while (!streamReader.EndOfStream)
                            sb.AppendLine(streamReader.ReadLine());
                    }
                    catch (Exception ex)
                    {
                        E = ex;
                    }
                    if (E != null) await Logger.TraceError("WebMethods: HttpHelper: MakeRequest: Unexpected end of stream: {0}", E, E.Message);
                    string result = sb.ToString();
                    streamReader.Close();
                    streamReader.Dispose();
                    httpResponse.Close();
                    return result ;
                }
            }
            catch (Exception ex)
            {
                // Any other failure while reading is rethrown, wrapped with the response length,
                // status code and description.
                throw new Exception("Http response "
                    + httpResponse.ContentLength + " " + httpResponse.StatusCode + " " + httpResponse.StatusDescription, ex);
            }
        }

        static public T MakeObject<T>(string XML)
        {

            // Keeps the text from the first "<xml>" through the last "</xml>", so surrounding
            // content is dropped. If either tag is absent, IndexOf returns -1 and Substring
            // throws.
            XML = XML.Substring(XML.IndexOf("<xml>"), XML.LastIndexOf("</xml>") - XML.IndexOf("<xml>") + "</xml>".Length);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream mem = new MemoryStream())
            using (StreamWriter writer = new StreamWriter(mem))
            {
                writer.Write(XML);
                writer.Flush();
                mem.Flush();
                mem.Seek(0, SeekOrigin.Begin);
                // DTDs are ignored and no resolver is set, so no external entities are fetched.
                // XmlSerializer requires the <xml> root to match the root name that T declares.
                XmlReader reader = XmlReader.Create(mem, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
                var  result= (T)serializer.Deserialize(reader);

                writer.Close();
                writer.Dispose();
                mem.Close();
                mem.Dispose();
                
                return result ;
        
            }
        }
    }
}
