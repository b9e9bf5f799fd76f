/*
 * Runs a sign-in inside an embedded WebBrowser hosted in a reusable Form, then uses the resulting
 * access token for REST calls against the drive API. SignInSkydrive opens the browser; the
 * Navigating and DocumentCompleted handlers inspect each URL, take a token from the fragment
 * (implicit flow) or exchange a code from the query (authorization flow) through
 * GetAccessTokenFromCode, hide the form and raise SigninComplete. The token fields are shared
 * state: each API method puts _accessToken into the URL or the Authorization header, while
 * RefreshToken and the code exchange overwrite it. Responses go through JsonParse into
 * dictionaries and come back as ids, booleans or ResultSet values.
 */
using System;
using System.Windows.Forms;
using Microsoft.Internal.JSON;
using System.Net;
using System.Collections.Generic;
using System.IO;
using SkyDriveSyncUtil.Properties;

namespace SkyDriveSyncUtil
{
    public class SyncUtil
    {
        /// <summary>
        /// Set by SignInSkydrive and read by OnSignInComplete to decide whether credentials arrive
        /// in the URL fragment or as a code in the query string; with None, redirects carrying a
        /// token or code are ignored.
        /// </summary>
        private GrantFlowType _responseType;

        #region Event Definition
        public delegate void SigninCompleteDelegate(bool result);

        /// <summary>
        /// Raised with false when the URL reports access_denied, and from OnSignInComplete with
        /// true only if an access token is held after parsing; OnBeforeNavigate also raises true
        /// when it cancels the consent-update page while a token is already held.
        /// </summary>
        public event SigninCompleteDelegate SigninComplete;

        #endregion

        #region private member vars

        private WebBrowser _signInBrowser = new WebBrowser();

        /// <summary>
        /// Empty until a sign-in or refresh succeeds, and set to null at the start of a code
        /// exchange; OnBeforeNavigate treats a non-empty value as proof that sign-in already
        /// produced a token.
        /// </summary>
        private string _accessToken = string.Empty;

        /// <summary>
        /// The expires_in value kept as text; nothing in this class parses it or acts on it.
        /// </summary>
        private string _expireTime = string.Empty;

        private string _refreshToken = string.Empty;

        /// <summary>
        /// Authorization code copied from the redirect query by ParseResponse and sent once by
        /// GetAccessTokenFromCode.
        /// </summary>
        private string _code = string.Empty;

        private string _clientSecret = string.Empty;

        private string _clientId = string.Empty;

        /// <summary>
        /// Besides being sent in token requests, this is appended to the sign-in url in the
        /// authorization flow, so it must be set before SignInSkydrive is called.
        /// </summary>
        private string _redirectUri = string.Empty;

        private Form _browserForm = new Form();

        /// <summary>
        /// Only read and written through UID; no method in this class assigns it.
        /// </summary>
        private string _uid = string.Empty;

        #endregion

        #region public member vars
        public string AccessToken
        {
            get { return _accessToken; }
            set { _accessToken = value; }
        }


        public string RefreshTokenString
        {
            get { return _refreshToken; }
            set { _refreshToken = value; }
        }

        public string UID
        {
            get { return _uid; }
            set { _uid = value; }
        }

        public string ExpireTime
        {
            get { return _expireTime; }
            set { _expireTime = value; }
        }
        public string ClientId
        {
            set { _clientId = value; }
            get { return _clientId; }
        }

        public string RedirectUri
        {
            set { _redirectUri = value; }
            get { return _redirectUri; }
        }

        public string ClientSecret
        {
            set { _clientSecret = value; }
            get { return _clientSecret; }
        }

        #endregion

        public SyncUtil()
        {
            // The browser fills the form and both handlers are attached once here, so every later
            // navigation, including repeated sign-ins, goes through them.
            _signInBrowser.Dock = DockStyle.Fill;
            _signInBrowser.Name = "SignIn";
            _signInBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(OnSignInComplete);
            _signInBrowser.Navigating += new WebBrowserNavigatingEventHandler(OnBeforeNavigate);

            _browserForm.Controls.Add(_signInBrowser);
            _browserForm.Height = 660;
            _browserForm.Width = 600;
            _browserForm.FormBorderStyle = FormBorderStyle.FixedSingle;
            _browserForm.Icon = Resources.NewWordList;
            // The form stays hidden until SignInSkydrive shows it.
            _browserForm.Hide();

            _browserForm.FormClosing += new FormClosingEventHandler(_browserForm_FormClosing);
        }

        /// <summary>
        /// Cancelling the close and hiding instead keeps the form and its browser alive for the
        /// next sign-in; they are freed only by ReleaseObjects.
        /// </summary>
        void _browserForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _browserForm.Hide();
            e.Cancel = true;
        }

        /// <summary>
        /// Runs before each navigation, so it can stop a page from loading. The access_denied
        /// branch does not return, so the consent check below is still evaluated for the same URL.
        /// </summary>
        private void OnBeforeNavigate(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (e.Url.ToString().Contains("access_denied"))
            {
                e.Cancel = true;

                MessageBox.Show("获取用户授权失败");

                //signin failed
                if (SigninComplete != null)
                {
                    SigninComplete(false);
                }
            }

            // Once a token is already held, a navigation to the consent-update page is cancelled
            // and counted as a successful sign-in, closing the window instead of showing that
            // page.
            if (!string.IsNullOrEmpty(_accessToken) && e.Url.ToString().Contains("account.live.com/Consent/Update?"))
            {
                e.Cancel = true;
                _browserForm.Hide();
                if (SigninComplete != null)
                {
                    SigninComplete(true);
                }
            }
        }

        #region public methods
        /// <summary>
        /// The url must be a full absolute address for new Uri; in the authorization flow the
        /// redirect address is appended as is, so the url has to end where that value belongs, for
        /// example with "redirect_uri=". Failures from the Uri constructor or from navigation are
        /// rethrown wrapped with the original as inner exception.
        /// </summary>
        public void SignInSkydrive(string url, GrantFlowType type)
        {
            if (url == null)
            {
                throw new ArgumentNullException("you must specify a sign in address");
            }

            try
            {
                if (type == GrantFlowType.Authorization)
                {
                    url += _redirectUri;
                }

                _signInBrowser.Navigate(new Uri(url));
                _signInBrowser.Show();
                _browserForm.Show();
            }
            catch(Exception ex)
            {
                throw new Exception("Error occurs when trying to access skydrive", ex);
            }

            // Assigned only after navigation has started without throwing, so a failed call leaves
            // the previous flow type in place.
            _responseType = type;
        }

        /// <summary>
        /// After this the browser and form are disposed, so this instance cannot run another
        /// sign-in.
        /// </summary>
        public void ReleaseObjects()
        {
            _signInBrowser.Dispose();
            _browserForm.Dispose();
        }

        /// <summary>
        /// Reads the "id" of the drive's root object using the current token; returns an empty
        /// string if the status is not OK or nothing was parsed.
        /// </summary>
        public string GetTopFolderId()
        {
            string folderId = string.Empty;
            string url = string.Format("https://apis.live.net/v5.0/me/skydrive?access_token={0}", _accessToken);

            HttpWebResponse response = null;
            try 
            {
                // GetResponse throws for error statuses, so this catch handles both network and
                // HTTP failures and only success codes reach the status check below.
                response = HttpUtility.CreateGetHttpResponse(url);
            }
            catch (Exception ex)
            {
                if(response!=null)
                {
                    response.Close();
                }

                throw new Exception("Error occurs when retrieving top folder id", ex);
            }

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var responseDic = JsonParse(response);

                if (responseDic != null)
                {
                    folderId = (string)responseDic["id"];
                }
            }

            response.Close();

            return folderId;
        }

        /// <summary>
        /// Sends the stored refresh token with the client credentials to the token endpoint;
        /// returns true and replaces the token fields only on an OK response that parses, and
        /// leaves every field untouched otherwise.
        /// </summary>
        public bool RefreshToken()
        {
            var contentDic = new Dictionary<string, string>();
            contentDic["client_id"] = _clientId;
            contentDic["redirect_uri"] = _redirectUri;
            contentDic["client_secret"] = _clientSecret;
            contentDic["refresh_token"] = _refreshToken;
            contentDic["grant_type"] = "refresh_token";

            HttpWebResponse response = null;
            try
            {
                response = HttpUtility.CreatePostHttpResponseForToken("https://login.live.com/oauth20_token.srf", contentDic);
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                }
                throw new Exception("error occurs when refreshing access token", ex);
            }

            bool ret = false;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var responseDic = JsonParse(response);
                if (responseDic != null)
                {
                    // expires_in arrives as a JSON number, hence ToString; the refresh token
                    // returned by the server replaces the stored one, so later refreshes use the
                    // newest value.
                    _expireTime = responseDic["expires_in"].ToString();
                    _refreshToken = (string)responseDic["refresh_token"];
                    _accessToken = (string)responseDic["access_token"];

                    ret = true;
                }
            }

            response.Close();
            return ret;
        }

        /// <summary>
        /// Returns the parsed folder listing, whose "data" entry holds the children, or null for an
        /// empty id or a non-OK status.
        /// </summary>
        public Dictionary<string,object> GetContentFromParent(string folderId)
        {
            Dictionary<string, object> dic = null;

            if(string.IsNullOrEmpty(folderId))
            {
                return null;
            }

            // Index {1} is the folder id and {0} the token, so folder "f1" with token "t" gives
            // .../v5.0/f1/files?access_token=t.
            string url = string.Format("https://apis.live.net/v5.0/{1}/files?access_token={0}", _accessToken, folderId);
            
            HttpWebResponse response = null;
            try 
            {
                response = HttpUtility.CreateGetHttpResponse(url);
            }
            catch(Exception ex)
            {
                if(response!=null)
                {
                    response.Close();
                }

                throw new Exception(string.Format("Error occurs when retrieving contents in {0}",folderId), ex);
            }

            if (response.StatusCode == HttpStatusCode.OK)
            {
                dic = JsonParse(response);
            }

            response.Close();

            return dic;
        }

        /// <summary>
        /// Returns the id of the first child of parentId whose name equals searchName, or an empty
        /// string when no child matches or the listing is null.
        /// </summary>
        public string GetIdFromParent(string parentId, string searchName)
        {
            string id = string.Empty;
            if (string.IsNullOrEmpty(parentId))
            {
                // An empty parentId means the drive root, which costs one extra request to look up
                // its id.
                parentId = GetTopFolderId();
            }

            var ret = GetContentFromParent(parentId);
            
            if (ret != null && ret.Count >= 0)
            {
                // Each "data" entry is expected to be a dictionary with "name" and "id"; names are
                // compared with ==, so the match is exact and case-sensitive, and the loop stops
                // at the first hit.
                var contentEntries = ret["data"] as ICollection<object>;

                foreach (var element in contentEntries)
                {
                    var contentDic = (Dictionary<string, object>) element;
                    string fileName = (string)contentDic["name"];

                    if(fileName == searchName)
                    {
                        id = (string)contentDic["id"];
                        break;
                    }
                }
            }

            return id;
        }

        /// <summary>
        /// On success Data holds the whole parsed profile object; on a non-OK success status Data
        /// is null.
        /// </summary>
        public ResultSet GetUserInfo()
        {
            string url = string.Format("https://apis.live.net/v5.0/me/?access_token={0}", _accessToken);

            HttpWebResponse response = null;
            try
            {
                response = HttpUtility.CreateGetHttpResponse(url);
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                }

                throw new Exception(string.Format("Error occurs when get {0}","user info"), ex);
            }

            ResultSet result = null;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var responseDic = JsonParse(response);
                result = new ResultSet(true, string.Empty, responseDic);
            }
            else
            {
                result = new ResultSet(false, "get user info failed", null);
            }

            response.Close();

            return result;
        }

        /// <summary>
        /// POSTs {"name":folderName} to the parent's url with the token in the Authorization header
        /// instead of the query; only 201 Created counts as success, with the new folder's parsed
        /// JSON in Data. Empty arguments return a failed ResultSet without any request.
        /// </summary>
        public ResultSet CreateFolder(string parentId, string folderName)
        {
            if(string.IsNullOrEmpty(parentId) || string.IsNullOrEmpty(folderName))
            {
                return new ResultSet(false, "invalid parameter", null);
            }


            string url = string.Format("https://apis.live.net/v5.0/{0}", parentId);

            HttpWebResponse response = null;
            try
            {
                var dicContent = new Dictionary<string, string>();
                dicContent["name"] = folderName;

                response = HttpUtility.CreatePostHttpResponseForCreate(url, dicContent, _accessToken, System.Text.Encoding.UTF8);
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                }

                throw new Exception(string.Format("Error occurs when creating {0}", folderName), ex);
            }

            ResultSet result = null;
            if (response.StatusCode == HttpStatusCode.Created)
            {
                var responseDic = JsonParse(response);
                result = new ResultSet(true, string.Empty, responseDic);
            }
            else
            {
                result = new ResultSet(false, "create folder failed", null);
            }

            response.Close();

            return result;
        }

        /// <summary>
        /// The file's id is looked up by its name in the parentId folder and the DELETE is sent to
        /// that id; a name not found there returns false. Only 204 No Content counts as success.
        /// </summary>
        public bool DeleteFile(string parentId, string fileName)
        {
            if (string.IsNullOrEmpty(parentId) || string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            string fileId = GetIdFromParent(parentId, fileName);
            if (string.IsNullOrEmpty(fileId))
            {
                return false;
            }

            // Index {1} is the file id found above and {0} the token.
            string url = string.Format("https://apis.live.net/v5.0/{1}?access_token={0}", _accessToken, fileId);

            HttpWebResponse response = null;
            try
            {
                response = HttpUtility.CreateDeleteHttpResponse(url);
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                }

                throw new Exception(string.Format("Error occurs when trying to delete {0}", fileName), ex);
            }

            bool ret = false;

            if(response.StatusCode == HttpStatusCode.NoContent)
            {
                ret = true;
            }

            response.Close();

            return ret;
        }

        /// <summary>
        /// Writes the content of fileId to localPath and returns true only on an OK response; an
        /// empty id returns false before anything is touched.
        /// </summary>
        public bool DownloadFile(string fileId, string localPath)
        {
            if(string.IsNullOrEmpty(fileId))
            {
                return false;
            }

            // Any existing local copy is removed before the request is sent, so a failed download
            // does not leave the old file in place; File.Delete does nothing when the file is
            // absent.
            File.Delete(localPath);

            string url = string.Format("https://apis.live.net/v5.0/{1}/content?access_token={0}", _accessToken, fileId);

            HttpWebResponse response = null;
            try
            {
                response = HttpUtility.CreateGetHttpResponse(url);
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                }

                throw new Exception(string.Format("Error occurs when downloading {0}", fileId), ex);
            }

            bool ret = false;
            if(response.StatusCode == HttpStatusCode.OK)
            {
                try
                {
                    // The body is copied byte for byte, so binary files such as images arrive
                    // unchanged.
                    using (Stream body = response.GetResponseStream())
                    using (FileStream writer = File.Create(localPath))
                    {
                        body.CopyTo(writer);
                    }
                }
                catch(Exception ex)
                {
                    // A write failure closes the response itself before rethrowing, since the
                    // close at the end of the method is never reached on this path.
                    response.Close();
                    throw new Exception(string.Format("Error occurs when writing to {0}",localPath), ex);
                }

                ret = true;
            }

            response.Close();

            return ret;
        }

        /// <summary>
        /// friendlyName is appended unescaped after me/skydrive/, so "docs" requests
        /// .../me/skydrive/docs; returns that object's "id", or an empty string if the status is
        /// not OK or nothing was parsed.
        /// </summary>
        public string GetIdFromFriendlyName(string friendlyName)
        {
            string url = string.Format("https://apis.live.net/v5.0/me/skydrive/{1}?access_token={0}", _accessToken, friendlyName);
            HttpWebResponse response = null;
            try
            {
                response = HttpUtility.CreateGetHttpResponse(url);
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                }
                throw new Exception(string.Format("Error occurs when trying to get content of  {0}", friendlyName), ex);
            }

            string id = string.Empty;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var responseDic = JsonParse(response);
                if (responseDic != null)
                {
                    id = (string)responseDic["id"];
                }
            }

            response.Close();

            return id;
        }

        /// <summary>
        /// Same path as GetIdFromFriendlyName with /files appended, returning the parsed listing of
        /// that object's children in Data.
        /// </summary>
        public ResultSet GetContentsFromFriendlyName(string friendlyName)
        {
            string url = string.Format("https://apis.live.net/v5.0/me/skydrive/{1}/files?access_token={0}", _accessToken, friendlyName);

            HttpWebResponse response = null;
            try
            {
                response = HttpUtility.CreateGetHttpResponse(url);
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                }
                throw new Exception(string.Format("Error occurs when trying to get content of  {0}", friendlyName), ex);
            }

            ResultSet result = null;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var responseDic = JsonParse(response);
                result = new ResultSet(true, string.Empty, responseDic);
            }
            else
            {
                result = new ResultSet(false, "upload file failed", null);
            }

            response.Close();

            return result;
        }

        /// <summary>
        /// Upload function
        /// </summary>
        /// <param name="parentId">the folder containing the file</param> 
        /// <param name="fileName">file name to upload</param> 
        public ResultSet UploadFile(string parentId, string fileName)
        {
            // Empty arguments return a failed ResultSet without reading the file or sending a
            // request.
            if(string.IsNullOrEmpty(parentId) || string.IsNullOrEmpty(fileName))
            {
                return new ResultSet(false, "invalid paramter", null);
            }

            // Path.GetFileName strips the directory, e.g. "C:\docs\a.txt" becomes "a.txt". The
            // name is URL-escaped, so a '#' or '&' in it stays part of the name.
            string url = string.Format("https://apis.live.net/v5.0/{1}/files/{2}?access_token={0}", _accessToken, parentId, Uri.EscapeDataString(Path.GetFileName(fileName)));

            HttpWebResponse response = null;
            try
            {
                // The full local path is passed so the file's bytes are read from disk, while only
                // its base name appears in the url; both 201 Created and 200 OK count as success.
                response = HttpUtility.CreatePutHttpResponseForUpload(url, fileName, System.Text.Encoding.UTF8);
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                }
                throw new Exception(string.Format("Error occurs when trying to delete {0}", fileName), ex);
            }

            ResultSet result = null;
            if(response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
            {
                var ret = JsonParse(response);
                result = new ResultSet(true, string.Empty, ret);
            }
            else
            {
                result = new ResultSet(false, "upload file failed", null);
            }

            response.Close();

            return result;
        }
        #endregion 
        /// <summary>
        /// Selects how OnSignInComplete reads the redirect: Implicit takes the token from the URL
        /// fragment, Authorization takes a code from the query and exchanges it, None ignores the
        /// redirect.
        /// </summary>
        public enum GrantFlowType
        {
            None,
            Implicit,
            Authorization
        }

        /// <summary>
        /// Immutable outcome of an API call: Success, an ErrorMsg that is empty on success, and the
        /// parsed JSON in Data, which the failure paths set to null.
        /// </summary>
        public class ResultSet
        {
            private bool _ret;
            private string _error;
            private Dictionary<string, object> _data;

            public ResultSet(bool result, string errorMsg, Dictionary<string, object> data)
            {
                _ret = result;
                _error = errorMsg;
                _data = data;
            }

            public bool Success
            {
                get { return _ret; }
            }

            public string ErrorMsg
            {
                get { return _error; }
            }

            public Dictionary<string, object> Data
            {
                get { return _data; }
            }
        }

        #region private methods
        /// <summary>
        /// Reads the whole response body as UTF-8 and parses its top-level JSON object into a
        /// dictionary; a null response returns null. The response stream is closed here, but the
        /// caller still closes the response.
        /// </summary>
        private Dictionary<string, object> JsonParse(HttpWebResponse response)
        {
            if (response == null)
            {
                return null;
            }

            Stream s = response.GetResponseStream();
            StreamReader reader = new StreamReader(s, System.Text.Encoding.UTF8);
            string data = reader.ReadToEnd();
            // Every carriage return is removed from the whole text, including any inside string
            // values, before the parser sees it.
            data = data.Replace("\r", string.Empty);

            System.IO.StringReader stringReader = new System.IO.StringReader(data);
            JsonReader jsonReader = new JsonReader(stringReader);
            var dic = jsonReader.ReadObjectAsDictionary();

            s.Close();
            reader.Close();
            stringReader.Close();
            jsonReader.Close();

            return dic;

        }

        /// <summary>
        /// Runs after each page finishes loading and turns the final redirect into tokens; pages
        /// whose URL carries neither a token nor a code pass through with no effect.
        /// </summary>
        private void OnSignInComplete(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (e.Url.ToString().Contains("access_denied"))
            {
                // A denied request hides the window and reports failure, then returns so the URL
                // is not parsed for credentials.
                _browserForm.Hide();
                if (SigninComplete != null)
                {
                    SigninComplete(false);
                }

                return;
            }

            //Microsoft is known to use fragments and implicit flow
            if (_responseType == GrantFlowType.Implicit || _responseType == GrantFlowType.Authorization)
            {
                string fragmentUrl = e.Url.ToString();
                if (fragmentUrl.Contains("access_token") || fragmentUrl.Contains("code="))
                {
                    if (_responseType == GrantFlowType.Implicit)
                    {
                        // Fragment keeps its leading '#', as in
                        // "#access_token=abc&expires_in=3600"; ParseResponse matches names with
                        // Contains, so "#access_token" still counts.
                        fragmentUrl = e.Url.Fragment;
                    }
                    else
                    {
                        // Everything after the first '?' is taken, so ".../cb?code=xyz" yields
                        // "code=xyz"; with no '?' IndexOf gives -1 and Substring(0) keeps the
                        // whole URL.
                        int index = fragmentUrl.IndexOf("?");
                        fragmentUrl = fragmentUrl.Substring(index + 1);
                    }

                    // In the authorization flow this runs the code exchange synchronously, so the
                    // token is already set, or still null, when the event is raised below.
                    ParseResponse(fragmentUrl);

                    _browserForm.Hide();
                    if (SigninComplete != null)
                    {
                        //Raise the event; it succeeds only when a token is held
                        SigninComplete(!string.IsNullOrEmpty(_accessToken));
                    }

                }
            }
        }

        /// <summary>
        /// Splits on '&amp;' and then '=', and checks each name with Contains in a fixed order:
        /// access_token, expires_in, code. Values are stored without URL decoding. For
        /// "code=xyz&amp;lc=1033", _code becomes "xyz" and the exchange runs at once inside the
        /// loop, while "lc" matches nothing and is ignored.
        /// </summary>
        private void ParseResponse(string fragementUrl)
        {
            string[] results = fragementUrl.Split(new char[] { '&' });

            foreach (string s in results)
            {
                string[] nameValue = s.Split(new char[] { '=' });

                if (nameValue[0].Contains("access_token"))
                {
                    _accessToken = nameValue[1];
                }
                else if (nameValue[0].Contains("expires_in"))
                {
                    _expireTime = nameValue[1];
                }
                else if (nameValue[0].Contains("code"))
                {
                    _code = nameValue[1];
                    GetAccessTokenFromCode();
                }
            }
        }

        /// <summary>
        /// Exchanges _code for tokens. The access token held before is dropped first, so on a non-OK
        /// status or an unparsable body no token is held and the caller reports failure.
        /// </summary>
        private void GetAccessTokenFromCode()
        {
            _accessToken = null;
            var contentDic = new Dictionary<string, string>();
            contentDic["client_id"] = _clientId;
            contentDic["redirect_uri"] = _redirectUri;
            contentDic["client_secret"] = _clientSecret;
            contentDic["code"] = _code;
            contentDic["grant_type"] = "authorization_code";

            HttpWebResponse response = null;
            try
            {
                // The code, redirect address and client credentials are posted form-encoded with
                // grant_type authorization_code; the redirect address must equal the one used for
                // sign-in.
                response = HttpUtility.CreatePostHttpResponseForToken("https://login.live.com/oauth20_token.srf", contentDic);
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                }
                throw new Exception("error occurs when retrieving access token", ex);
            }

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var responseDic = JsonParse(response);
                if (responseDic != null)
                {
                    // On success the three fields are replaced together, as in RefreshToken, so
                    // the refresh token obtained here is what RefreshToken later sends.
                    _expireTime = responseDic["expires_in"].ToString();
                    _refreshToken = (string)responseDic["refresh_token"];
                    _accessToken = (string)responseDic["access_token"];
                }
            }

            response.Close();
        }
        #endregion
    }
}
