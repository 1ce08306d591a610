/*
 * Owns the single TCP connection, with its optional TLS layer, that all web requests share.
 * Initialize records the server URI and drops any existing connection. Connect creates a TcpClient
 * on demand and connects it to the URI's host and port. GetStream wraps the socket in an SslStream
 * for https URIs and caches the result until Close. Close discards both stream and client, so
 * Reconnect and the next Connect start from a new TcpClient.
 */
namespace CaldaNix.Internal.Network
{
    using System;
    using System.Net;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Cryptography.X509Certificates;
    using UnityEngine;
    using System.IO;

    internal class Connector
    {
        private Uri uri;
        private TcpClient client;
        private Stream stream;
        private static Connector instance;

        public static Connector Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Connector();
                }

                return instance;
            }
        }

        ~Connector()
        {
            Close();
        }

        /// <summary>
        /// Returns the uri.
        /// </summary>
        public Uri URI
        {
            get
            {
                return uri;
            }
        }

        public bool IsConnected
        {
            get
            {
                // Reads the current client, so Connect must have created one first; after Close
                // the client is null.
                return client.Connected;
            }
        }

        private void SetPolicyServerPort(int policySvrPort)
        {
            // Only the first resolved address is used for the policy prefetch.
            IPAddress[] ipAddress = Dns.GetHostAddresses(uri.Host);
            
            Security.PrefetchSocketPolicy(ipAddress[0].ToString(), policySvrPort);
        }

        /// <summary>
        /// Initialize with specified uri.
        /// </summary>
        public void Initialize(Uri uri)
        {
            this.uri = uri;
            // Closing here means the next Connect targets the new URI instead of reusing the old
            // socket.
            if (null != client)
            {
                Close();
            }

            // The Unity web player needs a socket policy before it opens sockets, so it is
            // prefetched only on that platform.
            if (Application.isWebPlayer)
            {
                SetPolicyServerPort(OrangeGameInfo.POLICY_SERVER_PORT);
            }
        }

        /// <summary>
        /// Connect to server.
        /// </summary>
        public void Connect()
        {
            if (null == client)
            {
                client = new TcpClient();
            }

            if (!IsConnected)
            {
                try
                {
                    // Failures are only logged; callers detect them by IsConnected staying false.
                    client.Connect(uri.Host, uri.Port);
                    // Records the local address this connection actually bound to.
                    OrangeGameInfo.LocalIpAddress = ((IPEndPoint)client.Client.LocalEndPoint).Address.ToString();
                }
                catch (Exception e)
                {
                    Debug.LogError("Failed to connect to server by exception.\n" + e);                
                }
            }
        }

        /// <summary>
        /// Reconnect.
        /// </summary>
        public void Reconnect()
        {
            Close();
            Connect();
        }

        /// <summary>
        /// Close the connection.
        /// </summary>
        public void Close()
        {
            if (null != stream)
            {
                stream.Close();
            }

            if (null != client)
            {
                client.Close();
            }

            stream = null;
            client = null;
        }

        /// <summary>
        /// Get a stream.
        /// </summary>
        public Stream GetStream()
        {
            if (null == stream)
            {
                NetworkStream ns = client.GetStream();
                stream = ns;

                // The scheme is compared in lower case, so "HTTPS" also gets TLS.
                if (uri.Scheme.ToLower() == "https")
                {
                    // leaveInnerStreamOpen is false, so closing the SslStream also closes the
                    // NetworkStream.
                    stream = new SslStream(ns, false, new RemoteCertificateValidationCallback(ValidateServerCertificate));
                    try
                    {
                        SslStream sslStream = (SslStream)stream;
                        if (sslStream.IsAuthenticated == false)
                        {
                            // Authenticates against uri.Host, the name the server certificate is
                            // checked against.
                            sslStream.AuthenticateAsClient(uri.Host);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Auth Exception: " + e);
                        stream.Close();
                        // Clearing the cache makes the next GetStream call build and authenticate
                        // a new SslStream; the exception still reaches the caller.
                        stream = null;
                        throw;
                    }
                }
            }

            return stream;
        }

        public static bool ValidateServerCertificate(object sender, X509Certificate certificate,  X509Chain chain,  SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when validation reported no policy errors of any kind.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
