namespace CaldaNix.Internal.Network
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// One HTTP/1.1 response read off the kept-alive connection: the status line, the headers, then
    /// exactly Content-Length bytes of body, so the next response starts where this one ends.
    /// </summary>
    internal class OrangeWebResponse
    {
        public byte[] bytes;
        public int status;
        public string message;

        public void ReadFromStream(Stream inputStream)
        {
            // e.g. HTTP/1.1 200 OK
            string[] statusLine = ReadLine(inputStream).Split(new char[] { ' ' }, 3);
            status = Convert.ToInt32(statusLine[1]);
            message = statusLine.Length > 2 ? statusLine[2] : "";

            int contentLength = 0;
            string header;
            while ((header = ReadLine(inputStream)).Length > 0)
            {
                int colon = header.IndexOf(':');
                if (colon > 0 && header.Substring(0, colon).Trim().ToLower() == "content-length")
                {
                    contentLength = Convert.ToInt32(header.Substring(colon + 1).Trim());
                }
            }

            bytes = new byte[contentLength];
            int offset = 0;
            while (offset < contentLength)
            {
                int read = inputStream.Read(bytes, offset, contentLength - offset);
                if (read <= 0)
                {
                    throw new IOException("Connection closed in the response body.");
                }
                offset += read;
            }
        }

        /// <summary>
        /// Reads byte by byte up to CRLF, so nothing past the line is taken from the stream.
        /// </summary>
        private string ReadLine(Stream inputStream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = inputStream.ReadByte()) != '\n')
            {
                if (b < 0)
                {
                    throw new IOException("Connection closed in the response header.");
                }
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }
            return line.ToString();
        }
    }
}
