/*
 * Drives SyncUtil's sign-in, token refresh, folder, file and user-info calls against the stub
 * OAuth and storage endpoints, along with the JsonReader whose output shape SyncUtil relies on.
 * Most tests start from SignedIn, which builds the object on the UI thread and trades a refresh
 * token for an access token. Sign-in is driven by raising DocumentCompleted on the private browser
 * field with a redirect URL, and outcomes arrive through SigninComplete. The tests tell apart two
 * kinds of failure: a false Success or return value for bad arguments, and an Exception for errors
 * the service reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Internal.JSON;
using SkyDriveSyncUtil;
using Xunit;

namespace Tests
{
    public class SyncUtilTests
    {
        private static SyncUtil SignedIn()
        {
            var server = Stubs.Server;
            // Its sign-in window belongs on the UI thread, like every window.
            SyncUtil sync = Ui.Run(() => new SyncUtil { ClientId = "client", ClientSecret = "secret", RedirectUri = "https://login.live.com/oauth20_desktop.srf", RefreshTokenString = "refresh" });
            // Exchanges RefreshTokenString for a fresh access token so that each test starts
            // signed in.
            Assert.True(sync.RefreshToken());
            return sync;
        }

        /// <summary>
        /// What the browser engine does when it reaches a page: raise DocumentCompleted.
        /// </summary>
        private static void BrowserReaches(SyncUtil sync, string url)
        {
            // Raises DocumentCompleted through the protected OnDocumentCompleted of the private
            // _signInBrowser field, as a finished navigation would.
            var browser = Ui.Field<WebBrowser>(sync, "_signInBrowser");
            Ui.Call(browser, "OnDocumentCompleted", new WebBrowserDocumentCompletedEventArgs(new Uri(url)));
        }

        [Fact]
        public void SignInReadsTheTokenInBothFlowsAndReportsADenial()
        {
            var server = Stubs.Server;
            var results = new List<bool>();
            SyncUtil sync = Ui.Run(() => new SyncUtil { ClientId = "client", ClientSecret = "secret", RedirectUri = "https://login.live.com/oauth20_desktop.srf" });
            // Each sign-in outcome is appended, building the true, true, false sequence checked at
            // the end.
            sync.SigninComplete += results.Add;

            Ui.Run(() => sync.SignInSkydrive("https://login.live.com/oauth20_authorize.srf?client_id=client&response_type=token&redirect_uri=", SyncUtil.GrantFlowType.Implicit));
            // Implicit flow: the token and expires_in are read from the URL fragment after #.
            BrowserReaches(sync, "https://login.live.com/oauth20_desktop.srf?lc=1033#access_token=AT123&token_type=bearer&expires_in=3600");
            Assert.Equal("AT123", sync.AccessToken);
            Assert.Equal("3600", sync.ExpireTime);

            Ui.Run(() => sync.SignInSkydrive("https://login.live.com/oauth20_authorize.srf?client_id=client&response_type=code&redirect_uri=", SyncUtil.GrantFlowType.Authorization));
            // Authorization flow: the code from the query is posted to login.live.com with
            // grant_type=authorization_code, and the returned tokens replace the implicit ones.
            BrowserReaches(sync, "https://login.live.com/oauth20_desktop.srf?code=C0DE&lc=1033");
            Assert.StartsWith("AT", sync.AccessToken);
            Assert.NotEqual("AT123", sync.AccessToken);
            Assert.StartsWith("RT", sync.RefreshTokenString);
            Assert.Contains(server.Received, r => r.Host == "login.live.com" && r.BodyText.Contains("code=C0DE&grant_type=authorization_code"));

            // An error parameter in the redirect reports false through SigninComplete.
            BrowserReaches(sync, "https://login.live.com/oauth20_desktop.srf?error=access_denied");
            Assert.Equal(new[] { true, true, false }, results);
            Ui.Run(() => sync.ReleaseObjects());
        }

        [Fact]
        public void RefreshTokenReplacesTheTokensAndAFailedRefreshThrows()
        {
            SyncUtil sync = SignedIn();
            string access = sync.AccessToken;
            Assert.StartsWith("AT", access);
            Assert.Equal("3600", sync.ExpireTime);
            Assert.True(sync.RefreshToken());
            Assert.NotEqual(access, sync.AccessToken);

            // The plus, slash and equals signs must be URL-encoded in the form body, so that
            // ParseQueryString returns the exact token.
            string refresh = "RT+" + Guid.NewGuid().ToString("N") + "/=";
            sync.RefreshTokenString = refresh;
            Assert.True(sync.RefreshToken());
            Assert.Contains(Stubs.Server.Received, r => r.Host == "login.live.com" && System.Web.HttpUtility.ParseQueryString(r.BodyText)["refresh_token"] == refresh);

            sync.RefreshTokenString = "";
            // An empty refresh token throws. Assert.Throws<Exception> matches only the exact
            // Exception type, not a subclass.
            Assert.Throws<Exception>(() => sync.RefreshToken());
        }

        [Fact]
        public void FoldersAreCreatedFoundAndListed()
        {
            SyncUtil sync = SignedIn();
            string top = sync.GetTopFolderId();
            Assert.Equal("folder.root", top);
            string name = "Notes " + Guid.NewGuid().ToString("N");

            SyncUtil.ResultSet created = sync.CreateFolder(top, name);
            Assert.True(created.Success);
            string id = (string)created.Data["id"];
            Assert.Equal(id, sync.GetIdFromParent(top, name));
            // An empty parent id finds the same folder, so it resolves to the top folder.
            Assert.Equal(id, sync.GetIdFromParent("", name));
            // Name lookup is case-sensitive, and a miss gives an empty string, not null or an
            // exception.
            Assert.Equal("", sync.GetIdFromParent(top, name.ToUpper()));
            Assert.Empty((ICollection<object>)sync.GetContentFromParent(id)["data"]);

            string documents = sync.GetIdFromFriendlyName("my_documents");
            Assert.StartsWith("folder.", documents);
            Assert.True(sync.CreateFolder(documents, name).Success);
            SyncUtil.ResultSet contents = sync.GetContentsFromFriendlyName("my_documents");
            Assert.True(contents.Success);
            // my_documents must hold exactly one item, the folder created just above.
            Assert.Single((ICollection<object>)contents.Data["data"]);

            // Bad arguments give a false Success or null, while a duplicate name and an unknown
            // friendly name throw.
            Assert.False(sync.CreateFolder(top, "").Success);
            Assert.Null(sync.GetContentFromParent(""));
            Assert.Throws<Exception>(() => sync.CreateFolder(top, name));
            Assert.Throws<Exception>(() => sync.GetIdFromFriendlyName("no_such_folder"));
        }

        [Fact]
        public void FilesAreUploadedDownloadedAndDeleted()
        {
            SyncUtil sync = SignedIn();
            string folderName = "Files " + Guid.NewGuid().ToString("N");
            string folder = (string)sync.CreateFolder(sync.GetTopFolderId(), folderName).Data["id"];
            string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            // The Chinese text checks that upload and download keep the characters intact.
            File.WriteAllText(local, "生词 words to sync");

            SyncUtil.ResultSet uploaded = sync.UploadFile(folder, local);
            Assert.True(uploaded.Success);
            string fileId = sync.GetIdFromParent(folder, Path.GetFileName(local));
            Assert.Equal(uploaded.Data["id"], fileId);

            string copy = local + ".copy";
            Assert.True(sync.DownloadFile(fileId, copy));
            Assert.Equal("生词 words to sync", File.ReadAllText(copy));

            string picture = local + ".png";
            // A binary payload with bytes outside the ASCII range must come back byte for byte.
            byte[] bytes = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0xFF, 0xD8, 0xC3 };
            File.WriteAllBytes(picture, bytes);
            Assert.True(sync.UploadFile(folder, picture).Success);
            Assert.True(sync.DownloadFile(sync.GetIdFromParent(folder, Path.GetFileName(picture)), picture + ".copy"));
            Assert.Equal(bytes, File.ReadAllBytes(picture + ".copy"));

            // Deletion works by folder id and file name. The folder itself remains, and a second
            // delete of the same name returns false.
            Assert.True(sync.DeleteFile(folder, Path.GetFileName(local)));
            Assert.Equal("", sync.GetIdFromParent(folder, Path.GetFileName(local)));
            Assert.Equal(folder, sync.GetIdFromParent("", folderName));
            Assert.False(sync.DeleteFile(folder, Path.GetFileName(local)));
            // Downloading the deleted file's id throws, whereas an empty id returns false.
            Assert.Throws<Exception>(() => sync.DownloadFile(fileId, copy));

            Assert.False(sync.UploadFile("", local).Success);
            Assert.False(sync.DownloadFile("", copy));
            Assert.False(sync.DeleteFile(folder, ""));
        }

        [Fact]
        public void UserInfoNeedsAValidToken()
        {
            SyncUtil sync = SignedIn();
            SyncUtil.ResultSet info = sync.GetUserInfo();
            Assert.True(info.Success);
            Assert.Equal("Stub User", info.Data["name"]);

            // An access token the service does not know makes GetUserInfo throw.
            sync.AccessToken = "expired";
            Assert.Throws<Exception>(() => sync.GetUserInfo());
        }

        [Fact]
        public void JsonReaderGivesObjectsArraysAndNumbersTheWaySyncUtilReadsThem()
        {
            var reader = new JsonReader(new StringReader("{\"id\":\"folder.1\",\"from\":{\"name\":\"me\"},\"data\":[{\"id\":\"file.2\",\"name\":\"a.txt\"}],\"expires_in\":3600}"));
            Dictionary<string, object> dic = reader.ReadObjectAsDictionary();
            reader.Close();

            Assert.Equal("folder.1", (string)dic["id"]);
            Assert.Equal("me", (string)((Dictionary<string, object>)dic["from"])["name"]);
            // Arrays come back as ICollection<object> holding dictionaries, the shapes SyncUtil
            // casts to.
            var data = dic["data"] as ICollection<object>;
            Assert.Single(data);
            foreach (var element in data)
            {
                Assert.Equal("a.txt", (string)((Dictionary<string, object>)element)["name"]);
            }
            // The number is compared through ToString, so the check does not depend on the boxed
            // numeric type.
            Assert.Equal("3600", dic["expires_in"].ToString());
            // Input that is not JSON gives null.
            Assert.Null(new JsonReader(new StringReader("not json")).ReadObjectAsDictionary());
        }
    }
}
