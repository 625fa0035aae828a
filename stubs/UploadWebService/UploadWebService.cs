// Stand-in for the upload web service of the UPLOAD_WEBSERVER setting (the mapping server's SOAP
// "Manager" service): it answers the calls that Core.Utils.Frame.Manager makes while it uploads a
// recording (server version, file and projection records, one frame at a time) and keeps each
// frame's image as <folder>/<project>/<file>/<frame number>.jpg. The records live in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace UploadWebService
{
    public sealed class UploadWebService : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://manager.geoviewer.telviren.nu/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<XElement> _files = new List<XElement>();
        private readonly List<XElement> _projections = new List<XElement>();
        private readonly object _lock = new object();

        /// <summary>The folder the images are kept in.</summary>
        public string Folder { get; private set; }

        /// <summary>Answers on the given address, e.g. http://127.0.0.1:8084/geoviewer/.</summary>
        public UploadWebService(string address, string folder)
        {
            Folder = Path.GetFullPath(folder);
            _listener.Prefixes.Add(address.EndsWith("/") ? address : address + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string reply;
            int status = 200;
            try
            {
                var request = XDocument.Load(context.Request.InputStream).Descendants(Soap + "Body").Elements().First();
                lock (_lock)
                    reply = new XDocument(new XElement(Soap + "Envelope", new XElement(Soap + "Body",
                        new XElement(Ns + (request.Name.LocalName + "Response"), Call(request.Name.LocalName, request))))).ToString();
            }
            catch (Exception e)
            {
                status = 500;
                reply = new XDocument(new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Soap + "Fault",
                    new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message))))).ToString();
            }
            var bytes = System.Text.Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>Runs one call; what it returns is the content of the response element.</summary>
        private object Call(string method, XElement request)
        {
            switch (method)
            {
                case "getServerVersion":
                    return Return(new XText("upload stand-in 1.0"));
                case "getFileInformation":
                    return _files.Where(f => Value(f, "filehash") == Value(request, "filehash")).Select(f => Return(f.Elements())).FirstOrDefault();
                case "getAllProjectionInformation":
                    return _projections.Select(p => Return(p.Elements())).ToList();
                case "setInformation":
                    Keep(request.Elements().First(e => e.Name.LocalName == "projection"), _projections, "cameraId",
                        p => Value(p, "cameraname") + "|" + Value(p, "display"));
                    return Return(Keep(request.Elements().First(e => e.Name.LocalName == "file"), _files, "fileId", f => Value(f, "filehash")).Elements());
                case "setImageInformation":
                    var file = Keep(request.Elements().First(e => e.Name.LocalName == "file"), _files, "fileId", f => Value(f, "filehash"));
                    var frame = request.Elements().First(e => e.Name.LocalName == "frame");
                    string dir = Path.Combine(Folder, Safe(Value(file, "projectname")), Safe(Value(file, "filename")));
                    Directory.CreateDirectory(dir);
                    File.WriteAllBytes(Path.Combine(dir, Value(frame, "legacyNumber") + ".jpg"), Convert.FromBase64String(Value(frame, "image")));
                    Set(file, "lastLegacyNumer", Value(frame, "legacyNumber"));
                    return Return(file.Elements());
                default:
                    throw new NotSupportedException("no call " + method);
            }
        }

        /// <summary>
        /// Keeps a record sent, as a copy in the service's namespace, under the key given: a new one
        /// gets the next id, a known one takes the values sent and keeps its id.
        /// </summary>
        private static XElement Keep(XElement sent, List<XElement> records, string id, Func<XElement, string> key)
        {
            var copy = new XElement("record", sent.Elements().Select(e => new XElement(Ns + e.Name.LocalName, e.Value)));
            var known = records.FirstOrDefault(r => key(r) == key(copy));
            if (known == null)
            {
                Set(copy, id, (records.Count + 1).ToString());
                records.Add(copy);
                return copy;
            }
            foreach (var element in copy.Elements().Where(e => e.Name.LocalName != id))
                Set(known, element.Name.LocalName, element.Value);
            return known;
        }

        private static XElement Return(object content)
        {
            return new XElement(Ns + "return", content);
        }

        private static string Value(XElement record, string name)
        {
            var element = record.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            return element == null ? null : element.Value;
        }

        private static void Set(XElement record, string name, string value)
        {
            var element = record.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            if (element == null)
                record.Add(new XElement(Ns + name, value));
            else
                element.Value = value;
        }

        private static string Safe(string name)
        {
            return new string((name ?? "").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
        }
    }

    internal static class Program
    {
        /// <summary>UploadWebService.exe [address] [folder]: answers until stopped.</summary>
        private static void Main(string[] args)
        {
            var service = new UploadWebService(args.Length > 0 ? args[0] : "http://127.0.0.1:8084/geoviewer/", args.Length > 1 ? args[1] : "uploads");
            Console.WriteLine("Upload web service stand-in: keeps the images in " + service.Folder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
