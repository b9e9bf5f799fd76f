// Stand-in for the cloud storage API (https://apis.live.net/v5.0/...): an in-memory folder tree
// with the calls SyncUtil makes. AnswerToken is a plain sign-in stand-in for the token endpoint
// (https://login.live.com/oauth20_token.srf): it issues a token for any code or refresh token.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

namespace StubServices
{
    public class CloudStorage
    {
        private class Item
        {
            public string Id;
            public string Name;
            public string ParentId;
            public bool IsFolder;
            public byte[] Content;
        }

        private readonly Dictionary<string, Item> _items = new Dictionary<string, Item>();
        private readonly HashSet<string> _accessTokens = new HashSet<string>();
        private readonly JavaScriptSerializer _json = new JavaScriptSerializer();
        private readonly object _lock = new object();
        private int _nextId = 1;

        /// <summary>
        /// The well-known folders that /me/skydrive/{friendlyName} names.
        /// </summary>
        private readonly Dictionary<string, string> _friendlyNames = new Dictionary<string, string>();

        public CloudStorage()
        {
            Add("folder.root", "SkyDrive", null, true, null);
            _friendlyNames["my_documents"] = Add(null, "Documents", "folder.root", true, null).Id;
            _friendlyNames["my_photos"] = Add(null, "Pictures", "folder.root", true, null).Id;
            _friendlyNames["public_documents"] = Add(null, "Public", "folder.root", true, null).Id;
        }

        private Item Add(string id, string name, string parentId, bool isFolder, byte[] content)
        {
            var item = new Item { Id = id ?? (isFolder ? "folder." : "file.") + _nextId++, Name = name, ParentId = parentId, IsFolder = isFolder, Content = content };
            _items[item.Id] = item;
            return item;
        }

        public StubResponse Answer(StubRequest request, string authorization)
        {
            string[] parts = request.PathAndQuery.Split('?');
            string token = parts.Length > 1 ? HttpUtility.ParseQueryString(parts[1])["access_token"] : null;
            if (token == null && authorization != null && authorization.StartsWith("Bearer "))
            {
                token = authorization.Substring("Bearer ".Length);
            }
            string[] path = parts[0].Trim('/').Split('/').Select(HttpUtility.UrlDecode).ToArray();

            lock (_lock)
            {
                if (!_accessTokens.Contains(token ?? ""))
                {
                    return Error(401, "request_token_invalid");
                }
                if (path.Length < 2 || path[0] != "v5.0")
                {
                    return Error(404, "resource_not_found");
                }

                if (path[1] == "me" && path.Length == 2 && request.Method == "GET")
                {
                    return Json(200, new Dictionary<string, object> { { "id", "user.stub" }, { "name", "Stub User" }, { "first_name", "Stub" }, { "last_name", "User" }, { "locale", "zh_CN" } });
                }

                Item folder = null;
                int rest = 2;
                if (path[1] == "me" && path.Length >= 3 && path[2] == "skydrive")
                {
                    string id = "folder.root";
                    rest = 3;
                    if (path.Length >= 4 && !_friendlyNames.TryGetValue(path[3], out id))
                    {
                        return Error(404, "resource_not_found");
                    }
                    rest = path.Length >= 4 ? 4 : 3;
                    folder = _items[id];
                }
                else if (!_items.TryGetValue(path[1], out folder))
                {
                    return Error(404, "resource_not_found");
                }

                string action = path.Length > rest ? path[rest] : null;
                if (request.Method == "GET" && action == null)
                {
                    return Json(200, Describe(folder));
                }
                if (request.Method == "GET" && action == "files" && folder.IsFolder)
                {
                    return Json(200, new Dictionary<string, object> { { "data", _items.Values.Where(i => i.ParentId == folder.Id).Select(Describe).ToArray() } });
                }
                if (request.Method == "GET" && action == "content" && !folder.IsFolder)
                {
                    return new StubResponse { ContentType = "application/octet-stream", Body = folder.Content };
                }
                if (request.Method == "POST" && action == null && folder.IsFolder)
                {
                    var body = _json.DeserializeObject(request.BodyText) as Dictionary<string, object>;
                    string name = body != null && body.ContainsKey("name") ? body["name"] as string : null;
                    if (string.IsNullOrEmpty(name))
                    {
                        return Error(400, "request_body_invalid");
                    }
                    if (_items.Values.Any(i => i.ParentId == folder.Id && i.Name == name))
                    {
                        return Error(400, "resource_already_exists");
                    }
                    return Json(201, Describe(Add(null, name, folder.Id, true, null)));
                }
                if (request.Method == "PUT" && action == "files" && path.Length == rest + 2 && folder.IsFolder)
                {
                    Item existing = _items.Values.FirstOrDefault(i => i.ParentId == folder.Id && i.Name == path[rest + 1] && !i.IsFolder);
                    Item file = existing ?? Add(null, path[rest + 1], folder.Id, false, null);
                    file.Content = request.Body;
                    return Json(201, new Dictionary<string, object> { { "id", file.Id }, { "name", file.Name }, { "source", "https://apis.live.net/v5.0/" + file.Id + "/content" } });
                }
                if (request.Method == "DELETE" && action == null && folder.ParentId != null)
                {
                    Delete(folder.Id);
                    return new StubResponse { Status = 204 };
                }
                return Error(400, "request_method_invalid");
            }
        }

        private void Delete(string id)
        {
            foreach (Item child in _items.Values.Where(i => i.ParentId == id).ToList())
            {
                Delete(child.Id);
            }
            _items.Remove(id);
        }

        private static Dictionary<string, object> Describe(Item item)
        {
            var result = new Dictionary<string, object> { { "id", item.Id }, { "name", item.Name }, { "parent_id", item.ParentId }, { "type", item.IsFolder ? "folder" : "file" } };
            if (!item.IsFolder)
            {
                result["size"] = item.Content == null ? 0 : item.Content.Length;
            }
            return result;
        }

        /// <summary>
        /// Form post with grant_type authorization_code (and a code) or refresh_token (and a
        /// refresh token): a new access token, refresh token and expiry.
        /// </summary>
        public StubResponse AnswerToken(StubRequest request)
        {
            var form = HttpUtility.ParseQueryString(request.BodyText);
            string grant = form["grant_type"];
            bool valid = (grant == "authorization_code" && !string.IsNullOrEmpty(form["code"]))
                || (grant == "refresh_token" && !string.IsNullOrEmpty(form["refresh_token"]));
            if (request.Method != "POST" || !request.PathAndQuery.StartsWith("/oauth20_token.srf") || !valid)
            {
                return Error(400, "invalid_request");
            }
            string accessToken = "AT" + Guid.NewGuid().ToString("N");
            lock (_lock)
            {
                // Tokens here stay valid for the life of this object and expires_in is never
                // enforced, unlike the live service, where an access token lapses after that time.
                _accessTokens.Add(accessToken);
            }
            return Json(200, new Dictionary<string, object>
            {
                { "token_type", "bearer" }, { "expires_in", 3600 }, { "scope", "wl.skydrive_update" },
                { "access_token", accessToken }, { "refresh_token", "RT" + Guid.NewGuid().ToString("N") }
            });
        }

        private StubResponse Json(int status, object value)
        {
            return StubResponse.Text(status, "application/json; charset=utf-8", _json.Serialize(value));
        }

        private StubResponse Error(int status, string code)
        {
            return Json(status, new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "code", code }, { "message", code } } } });
        }
    }
}
