// Stand-in for the Unity engine (not Unity): UnityWebRequest reading a local file, as on a phone it
// reads StreamingAssets. It completes on a later frame; error is set when the file is missing.
using System;
using System.IO;

namespace UnityEngine.Networking {
    public class DownloadHandler {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable {
        readonly string url;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => false;
        public bool isHttpError => false;

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest() {
            var op = new UnityWebRequestAsyncOperation();
            Host.nextFrame.Add(() => {
                if (File.Exists(url)) downloadHandler.text = File.ReadAllText(url);
                else error = "Cannot open " + url;
                isDone = true;
                op.Complete();
            });
            return op;
        }
        public void Dispose() { }
    }
}
