using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using System.Xml;

/// <summary>
/// This retrieves the latest news (as XML) and shows the posts in the news panel
/// </summary>
public class News : MonoBehaviour
{
	public string newsURL;
	XmlDocument news;
	List<string[]> posts;

	/// <summary>
	/// This creates the XML document then starts downloading the news
	/// </summary>
	private void Awake()
	{
		news = new XmlDocument();
		// Setting a null resolver stops the parser from fetching external DTDs or entities that
		// the feed refers to.
		news.XmlResolver = null;
		// Started by name, so renaming GetNews would break this call without any compile error.
		StartCoroutine("GetNews");
	}

	/// <summary>
	/// Downloads the news feed; parses the posts from it if the request succeeded; logs the error if not
	/// </summary>
	IEnumerator GetNews()
	{
		UnityWebRequest www = new UnityWebRequest(newsURL);
		www.downloadHandler = new DownloadHandlerBuffer();

		// Wait for info to download
		yield return www.SendWebRequest();

		// Parse information
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
		}
		else
		{
			// On success, malformed XML throws here and nothing is drawn.
			news.LoadXml(www.downloadHandler.text);
			posts = new List<string[]>();

			XmlNodeList postNodes = news.GetElementsByTagName("post");
			
			// Convert each post into an array of date, link, title and body
			for (int i = 0; i < postNodes.Count; i++)
			{
				// Every post must have date and url attributes and regular-title and regular-body
				// child elements; if any is missing, a null reference stops the whole loop.
				string[] post = { cleanDate(postNodes[i].Attributes["date"].InnerText),
					postNodes[i].Attributes["url"].InnerText,
					cleanTitle(postNodes[i]["regular-title"].InnerText),
					cleanBody(postNodes[i]["regular-body"].InnerText)
				};
				posts.Add(post);
			}
			DrawNews();

		}
	}

	/// <summary>
	/// Drawing
	/// </summary>
    void DrawNews()
	{
		for (int i = 0; i < posts.Count; i++)
		{
			// The scene needs objects named NewsPost1, NewsPost2 and so on, one for each post; any
			// extra post with no matching object throws.
			NewsPost post = GameObject.Find("NewsPost" + (i + 1)).GetComponent<NewsPost>();
			 post.setDate(posts[i][0]);
			 post.setLink(posts[i][1]);
			 post.setTitle(posts[i][2]);
			 post.setBody(posts[i][3]);
			 post.DrawNewsPost();
			
		}
    }

	/// <summary>
	/// Reformats the post's date as "day month, year"
	/// </summary>
	public string cleanDate(string date)
	{
		// Assumes a date of the form "Day, DD Mon YYYY ..." that has a space before the day. For
		// example, the twelve characters " 05 Mar 2014" split into "", "05", "Mar" and "2014",
		// giving "05 Mar, 2014".
		int start = date.IndexOf(" ");
		date = date.Substring(start, 12);
		string[] brokenDate = date.Split(new char[] { ' ' });
		date = brokenDate[1] + " " + brokenDate[2] + ", " + brokenDate[3];
		return date;
	}

	/// <summary>
	/// Clean out the body's HTML and then truncate it to a length of 65 and then remove leftover space
	/// </summary>
	public string cleanBody(string body)
	{
		// The lazy pattern removes each tag on its own rather than everything from the first "<"
		// to the last ">".
		body = Regex.Replace(body, "<.*?>" , string.Empty);

		// Only one leading newline is dropped; the rest become spaces on the next line.
		if (body.IndexOf("\n") == 0)
		{
			body = body.Substring(1);
		}

		body = body.Replace("\n", " ");
		body = body.Replace("&#8217;", "'");
		if (body.Length > 65)
		{
			body = body.Substring(0, 65);
			// Cutting back to the last space avoids a half word; the ellipsis marks the cut.
			int lastSpace = body.LastIndexOf(" ");
			if (lastSpace > 0)
			{
				body = body.Substring(0, lastSpace) + "...";
			}
		}

		return body;
	}

	/// <summary>
	/// Clean out the title's HTML, truncate it to 60 characters and remove leftover space
	/// </summary>
	public string cleanTitle(string body)
	{
		body = Regex.Replace(body, "<.*?>", string.Empty);

		if (body.IndexOf("\n") == 0)
		{
			body = body.Substring(1);
		}

		body = body.Replace("\n", " ");
		body = body.Replace("&#8217;", "'");
		if (body.Length > 60)
		{
			body = body.Substring(0, 60);
			int lastSpace = body.LastIndexOf(" ");
			if (lastSpace > 0)
			{
				body = body.Substring(0, lastSpace) + "...";
			}
		}

		return body;
	}
}
