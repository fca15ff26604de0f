// Stands in for the game's web server. It serves the score board (TopTenScore.aspx, SubmitScore.aspx, scores kept
// in memory per game code; an empty code asks for all), the country flag lookup and its blank flag images, the house advert and its image, and
// the paid-file checks, which stand in for a licence and purchase service: always unpaid, ads never blocked.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

/// <summary>The game's web server stand-in: answers requests one at a time until killed.</summary>
internal static class Program
{
	/// <summary>One stored score.</summary>
	private sealed class ScoreEntry
	{
		public string mName;
		public string mCountry;
		public long mScore;
	}

	/// <summary>Stored scores by game code, in the order they came.</summary>
	private static readonly Dictionary<string, List<ScoreEntry>> mScores = new Dictionary<string, List<ScoreEntry>>();

	/// <summary>A blank (transparent) 1x1 PNG, served for every image.</summary>
	private static readonly byte[] mBlankPng =
	{
		0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
		0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
		0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0x60, 0x00, 0x02, 0x00,
		0x00, 0x05, 0x00, 0x01, 0x7A, 0x5E, 0xAB, 0x3F, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
		0xAE, 0x42, 0x60, 0x82
	};

	/// <summary>Listens on 127.0.0.1 at the port given as the first argument.</summary>
	private static void Main(string[] aArgs)
	{
		string lPrefix = "http://127.0.0.1:" + aArgs[0] + "/";
		HttpListener lListener = new HttpListener();
		lListener.Prefixes.Add(lPrefix);
		lListener.Start();
		Console.WriteLine("GameServer listening on " + lPrefix);
		Console.Out.Flush();
		while (true)
		{
			HttpListenerContext lContext = lListener.GetContext();
			Answer(lContext.Request, lContext.Response);
		}
	}

	/// <summary>Answers one request by its path (any host, case-insensitive).</summary>
	private static void Answer(HttpListenerRequest aRequest, HttpListenerResponse aResponse)
	{
		string lPath = aRequest.Url.AbsolutePath.ToLowerInvariant();
		NameValueCollection lQuery = aRequest.QueryString;
		string lHost = aRequest.Headers["Host"];
		if (lPath == "/score/toptenscore.aspx")
		{
			int lCount;
			int.TryParse(lQuery["ecount"], NumberStyles.Integer, CultureInfo.InvariantCulture, out lCount);
			WriteText(aResponse, TopList(lQuery["Gamecode"] ?? "", lCount));
		}
		else if (lPath == "/score/submitscore.aspx")
		{
			long lScore;
			if (string.IsNullOrEmpty(lQuery["name"])
				|| !long.TryParse(lQuery["score"], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out lScore))
			{
				aResponse.StatusCode = 400;
				aResponse.Close();
				return;
			}
			string lCode = lQuery["Gamecode"] ?? "";
			if (!mScores.ContainsKey(lCode))
			{
				mScores[lCode] = new List<ScoreEntry>();
			}
			mScores[lCode].Add(new ScoreEntry { mName = lQuery["name"], mCountry = lQuery["country"] ?? "", mScore = lScore });
			WriteText(aResponse, "success");
		}
		else if (lPath == "/countryflag/getflag.aspx")
		{
			WriteText(aResponse, "http://" + lHost + "/CountryFlag/" + lQuery["country"] + ".png");
		}
		else if ((lPath.StartsWith("/countryflag/") && lPath.EndsWith(".png")) || lPath == "/adsserver/house_ad.png")
		{
			WriteBytes(aResponse, mBlankPng, "image/png");
		}
		else if (lPath == "/adsserver/get_ads_visibility_status.php")
		{
			WriteText(aResponse, "1");
		}
		else if (lPath == "/full_file_ads/get_installer_name.php")
		{
			WriteText(aResponse, "0");
		}
		else if (lPath == "/storyatoz_app_content_v2/promotion/installed_confirmation.php")
		{
			WriteText(aResponse, "ok");
		}
		else if (lPath == "/adsserver/house_ad.php")
		{
			WriteText(aResponse, "http://" + lHost + "/adsserver/house_ad.png<br/>com.example.promoted");
		}
		else
		{
			aResponse.StatusCode = 404;
			aResponse.Close();
		}
	}

	/// <summary>The best aCount scores for aCode (all codes when it is empty), best first, as name, country, score joined by "&lt;br/&gt;".</summary>
	private static string TopList(string aCode, int aCount)
	{
		IEnumerable<ScoreEntry> lEntries = mScores.Where(aPair => aCode == "" || aPair.Key == aCode).SelectMany(aPair => aPair.Value);
		IEnumerable<string> lFields = lEntries.OrderByDescending(aEntry => aEntry.mScore).Take(aCount)
			.SelectMany(aEntry => new[] { aEntry.mName, aEntry.mCountry, aEntry.mScore.ToString(CultureInfo.InvariantCulture) });
		return string.Join("<br/>", lFields);
	}

	/// <summary>Sends aText as UTF-8 plain text.</summary>
	private static void WriteText(HttpListenerResponse aResponse, string aText)
	{
		WriteBytes(aResponse, new UTF8Encoding(false).GetBytes(aText), "text/plain; charset=utf-8");
	}

	/// <summary>Sends aBytes with the given content type and ends the response.</summary>
	private static void WriteBytes(HttpListenerResponse aResponse, byte[] aBytes, string aContentType)
	{
		aResponse.ContentType = aContentType;
		aResponse.ContentLength64 = aBytes.Length;
		aResponse.OutputStream.Write(aBytes, 0, aBytes.Length);
		aResponse.Close();
	}
}
