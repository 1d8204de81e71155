// Stand-in for the game's hi-score server, which is not here: a small HTTP server on 127.0.0.1,
// written from what HiScoreData posts and parses. It answers form posts to any path, as it is
// reached through the http_proxy setting: cmd=post keeps a score whose hash matches, cmd=get
// returns a range of the scores, high to low. Scores live as long as the server runs.
//   dotnet run --project stubs/ScoreServer -- 8080
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class ScoreServer
{
	class Score
	{
		public string game, level, name, device;
		public int score0, score1, score2, score3, data;
		public DateTime day;
	}

	const string Salt = "<SCORE_HASH_SALT>";
	readonly List<Score> m_Scores = new List<Score>();
	readonly TcpListener m_Listener;

	public ScoreServer(int port) { m_Listener = new TcpListener(IPAddress.Loopback, port); }
	public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

	public static void Main(string[] args)
	{
		ScoreServer server = new ScoreServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
		server.Start();
		Console.WriteLine("Score server on http://127.0.0.1:" + server.Port + "/ (run the game with http_proxy pointing here)");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start()
	{
		m_Listener.Start();
		new Thread(delegate()
		{
			while (true)
			{
				TcpClient client;
				try { client = m_Listener.AcceptTcpClient(); }
				catch (SocketException) { return; }
				catch (ObjectDisposedException) { return; }
				ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
			}
		}) { IsBackground = true }.Start();
	}

	public void Stop() { m_Listener.Stop(); }

	void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			string header = ReadHeader(stream);
			int length = 0;
			foreach (string line in header.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
				if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
					length = int.Parse(line.Substring(15).Trim());
			byte[] body = new byte[length];
			for (int read = 0; read < length; )
			{
				int n = stream.Read(body, read, length - read);
				if (n <= 0) break;
				read += n;
			}
			string reply = Answer(Form(Encoding.UTF8.GetString(body)));
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(bytes, 0, bytes.Length);
		}
	}

	static string ReadHeader(Stream stream)
	{
		StringBuilder sb = new StringBuilder();
		while (!sb.ToString().EndsWith("\r\n\r\n"))
		{
			int b = stream.ReadByte();
			if (b < 0) break;
			sb.Append((char)b);
		}
		return sb.ToString();
	}

	static Dictionary<string, string> Form(string body)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0) form[Uri.UnescapeDataString(pair.Substring(0, eq).Replace('+', ' '))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
		}
		return form;
	}

	static string Field(Dictionary<string, string> form, string key)
	{
		string value;
		return form.TryGetValue(key, out value) ? value : "";
	}

	static int Number(Dictionary<string, string> form, string key)
	{
		int value;
		return int.TryParse(Field(form, key), out value) ? value : 0;
	}

	string Answer(Dictionary<string, string> form)
	{
		lock (m_Scores)
		{
			if (Field(form, "cmd") == "post")
				return Post(form);
			if (Field(form, "cmd") == "get")
				return Get(form);
			return "error=unknown command";
		}
	}

	string Post(Dictionary<string, string> form)
	{
		string name = Field(form, "name");
		string expected = Hex(MD5.HashData(Encoding.UTF8.GetBytes(name + Field(form, "score0") + Salt)));
		if (name.Length == 0 || Field(form, "hash") != expected)
			return "error=bad hash";
		m_Scores.Add(new Score
		{
			game = Field(form, "game"), level = Field(form, "level"), name = name, device = Field(form, "device"),
			score0 = Number(form, "score0"), score1 = Number(form, "score1"), score2 = Number(form, "score2"),
			score3 = Number(form, "score3"), data = Number(form, "data"), day = DateTime.UtcNow.Date
		});
		return "ok";
	}

	string Get(Dictionary<string, string> form)
	{
		bool todays = Field(form, "todays") == "true";
		List<Score> table = m_Scores.FindAll(s => s.game == Field(form, "game") && s.level == Field(form, "level") && (!todays || s.day == DateTime.UtcNow.Date));
		table.Sort((a, b) => b.score0.CompareTo(a.score0));
		int from = Math.Max(0, Number(form, "from"));
		int to = Number(form, "to") < 0 ? table.Count : Math.Min(table.Count, Number(form, "to"));
		string device = Field(form, "device");
		int profileIndex = device.Length == 0 ? -1 : table.FindIndex(s => s.device == device);

		StringBuilder reply = new StringBuilder();
		reply.Append("total=").Append(table.Count).Append("&first=").Append(from).Append("&profile_index=").Append(profileIndex);
		reply.Append("&scores=").Append(Math.Max(0, to - from));
		for (int i = from; i < to; i++)
		{
			Score s = table[i];
			reply.Append("&name=").Append(s.name).Append("&score0=").Append(s.score0).Append("&score1=").Append(s.score1)
				.Append("&score2=").Append(s.score2).Append("&score3=").Append(s.score3).Append("&data=").Append(s.data);
		}
		return reply.ToString();
	}

	static string Hex(byte[] bytes)
	{
		StringBuilder sb = new StringBuilder();
		foreach (byte b in bytes) sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
