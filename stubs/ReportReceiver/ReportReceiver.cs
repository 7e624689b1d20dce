// Stand-in for the usage-report server: a small HTTP receiver on 127.0.0.1 that keeps the "data"
// field of each form posted to it, so that the start and the tests can show what was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;

public class ReportReceiver : IDisposable {
	readonly HttpListener listener = new HttpListener();
	readonly List<string> received = new List<string>();
	public readonly string url;
	volatile bool closed;

	public ReportReceiver() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	// Ends quietly once Dispose has closed the listener, even mid-request.
	void Serve() {
		try {
			while(true) {
				HttpListenerContext context = listener.GetContext();
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				lock(received) {
					received.Add(HttpUtility.ParseQueryString(body)["data"]);
					Monitor.PulseAll(received);
				}
				context.Response.Close();
			}
		}
		catch(Exception) when(closed) {
		}
	}

	// The "data" fields received so far, waiting up to the timeout for at least count of them.
	public string[] Wait(int count, int timeoutMs) {
		DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
		lock(received) {
			while(received.Count < count && DateTime.Now < end) {
				Monitor.Wait(received, Math.Max(1, (int)(end - DateTime.Now).TotalMilliseconds));
			}
			return received.ToArray();
		}
	}

	public void Dispose() {
		closed = true;
		listener.Close();
	}
}
