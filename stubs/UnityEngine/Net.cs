// Stand-in for the engine's WWW and WWWForm: files are read from disk, http(s) goes through HttpClient in the
// background, and WWW.hostRedirects lets the player send a host's requests to a local server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        static int pending;

        // Host-side: host name -> "127.0.0.1:PORT". A request to such a host, or to a host under it (a key
        // "content.example" also takes "api.content.example"), goes to http://127.0.0.1:PORT with the same
        // path and query, and carries the original host in its Host header.
        public static Dictionary<string, string> hostRedirects = new Dictionary<string, string>();

        // Waits, in real time and at most for the bound, until no http(s) request is in flight.
        // The frames' clock takes no wall time; the engine calls this before each frame so that a reply of
        // a local server is there in the frame after the one it was asked in, while a server that never
        // answers costs each frame the bound, so the code's own time limits (on DateTime.Now) still run out.
        public static void AwaitPending(TimeSpan bound)
        {
            DateTime end = DateTime.Now + bound;
            while (Volatile.Read(ref pending) > 0 && DateTime.Now < end)
            {
                Thread.Sleep(1);
            }
        }

        readonly string requestUrl;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        readonly int askedFrame = Time.frameCount;
        volatile float downloadProgress;
        string errorText;
        byte[] body;
        Dictionary<string, string> headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null)
        {
        }

        // With postData the request is a POST carrying it (as a form unless the headers name another
        // Content-Type); without, a GET.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            requestUrl = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Interlocked.Increment(ref pending);
                HttpRequestMessage request = BuildRequest(url, postData, headers);
                Task.Run(() => Send(request, cancel.Token));
            }
            else
            {
                ReadFile(url);
            }
        }

        // A reply shows from the frame after the one it was asked in, however fast it came, so the frames a
        // job takes don't hang on the machine's speed.
        public bool isDone { get { return done && Time.frameCount > askedFrame; } }
        public float progress { get { return done ? 1f : downloadProgress; } }
        public string error { get { return done ? errorText : null; } }
        public byte[] bytes { get { return done && body != null ? body : new byte[0]; } }

        // The downloaded asset bundle, in the stand-in's plain bundle format (see AssetBundle).
        public AssetBundle assetBundle { get { return AssetBundle.FromPlainFormat(bytes); } }
        public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }

        // The body as text: UTF-8, or what a byte order mark says.
        public string text
        {
            get
            {
                using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        // A new texture on each call, holding the downloaded image.
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.LoadImage(bytes);
        }

        // There is no audio decoder: the clip is named after the file and lasts as long as the
        // placeholder clips of Resources.
        public AudioClip GetAudioClip()
        {
            string path = requestUrl;
            int query = path.IndexOf('?');
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }
            return AudioClip.CreatePlaceholder(Path.GetFileNameWithoutExtension(path), Resources.PlaceholderClipLength);
        }

        // Aborts a request still in flight and drops the response.
        public void Dispose()
        {
            if (!cancel.IsCancellationRequested)
            {
                cancel.Cancel();
            }
            body = null;
            headers = new Dictionary<string, string>();
        }

        // Form URL-encoding: spaces become "+", other reserved bytes of the encoded text "%xx".
        public static string EscapeURL(string s, Encoding e)
        {
            return HttpUtility.UrlEncode(s, e);
        }

        void ReadFile(string url)
        {
            string path = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = new Uri(url).LocalPath;
            }
            if (File.Exists(path))
            {
                body = File.ReadAllBytes(path);
            }
            else
            {
                errorText = "Couldn't open file " + path;
            }
            done = true;
        }

        static HttpRequestMessage BuildRequest(string url, byte[] postData, Dictionary<string, string> requestHeaders)
        {
            Uri uri = new Uri(url);
            string originalHost = null;
            string target = null;
            foreach (KeyValuePair<string, string> redirect in hostRedirects)
            {
                if (uri.Host == redirect.Key || uri.Host.EndsWith("." + redirect.Key))
                {
                    target = redirect.Value;
                }
            }
            if (target != null)
            {
                originalHost = uri.Authority;
                uri = new Uri("http://" + target + uri.PathAndQuery);
            }

            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (originalHost != null)
            {
                request.Headers.Host = originalHost;
            }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            if (requestHeaders != null)
            {
                foreach (KeyValuePair<string, string> header in requestHeaders)
                {
                    if (request.Content != null && header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            return request;
        }

        async Task Send(HttpRequestMessage request, CancellationToken token)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    // Header names in capitals, plus the status line under "STATUS", as the engine reports them.
                    Dictionary<string, string> received = new Dictionary<string, string>();
                    received["STATUS"] = "HTTP/" + response.Version.Major + "." + response.Version.Minor + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                    {
                        received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                    {
                        received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    }

                    long? total = response.Content.Headers.ContentLength;
                    MemoryStream data = new MemoryStream();
                    using (Stream stream = await response.Content.ReadAsStreamAsync(token))
                    {
                        byte[] buffer = new byte[8192];
                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                        {
                            data.Write(buffer, 0, read);
                            if (total > 0)
                            {
                                downloadProgress = (float)data.Length / total.Value;
                            }
                        }
                    }

                    headers = received;
                    body = data.ToArray();
                    if (!response.IsSuccessStatusCode)
                    {
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancelled by Dispose, or HttpClient's own time limit ran out.
                if (!token.IsCancellationRequested)
                {
                    errorText = "The request timed out.";
                }
                else
                {
                    errorText = "Aborted";
                }
            }
            catch (HttpRequestException e)
            {
                errorText = e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host" : "Cannot connect to destination host";
            }
            finally
            {
                done = true;
                Interlocked.Decrement(ref pending);
            }
        }
    }

    public class WWWForm
    {
        readonly List<string> fieldNames = new List<string>();
        readonly List<byte[]> fieldValues = new List<byte[]>();

        public WWWForm()
        {
        }

        public void AddField(string fieldName, string value)
        {
            AddField(fieldName, value, Encoding.UTF8);
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            fieldNames.Add(fieldName);
            fieldValues.Add(e.GetBytes(value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        // The fields as "name=value&name=value", each part form URL-encoded.
        public byte[] data
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < fieldNames.Count; i++)
                {
                    if (i > 0)
                    {
                        builder.Append('&');
                    }
                    builder.Append(HttpUtility.UrlEncode(fieldNames[i], Encoding.UTF8));
                    builder.Append('=');
                    builder.Append(HttpUtility.UrlEncode(fieldValues[i]));
                }
                return Encoding.ASCII.GetBytes(builder.ToString());
            }
        }
    }
}
