// Stand-in for the game's backend server (lsg.backend.example): not the real backend; HTTPS on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

public class BackendServer : IDisposable
{
	static readonly string[] Posts = { "/log/cbha.v1.log", "/bulava/registerBulava", "/bulava/deregisterBulava" };
	readonly TcpListener listener;
	readonly X509Certificate2 certificate;
	readonly List<(string Method, string Path, string Body)> requests = new List<(string, string, string)>();

	public int Port { get; }
	public string Address => "127.0.0.1:" + Port;
	// When not 0, every answer has this status.
	public int ForcedStatus { get; set; }

	public List<(string Method, string Path, string Body)> Requests
	{
		get { lock (requests) return new List<(string, string, string)>(requests); }
	}

	BackendServer(int port)
	{
		var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
		var req = new CertificateRequest("CN=lsg.backend.example", key, HashAlgorithmName.SHA256);
		certificate = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	public static BackendServer Start(int port = 0)
	{
		var server = new BackendServer(port);
		Task.Run(server.Accept);
		return server;
	}

	async Task Accept()
	{
		while (true)
		{
			TcpClient client;
			try { client = await listener.AcceptTcpClientAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Serve(client));
		}
	}

	async Task Serve(TcpClient client)
	{
		using (client)
		using (var ssl = new SslStream(client.GetStream()))
		{
			try
			{
				await ssl.AuthenticateAsServerAsync(certificate);
				string[] start = ReadLine(ssl).Split(' ');
				var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				for (string line; (line = ReadLine(ssl)).Length > 0;)
				{
					int colon = line.IndexOf(':');
					headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
				byte[] body = new byte[headers.TryGetValue("Content-Length", out string length) ? int.Parse(length) : 0];
				await ssl.ReadExactlyAsync(body);
				headers.TryGetValue("Content-Type", out string type);
				Answer(ssl, start[0], start[1], Encoding.UTF8.GetString(body), type != null && type.Contains("x-www-form-urlencoded"));
			}
			catch (Exception e) { Console.WriteLine("backend: connection failed: " + e.Message); }
		}
	}

	void Answer(Stream stream, string method, string path, string body, bool form)
	{
		lock (requests) requests.Add((method, path, body));
		Console.WriteLine("backend: " + method + " " + path + " " + body);
		if (form)
			foreach (string field in body.Split('&'))
				Console.WriteLine("backend:   " + WebUtility.UrlDecode(field.Replace("=", " = ")));
		byte[] content = new byte[0];
		int status = 404;
		string file = Path.Combine(Path.GetDirectoryName(typeof(BackendServer).Assembly.Location), "boot-prompts.txt");
		if (method == "POST" && Array.IndexOf(Posts, path) >= 0)
			status = 200;
		else if (method == "GET" && path == "/ar/boot-prompts.txt" && File.Exists(file))
		{
			status = 200;
			content = File.ReadAllBytes(file);
		}
		if (ForcedStatus != 0)
			status = ForcedStatus;
		Write(stream, "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : "Status") + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
		stream.Write(content);
		stream.Flush();
	}

	static void Write(Stream stream, string text) { stream.Write(Encoding.ASCII.GetBytes(text)); }

	static string ReadLine(Stream stream)
	{
		var sb = new StringBuilder();
		for (int b; (b = stream.ReadByte()) != '\n';)
		{
			if (b < 0) throw new EndOfStreamException();
			if (b != '\r') sb.Append((char)b);
		}
		return sb.ToString();
	}

	public void Dispose()
	{
		listener.Stop();
	}
}
