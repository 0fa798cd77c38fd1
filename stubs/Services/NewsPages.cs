// Stands in for the game's news pages: the RSS 2.0 feed http://gamenews.example/feed/ (read by
// NewsScreen: each item's category is the language in lower case, with title, content:encoded
// and an RFC 822 pubDate) and the lobby welcome page http://news.example/<pt_br|en|es> (read by
// LobbyMenu: the paragraphs of <div class="entry">). Both are built from content.xml beside the
// program (or the file given with --content), read once at start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

public class NewsPages
{
	private static readonly XNamespace CONTENT = "http://purl.org/rss/1.0/modules/content/";

	private readonly XElement content;

	public NewsPages(string contentFile)
	{
		content = XDocument.Load(contentFile).Root;
		Console.WriteLine("web: news and welcome texts from " + contentFile);
	}

	public void AddRoutes(Dictionary<string, Func<WebCall, WebReply>> routes)
	{
		routes["gamenews.example/feed"] = Feed;
		foreach (XElement welcome in content.Elements("welcome"))
		{
			string language = (string)welcome.Attribute("language");
			routes["news.example/" + language] = c => Welcome(language);
		}
	}

	private WebReply Feed(WebCall c)
	{
		XElement channel = new XElement("channel",
			new XElement("title", "Game news"),
			new XElement("link", "http://gamenews.example/"),
			new XElement("description", "News of the game"));
		int n = 0;
		foreach (XElement news in content.Elements("news"))
		{
			n++;
			DateTime date = DateTime.ParseExact((string)news.Attribute("date"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
			channel.Add(new XElement("item",
				new XElement("title", (string)news.Element("title")),
				new XElement("link", "http://gamenews.example/?p=" + n),
				new XElement("pubDate", date.ToString("ddd, dd MMM yyyy 12:00:00 +0000", CultureInfo.InvariantCulture)),
				new XElement("category", (string)news.Attribute("language")),
				new XElement(CONTENT + "encoded", new XCData(Paragraphs(news)))));
		}
		XElement rss = new XElement("rss", new XAttribute("version", "2.0"), new XAttribute(XNamespace.Xmlns + "content", CONTENT), channel);
		Console.WriteLine("news: feed with " + n + " items");
		return new WebReply("application/rss+xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + rss);
	}

	private WebReply Welcome(string language)
	{
		XElement welcome = content.Elements("welcome").First(w => (string)w.Attribute("language") == language);
		Console.WriteLine("news: welcome page " + language);
		return new WebReply("text/html; charset=utf-8", "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Welcome</title></head><body>\n"
			+ "<div class=\"entry\">" + Paragraphs(welcome) + "</div>\n</body></html>\n");
	}

	// The <p> texts of an entry as HTML paragraphs, written as they are (the game strips tags but
	// decodes no entities).
	private static string Paragraphs(XElement entry)
	{
		return string.Concat(entry.Elements("p").Select(p => "<p>" + p.Value.Trim() + "</p>"));
	}
}
