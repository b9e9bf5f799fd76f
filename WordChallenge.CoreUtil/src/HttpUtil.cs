/*
 * Posts an XML body to a URL with optional extra headers and returns the reply text decoded as
 * UTF-8. Any exception along the way, including a null URL or a non-success HTTP status, is turned
 * into a fixed XML Message whose ErrorMessage is "Fail". Callers can therefore deserialize every
 * outcome the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace WordChallenge.CoreUtil
{
    /// <summary>
    /// Utility for send a http request
    /// </summary>
    public class HttpUtil
    {
        /// <summary>
        /// Create a http response
        /// </summary> 
        /// <param name="url">Url string value cannot be null.</param>
        /// <param name="content">content</param>        
        /// <param name="headers">http request headers</param>
        /// <returns>http response</returns>
        public static string CreateHttpPostResponse(string url, string content, Dictionary<string, string> headers = null)
        {
            try
            {
                // Thrown inside the try, so callers receive the "Fail" envelope rather than this
                // exception.
                if (url == null)
                {
                    throw new ArgumentNullException("url can not be null");
                }

                HttpWebRequest req = null;
                req = WebRequest.Create(url) as HttpWebRequest;

                req.Method = "POST";
                req.ContentType = "text/xml; charset=UTF-8";
                req.Accept = "text/xml";
                req.UserAgent = string.Empty;
                
                if (headers != null)
                {
                    foreach (var key in headers.Keys)
                    {
                        // The format puts the key first, producing "name:value"; for example, Auth
                        // with value "abc=" becomes "Auth:abc=". A reserved header name makes Add
                        // throw, which also ends in "Fail".
                        req.Headers.Add(string.Format("{1}:{0}", headers[key], key));
                    }
                }

                // With null or empty content, no body is written, but the request is still sent as
                // a POST.
                if (!string.IsNullOrEmpty(content))
                {
                    using (Stream reqStream = req.GetRequestStream())
                    {
                        byte[] reqBodyBytes = Encoding.UTF8.GetBytes(content);
                        reqStream.Write(reqBodyBytes, 0, reqBodyBytes.Length);
                    }
                }
                
                string response = string.Empty;
                // HttpWebRequest throws WebException for error statuses, so an error reply's body
                // is never returned; the catch below replaces it.
                HttpWebResponse rsp = req.GetResponse() as HttpWebResponse;
                if (rsp != null)
                {
                    using (StreamReader reader = new System.IO.StreamReader(rsp.GetResponseStream(), Encoding.UTF8))
                    {
                        response = reader.ReadToEnd();
                    }

                    // Closing the response releases the connection once its stream has been read
                    // to the end.
                    rsp.Close();
                }

                return response;

            }
            catch (System.Exception)
            {
                // Root element "Message" matches the XmlType name of Message<T>, so FromXml parses
                // this for any payload type, with every field except ErrorMessage left null.
                return "<Message xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><ErrorMessage>Fail</ErrorMessage></Message>";
            }
        }
    }
}
