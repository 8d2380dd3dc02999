using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;

namespace TubeCast
{
    /// <summary>
    /// Posts a file with its form fields as multipart/form-data, reporting the file's progress as
    /// it goes.
    /// </summary>
    public class HttpFileUpload
    {
        // Raised after each chunk of the file is sent; counts are file bytes only.
        public event EventHandler<UploadProgressEventArgs> UploadProgress;

        public HttpWebResponse UploadFile(string url, string fileField, string filePath, ArrayList fields, CookieContainer cookies)
        {
            DateTime startTime = DateTime.Now;
            string boundary = Guid.NewGuid().ToString().Replace("-", "");
            StringBuilder head = new StringBuilder();
            foreach (DictionaryEntry Item in fields)
            {
                head.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, Item.Key, Item.Value);
            }
            head.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\n", boundary, fileField, Path.GetFileName(filePath));
            head.Append("Content-Type: application/octet-stream\r\n\r\n");
            byte[] headBytes = Encoding.UTF8.GetBytes(head.ToString());
            byte[] tailBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");

            using (FileStream file = File.OpenRead(filePath))
            {
                int fileSize = (int)file.Length;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.CookieContainer = cookies;
                request.UserAgent = "TubeCast v1.2";
                request.KeepAlive = false;
                // Sent as it is read, so progress follows the wire; a 100 MB file on a slow line
                // needs far longer than the page requests' five seconds.
                request.AllowWriteStreamBuffering = false;
                request.ContentLength = headBytes.Length + fileSize + tailBytes.Length;
                request.Timeout = 30 * 60 * 1000;
                request.ReadWriteTimeout = 30 * 60 * 1000;

                try
                {
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(headBytes, 0, headBytes.Length);
                        byte[] buffer = new byte[64 * 1024];
                        int sent = 0;
                        int read;
                        while ((read = file.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            stream.Write(buffer, 0, read);
                            sent += read;
                            if (UploadProgress != null)
                            {
                                UploadProgress(this, new UploadProgressEventArgs(filePath, sent, fileSize, startTime));
                            }
                        }
                        stream.Write(tailBytes, 0, tailBytes.Length);
                    }
                    return (HttpWebResponse)request.GetResponse();
                }
                catch
                {
                    // A stopped upload (StopImmediately aborts this thread) drops its connection,
                    // which would otherwise keep one of the host's two.
                    request.Abort();
                    throw;
                }
            }
        }
    }
}
