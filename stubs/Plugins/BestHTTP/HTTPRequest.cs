// Stand-in for the BestHTTP plug-in's request (BestHTTP.HTTPRequest): not BestHTTP; a plain client on System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Org.BouncyCastle.Asn1.X509;

namespace BestHTTP
{
	/// <summary>
	/// This stub has only Get and Post; BestHTTP's HTTPMethods also offers Head, Put, Delete, Patch
	/// and more.
	/// </summary>
	public enum HTTPMethods { Get, Post }

	/// <summary>
	/// This stub lacks BestHTTP's Initial and Aborted states, so no request here is ever reported
	/// as aborted.
	/// </summary>
	public enum HTTPRequestStates { Queued, Processing, Finished, Error, ConnectionTimedOut, TimedOut }

	public delegate void OnRequestFinishedDelegate(HTTPRequest req, HTTPResponse resp);

	public class HTTPRequest
	{
		readonly Uri uri;
		readonly HTTPMethods method;
		readonly OnRequestFinishedDelegate callback;
		readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		Forms.HTTPUrlEncodedForm form;

		public byte[] RawData { get; set; }
		public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
		public HTTPRequestStates State { get; private set; }
		public Exception Exception { get; private set; }

		public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
		{
			this.uri = uri;
			this.method = method;
			this.callback = callback;
		}

		public void AddHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

		public void SetHeader(string name, string value)
		{
			headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
			AddHeader(name, value);
		}

		public void SetForm(Forms.HTTPUrlEncodedForm form) { this.form = form; }

		// Runs the request on a worker; the callback runs on the main loop (EngineHost.Post) with the response,
		// or with Exception set and a null response. SKI_BACKEND_ADDRESS (host:port) replaces the address
		// connected to; URL, Host header and TLS name stay the URL's.
		public void Send()
		{
			State = HTTPRequestStates.Queued;
			string address = Environment.GetEnvironmentVariable("SKI_BACKEND_ADDRESS");
			Task.Run(async () =>
			{
				HTTPResponse resp = null;
				bool connectTimedOut = false;
				using var cts = new CancellationTokenSource(Timeout);
				State = HTTPRequestStates.Processing;
				try
				{
					var handler = new SocketsHttpHandler();
					handler.ConnectCallback = async (ctx, ct) =>
					{
						string host = ctx.DnsEndPoint.Host;
						int port = ctx.DnsEndPoint.Port, colon = address == null ? -1 : address.LastIndexOf(':');
						if (colon > 0)
						{
							host = address.Substring(0, colon);
							port = int.Parse(address.Substring(colon + 1));
						}
						var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
						using var limit = CancellationTokenSource.CreateLinkedTokenSource(ct);
						limit.CancelAfter(ConnectTimeout);
						try { await socket.ConnectAsync(host, port, limit.Token); }
						catch (Exception e)
						{
							socket.Dispose();
							if (e is OperationCanceledException && !ct.IsCancellationRequested)
							{
								connectTimedOut = true;
								throw new TimeoutException("Connection to " + host + ":" + port + " timed out");
							}
							throw;
						}
						return new NetworkStream(socket, true);
					};
					handler.SslOptions.RemoteCertificateValidationCallback = (o, cert, chain, errors) =>
					{
						var verifier = HTTPManager.DefaultCertificateVerifyer;
						if (verifier == null)
							return errors == SslPolicyErrors.None;
						// The server's chain, server first.
						var raw = new List<byte[]> { cert.GetRawCertData() };
						if (chain != null)
							foreach (var c in chain.ChainPolicy.ExtraStore)
								if (!c.RawData.AsSpan().SequenceEqual(raw[0]))
									raw.Add(c.RawData);
						return verifier.IsValid(uri, raw.ConvertAll(X509CertificateStructure.GetInstance).ToArray());
					};
					using var client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
					var msg = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
					if (RawData != null)
						msg.Content = new ByteArrayContent(RawData);
					else if (form != null)
						msg.Content = new FormUrlEncodedContent(form.Fields);
					foreach (var h in headers)
						if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value))
							msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using var r = await client.SendAsync(msg, cts.Token);
					resp = new HTTPResponse((int)r.StatusCode, await r.Content.ReadAsByteArrayAsync(cts.Token));
					State = HTTPRequestStates.Finished;
				}
				catch (Exception e)
				{
					Exception = e;
					State = connectTimedOut ? HTTPRequestStates.ConnectionTimedOut
						: cts.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
				}
				UnityEngine.EngineHost.Post(() => callback?.Invoke(this, resp));
			});
		}
	}
}
