// Part of the stand-in for the commercial COM VoIP SDK: a small SIP (RFC 3261)
// message parser/writer and the helpers for URIs, header parameters and digest auth.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace SIPVoipSDK
{
    internal sealed class SipMessage
    {
        private static readonly Dictionary<string, string> CompactNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "i", "Call-ID" }, { "f", "From" }, { "t", "To" }, { "v", "Via" }, { "m", "Contact" },
            { "l", "Content-Length" }, { "c", "Content-Type" }, { "k", "Supported" }, { "o", "Event" },
            { "r", "Refer-To" }, { "b", "Referred-By" }, { "s", "Subject" }, { "e", "Content-Encoding" }
        };

        public string Method;
        public string Uri;
        public int Status;
        public string Reason = "";
        public string Body = "";
        public readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();

        public bool IsRequest
        {
            get { return Method != null; }
        }

        public int CSeq
        {
            get
            {
                int number;
                int.TryParse((Get("CSeq") ?? "").Trim().Split(' ')[0], out number);
                return number;
            }
        }

        public string CSeqMethod
        {
            get
            {
                string[] parts = (Get("CSeq") ?? "").Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                return parts.Length > 1 ? parts[1].ToUpperInvariant() : "";
            }
        }

        public string Branch
        {
            get { return Param(Get("Via") ?? "", "branch"); }
        }

        public static SipMessage Parse(byte[] data, int length)
        {
            int headEnd = -1;
            int bodyStart = length;
            for (int i = 0; i + 1 < length; i++)
            {
                if (data[i] == '\n' && data[i + 1] == '\n')
                {
                    headEnd = i;
                    bodyStart = i + 2;
                    break;
                }
                if (i + 3 < length && data[i] == '\r' && data[i + 1] == '\n' && data[i + 2] == '\r' && data[i + 3] == '\n')
                {
                    headEnd = i;
                    bodyStart = i + 4;
                    break;
                }
            }
            string head = Encoding.UTF8.GetString(data, 0, headEnd < 0 ? length : headEnd);
            // Folded continuation lines are joined to the header before them, and the compact
            // one-letter names in CompactNames are expanded to full names. A header with a
            // comma-separated list stays as one entry; it is not split into one entry per value.
            string[] lines = head.Replace("\r\n", "\n").TrimStart('\n').Split('\n');
            if (lines[0].Trim() == "")
            {
                return null;
            }

            var message = new SipMessage();
            string[] first = lines[0].Split(new[] { ' ' }, 3);
            if (first.Length < 2)
            {
                return null;
            }
            if (first[0] == "SIP/2.0")
            {
                if (!int.TryParse(first[1], out message.Status))
                {
                    return null;
                }
                message.Reason = first.Length > 2 ? first[2].Trim() : "";
            }
            else
            {
                if (first.Length < 3 || first[2].Trim() != "SIP/2.0")
                {
                    return null;
                }
                message.Method = first[0].ToUpperInvariant();
                message.Uri = first[1];
            }

            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i];
                if (line.Length > 0 && (line[0] == ' ' || line[0] == '\t') && message.Headers.Count > 0)
                {
                    var last = message.Headers[message.Headers.Count - 1];
                    message.Headers[message.Headers.Count - 1] = new KeyValuePair<string, string>(last.Key, last.Value + " " + line.Trim());
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon <= 0)
                {
                    continue;
                }
                string name = line.Substring(0, colon).Trim();
                string fullName;
                if (CompactNames.TryGetValue(name, out fullName))
                {
                    name = fullName;
                }
                message.Add(name, line.Substring(colon + 1).Trim());
            }

            int bodyLength = length - bodyStart;
            int contentLength;
            if (int.TryParse(message.Get("Content-Length"), out contentLength) && contentLength >= 0 && contentLength < bodyLength)
            {
                bodyLength = contentLength;
            }
            message.Body = bodyLength > 0 ? Encoding.UTF8.GetString(data, bodyStart, bodyLength) : "";
            // The parsed Content-Length is dropped, and ToString always writes a new one from the
            // UTF-8 byte count of Body. A Content-Length added later through Add or Set therefore
            // appears twice in the output.
            message.Remove("Content-Length");
            return message;
        }

        public string Get(string name)
        {
            foreach (var header in Headers)
            {
                if (string.Equals(header.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return header.Value;
                }
            }
            return null;
        }

        public IEnumerable<string> GetAll(string name)
        {
            return Headers.Where(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Select(h => h.Value);
        }

        public void Add(string name, string value)
        {
            Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Remove(string name)
        {
            Headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Replaces the first header of that name (keeping its place) or adds it.</summary>
        public void Set(string name, string value)
        {
            int index = Headers.FindIndex(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                Add(name, value);
                return;
            }
            Headers[index] = new KeyValuePair<string, string>(name, value);
        }

        public SipMessage Clone()
        {
            byte[] data = Encoding.UTF8.GetBytes(ToString());
            return Parse(data, data.Length);
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            text.Append(IsRequest ? Method + " " + Uri + " SIP/2.0" : "SIP/2.0 " + Status + " " + Reason).Append("\r\n");
            foreach (var header in Headers)
            {
                text.Append(header.Key).Append(": ").Append(header.Value).Append("\r\n");
            }
            text.Append("Content-Length: ").Append(Encoding.UTF8.GetByteCount(Body)).Append("\r\n\r\n").Append(Body);
            return text.ToString();
        }

        /// <summary>The URI of a name-addr ("Name" &lt;sip:a@b&gt;;tag=x) or addr-spec (sip:a@b;tag=x).</summary>
        public static string UriOf(string value)
        {
            if (value == null)
            {
                return null;
            }
            int open = value.IndexOf('<');
            if (open >= 0)
            {
                int close = value.IndexOf('>', open);
                return (close > open ? value.Substring(open + 1, close - open - 1) : value.Substring(open + 1)).Trim();
            }
            int semicolon = value.IndexOf(';');
            return (semicolon >= 0 ? value.Substring(0, semicolon) : value).Trim();
        }

        /// <summary>A header parameter (after the URI), e.g. tag, branch, expires; "" for a flag, null when absent.</summary>
        public static string Param(string value, string name)
        {
            if (value == null)
            {
                return null;
            }
            int close = value.IndexOf('>');
            string rest = close >= 0 ? value.Substring(close + 1) : value;
            string[] parts = rest.Split(';');
            for (int i = 1; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                int equals = part.IndexOf('=');
                string key = equals >= 0 ? part.Substring(0, equals).Trim() : part;
                if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return equals >= 0 ? part.Substring(equals + 1).Trim().Trim('"') : "";
                }
            }
            return null;
        }

        /// <summary>host[:port] of a SIP URI.</summary>
        public static string HostPort(string uri)
        {
            string rest = uri.Trim();
            int colon = rest.IndexOf(':');
            if (rest.StartsWith("sip:", StringComparison.OrdinalIgnoreCase) || rest.StartsWith("sips:", StringComparison.OrdinalIgnoreCase))
            {
                rest = rest.Substring(colon + 1);
            }
            int at = rest.LastIndexOf('@');
            if (at >= 0)
            {
                rest = rest.Substring(at + 1);
            }
            int end = rest.IndexOfAny(new[] { ';', '?', '>' });
            return end >= 0 ? rest.Substring(0, end) : rest;
        }

        /// <summary>Resolves host[:port] (5060 by default); null when the host is unknown.</summary>
        public static IPEndPoint Resolve(string hostPort)
        {
            if (string.IsNullOrWhiteSpace(hostPort))
            {
                return null;
            }
            string host = hostPort.Trim();
            int port = 5060;
            int colon = host.LastIndexOf(':');
            // Only an IPv4 address from a plain host lookup is used, with 5060 as the port when
            // none is given. The SIP standard's SRV and NAPTR lookups are not done here, and
            // neither is the 5061 default for sips URIs.
            if (colon > 0 && int.TryParse(host.Substring(colon + 1), out port))
            {
                host = host.Substring(0, colon);
            }
            else
            {
                port = 5060;
            }
            IPAddress address;
            if (!IPAddress.TryParse(host, out address))
            {
                try
                {
                    address = Dns.GetHostAddresses(host).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                }
                catch (SocketException)
                {
                    address = null;
                }
            }
            return address == null ? null : new IPEndPoint(address, port);
        }

        public static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>The Authorization header value answering a Digest challenge (qop=auth if offered).</summary>
        public static string DigestAuthorization(string challenge, string method, string uri, string user, string password)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string text = challenge.Trim();
            if (text.StartsWith("Digest", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(6);
            }
            int i = 0;
            while (i < text.Length)
            {
                int equals = text.IndexOf('=', i);
                if (equals < 0)
                {
                    break;
                }
                string key = text.Substring(i, equals - i).Trim(' ', ',');
                string value;
                i = equals + 1;
                if (i < text.Length && text[i] == '"')
                {
                    int end = text.IndexOf('"', i + 1);
                    if (end < 0)
                    {
                        end = text.Length;
                    }
                    value = text.Substring(i + 1, end - i - 1);
                    i = end + 1;
                }
                else
                {
                    int end = text.IndexOf(',', i);
                    if (end < 0)
                    {
                        end = text.Length;
                    }
                    value = text.Substring(i, end - i).Trim();
                    i = end;
                }
                values[key] = value;
            }

            string realm, nonce, opaque, qop;
            values.TryGetValue("realm", out realm);
            values.TryGetValue("nonce", out nonce);
            values.TryGetValue("opaque", out opaque);
            values.TryGetValue("qop", out qop);
            if (nonce == null)
            {
                return null;
            }
            realm = realm ?? "";
            string ha1 = Md5(user + ":" + realm + ":" + password);
            string ha2 = Md5(method + ":" + uri);
            var header = new StringBuilder();
            header.AppendFormat("Digest username=\"{0}\", realm=\"{1}\", nonce=\"{2}\", uri=\"{3}\", algorithm=MD5", user, realm, nonce, uri);
            // Only plain MD5 with qop=auth is answered, and the nonce count is always 00000001. A
            // challenge that asks for MD5-sess, or offers only auth-int, still gets the plain MD5
            // response without qop, because the algorithm parameter is never read.
            if (qop != null && qop.Split(',').Any(q => q.Trim().Equals("auth", StringComparison.OrdinalIgnoreCase)))
            {
                string cnonce = Guid.NewGuid().ToString("N").Substring(0, 16);
                string response = Md5(ha1 + ":" + nonce + ":00000001:" + cnonce + ":auth:" + ha2);
                header.AppendFormat(", response=\"{0}\", qop=auth, nc=00000001, cnonce=\"{1}\"", response, cnonce);
            }
            else
            {
                header.AppendFormat(", response=\"{0}\"", Md5(ha1 + ":" + nonce + ":" + ha2));
            }
            if (opaque != null)
            {
                header.AppendFormat(", opaque=\"{0}\"", opaque);
            }
            return header.ToString();
        }
    }
}
