/*
 * Starts a TcpListener on port 0 to get a free loopback port, stops it and starts an HttpListener
 * on that address. A background thread answers each request with whatever status and body the
 * fields hold when the request arrives.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// A server on 127.0.0.1 that answers every request with the status and body a test sets.
public sealed class ReplyServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public int status = 200;
	public string body = "{}";
	public string Url { get; }

	public ReplyServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				// Dispose stops the listener, which makes GetContext throw and ends the thread.
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				var data = Encoding.UTF8.GetBytes(body);
				context.Response.StatusCode = status;
				context.Response.OutputStream.Write(data, 0, data.Length);
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();
	}

	public void Dispose() { listener.Stop(); listener.Close(); }
}
