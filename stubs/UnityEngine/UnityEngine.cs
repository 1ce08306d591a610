// Stand-in for the Unity engine (UnityEngine.dll), which can't run here. It holds only the members
// the SDK calls. WWW makes real HTTP requests; Time.deltaTime is set by the host loop (the example or
// a test) before each frame, as Unity would advance it.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    public class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class Application
    {
        /// <summary>
        /// Never a web player here, so there is no browser console for ExternalCall to reach.
        /// </summary>
        public static bool isWebPlayer
        {
            get { return false; }
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
        }
    }

    public class Security
    {
        /// <summary>
        /// Only the web player asks for a socket policy, and there is none here.
        /// </summary>
        public static bool PrefetchSocketPolicy(string ip, int atPort)
        {
            return true;
        }
    }

    public class Time
    {
        /// <summary>
        /// Seconds of the last frame. Unity sets it; here the host loop does.
        /// </summary>
        public static float deltaTime { get; set; }
    }

    public class SystemInfo
    {
        /// <summary>
        /// A stable id of this machine: its machine-id where the system has one, else its name.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (File.Exists("/etc/machine-id"))
                {
                    return File.ReadAllText("/etc/machine-id").Trim();
                }
                return Environment.MachineName;
            }
        }
    }

    public class MonoBehaviour
    {
    }

    public class Texture2D
    {
        private readonly byte[] imageBytes;

        public Texture2D(byte[] imageBytes)
        {
            this.imageBytes = imageBytes;
        }

        /// <summary>
        /// Nothing is decoded here: this gives back the image bytes the texture was loaded from.
        /// </summary>
        public byte[] GetRawTextureData()
        {
            return imageBytes;
        }
    }

    /// <summary>
    /// Form fields sent as multipart/form-data.
    /// </summary>
    public class WWWForm
    {
        private readonly string boundary = "----WWWForm" + Guid.NewGuid().ToString("N");
        private readonly MemoryStream body = new MemoryStream();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            string partHeader = string.Format(
                "--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n",
                boundary, fieldName, fileName, mimeType ?? "application/octet-stream");
            Write(partHeader);
            body.Write(contents, 0, contents.Length);
            Write("\r\n");
        }

        public byte[] data
        {
            get
            {
                var all = new MemoryStream();
                body.WriteTo(all);
                byte[] end = Encoding.ASCII.GetBytes("--" + boundary + "--\r\n");
                all.Write(end, 0, end.Length);
                return all.ToArray();
            }
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", "multipart/form-data; boundary=" + boundary } };
            }
        }

        private void Write(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            body.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>
    /// One HTTP request, started by the constructor: a GET, or a POST of the form's body. Dispose
    /// cancels it if it is still running.
    /// </summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();

        private volatile bool done;
        private volatile string failure;
        private byte[] responseBytes = new byte[0];

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response;
                    if (form == null)
                    {
                        response = await client.GetAsync(url, cancel.Token);
                    }
                    else
                    {
                        var content = new ByteArrayContent(form.data);
                        content.Headers.TryAddWithoutValidation("Content-Type", form.headers["Content-Type"]);
                        response = await client.PostAsync(url, content, cancel.Token);
                    }
                    responseBytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                    }
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                done = true;
            });
        }

        public bool isDone
        {
            get { return done; }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }

        /// <summary>
        /// Null unless the request failed or the server answered with an error status.
        /// </summary>
        public string error
        {
            get { return failure; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(responseBytes); }
        }

        public Texture2D texture
        {
            get { return new Texture2D(responseBytes); }
        }
    }
}
