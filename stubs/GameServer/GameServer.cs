// Plain stand-in for the game's server (not the server itself): a small HTTP server on 127.0.0.1
// that answers every script the game posts to, in the JSON shapes the game's handlers read. The
// syncs answer from the content files; what the game sends is kept while it runs and printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Start opens the listener and runs Serve on a background thread, which handles one post at a
/// time. Read parses the post into a Request, and under the Requests lock it is recorded, printed
/// and answered by Answer according to its script name. A script that Answer does not know gets
/// status 404 with error 1. Stop closes the listener, which makes GetContext throw and ends the
/// loop.
/// </summary>
public class GameServer
{
	// One post as it arrived: the script, its fields, and the checksum header
	public class Request
	{
		public string script;
		public Dictionary<string, string> fields = new Dictionary<string, string>();
		public string checksum;
		public int binaryBytes;

		public override string ToString()
		{
			string text = script + " " + string.Join(" ", fields.Select(f => f.Key + "=" + Short(f.Value)));
			if (binaryBytes > 0)
				text += " (+" + binaryBytes + " bytes of file)";
			return text + (checksum != null ? " chksum=" + checksum : "");
		}

		static string Short(string value)
		{
			return value.Length > 60 ? value.Substring(0, 60) + "..." : value;
		}
	}

	public readonly string Url;
	public readonly string ContentFolder;
	public readonly List<Request> Requests = new List<Request>();
	// level_id -> rating, per user
	public readonly Dictionary<string, int> Ratings = new Dictionary<string, int>();
	public readonly List<Request> Uploads = new List<Request>();

	HttpListener listener;
	int nextUserId = 1001;
	int nextLevelId = 5000;

	public GameServer(int port, string contentFolder)
	{
		Url = "http://127.0.0.1:" + port + "/";
		ContentFolder = contentFolder;
	}

	public void Start()
	{
		listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			string answer;
			int status = 200;
			Request request = Read(context.Request);
			lock (Requests)
			{
				Requests.Add(request);
				Console.WriteLine("server: " + request);
				answer = Answer(request);
			}
			if (answer == null)
			{
				status = 404;
				answer = "{\"error\":1}";
			}
			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	// The form fields of an urlencoded or multipart post (the game labels both as it likes)
	static Request Read(HttpListenerRequest http)
	{
		Request request = new Request();
		request.script = http.Url.AbsolutePath.Substring(http.Url.AbsolutePath.LastIndexOf('/') + 1);
		request.checksum = http.Headers["RSchksum"];
		byte[] data;
		using (MemoryStream memory = new MemoryStream())
		{
			http.InputStream.CopyTo(memory);
			data = memory.ToArray();
		}
		string text = Encoding.Latin1.GetString(data);
		string contentType = http.ContentType ?? "";
		int b = contentType.IndexOf("boundary=", StringComparison.Ordinal);
		if (b >= 0)
		{
			string boundary = "--" + contentType.Substring(b + 9).Trim('"');
			foreach (string part in text.Split(boundary))
			{
				int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if (split < 0)
					continue;
				string head = part.Substring(0, split);
				string value = part.Substring(split + 4);
				if (value.EndsWith("\r\n"))
					value = value.Substring(0, value.Length - 2);
				string name = Between(head, "name=\"", "\"");
				if (name == null)
					continue;
				if (head.Contains("filename="))
					request.binaryBytes += value.Length;
				else
					request.fields[name] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
			}
		}
		else
		{
			foreach (string pair in Encoding.UTF8.GetString(data).Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				request.fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}
		return request;
	}

	static string Between(string text, string from, string to)
	{
		int i = text.IndexOf(from, StringComparison.Ordinal);
		if (i < 0)
			return null;
		i += from.Length;
		int j = text.IndexOf(to, i, StringComparison.Ordinal);
		return j < 0 ? null : text.Substring(i, j - i);
	}

	string Field(Request request, string name, string fallback = "")
	{
		string value;
		return request.fields.TryGetValue(name, out value) ? value : fallback;
	}

	string Answer(Request request)
	{
		switch (request.script)
		{
			case "signin.php": return SignIn(request);
			case "sync_app_config.php": return SyncAppConfig(request);
			case "sync_levels.php": return Sync(request, "levels");
			case "sync_solutions.php": return Sync(request, "solutions");
			case "sync_stages.php": return Sync(request, "stages");
			case "sync_products.php": return Sync(request, "products");
			case "sync_localization.php": return Sync(request, "items", "localization", row => (string)row["language"] == Field(request, "language"));
			case "set_level_rating.php":
				Ratings[Field(request, "user_id") + "/" + Field(request, "level_id")] = int.Parse(Field(request, "rating", "0"));
				return GetRating(request);
			case "get_level_rating.php": return GetRating(request);
			case "upload_level.php":
				Uploads.Add(request);
				return "{\"error\":0,\"level_id\":" + nextLevelId++ + "}";
			case "update_user_cohort.php":
			case "level_skipped.php":
			case "consume_solutions.php":
			case "purchase_product.php":
			case "report_levels_solved.php":
				return "{\"error\":0}";
		}
		return null;
	}

	JsonNode Content(string name)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(ContentFolder, name + ".json")));
	}

	// A user id (a new one for a new player), and the alert of the content, if it holds one
	string SignIn(Request request)
	{
		string userId = Field(request, "user_id", "0");
		if (userId == "0")
			userId = (nextUserId++).ToString();
		JsonObject answer = new JsonObject {
			["error"] = 0,
			["userinfo"] = new JsonObject {
				["user_id"] = userId,
				["admin_level"] = 0,
				["no_ads"] = 0,
				["last_active"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")
			}
		};
		JsonNode alert = Content("signin")["alert"];
		if (alert != null)
			answer["alert"] = alert.DeepClone();
		return answer.ToJsonString();
	}

	// The rows of the content file changed after the posted last_sync, with the newest date
	string Sync(Request request, string key, string file = null, Func<JsonNode, bool> wanted = null)
	{
		string lastSync = Field(request, "last_sync");
		JsonArray rows = new JsonArray();
		string newest = lastSync;
		foreach (JsonNode row in Content(file ?? key).AsArray())
		{
			string changed = (string)row["last_change"];
			if (string.CompareOrdinal(changed, lastSync) <= 0 || (wanted != null && !wanted(row)))
				continue;
			rows.Add(row.DeepClone());
			if (string.CompareOrdinal(changed, newest) > 0)
				newest = changed;
		}
		if (rows.Count == 0)
			return "{\"error\":0,\"status\":0}";
		return new JsonObject { ["error"] = 0, ["status"] = 1, ["last_sync"] = newest, [key] = rows }.ToJsonString();
	}

	// The whole config as prop/value pairs once any prop changed after last_sync: the game replaces its table
	string SyncAppConfig(Request request)
	{
		string lastSync = Field(request, "last_sync");
		JsonArray rows = Content("app_config").AsArray();
		string newest = rows.Select(r => (string)r["last_change"]).Max(StringComparer.Ordinal);
		if (string.CompareOrdinal(newest, lastSync) <= 0)
			return "{\"error\":0,\"status\":0}";
		JsonArray pairs = new JsonArray();
		foreach (JsonNode row in rows)
			pairs.Add(new JsonArray((string)row["prop"], (string)row["val"]));
		return new JsonObject { ["error"] = 0, ["status"] = 1, ["last_sync"] = newest, ["app_config"] = pairs }.ToJsonString();
	}

	string GetRating(Request request)
	{
		int rating;
		Ratings.TryGetValue(Field(request, "user_id") + "/" + Field(request, "level_id"), out rating);
		return "{\"error\":0,\"rating\":" + rating + "}";
	}
}
