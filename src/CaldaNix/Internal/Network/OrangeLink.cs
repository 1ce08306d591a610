/*
 * Sends one binary POST to the server held by Connector and exposes its completion, body and error
 * for polling. The request starts inside the constructor, so Init must already have given
 * Connector a URI. IsDone, Bytes and Error then read the underlying OrangeWebRequest, which a
 * worker thread fills in.
 */
namespace CaldaNix.Internal.Network
{
    using UnityEngine;

    internal class OrangeLink
    {
        private OrangeWebRequest www = null;

        public OrangeLink(byte[] bytes = null, bool usePush = false)
        {
            SetForm(Connector.Instance.URI);

            if (usePush)
            {
                // A push only writes the body and never reads a response.
                www.SendPush(bytes);
            }
            else
            {
                www.SendRequest(bytes);
            }
        }

        public bool IsDone
        {
            get
            {
                return (null != www && www.isDone);
            }
        }

        public byte[] Bytes
        {
            get
            {
                if(null != www)
                {
                    return www.response.bytes;
                }
                return null;
            }
        }

        public string Error
        {
            get
            {
                // Any status other than 200 is reported as "status : message", including the 401
                // set when sending threw; null means success.
                if(null != www && www.response.status != 200)
                {
                    return string.Format("{0} : {1}", www.response.status, www.response.message);
                }
                return null;
            }
        }

        public static void Init(string url)
        {
            Network.Connector.Instance.Initialize(new System.Uri(url));
        }

        public static void Close()
        {
            // Closes the connector that every link shares, not only one link's request.
            Network.Connector.Instance.Close();
        }

        private void SetForm(System.Uri uri)
        {
            www = new OrangeWebRequest("POST", uri);
            www.SetHeader("Connection", "Keep-Alive");
            www.SetHeader("Content-Type", "application/octet-stream");
        }
    }
}
