// Stand-in for UnityWebRequest: there is no network here, so a request reads the local file its
// url names (file:// or a plain path) and reports a missing one as a network error.
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        internal Texture2D texture;
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public class UnityWebRequest : System.IDisposable
    {
        public string url { get; set; }
        public bool isNetworkError { get; private set; }
        public DownloadHandler downloadHandler { get; internal set; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public AsyncOperation Send()
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path))
            {
                if (downloadHandler is DownloadHandlerTexture t) t.texture = new Texture2D { name = Path.GetFileNameWithoutExtension(path) };
                else downloadHandler.text = File.ReadAllText(path);
            }
            else isNetworkError = true;
            return new AsyncOperation { ready = true, isDone = true };
        }

        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerTexture() };
    }
}
