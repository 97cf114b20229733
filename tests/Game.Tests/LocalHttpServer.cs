/*
 * Runs an HttpListener on a free loopback port and answers each request with the same status and
 * UTF-8 body, recording each request body in order of arrival. The accept loop runs on a pool
 * thread until Dispose closes the listener, which makes the pending wait throw and ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Game.Tests {
  /// <summary>An HTTP server on this machine that answers every request with one reply.</summary>
  public sealed class LocalHttpServer : IDisposable {
    readonly HttpListener listener = new HttpListener();
    public readonly string url;
    public readonly ConcurrentQueue<string> requestBodies = new ConcurrentQueue<string>();

    public LocalHttpServer(int status, string body) {
      // Binding port 0 lets the system pick a free port, which is read and then released so the
      // listener can take it.
      var probe = new TcpListener(IPAddress.Loopback, 0);
      probe.Start();
      var port = ((IPEndPoint) probe.LocalEndpoint).Port;
      probe.Stop();
      url = $"http://127.0.0.1:{port}/";
      listener.Prefixes.Add(url);
      listener.Start();
      Task.Run(async () => {
        while (listener.IsListening) {
          HttpListenerContext ctx;
          // Closing the listener makes this wait throw, which ends the loop.
          try { ctx = await listener.GetContextAsync(); } catch { return; }
          // The body is queued before the reply is sent, so once a client has its reply the body
          // is already in the queue.
          using (var reader = new StreamReader(ctx.Request.InputStream)) requestBodies.Enqueue(reader.ReadToEnd());
          var bytes = Encoding.UTF8.GetBytes(body);
          ctx.Response.StatusCode = status;
          ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
          ctx.Response.Close();
        }
      });
    }

    public void Dispose() => listener.Close();
  }
}
