// Stand-in for the program's update server, for the tests: an HTTP server on 127.0.0.1 that lists
// the documents a test gives it at /documents?name=..&ext=.. (JSON records: id, version,
// description, download-name, size, md5) and serves each file at /documents/{id}/download.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace UpdateServer
{
    public class UpdateServer : IDisposable
    {
        private class Document
        {
            public string Name, Ext, Version, Description, DownloadName;
            public byte[] Content;
        }

        private readonly List<Document> documents = new List<Document>();
        private readonly HttpListener listener = new HttpListener();

        /// <summary>The server's address, ending in '/'.</summary>
        public string Uri { get; }

        /// <summary>Damages every file it serves, as a broken transfer would.</summary>
        public bool DamageDownloads;

        public UpdateServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Uri = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Uri);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Add(string name, string ext, string version, byte[] content)
        {
            lock (documents)
                documents.Add(new Document { Name = name, Ext = ext, Version = version, Description = name + " " + version, DownloadName = name + "." + ext, Content = content });
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                byte[] body = Answer(context.Request);
                context.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                    context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private byte[] Answer(HttpListenerRequest request)
        {
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            lock (documents)
            {
                if (path.Length == 1 && path[0] == "documents")
                {
                    JArray list = new JArray(documents
                        .Where(d => d.Name == request.QueryString["name"] && d.Ext == request.QueryString["ext"])
                        .Select(d => new JObject
                        {
                            ["id"] = documents.IndexOf(d).ToString(),
                            ["version"] = d.Version,
                            ["description"] = d.Description,
                            ["download-name"] = d.DownloadName,
                            ["size"] = d.Content.Length,
                            ["md5"] = Md5(d.Content),
                        }));
                    return Encoding.UTF8.GetBytes(list.ToString());
                }
                int id;
                if (path.Length == 3 && path[0] == "documents" && path[2] == "download" && int.TryParse(path[1], out id) && id < documents.Count)
                {
                    byte[] content = (byte[])documents[id].Content.Clone();
                    if (DamageDownloads && content.Length > 0)
                        content[0] ^= 0xff;
                    return content;
                }
            }
            return null;
        }

        private static string Md5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
