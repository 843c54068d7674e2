// Stand-in for the content server: serves a catalog folder (catalog.json and each issue's files)
// over HTTP on a loopback port, and keeps the ratings it is sent, answering their average.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;

namespace StandIn
{
	public class ContentServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener ();
		readonly string catalogDir;
		readonly Dictionary<string, List<int>> ratings = new Dictionary<string, List<int>> ();

		/// <summary>
		/// Starts serving catalogDir on the loopback port; port 0 takes a free one.
		/// </summary>
		public ContentServer (string catalogDir, int port = 0)
		{
			this.catalogDir = Path.GetFullPath (catalogDir);
			if (port == 0) {
				var probe = new TcpListener (IPAddress.Loopback, 0);
				probe.Start ();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop ();
			}
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add (Url);
			listener.Start ();
			Task.Run (Serve);
		}

		/// <summary>
		/// The server's address, ending in a slash.
		/// </summary>
		public string Url { get; }

		/// <summary>
		/// Prints each request when set.
		/// </summary>
		public bool Log { get; set; }

		/// <summary>
		/// Milliseconds each answer waits, as a slow network would.
		/// </summary>
		public int Delay { get; set; }

		async Task Serve ()
		{
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = await listener.GetContextAsync ();
				} catch (Exception) {
					return;
				}
				_ = Task.Run (() => Answer (context));
			}
		}

		/// <summary>
		/// GET ratings/TYPE/ID answers {"AverageRating": n}; POST there with {"Rating": n} adds a
		/// rating and answers the new average. Any other GET answers the catalog file at that path.
		/// </summary>
		void Answer (HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			var path = Uri.UnescapeDataString (request.Url.AbsolutePath.TrimStart ('/'));
			if (Log)
				Console.WriteLine ("{0} /{1}", request.HttpMethod, path);
			System.Threading.Thread.Sleep (Delay);
			try {
				if (path.StartsWith ("ratings/")) {
					List<int> sent;
					lock (ratings) {
						if (!ratings.TryGetValue (path, out sent))
							ratings [path] = sent = new List<int> ();
						if (request.HttpMethod == "POST") {
							using (var body = JsonDocument.Parse (request.InputStream))
								sent.Add (body.RootElement.GetProperty ("Rating").GetInt32 ());
						}
						Send (response, "application/json", JsonSerializer.SerializeToUtf8Bytes (new { AverageRating = sent.Count == 0 ? 0 : sent.Average () }));
					}
					return;
				}
				var file = Path.Combine (catalogDir, path);
				if (request.HttpMethod != "GET" || !File.Exists (file)) {
					response.StatusCode = 404;
					response.Close ();
					return;
				}
				Send (response, path.EndsWith (".json") ? "application/json" : "application/octet-stream", File.ReadAllBytes (file));
			} catch (Exception ex) {
				Console.WriteLine (ex);
				response.StatusCode = 500;
				response.Close ();
			}
		}

		static void Send (HttpListenerResponse response, string contentType, byte[] body)
		{
			response.ContentType = contentType;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write (body, 0, body.Length);
			response.Close ();
		}

		public void Dispose ()
		{
			listener.Close ();
		}

		/// <summary>
		/// ContentServer [CATALOG_DIR] [PORT]: serves until the process is stopped.
		/// </summary>
		public static void Main (string[] args)
		{
			var dir = args.Length > 0 ? args [0] : Path.Combine (AppContext.BaseDirectory, "catalog");
			using (var server = new ContentServer (dir, args.Length > 1 ? int.Parse (args [1]) : 8077) { Log = true }) {
				Console.WriteLine ("Serving {0} at {1}", dir, server.Url);
				System.Threading.Thread.Sleep (System.Threading.Timeout.Infinite);
			}
		}
	}
}
