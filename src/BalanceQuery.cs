/*
 * Fetches an account balance from a server panel over an HTTP POST and stores it in shared static
 * fields on PhoneManager. getUpdatedBalanceAsync starts getUpdatedBalance on a new thread only
 * when PhoneManager.balanceConsultando shows no query is running, and the worker clears that flag
 * on both its success and failure paths. The request sends the account as user@domain together
 * with an MD5 hash of the password wrapped in a configured prefix and suffix. A reply like
 * "OK&12.50" sets balanceValue to "12.50"; any other reply, or an error, sets it to null.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Threading;

namespace EvlaFen
{
    public class BalanceQuery
    {
        public static void getUpdatedBalance()
        {
            // Marks the query as running, so a direct call also blocks getUpdatedBalanceAsync from
            // starting a second worker.
            PhoneManager.balanceConsultando = true;
            String account = PhoneManager.usuario + "@" + PhoneManager.dominio;
            String senha = PhoneManager.senha;
            String url = "https://" + PhoneManager.dominio + "/painel/balance_query.php";

            // Only this hash of prefix + password + suffix is sent, never the password itself.
            String md5 = Utils.MD5Hash(PhoneManager.balanceMD5Prefix + senha + PhoneManager.balanceMD5Sufix);

            // EscapeDataString turns a space into %20, and the Replace makes it the form-encoded
            // '+' (for example "a b" becomes "a%20b", then "a+b").
            String parametros = "account=" + Uri.EscapeDataString(account).Replace("%20", "+") +
            "&data=" + Uri.EscapeDataString(md5).Replace("%20", "+");

            byte[] buf = System.Text.Encoding.UTF8.GetBytes(parametros);

            WebRequest requestWeb;
            try
            {
                requestWeb = WebRequest.Create(new Uri(url));

                requestWeb.Method = "POST";
                requestWeb.ContentType = "application/x-www-form-urlencoded";
                // This is the UTF-8 byte count of the body, which can exceed the character count
                // when the text has non-ASCII characters.
                requestWeb.ContentLength = buf.Length;

                using (Stream requestStream = requestWeb.GetRequestStream())
                {
                    requestStream.Write(buf, 0, buf.Length);
                }
            }
            catch (Exception)
            {
                System.Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - Erro consultando saldo.");
                PhoneManager.balanceValue = null;
                PhoneManager.balanceConsultando = false;
                return;
            }

            try
            {
                using (HttpWebResponse httpResponse = (HttpWebResponse)requestWeb.GetResponse())
                {
                    System.Text.Encoding enc = System.Text.Encoding.UTF8;
                    try
                    {
                        // Uses the charset the server declares. An unknown name makes GetEncoding
                        // throw ArgumentException, which is caught so the UTF-8 default stays.
                        if (httpResponse != null && !string.IsNullOrEmpty(httpResponse.CharacterSet))
                        {
                            enc = System.Text.Encoding.GetEncoding(httpResponse.CharacterSet);
                        }
                    }
                    catch (ArgumentException)
                    {
                    }

                    StreamReader stream = new StreamReader(httpResponse.GetResponseStream(), enc);
                    String respostaServer = stream.ReadToEnd();

                    if (!respostaServer.Equals(""))
                    {
                        // Split always returns at least one element, so valores[0] is safe even
                        // with no '&'. The reply "OK" alone gives one element and falls through to
                        // the null result.
                        String[] valores = respostaServer.Split('&');
                        if (valores[0].Equals("OK") && valores.Length >= 2)
                        {
                            PhoneManager.balanceValue = valores[1];
                            PhoneManager.balanceConsultando = false;
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {
                System.Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - Erro consultando saldo 2.");
            }
            // Reached for an empty reply, a reply not starting with OK, or a failure while getting
            // or reading the response.
            PhoneManager.balanceValue = null;
            PhoneManager.balanceConsultando = false;
        }
        internal static void getUpdatedBalanceAsync()
        {
            // The flag is set before the thread starts, so a call that comes after this one sees
            // the query as running.
            if (!PhoneManager.balanceConsultando)
            {
                PhoneManager.balanceConsultando = true;
                Thread t = new Thread(getUpdatedBalance);
                t.Start();
            }
        }
    }
}
