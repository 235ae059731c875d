// Stand-in for the game's online score servers, on 127.0.0.1 with its rows in memory:
// - the Azure Mobile Apps table protocol: POST /tables/{table} stores a row and answers 201 with it, id
//   given; GET /tables/{table} takes $filter "field gt N", $orderby "field asc|desc" and $top;
// - the leaderboard: POST /highscores stores a score, GET /highscores answers {"scoreItems":[...]}, best first.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class ScoreServer : IDisposable
{
	private readonly HttpListener listener = new HttpListener();
	private readonly Dictionary<string, List<JObject>> tables = new Dictionary<string, List<JObject>>();
	private readonly List<JObject> scores = new List<JObject>();

	public ScoreServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public string Url { get; }

	public void Dispose() => listener.Close();

	private void Serve()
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
			Answer(context);
		}
	}

	private void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
		bool post = request.HttpMethod == "POST";
		int status = 200;
		JToken body;
		try
		{
			lock (tables)
			{
				if (path.Length == 2 && path[0] == "tables")
				{
					status = post ? 201 : 200;
					body = post ? Insert(Rows(path[1]), JObject.Parse(Read(request))) : Query(Rows(path[1]), request.QueryString);
				}
				else if (path.Length == 1 && path[0] == "highscores")
					body = post ? AddScore(JObject.Parse(Read(request))) : new JObject { ["scoreItems"] = Query(scores, new NameValueCollection { ["$orderby"] = "score desc" }) };
				else
					(status, body) = (404, new JObject { ["error"] = "not found" });
			}
		}
		catch (Exception e)
		{
			(status, body) = (400, new JObject { ["error"] = e.Message });
		}
		byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	private static string Read(HttpListenerRequest request)
	{
		using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
			return reader.ReadToEnd();
	}

	private List<JObject> Rows(string table) => tables.TryGetValue(table, out List<JObject> rows) ? rows : tables[table] = new List<JObject>();

	private static JObject Insert(List<JObject> rows, JObject row)
	{
		// Only an id is added here; Azure Mobile Apps also fills createdAt, updatedAt, version and
		// deleted.
		if (row["id"] == null || row["id"].Type == JTokenType.Null)
			row["id"] = Guid.NewGuid().ToString("N");
		rows.Add(row);
		return row;
	}

	private static JArray Query(IEnumerable<JObject> rows, NameValueCollection query)
	{
		string[] filter = query["$filter"]?.Split(' ');
		if (filter != null)
		{
			if (filter.Length != 3 || filter[1] != "gt")
				throw new NotSupportedException("$filter takes the form: field gt number");
			double bound = double.Parse(filter[2], CultureInfo.InvariantCulture);
			rows = rows.Where(r => (double)r[filter[0]] > bound);
		}
		string[] order = query["$orderby"]?.Split(' ');
		if (order != null)
			rows = order.Length > 1 && order[1] == "desc" ? rows.OrderByDescending(r => (double)r[order[0]]) : rows.OrderBy(r => (double)r[order[0]]);
		if (query["$top"] != null)
			rows = rows.Take(int.Parse(query["$top"]));
		return new JArray(rows.Select(r => r.DeepClone()));
	}

	/// <summary>
	/// The game sends score and time as quoted numbers; they are kept as numbers.
	/// </summary>
	private JObject AddScore(JObject score)
	{
		return Insert(scores, new JObject
		{
			["nick"] = score["nick"],
			["deviceHash"] = score["deviceHash"],
			["score"] = (int)score["score"],
			["time"] = (int)score["time"]
		});
	}
}
