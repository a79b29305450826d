// Stand-in for the game's content server (API, app menu, asset-bundle files, web pages and web views, Slack
// hooks): an HTTP server on 127.0.0.1 that answers a request for a path with the file at that path in its data
// folder, for GET and POST alike, or 404 when there is none, and appends each request to requests.log there.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace Server
{
    public sealed class ContentServer : IDisposable
    {
        public const string LogName = "requests.log";

        readonly TcpListener listener;
        readonly string data;
        readonly object logLock = new object();

        // Listens on 127.0.0.1:port (0 takes a free port) and serves the files of dataFolder.
        public ContentServer(int port, string dataFolder)
        {
            data = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(data);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(Accept);
        }

        public int port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        // One JSON object a line: method, path, query, form, headers.
        public string logFile { get { return Path.Combine(data, LogName); } }

        public void Dispose()
        {
            listener.Stop();
        }

        async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string[] head = ReadHead(stream).Split("\r\n");
                string[] requestLine = head[0].Split(' ');
                if (requestLine.Length < 2)
                {
                    return;
                }
                Dictionary<string, string> headers = new Dictionary<string, string>();
                for (int i = 1; i < head.Length; i++)
                {
                    int colon = head[i].IndexOf(':');
                    if (colon > 0)
                    {
                        headers[head[i].Substring(0, colon).Trim()] = head[i].Substring(colon + 1).Trim();
                    }
                }
                string length;
                byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                int read = 0;
                while (read < body.Length)
                {
                    int n = stream.Read(body, read, body.Length - read);
                    if (n == 0)
                    {
                        break;
                    }
                    read += n;
                }

                string target = requestLine[1];
                int queryStart = target.IndexOf('?');
                string path = Uri.UnescapeDataString(queryStart < 0 ? target : target.Substring(0, queryStart));
                string query = queryStart < 0 ? "" : target.Substring(queryStart + 1);
                string contentType;
                bool isForm = headers.TryGetValue("Content-Type", out contentType) && contentType.StartsWith("application/x-www-form-urlencoded");
                Log(new Dictionary<string, object>
                {
                    { "method", requestLine[0] },
                    { "path", path },
                    { "query", Fields(query) },
                    { "form", isForm ? Fields(Encoding.UTF8.GetString(body)) : new Dictionary<string, string>() },
                    { "headers", headers },
                });

                string file = Path.Combine(data, path.TrimStart('/'));
                byte[] answer = File.Exists(file) ? File.ReadAllBytes(file) : null;
                string status = answer != null ? "200 OK" : "404 Not Found";
                answer = answer ?? new byte[0];
                byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                try
                {
                    stream.Write(response, 0, response.Length);
                    stream.Write(answer, 0, answer.Length);
                }
                catch (IOException)
                {
                    // The client gave up (the game's own timeout disposed the request).
                }
            }
        }

        // The request line and headers, up to the blank line.
        static string ReadHead(NetworkStream stream)
        {
            StringBuilder head = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.Append((char)b);
                if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
                {
                    head.Length -= 4;
                    break;
                }
            }
            return head.ToString();
        }

        static Dictionary<string, string> Fields(string encoded)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            NameValueCollection parsed = HttpUtility.ParseQueryString(encoded, Encoding.UTF8);
            foreach (string key in parsed.AllKeys)
            {
                if (key != null)
                {
                    fields[key] = parsed[key];
                }
            }
            return fields;
        }

        void Log(Dictionary<string, object> entry)
        {
            lock (logLock)
            {
                File.AppendAllText(logFile, JsonSerializer.Serialize(entry, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }) + "\n");
            }
        }
    }
}
