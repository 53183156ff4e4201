// Stand-in for the vendor's HTTPS services that the client calls: the licence check
// (/softphone/client_access.php), the block check (/softphone/bloqueio_check.php),
// the update check (/softphone/version_check.php) and the balance query
// (/painel/balance_query.php). Only for local development and tests.
//
// As a licence server stand-in it ALWAYS refuses: every licence request is answered
// "erro" and every block check "blocked". Nothing can make it accept.
//
// Usage: mono VendorServer.exe <certificate.pfx> <pfx password> <stubs folder>
// Listens on 127.0.0.1:443 over TLS. Data files read from the stubs folder:
//   VendorServer/versions.json  the published versions (update check)
//   kamailio/db/subscriber      the SIP test accounts with their balances (balance query)

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VendorServer
{
    static class Program
    {
        // The client's development values (PhoneManager.crypt_http_pass / crypt_http_iv,
        // balanceMD5Prefix / balanceMD5Sufix).
        const string CryptKey = "EvlaFenDevHttpKey-32bytes-000001";
        const string CryptIV = "EvlaFenDevHttpIV--32bytes-000001";
        const string BalancePrefix = "<BALANCE_HASH_PREFIX>";
        const string BalanceSuffix = "<BALANCE_HASH_SUFFIX>";

        static X509Certificate2 certificate;
        static string stubsFolder;

        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: mono VendorServer.exe <certificate.pfx> <pfx password> <stubs folder>");
                return 2;
            }
            certificate = new X509Certificate2(args[0], args[1]);
            stubsFolder = args[2];

            TcpListener listener = new TcpListener(IPAddress.Loopback, 443);
            listener.Start();
            Log("Listening on 127.0.0.1:443");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Log(string text)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text);
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (SslStream ssl = new SslStream(client.GetStream(), false))
                {
                    client.ReceiveTimeout = 10000;
                    client.SendTimeout = 10000;
                    ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);

                    // Request line and headers.
                    string head = ReadHead(ssl);
                    if (head == null) return;
                    string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string[] requestLine = lines[0].Split(' ');
                    if (requestLine.Length < 2) return;
                    string path = requestLine[1];
                    int query = path.IndexOf('?');
                    if (query >= 0) path = path.Substring(0, query);

                    int contentLength = 0;
                    bool expectContinue = false;
                    for (int i = 1; i < lines.Length; i++)
                    {
                        int colon = lines[i].IndexOf(':');
                        if (colon <= 0) continue;
                        string name = lines[i].Substring(0, colon).Trim().ToLowerInvariant();
                        string value = lines[i].Substring(colon + 1).Trim();
                        // Only a Content-Length body is read. A chunked body, which HTTP/1.1
                        // allows, leaves contentLength at 0, so the form comes out empty and the
                        // handlers see only empty fields.
                        if (name == "content-length") contentLength = int.Parse(value);
                        if (name == "expect" && value.ToLowerInvariant() == "100-continue") expectContinue = true;
                    }
                    if (expectContinue)
                    {
                        byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                        ssl.Write(cont, 0, cont.Length);
                    }

                    // Body (application/x-www-form-urlencoded).
                    byte[] body = new byte[contentLength];
                    int read = 0;
                    while (read < contentLength)
                    {
                        int n = ssl.Read(body, read, contentLength - read);
                        if (n <= 0) return;
                        read += n;
                    }
                    Dictionary<string, string> form = ParseForm(Encoding.UTF8.GetString(body));

                    Log(requestLine[0] + " " + path);
                    int status = 200;
                    string contentType = "text/plain; charset=utf-8";
                    string answer;
                    switch (path)
                    {
                        case "/softphone/client_access.php":
                            answer = ClientAccess(form);
                            break;
                        case "/softphone/bloqueio_check.php":
                            answer = BlockCheck(form);
                            break;
                        case "/softphone/version_check.php":
                            answer = VersionCheck(form);
                            contentType = "application/json; charset=utf-8";
                            break;
                        case "/painel/balance_query.php":
                            answer = BalanceQuery(form);
                            break;
                        default:
                            status = 404;
                            answer = "Not Found";
                            break;
                    }

                    byte[] answerBytes = Encoding.UTF8.GetBytes(answer);
                    // Only two statuses are produced, 200 and 404, and any non-200 status gets the
                    // reason "Not Found". Each connection serves exactly one request and is then
                    // closed; keep-alive is not offered.
                    string responseHead = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\n" +
                        "Content-Type: " + contentType + "\r\n" +
                        "Content-Length: " + answerBytes.Length + "\r\n" +
                        "Connection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(responseHead);
                    ssl.Write(headBytes, 0, headBytes.Length);
                    ssl.Write(answerBytes, 0, answerBytes.Length);
                    ssl.Flush();
                }
            }
            catch (Exception ex)
            {
                Log("Connection error: " + ex.Message);
            }
        }

        /// <summary>Reads up to the blank line that ends the headers; null if the peer closes first.</summary>
        static string ReadHead(Stream stream)
        {
            MemoryStream buffer = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                buffer.WriteByte((byte)b);
                long len = buffer.Length;
                if (len >= 4)
                {
                    byte[] data = buffer.GetBuffer();
                    if (data[len - 4] == '\r' && data[len - 3] == '\n' && data[len - 2] == '\r' && data[len - 1] == '\n')
                        return Encoding.ASCII.GetString(data, 0, (int)len - 4);
                }
                if (len > 65536) return null;
            }
            return null;
        }

        static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                form[name] = value;
            }
            return form;
        }

        static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : "";
        }

        // ---- Licence check: always refused ----

        static string ClientAccess(Dictionary<string, string> form)
        {
            string request = DecryptRJ256(Field(form, "jsonUsuario"));
            string token = TokenOf(request);
            Log("Licence request, token \"" + token + "\": " + request);
            JObject answer = new JObject();
            answer["Status"] = "erro";
            answer["Motivo"] = "Licença não encontrada para este token.";
            return EncryptRJ256(answer.ToString(Formatting.None));
        }

        // ---- Block check: always blocked ----

        static string BlockCheck(Dictionary<string, string> form)
        {
            string request = DecryptRJ256(Field(form, "jsonUsuario"));
            Log("Block check, token \"" + TokenOf(request) + "\"");
            JObject answer = new JObject();
            answer["Status"] = "1";
            return EncryptRJ256(answer.ToString(Formatting.None));
        }

        static string TokenOf(string json)
        {
            try
            {
                return (string)JObject.Parse(json)["token"] ?? "";
            }
            catch (Exception)
            {
                return "(request not understood)";
            }
        }

        // ---- Update check ----

        static string VersionCheck(Dictionary<string, string> form)
        {
            string posted = Field(form, "version");
            JToken data = JToken.Parse(File.ReadAllText(Path.Combine(stubsFolder, "VendorServer", "versions.json"), Encoding.UTF8));
            IEnumerable<JToken> entries = data is JArray ? (IEnumerable<JToken>)data : new[] { data };
            JToken newest = entries.OrderBy(e => (string)e["version"], Comparer<string>.Create(CompareVersions)).Last();
            string newestVersion = (string)newest["version"];

            JObject answer = new JObject();
            // Versions are compared number by number, not as text. With posted "1.9" and newest
            // "1.10", the second parts compare as 9 < 10, so the answer is "OUT".
            answer["Status"] = CompareVersions(posted, newestVersion) < 0 ? "OUT" : "OK";
            answer["VersaoAtual"] = newestVersion;
            answer["DescricaoVersao"] = (string)newest["description"];
            answer["LinkAtualizacao"] = (string)newest["link"];
            Log("Version check, client " + posted + ", newest " + newestVersion + ": " + answer["Status"]);
            return answer.ToString(Formatting.None);
        }

        /// <summary>Compares dotted versions number by number; missing or non-numeric parts count as 0.</summary>
        static int CompareVersions(string a, string b)
        {
            string[] pa = (a ?? "").Split('.');
            string[] pb = (b ?? "").Split('.');
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
            {
                long na = 0, nb = 0;
                if (i < pa.Length) long.TryParse(pa[i].Trim(), out na);
                if (i < pb.Length) long.TryParse(pb[i].Trim(), out nb);
                if (na != nb) return na < nb ? -1 : 1;
            }
            return 0;
        }

        // ---- Balance query ----

        static string BalanceQuery(Dictionary<string, string> form)
        {
            string account = Field(form, "account");
            string hash = Field(form, "data");
            string user = account.Split('@')[0];

            Dictionary<string, string> row = FindSubscriber(user);
            // Only the posted hash is lowercased; MD5Hash already gives lowercase hex, so a hash
            // posted in uppercase still matches.
            if (row != null && row.ContainsKey("password") &&
                MD5Hash(BalancePrefix + row["password"] + BalanceSuffix) == hash.ToLowerInvariant())
            {
                string balance = row.ContainsKey("balance") ? row["balance"] : "0.00";
                Log("Balance query for " + account + ": " + balance);
                return "OK&" + balance;
            }
            Log("Balance query for " + account + ": refused");
            return "ERRO&Conta ou senha inválida";
        }

        /// <summary>
        /// Reads kamailio's db_text table kamailio/db/subscriber: a header line of
        /// "name(type[,flags])" columns, then one row per line with the values separated by ':'
        /// (a '\' escapes the next character).
        /// </summary>
        static Dictionary<string, string> FindSubscriber(string user)
        {
            string[] lines = File.ReadAllLines(Path.Combine(stubsFolder, "kamailio", "db", "subscriber"), Encoding.UTF8);
            if (lines.Length == 0) return null;
            string[] columns = lines[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.IndexOf('(') >= 0 ? c.Substring(0, c.IndexOf('(')) : c).ToArray();
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0) continue;
                List<string> values = SplitRow(lines[i]);
                Dictionary<string, string> row = new Dictionary<string, string>();
                // A row with fewer values than the header has columns fills only its leading
                // columns, so "password" or "balance" can be absent from the dictionary.
                for (int c = 0; c < columns.Length && c < values.Count; c++)
                    row[columns[c]] = values[c];
                string name;
                if (row.TryGetValue("username", out name) && name == user)
                    return row;
            }
            return null;
        }

        static List<string> SplitRow(string line)
        {
            List<string> values = new List<string>();
            StringBuilder current = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '\\' && i + 1 < line.Length)
                    current.Append(line[++i]);
                else if (line[i] == ':')
                {
                    values.Add(current.ToString());
                    current.Clear();
                }
                else
                    current.Append(line[i]);
            }
            values.Add(current.ToString());
            return values;
        }

        // ---- The client's own algorithms (PHPEncryptor, Utils.MD5Hash) ----

        static RijndaelManaged NewRijndael()
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.Mode = CipherMode.CBC;
            // A 256-bit block size makes this Rijndael rather than AES, whose block is fixed at
            // 128 bits. The key and IV must therefore each be 32 bytes, and the UTF-8 bytes of the
            // two constants are 32 bytes each.
            rijndael.KeySize = 256;
            rijndael.BlockSize = 256;
            rijndael.Key = Encoding.UTF8.GetBytes(CryptKey);
            rijndael.IV = Encoding.UTF8.GetBytes(CryptIV);
            return rijndael;
        }

        static string EncryptRJ256(string text)
        {
            using (RijndaelManaged rijndael = NewRijndael())
            using (ICryptoTransform encryptor = rijndael.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        /// <summary>Empty string when the text can't be decrypted.</summary>
        static string DecryptRJ256(string base64)
        {
            try
            {
                using (RijndaelManaged rijndael = NewRijndael())
                using (ICryptoTransform decryptor = rijndael.CreateDecryptor())
                {
                    byte[] cipher = Convert.FromBase64String(base64);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        static string MD5Hash(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(text));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }
    }
}
