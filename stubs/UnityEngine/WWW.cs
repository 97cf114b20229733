// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP request through HttpClient: a GET, or a
// form POST with a WWWForm. It starts when made and finishes on the frame loop's thread at the start of
// a frame (Frames): then isDone is true and error is null, or the failure's text (a non-success status
// reads like "404 Not Found"). It can be yielded from a coroutine. Only the URL the caller gives is used.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
  public sealed class WWWForm {
    internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

    public WWWForm() { }

    public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
  }

  public sealed class WWW : CustomYieldInstruction, IDisposable {
    static readonly HttpClient http = new HttpClient();

    readonly CancellationTokenSource cancel = new CancellationTokenSource();
    byte[] body = new byte[0];

    public WWW(string url) : this(url, null) { }

    public WWW(string url, WWWForm form) {
      this.url = url;
      var generation = Frames.generation;
      Interlocked.Increment(ref Frames.pendingIO);
      Task.Run(async () => {
        byte[] bytes = null;
        string failure = null;
        try {
          using var response = form == null
            ? await http.GetAsync(url, cancel.Token)
            : await http.PostAsync(url, new FormUrlEncodedContent(form.fields), cancel.Token);
          bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
          if (!response.IsSuccessStatusCode) failure = $"{(int)response.StatusCode} {response.ReasonPhrase}";
        } catch (Exception e) {
          failure = e.Message;
        }
        Frames.onMainThread(() => {
          if (generation != Frames.generation) return;
          Interlocked.Decrement(ref Frames.pendingIO);
          if (bytes != null) body = bytes;
          error = failure;
          isDone = true;
        });
      });
    }

    public string url { get; }
    public bool isDone { get; private set; }
    public string error { get; private set; }
    public byte[] bytes => body;
    public string text => Encoding.UTF8.GetString(body);
    public override bool keepWaiting => !isDone;

    public void Dispose() => cancel.Cancel();
  }
}
