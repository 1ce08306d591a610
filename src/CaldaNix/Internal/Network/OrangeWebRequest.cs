/*
 * Writes a hand-built HTTP/1.1 request onto the shared Connector stream and, for ordinary
 * requests, reads the reply into an OrangeWebResponse. SendRequest and SendPush return at once and
 * do their work on a thread-pool thread. A static AutoResetEvent lets only one such work item use
 * the connection at a time across all instances. Each work item sets isDone when finished, which
 * callers poll from the main thread. Headers are stored under lower-cased names with one value
 * each, and WriteToStream writes them out before the body.
 */
namespace CaldaNix.Internal.Network
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading;
    using UnityEngine;

    internal class OrangeWebRequest
    {
        /// <summary>
        /// Created signalled so the first work item proceeds; each item waits on it first and sets
        /// it again at the end, passing the connection to the next waiting item.
        /// </summary>
        private static AutoResetEvent resetEvent = new AutoResetEvent(true);

        public byte[] bytes;
        /// <summary>
        /// Written by the worker thread and read by the polling main thread.
        /// </summary>
        public bool isDone = false;

        public OrangeWebResponse response;
        private Stream stream;
        private Uri uri;


        private string method = "GET";
        private string protocol = "HTTP/1.1";

        private readonly byte[] EOL = new byte[] { 13, 10 }; // "\r\n"
        private Dictionary<string, List<string>> headers = new Dictionary<string,List<string>>();
        /// <summary>
        /// With the pre-increment loop test, 3 allows two attempts: count becomes 1, then 2, and
        /// the third increment gives 3, which ends the loop.
        /// </summary>
        private int maximumRetryCount = 3;

        public OrangeWebRequest(string method, Uri uri)
        {
            this.response = new OrangeWebResponse();

            this.method = method.ToUpper();
            this.uri = uri;

            SetHeader("Host", this.uri.Host);
        }

        public string GetHeader(string name)
        {
            // Lower-casing makes lookups case-insensitive, so "Content-Length" and
            // "content-length" name the same header.
            name = name.ToLower().Trim();
            if(!headers.ContainsKey(name))
            {
                return null;
            }

            return headers[name][0];
        }

        public void SetHeader(string name, string value)
        {
            name = name.ToLower().Trim();
            value = value.Trim();
            if (!headers.ContainsKey(name))
            {
                headers[name] = new List<string>();
            }

            // Setting replaces any earlier value, so each name holds exactly one value.
            headers[name].Clear();
            headers[name].Add(value);
        }

        /// <summary>
        /// Send a request.
        /// </summary>
        public void SendRequest(byte[] reqBytes = null)
        {
            isDone = false;
            bytes = reqBytes;

            ThreadPool.QueueUserWorkItem((target) =>
            {
                resetEvent.WaitOne();
                // Connect does nothing when already connected, so a kept-alive connection is
                // reused between requests.
                Connector.Instance.Connect();

                int count = 0;
                while (++count < maximumRetryCount)
                {
                    try
                    {
                        if (!Connector.Instance.IsConnected)
                        {
                            // A reconnect uses up an attempt without sending anything.
                            Connector.Instance.Reconnect();
                            continue;
                        }

                        stream = Connector.Instance.GetStream();
                        if (stream.CanWrite)
                        {
                            WriteToStream(stream, bytes);
                        }
                        else
                        {
                            Debug.LogError("Can't write stream.");
                            Connector.Instance.Reconnect();
                            continue;
                        }

                        response.ReadFromStream(stream);

                        var status = response.status;
                        if (status == 200)
                        {
                            // Forces the loop test false, ending the loop after a 200; a non-200
                            // reply uses up an attempt and the request is sent again.
                            count = maximumRetryCount;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    catch (IOException e)
                    {
                        Debug.LogError("IO Exception. " + e);
                        Connector.Instance.Reconnect();
                    }
                    catch (Exception e)
                    {
                        // Any exception other than IOException stops retrying and is reported as
                        // status 401 with the exception text, which OrangeLink.Error then exposes.
                        response.status = 401;
                        response.message = "Failed to send request by exception. " + e;
                        break;
                    }
                }

                isDone = true;
                // Released after failures too, so later requests are not blocked.
                resetEvent.Set();
            });
        }

        /// <summary>
        /// Send a push.
        /// </summary>
        public void SendPush(byte[] reqBytes = null)
        {
            isDone = false;
            bytes = reqBytes;

            ThreadPool.QueueUserWorkItem((target) =>
            {
                resetEvent.WaitOne();
                Connector.Instance.Connect();

                int count = 0;
                while (++count < maximumRetryCount)
                {
                    try
                    {
                        if (!Connector.Instance.IsConnected)
                        {
                            Connector.Instance.Reconnect();
                            continue;
                        }

                        stream = Connector.Instance.GetStream();
                        if (stream.CanWrite)
                        {
                            WriteToStream(stream, bytes);

                            // A push is finished as soon as the write succeeds; no response is
                            // read.
                            count = maximumRetryCount;
                            break;
                        }
                        else
                        {
                            Debug.LogError("Can't write stream.");
                            Connector.Instance.Reconnect();
                        }
                    }
                    catch (IOException e)
                    {
                        Debug.LogError("IO Exception. " + e);
                        Connector.Instance.Reconnect();
                    }
                    catch (Exception e)
                    {
                        response.status = 401;
                        response.message = "Failed to send request by exception. " + e;
                        break;
                    }
                }

                isDone = true;
                resetEvent.Set();
            });
        }

        private void WriteToStream(Stream outputStream, byte[] bytes)
        {
            // BinaryWriter.Write(byte[]) writes raw bytes with no length prefix, which is why
            // strings go through ASCII.GetBytes instead of Write(string).
            BinaryWriter stream = new BinaryWriter(outputStream);

            // Make a header.
            // e.g. GET /path/to/file HTTP/1.1
            stream.Write(System.Text.Encoding.ASCII.GetBytes(method + " " + uri.PathAndQuery + " " + protocol));
            stream.Write(EOL);

            // Write headers.
            foreach (string name in headers.Keys)
            {
                foreach (string value in headers[name])
                {
                    stream.Write(System.Text.Encoding.ASCII.GetBytes(name));
                    // Written as a single byte; no space follows the colon.
                    stream.Write(':');
                    stream.Write(System.Text.Encoding.ASCII.GetBytes(value));
                    stream.Write(EOL);
                }
            }

            if (null != bytes && bytes.Length > 0)
            {
                // Content-Length is added only if none was set, and its line is followed by the
                // blank line that ends the header block; a 42-byte body gives "Content-Length:
                // 42".
                if (string.IsNullOrEmpty(GetHeader("Content-Length")))
                {
                    stream.Write(System.Text.Encoding.ASCII.GetBytes("Content-Length: " + bytes.Length.ToString()));
                    stream.Write(EOL);
                    stream.Write(EOL);
                }

                stream.Write(bytes);
            }
            else
            {
                // With no body, this EOL alone ends the header block.
                stream.Write(EOL);
            }
        }
    }
}
