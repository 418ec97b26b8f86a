/*
 * Holds the news items and useful links from the server: RssNewsList maps the XML news answer,
 * with each item element becoming one RssNews whose properties take the child elements of the same
 * name.
 */
using System.Xml.Serialization;

namespace USOSApiProxy
{
    public class RssNews
    {
        public string title { get; set; }
        public string image { get; set; }
        public string description { get; set; }
        public string link { get; set; }
        public string media { get; set; }
    }

    /// <summary>
    /// The news answer, "&lt;xml&gt;&lt;item&gt;...&lt;/item&gt;...&lt;/xml&gt;".
    /// </summary>
    [XmlRoot("xml")]
    public class RssNewsList
    {
        [XmlElement("item")]
        public RssNews[] items { get; set; }
    }

    public class UsefullLink
    {
        public string name { get; set; }
        public string url { get; set; }
    }
}
