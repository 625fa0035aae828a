/*
 * Builds the whole multipart body in memory first, then sends it in one write with ContentLength
 * set, and reads the reply as text. The ordinary form fields come first, each as its own part,
 * followed by the file part and the closing boundary.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace Core.Utils.Types
{
    /// <summary>
    /// Posts a file to a web server as a multipart/form-data request.
    /// </summary>
    public static class Upload
    {
        /// <summary>
        /// Sends the form values and the file as the part fieldName, with the given cookies and
        /// extra headers, and returns the text of the response.
        /// </summary>
        public static string PostFile(Uri url, NameValueCollection values, Stream file, string fileName, string contentType,
            string fieldName, CookieContainer cookies, NameValueCollection headers)
        {
            // The boundary is dashes plus the current tick count in hex. Each part opens with two
            // more dashes before it, and the end marker adds two dashes after it.
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.CookieContainer = cookies;
            // Extra headers are optional, and null skips them.
            if (headers != null)
            {
                request.Headers.Add(headers);
            }

            var body = new MemoryStream();
            var text = new StringBuilder();
            foreach (string key in values.Keys)
            {
                text.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, key, values[key]);
            }
            text.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n",
                boundary, fieldName, fileName, contentType);
            // Only the part headers are encoded as UTF-8. The file bytes are copied unchanged from
            // the stream's current position.
            byte[] head = Encoding.UTF8.GetBytes(text.ToString());
            body.Write(head, 0, head.Length);
            file.CopyTo(body);
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            body.Write(tail, 0, tail.Length);

            // Because the body is buffered, its exact length is known before the request stream is
            // opened.
            request.ContentLength = body.Length;
            using (Stream requestStream = request.GetRequestStream())
            {
                body.WriteTo(requestStream);
            }
            // An error status makes GetResponse throw WebException, so no text is returned in that
            // case.
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
