// Stand-in for the platform's servers, which can't be had here: the game server's XDR gateway (which
// also answers launching), the Toast sign-in (tokenLogin.nhn) and the photo server, in one plain
// HTTP/1.1 server on loopback. It keeps in memory what it is told (members, nicknames, photos) and
// answers from it. The tests and the example start it in-process.
namespace PlatformStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using LitJson;

    public class Member
    {
        public long MemberNo;
        public string Nickname;
        public string Token = "";
        public int Age;
        public string Gender;
        public string TodayWord;
        public byte[] Photo;
        /// <summary>
        /// PunishmentReasonType values; none unless a test sets them.
        /// </summary>
        public List<int> Punishments = new List<int>();
    }

    public partial class PlatformServer : IDisposable
    {
        public const string ToastClientId = "toast-client";
        public const string ToastAppId = "toast-app";
        public const string FacebookAppId = "fb-app";
        public const string FacebookAppSecret = "fb-secret";

        /// <summary>
        /// The port to listen on; 0 picks a free one, which Port holds once started.
        /// </summary>
        public int Port;
        public string ServiceDomain = "TOASTGAME";
        /// <summary>
        /// False leaves PHOTO out of launching info.
        /// </summary>
        public bool PhotoServer = true;
        /// <summary>
        /// The games it knows, by game number, with the lowest client version each accepts.
        /// </summary>
        public Dictionary<int, string> Games = new Dictionary<int, string>();
        /// <summary>
        /// How many of the next requests to read and leave unanswered.
        /// </summary>
        public int DropRequests;
        public int Heartbeats;

        private readonly object sync = new object();
        private readonly Dictionary<long, Member> members = new Dictionary<long, Member>();
        private readonly Dictionary<string, Member> membersByAccount = new Dictionary<string, Member>();
        private readonly Dictionary<string, string> accountsByToastToken = new Dictionary<string, string>();
        private long lastMemberNo = 10000000;
        private TcpListener listener;

        public PlatformServer(int port = 0)
        {
            Port = port;
        }

        public string Address
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        public Member GetMember(long memberNo)
        {
            lock (sync)
            {
                Member member;
                members.TryGetValue(memberNo, out member);
                return member;
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // Stopped.
            }
        }

        /// <summary>
        /// Answers the requests of one kept-alive connection in turn, until the client closes it.
        /// </summary>
        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    while (true)
                    {
                        string requestLine = ReadLine(stream);
                        if (requestLine == null)
                        {
                            return;
                        }
                        string[] parts = requestLine.Split(' ');
                        var headers = new Dictionary<string, string>();
                        string line;
                        while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                        {
                            int colon = line.IndexOf(':');
                            headers[line.Substring(0, colon).Trim().ToLower()] = line.Substring(colon + 1).Trim();
                        }
                        string length;
                        byte[] body = new byte[headers.TryGetValue("content-length", out length) ? int.Parse(length) : 0];
                        int offset = 0;
                        while (offset < body.Length)
                        {
                            int read = stream.Read(body, offset, body.Length - offset);
                            if (read <= 0)
                            {
                                return;
                            }
                            offset += read;
                        }

                        Response response = Route(parts[0], new Uri(new Uri(Address), parts[1]), headers, body);
                        if (response != null)
                        {
                            byte[] head = Encoding.ASCII.GetBytes(string.Format(
                                "HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: keep-alive\r\n\r\n",
                                response.Status, response.Status == 200 ? "OK" : "Error", response.ContentType, response.Body.Length));
                            stream.Write(head, 0, head.Length);
                            stream.Write(response.Body, 0, response.Body.Length);
                        }
                    }
                }
                catch (Exception)
                {
                    // The client went away, or sent what the stand-in can't read: the connection ends.
                }
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != '\n')
            {
                if (b < 0)
                {
                    return null;
                }
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }
            return line.ToString();
        }

        private class Response
        {
            public int Status = 200;
            public string ContentType = "application/octet-stream";
            public byte[] Body = new byte[0];
        }

        private static Response Text(int status, string text, string contentType = "text/plain")
        {
            return new Response { Status = status, ContentType = contentType, Body = Encoding.UTF8.GetBytes(text) };
        }

        /// <summary>
        /// Null means no answer at all.
        /// </summary>
        private Response Route(string method, Uri uri, Dictionary<string, string> headers, byte[] body)
        {
            if (DropRequests > 0)
            {
                DropRequests--;
                return null;
            }
            var query = ParseQuery(uri.Query);
            string[] path = uri.AbsolutePath.Trim('/').Split('/');

            if (method == "POST" && uri.AbsolutePath == "/")
            {
                byte[] answer = Gateway(body);
                return answer == null ? null : new Response { Body = answer };
            }
            if (method == "GET" && path[path.Length - 1] == "tokenLogin.nhn")
            {
                return Text(200, ToastTokenLogin(query), "application/json");
            }
            // hsp1_1/profiles/{memberNo}/slots/1[/photo]
            long memberNo;
            if (path.Length >= 5 && path[0] == "hsp1_1" && path[1] == "profiles" && long.TryParse(path[2], out memberNo))
            {
                Member member = GetMember(memberNo);
                if (method == "POST" && path.Length == 5)
                {
                    return UploadPhoto(member, query, headers, body);
                }
                if (method == "GET" && path.Length == 6 && path[5] == "photo")
                {
                    lock (sync)
                    {
                        if (member == null || member.Photo == null)
                        {
                            return Text(404, "No photo.");
                        }
                        return new Response { ContentType = "image/*", Body = member.Photo };
                    }
                }
            }
            return Text(404, "Not found.");
        }

        private static Dictionary<string, string> ParseQuery(string query)
        {
            var values = new Dictionary<string, string>();
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals < 0 ? pair : pair.Substring(0, equals);
                values[Uri.UnescapeDataString(key)] = equals < 0 ? "" : Uri.UnescapeDataString(pair.Substring(equals + 1));
            }
            return values;
        }

        private static string Get(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }

        /// <summary>
        /// The JSON that the SDK's JsonSerializer reads: state 0, 1 for a game it doesn't know, 2 for
        /// a client version below that game's lowest.
        /// </summary>
        private string LaunchingInfo(string reqInfo)
        {
            int questionMark = reqInfo.IndexOf('?');
            var query = ParseQuery(questionMark < 0 ? "" : reqInfo.Substring(questionMark));
            int gameNo;
            string lowest;
            string state = "0";
            string stateMessage = "OK";
            if (!int.TryParse(Get(query, "gameNo"), out gameNo) || !Games.TryGetValue(gameNo, out lowest))
            {
                state = "1";
                stateMessage = "Unknown game.";
            }
            else if (new Version(Get(query, "gameClientVersion")) < new Version(lowest))
            {
                state = "2";
                stateMessage = "The client must be updated to " + lowest + ".";
            }

            var root = new JsonData();
            root["state"] = state;
            root["stateMessage"] = stateMessage;
            root["playable"] = "Y";
            root["loginable"] = "Y";
            root["serviceDomain"] = ServiceDomain;
            root["idpInfo"] = new JsonData();
            root["idpInfo"]["toast"] = new JsonData();
            root["idpInfo"]["toast"]["clientId"] = ToastClientId;
            root["idpInfo"]["toast"]["channelId"] = ToastAppId;
            root["idpInfo"]["facebook"] = new JsonData();
            root["idpInfo"]["facebook"]["clientId"] = FacebookAppId;
            root["idpInfo"]["facebook"]["channelId"] = FacebookAppId;
            root["idpInfo"]["facebook"]["channelSecret"] = FacebookAppSecret;
            root["loginUrl"] = new JsonData();
            root["loginUrl"]["toastLoginUrl"] = Address;
            root["serverInfos"] = new JsonData();
            root["serverInfos"]["GAMESVR"] = Address;
            if (PhotoServer)
            {
                root["serverInfos"]["PHOTO"] = Address;
            }
            return root.ToJson();
        }

        /// <summary>
        /// Gives a Toast access token for a social token when the app id and secret are the ones
        /// launching named. The social token stands for the social account.
        /// </summary>
        private string ToastTokenLogin(Dictionary<string, string> query)
        {
            var answer = new JsonData();
            string snsToken = Get(query, "snsToken");
            if (snsToken == "" || Get(query, "snsClientId") != FacebookAppId || Get(query, "snsClientSecret") != FacebookAppSecret)
            {
                answer["errorType"] = "INVALID_TOKEN";
                return answer.ToJson();
            }
            string accessToken = Guid.NewGuid().ToString("N");
            lock (sync)
            {
                accountsByToastToken[accessToken] = Get(query, "snsCd") + ":" + snsToken;
            }
            answer["access_token"] = accessToken;
            return answer.ToJson();
        }

        /// <summary>
        /// Keeps the fileUpload part when auth is the ticket of the member's current session.
        /// </summary>
        private Response UploadPhoto(Member member, Dictionary<string, string> query, Dictionary<string, string> headers, byte[] body)
        {
            lock (sync)
            {
                if (member == null || member.Token == "" || Get(query, "auth") != Ticket(member))
                {
                    return Text(403, "Not signed in.");
                }
            }
            string contentType;
            headers.TryGetValue("content-type", out contentType);
            byte[] photo = FilePart(body, (contentType ?? "").Split(new[] { "boundary=" }, StringSplitOptions.None).Last(), "fileUpload");
            if (photo == null)
            {
                return Text(400, "No fileUpload part.");
            }
            lock (sync)
            {
                member.Photo = photo;
            }
            return Text(200, "{}", "application/json");
        }

        /// <summary>
        /// The content of the multipart/form-data part with this name, or null.
        /// </summary>
        private static byte[] FilePart(byte[] body, string boundary, string name)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] blankLine = Encoding.ASCII.GetBytes("\r\n\r\n");
            int start = IndexOf(body, delimiter, 0);
            while (start >= 0)
            {
                int next = IndexOf(body, delimiter, start + delimiter.Length);
                int headerEnd = IndexOf(body, blankLine, start);
                if (next < 0 || headerEnd < 0 || headerEnd > next)
                {
                    return null;
                }
                string partHeaders = Encoding.UTF8.GetString(body, start, headerEnd - start);
                if (partHeaders.Contains("name=\"" + name + "\""))
                {
                    int contentStart = headerEnd + blankLine.Length;
                    // The content ends with the CRLF before the next delimiter.
                    return body.Skip(contentStart).Take(next - 2 - contentStart).ToArray();
                }
                start = next;
            }
            return null;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
