// Stand-in for the radio service (http://radio.example/appinterface/RadioService.svc/...): answers
// getsource, getarticle, gethotarticle and count from the catalog in data/radio.xml, and serves
// the placeholder clips and logos under data/audio and data/logo.
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace StubServices
{
    public class RadioService
    {
        private const string ServicePath = "/appinterface/RadioService.svc/";
        private readonly XElement _catalog;
        private readonly string _dataFolder;

        public RadioService(string dataFolder)
        {
            _dataFolder = dataFolder;
            _catalog = XElement.Load(Path.Combine(dataFolder, "radio.xml"));
        }

        public StubResponse Answer(StubRequest request)
        {
            string path = request.PathAndQuery.Split('?')[0];
            var query = HttpUtility.ParseQueryString(request.PathAndQuery.Contains("?") ? request.PathAndQuery.Substring(request.PathAndQuery.IndexOf('?')) : "");

            if (path == ServicePath + "getsource")
            {
                return Xml(_catalog.Element("Sources"));
            }
            if (path == ServicePath + "getarticle")
            {
                var articles = _catalog.Element("Articles").Elements("Article")
                    .Where(a => (string)a.Element("SourceID") == query["sourceid"]);
                return Xml(new XElement("Articles", articles));
            }
            if (path == ServicePath + "gethotarticle")
            {
                return Xml(_catalog.Element("HotArticles"));
            }
            if (path == ServicePath + "count")
            {
                // Counters are kept in the server's Received list.
                return new StubResponse();
            }

            string file = Path.Combine(_dataFolder, path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
            if ((path.StartsWith("/audio/") || path.StartsWith("/logo/")) && !path.Contains("..") && File.Exists(file))
            {
                return new StubResponse
                {
                    ContentType = path.StartsWith("/audio/") ? "audio/mpeg" : "image/png",
                    Body = File.ReadAllBytes(file)
                };
            }
            return StubResponse.Text(404, "text/plain", "not found");
        }

        private static StubResponse Xml(XElement element)
        {
            return StubResponse.Text(200, "text/xml; charset=utf-8", element.ToString(SaveOptions.DisableFormatting));
        }
    }
}
