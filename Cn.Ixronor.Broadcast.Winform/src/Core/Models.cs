using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Cn.Ixronor.Broadcast.Core
{
    /// <summary>
    /// A channel of the radio service.
    /// </summary>
    public class SourceInfo
    {
        public int SourceID { get; set; }
        public string SourceName { get; set; }
        public string SourceImage { get; set; }
        public string SourceUrl { get; set; }
    }

    /// <summary>
    /// An article of a channel or of the hot list.
    /// </summary>
    public class ArticleInfo
    {
        public string ArticleID { get; set; }
        public string SourceID { get; set; }
        public string ArticleTitle { get; set; }
        public string PlayUrl { get; set; }
        public string OriginalText { get; set; }
        public string TxtKeyWord { get; set; }
        public string SearchKeyWord { get; set; }
        public string OriginalUrl { get; set; }
    }

    public class SourceModel
    {
        /// <summary>
        /// The channels of a getsource answer; null when the answer is null or broken.
        /// </summary>
        public static List<SourceInfo> ParseXMLToObj(string xml)
        {
            try
            {
                return XElement.Parse(xml).Elements("Source").Select(e => new SourceInfo
                {
                    SourceID = (int)e.Element("SourceID"),
                    SourceName = (string)e.Element("SourceName"),
                    SourceImage = (string)e.Element("SourceImage"),
                    SourceUrl = (string)e.Element("SourceUrl")
                }).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class ArticleModel
    {
        /// <summary>
        /// The articles of a getarticle answer (type 1, Article items) or of a gethotarticle
        /// answer (type 2, HotArticle items); null when the answer is null or broken.
        /// </summary>
        public static List<ArticleInfo> ParseXMLToObj(string xml, int type)
        {
            try
            {
                return XElement.Parse(xml).Elements(type == 2 ? "HotArticle" : "Article").Select(e => new ArticleInfo
                {
                    ArticleID = (string)e.Element("ArticleID"),
                    SourceID = (string)e.Element("SourceID"),
                    ArticleTitle = (string)e.Element("ArticleTitle"),
                    PlayUrl = (string)e.Element("PlayUrl"),
                    OriginalText = (string)e.Element("OriginalText"),
                    TxtKeyWord = (string)e.Element("TxtKeyWord"),
                    SearchKeyWord = (string)e.Element("SearchKeyWord"),
                    OriginalUrl = (string)e.Element("OriginalUrl")
                }).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
