/*
 * Posts a UTF-8 XML body asynchronously with HttpWebRequest and reports the outcome through
 * PostDataComplete. BeginPost starts the request-stream call, GetRequestStreamCallback writes the
 * body and starts the response call, and GetResponseCallBack reads the reply; each step reports
 * failure through the event. The ID string passed to BeginPost is carried in RequestAsyncState and
 * handed back unchanged, so the subscriber can tell which entries the result belongs to.
 */
using System;
using System.Net;
using System.Text;
using System.IO;

namespace DraleTo.Instrumentation
{
    public class InstrumentationUtilities
    {
        public delegate void PostDataCompleteDelegate(string idArray, string url, bool isSuccess, string errorMsg);
        public event PostDataCompleteDelegate PostDataComplete;
        /// <summary>
        /// Begins the post XML.
        /// </summary>
        /// <param name="idArray"></param>
        /// <param name="url">The URL which need to post the data.</param>
        /// <param name="data">The XML text.</param>
        /// <returns></returns>
        public void BeginPost(string idArray, string url, string data)
        {
            try
            {

                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "text/xml; charset=UTF-8";

                var state = new RequestAsyncState { Request = request, PostData = data, IdArrystr = idArray };
                request.BeginGetRequestStream(GetRequestStreamCallback, state);
            }
            catch (WebException ex)
            {
                if (PostDataComplete != null)
                {
                    PostDataComplete(idArray, url, false, ex.Message);
                }
            }
        }

        /// <summary>
        /// Gets the request stream callback.
        /// </summary>
        /// <param name="asyncResult">The async result.</param>
        private void GetRequestStreamCallback(IAsyncResult asyncResult)
        {
            var state = asyncResult.AsyncState as RequestAsyncState;
            try
            {
                var request = state.Request;
                var postStream = request.EndGetRequestStream(asyncResult);
                var encoding = new UTF8Encoding();
                var bytes = encoding.GetBytes(state.PostData);
                postStream.Write(bytes, 0, bytes.Length);
                // The stream is closed before BeginGetResponse, so the body is complete when the
                // response is requested.
                postStream.Close();

                request.BeginGetResponse(GetResponseCallBack, state);
               
            }
            catch (Exception ex)
            {
                // Any exception while writing is reported as a failure, and no response is
                // requested.
                if (PostDataComplete != null)
                {
                    PostDataComplete(state.IdArrystr, state.Request.RequestUri.ToString(), false, ex.Message);
                }               
            }
            return;

        }

        /// <summary>
        /// Gets the response call back.
        /// </summary>
        /// <param name="asyncResult">The async result.</param>
        private void GetResponseCallBack(IAsyncResult asyncResult)
        {
            RequestAsyncState state = asyncResult.AsyncState as RequestAsyncState;
            var request = state.Request;
            HttpWebResponse response = null;
            Stream stream = null;
            try
            {
                // A status that HttpWebRequest treats as an error makes EndGetResponse throw a
                // WebException, so such replies go to the catch below.
                response = request.EndGetResponse(asyncResult) as HttpWebResponse;
                stream = response.GetResponseStream();
                using (var reader = new StreamReader(stream))
                {
                    // The body is read to the end and discarded; success means only that no
                    // exception occurred.
                    reader.ReadToEnd();
                }

                if (PostDataComplete != null)
                {
                    PostDataComplete(state.IdArrystr, request.RequestUri.ToString(), true, "");
                }
            }
            catch (Exception ex)
            {
                if (PostDataComplete != null)
                {
                    PostDataComplete(state.IdArrystr, state.Request.RequestUri.ToString(), false, ex.Message);
                }
            }
            finally
            {
                // Runs after either report, disposing the stream and closing the response when
                // they were obtained.
                if (stream != null)
                {
                    stream.Flush();
                    stream.Dispose();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
        }
    }
}
