/*
 * A test HTTP server on a free loopback port that serves replies the tests queue up for each page.
 * A background thread answers each request and records its page and body. The tests read those
 * records under the same lock that guards the queues, through hits or the public lists. Dispose
 * stops the listener, which ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// A small HTTP server on 127.0.0.1 for the tests: each page answers the replies queued for it in
/// turn (the last one again once they run out), and every request it gets is recorded.
public sealed class LoopbackServer : IDisposable
{
	private readonly HttpListener pListener_ = new HttpListener();
	private readonly Dictionary<string, Queue<Tuple<int, byte[]>>> pReplies_ = new Dictionary<string, Queue<Tuple<int, byte[]>>>();
	public readonly List<string> pHits_ = new List<string>();
	public readonly List<string> pBodies_ = new List<string>();
	public readonly string sURL_;

	public LoopbackServer()
	{
		// Port 0 makes the system pick a free port; the probe is stopped so the HttpListener can
		// then claim that port.
		TcpListener pProbe = new TcpListener(IPAddress.Loopback, 0);
		pProbe.Start();
		int iPort = ((IPEndPoint)pProbe.LocalEndpoint).Port;
		pProbe.Stop();
		sURL_ = "http://127.0.0.1:" + iPort + "/";
		pListener_.Prefixes.Add(sURL_);
		pListener_.Start();
		new Thread(serve) { IsBackground = true }.Start();
	}

	public void reply(string sPage, int iStatus, string sBody) { reply(sPage, iStatus, Encoding.UTF8.GetBytes(sBody)); }

	public void reply(string sPage, int iStatus, byte[] pBody)
	{
		lock (pReplies_)
		{
			if (!pReplies_.ContainsKey(sPage)) pReplies_[sPage] = new Queue<Tuple<int, byte[]>>();
			pReplies_[sPage].Enqueue(Tuple.Create(iStatus, pBody));
		}
	}

	private void serve()
	{
		while (pListener_.IsListening)
		{
			HttpListenerContext c;
			try { c = pListener_.GetContext(); }
			catch (Exception) { return; }
			// The page key is the path without its leading slash, so the query string plays no
			// part in choosing a reply.
			string sPage = c.Request.Url.AbsolutePath.TrimStart('/');
			Tuple<int, byte[]> pReply = Tuple.Create(404, new byte[0]);
			lock (pReplies_)
			{
				pHits_.Add(sPage);
				// Bodies are appended in the same order as pHits_, so the same index in both lists
				// is the same request.
				pBodies_.Add(new StreamReader(c.Request.InputStream).ReadToEnd());
				Queue<Tuple<int, byte[]>> q;
				// The last queued reply is peeked, not dequeued: with A then B queued, the
				// requests get A, then B, then B again each time after. A page with nothing queued
				// gets 404 and an empty body.
				if (pReplies_.TryGetValue(sPage, out q) && q.Count > 0) pReply = q.Count > 1 ? q.Dequeue() : q.Peek();
			}
			c.Response.StatusCode = pReply.Item1;
			c.Response.OutputStream.Write(pReply.Item2, 0, pReply.Item2.Length);
			c.Response.Close();
		}
	}

	public int hits(string sPage) { lock (pReplies_) return pHits_.FindAll(p => p == sPage).Count; }

	public void Dispose() { pListener_.Stop(); }
}
