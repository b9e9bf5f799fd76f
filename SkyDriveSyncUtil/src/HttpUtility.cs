/*
 * Static helpers that each build one HttpWebRequest for a single HTTP verb, set an empty user
 * agent, optionally write a request body, and return the synchronous response cast to
 * HttpWebResponse. Token requests send a form-encoded body, create requests send a small JSON
 * object with a Bearer Authorization header, uploads PUT raw file bytes, and GET and DELETE send
 * no body. Every method rejects a null url before building the request. The caller owns the
 * returned response and must close it. HttpWebRequest.GetResponse throws WebException for error
 * statuses, so such failures reach callers as exceptions rather than as a returned response.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace SkyDriveSyncUtil
{
    class HttpUtility
    {
        /// <summary>
        /// Sends an OAuth-style token request as an application/x-www-form-urlencoded POST and
        /// returns the server's response unread.
        /// </summary>
        public static HttpWebResponse CreatePostHttpResponseForToken(string url, Dictionary<string, string> parameters)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url can not be null");
            }

            HttpWebRequest request = null;

            request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.UserAgent = string.Empty;

            // Builds key=value pairs joined by '&' in dictionary enumeration order, each name and
            // value URL-encoded. A null or empty dictionary sends the POST with no body.
            if (parameters != null && parameters.Count != 0)
            {
                StringBuilder buffer = new StringBuilder();
                int i = 0;
                foreach (string key in parameters.Keys)
                {
                    if (i == 0)
                    {
                        // Both the name and the value are percent-encoded by WebUtility.UrlEncode,
                        // so a value such as a redirect address has its ':' and '/' escaped and
                        // any space turned into '+', and the '&' and '=' separators stay
                        // unambiguous.
                        buffer.AppendFormat("{0}={1}", WebUtility.UrlEncode(key), WebUtility.UrlEncode(parameters[key]));
                    }
                    else
                    {
                        // The counter only decides whether a leading '&' is needed; every pair
                        // after the first is prefixed with one, so no trailing separator is
                        // written.
                        buffer.AppendFormat("&{0}={1}", WebUtility.UrlEncode(key), WebUtility.UrlEncode(parameters[key]));
                    }
                    i++;
                }
                // The body is always sent as UTF-8, whatever encoding the server might assume for
                // form data.
                byte[] data = Encoding.UTF8.GetBytes(buffer.ToString());
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }

            return request.GetResponse() as HttpWebResponse;
        }

        /// <summary>
        /// Plain GET with no body; any access token must already be in the url's query string.
        /// </summary>
        public static HttpWebResponse CreateGetHttpResponse(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException("request url can not be null");
            }

            HttpWebRequest request = (WebRequest.Create(url) as HttpWebRequest);
            request.Method = "GET";
            request.UserAgent = string.Empty;

            WebResponse response = request.GetResponse();

            return response as HttpWebResponse;
        }

        /// <summary>
        /// POSTs a JSON object built from the dictionary, authenticating with the given token in a
        /// Bearer header instead of the url; an empty token is rejected before any request is made.
        /// </summary>
        public static HttpWebResponse CreatePostHttpResponseForCreate(
            string url, IDictionary<string, string> parameters,string accessToken, Encoding requestEncoding)
        {
            if (url == null)
            {
                throw new ArgumentNullException("request url can not be null");
            }

            if(string.IsNullOrEmpty(accessToken))
            {
                throw new ArgumentException("access token can not be null or empty");
            }

            if (requestEncoding == null)
            {
                throw new ArgumentNullException("you must specify a encoding for request");
            }

            HttpWebRequest request = null;

            request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/json";
            request.UserAgent = string.Empty;
            // With accessToken "abc" the header sent is "Authorization: Bearer abc".
            request.Headers.Add("Authorization", string.Format("Bearer {0}", accessToken));

            if (parameters != null && parameters.Count != 0)
            {
                StringBuilder buffer = new StringBuilder();
                int i = 0;

                // Keys and values are written between quotes exactly as given, so each value is
                // sent as a JSON string; a single pair name=Docs produces
                // "{\r\"name\":\"Docs\"\r}".
                buffer.Append("{\r");

                foreach (string key in parameters.Keys)
                {
                    if (i == 0)
                    {
                        buffer.AppendFormat("\"{0}\":\"{1}\"", key, parameters[key]);
                    }
                    else
                    {
                        buffer.AppendFormat(",\"{0}\":\"{1}\"", key, parameters[key]);
                    }
                    i++;
                }

                buffer.Append("\r}");

                // The text is converted with the caller's encoding, so it must match what the
                // server expects for application/json.
                byte[] data = requestEncoding.GetBytes(buffer.ToString());
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }

            return request.GetResponse() as HttpWebResponse;
        }

        /// <summary>
        /// PUTs the whole content of the local file at fileName to url as the request body; no
        /// Content-Type is set.
        /// </summary>
        public static HttpWebResponse CreatePutHttpResponseForUpload(string url ,string fileName, Encoding requestEncoding)
        {
            if (url == null)
            {
                throw new ArgumentNullException("request url can not be null");
            }

            if (requestEncoding == null)
            {
                throw new ArgumentNullException("you must specify a encoding for request");
            }

            HttpWebRequest request = null;

            request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "PUT";
            request.UserAgent = string.Empty;

            byte[] inputbyteArray = null;

            try
            {
                // The entire file is loaded into memory; any read failure, such as a missing file,
                // a denied access or a null name, is rethrown as an ArgumentException that keeps
                // the original as its inner exception.
                inputbyteArray = File.ReadAllBytes(fileName);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(string.Format("fail to read {0}", fileName), ex);
            }

            // ContentLength is set to the exact byte count before GetRequestStream, because it
            // cannot be changed once the request stream is open and the bytes written must match
            // it.
            request.ContentLength = inputbyteArray.Length;
            using (var dataStream = request.GetRequestStream())
            {
                dataStream.Write(inputbyteArray, 0, inputbyteArray.Length);
            }

            return request.GetResponse() as HttpWebResponse;
        }

        /// <summary>
        /// DELETE with no body; the token, if any, must be in the url.
        /// </summary>
        public static HttpWebResponse CreateDeleteHttpResponse(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException("request url can not be null");
            }

            HttpWebRequest request = (WebRequest.Create(url) as HttpWebRequest);
            request.Method = "DELETE";
            request.UserAgent = string.Empty;

            return request.GetResponse() as HttpWebResponse;
        }
    }
}
