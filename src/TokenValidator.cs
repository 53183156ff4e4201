/*
 * Checks a license token against a remote service and, on success, copies the server's settings
 * into the phone's shared configuration. checkLicense collects the MAC address of the first
 * adapter that is up, along with user, domain, machine and OS details. It serializes them to JSON,
 * encrypts the JSON with PHPEncryptor.EncryptRJ256 and posts it as a form field. The reply is
 * decrypted with DecryptRJ256 and parsed as JSON. The result is cached in the static token_status,
 * with a message for the user in token_erro. checkClientBloqState makes the same encrypt, post and
 * decrypt round trip against a second endpoint to ask whether a token is blocked.
 */
using System;
using System.Net;
using System.IO;
using System.Drawing;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace EvlaFen
{
    /// <summary>
    /// A static class, so every caller shares one validation result, one error message and one
    /// token through the static fields.
    /// </summary>
    static class TokenValidator
    {
        /// <summary>
        /// Endpoint that checkLicense posts to.
        /// </summary>
        private static string uri_webservice = "https://licensing.example/softphone/client_access.php";
        /// <summary>
        /// Endpoint that checkClientBloqState posts to; its decrypted reply carries a Status field.
        /// </summary>
        private static string uri_block_check = "https://licensing.example/softphone/bloqueio_check.php";
        /// <summary>
        /// Result of the last checkLicense: 1 means validated, 0 means the server rejected the
        /// token, and -1 means a MAC, network, decryption or parsing failure. Only 1 is reused as a
        /// cache by later calls, and the initial 0 makes the first call go to the server.
        /// </summary>
        public static int token_status = 0;
        /// <summary>
        /// Message for the user explaining the last failure; the success branch clears it.
        /// </summary>
        public static string token_erro = "";
        /// <summary>
        /// Token that checkLicense sends. It is read when the call is made, so assign it first; on
        /// success it is copied into PhoneManager.tokenRegistrado.
        /// </summary>
        public static string token_chave = "";

        /// <summary>
        /// Forms whose logo picture box checkLicense replaces; when either one is null, that form
        /// is skipped.
        /// </summary>
        public static LoginForm loginForm;
        public static PhoneForm phoneForm;

        /// <summary>
        /// Returns true only when the decrypted reply's Status converts to 1; for example, "1"
        /// gives true and "0" gives false. Once the request is built, each failure returns false,
        /// so an unreachable server reads as "not blocked". These failures include writing the
        /// body, an unsupported charset, an empty decryption result and any exception while reading
        /// or parsing.
        /// </summary>
        public static Boolean checkClientBloqState(string token)
        {
            BloqueioTokenRequest b = new BloqueioTokenRequest();
            b.token = token;
            
            string tempJsonUsuario = JsonConvert.SerializeObject(b);

            // The JSON is encrypted and then percent-escaped so the ciphertext fits in a form
            // body. %20 is turned into + because form encoding uses + for spaces.
            string postString = "jsonUsuario=" + Uri.EscapeDataString(PHPEncryptor.EncryptRJ256(tempJsonUsuario)).Replace("%20", "+");
            byte[] postData = Encoding.UTF8.GetBytes(postString);

            Uri uri = new Uri(uri_block_check);

            // ServicePointManager is process-wide, so forcing TLS 1.2 here also applies to every
            // later request in the process.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            WebRequest req = WebRequest.Create(uri);
            // The 5000 ms limit covers both opening the request stream and getting the response; a
            // timeout throws into the catch blocks below.
            req.Timeout = 5000;
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            // The length is taken from the UTF-8 byte array, not from the string, so it matches
            // exactly what is written to the stream.
            req.ContentLength = postData.Length;

            try
            {
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[Bloqueio] Erro recuperanto request stream");
                return false;
            }

            try
            {
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    Encoding enc = Encoding.UTF8;
                    try
                    {
                        // Uses the charset named in the response header when there is one;
                        // otherwise UTF-8 stays. An unknown charset name makes GetEncoding throw
                        // ArgumentException, and here that returns false.
                        if (resp != null && !string.IsNullOrEmpty(resp.CharacterSet))
                        {
                            enc = System.Text.Encoding.GetEncoding(resp.CharacterSet);
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Console.WriteLine("[Bloqueio] Erro encoding");
                        // Unsupported encoding
                        return false;
                    }
                    // The whole body is read and decrypted before parsing; an empty result from
                    // decryption is treated as a failure just below.
                    string response_string = PHPEncryptor.DecryptRJ256(new StreamReader(resp.GetResponseStream(), enc).ReadToEnd());

                    if (response_string.Equals(""))
                    {
                        Console.WriteLine("[Bloqueio] Retorno vazio");
                        return false;
                    }
                    // The text is parsed into a JObject and written back out before typed
                    // deserialization. Text that is not valid JSON throws here and lands in the
                    // outer catch.
                    JObject parsedResult = JObject.Parse(response_string);
                    string responseJson = parsedResult.ToString();

                    JsonBloqCheck JsonResponse = JsonConvert.DeserializeObject<JsonBloqCheck>(responseJson);

                    if (Convert.ToInt32(JsonResponse.Status) == 1) // bloqueado
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }   
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[Bloqueio] Erro ao requisitar status de bloqueio");
                return false;
            }
        }

        /// <summary>
        /// Verifica se o token é válido
        /// </summary>
        /// <param name="force_revalidate">Se verdadeiro ignora o cache de verificação local</param>
        /// <returns></returns>
        public static int checkLicense(Boolean force_revalidate)
        {
            Console.WriteLine("Validando token...");

            // A cached success returns at once unless force_revalidate is set. Any other status, 0
            // or -1, goes on to query the server again.
            if (token_status == 1 && !force_revalidate)
            {
                Console.WriteLine("Token já OK");
                return 1; // cache :D
            }
            // Reset before the check so that an exception thrown before any result leaves 0
            // instead of a stale 1.
            token_status = 0; // precisa verificar novamente

            String macAddr = "";

            // Walks the adapters in the order the OS reports them and stops at the first one whose
            // status is Up. The loop stops there even if that adapter's address string is empty,
            // and the check below then fails. PhysicalAddress.ToString gives hex digits with no
            // separators.
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            int i = 0;
            for (i = 0; i < nics.Length; i++)
            {
                NetworkInterface adapter = nics[i];

                if (adapter.OperationalStatus == OperationalStatus.Up)
                {
                    macAddr = adapter.GetPhysicalAddress().ToString();
                    break;
                }
            }

            // Without a MAC the method returns -1 without contacting the server.
            if (String.IsNullOrEmpty(macAddr))
            {
                // impossivel determinar mac :(
                token_status = -1;
                token_erro = "Falha ao obter dados.\nTente novamente mais tarde.";
                Console.WriteLine("Token Erro MAC");
                return -1;
            }

            UsuarioTokenRequest usuarioToken = new UsuarioTokenRequest();
            usuarioToken.token = token_chave;
            // User and domain are percent-escaped, with + for spaces, before they go into the
            // JSON, so the server receives them escaped inside the encrypted payload; for example,
            // "sala 2" becomes "sala+2".
            usuarioToken.usuario = Uri.EscapeDataString(PhoneManager.usuario).Replace("%20", "+");
            usuarioToken.dominio = Uri.EscapeDataString(PhoneManager.dominio).Replace("%20", "+");
            usuarioToken.macAdress = macAddr; 

            // Start BELDERIA Settings :::::

            usuarioToken.installationGuid = PhoneManager.installGuid;
            // Identifiers for the machine and the installation, the OS details and the app version
            // travel in the same request, all read from PhoneManager when the call is made.
            usuarioToken.hardwareId = PhoneManager.GET_HARDWAREID;
            usuarioToken.osName = PhoneManager.osName;
            usuarioToken.osBits = PhoneManager.osBits; 
            usuarioToken.osVersion = PhoneManager.osVersion;
            usuarioToken.osBuild = PhoneManager.osBuild;
            usuarioToken.softphoneVersion = PhoneManager.version;
           
            // End BELDERIA Settings ::::


            string tempJsonUsuario = JsonConvert.SerializeObject(usuarioToken);

            // Same encryption and form escaping as in checkClientBloqState.
            string postString = "jsonUsuario=" + Uri.EscapeDataString(PHPEncryptor.EncryptRJ256(tempJsonUsuario)).Replace("%20", "+");
            byte[] postData = Encoding.UTF8.GetBytes(postString);

            Uri uri = new Uri(uri_webservice);

            // parece uma solução segura (adicionar suporte ao TLS 1.2 
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            WebRequest req = WebRequest.Create(uri);
            req.Timeout = 5000;
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.ContentLength = postData.Length;

            try
            {
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }
            }
            catch (Exception ex)
            {
                // Failure to open or write the request stream, including connection errors and
                // timeouts, gives -1. The "(1)" in the message marks this failure point.
                Console.WriteLine("Token Erro conectando com servidor");
                // erro conectando com pai.
                token_status = -1;
                token_erro = "Erro validando licença\nTente novamente mais tarde. (1)";
                return -1;
            }

            try
            {
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    Encoding enc = Encoding.UTF8;
                    try 
                    {
                        if (resp != null && !string.IsNullOrEmpty(resp.CharacterSet))
                        {
                            enc = System.Text.Encoding.GetEncoding(resp.CharacterSet);
                        }
                    }
                    catch(ArgumentException ex)
                    {
                        // Unsupported encoding
                    }
                    // Unlike checkClientBloqState, an unsupported charset is ignored here and
                    // UTF-8 is kept.
                    string ServerRespString = new StreamReader(resp.GetResponseStream(), enc).ReadToEnd();
                    string response_string = PHPEncryptor.DecryptRJ256(ServerRespString);

                    if (response_string.Equals(""))
                    {
                        
                        // An empty decryption result gives -1 with "(2)" in the user message, and
                        // the raw server text is logged for diagnosis.
                        token_status = -1;
                        Console.WriteLine("Token Erro criptografia " + ServerRespString);
                        token_erro = "Erro validando licença\nTente novamente mais tarde. (2)";
                        return -1;
                    }
                    JObject parsedResult = JObject.Parse(response_string);
                    string responseJson = parsedResult.ToString();

                    JsonConfig JSONServer = JsonConvert.DeserializeObject<JsonConfig>(responseJson); ;

                    // Only the exact string "ok" counts as valid. Any other Status, including
                    // null, takes the reject branch, which sets 0 and appends the server's Motivo
                    // to the message.
                    if (JSONServer.Status == "ok")
                    {
                        token_status = 1; // validado :)
                        token_erro = "";
                        // update attributos

                        PhoneManager.serverConfig = JSONServer;
                        // The whole reply becomes the shared server config. The local install GUID
                        // and the speaker and microphone volumes then overwrite the matching
                        // fields, so those values are kept rather than taken from the server.
                        PhoneManager.serverConfig.installationGuid = PhoneManager.installGuid;
                        PhoneManager.serverConfig.PlaybackVolume = PhoneManager.spkVolume;
                        PhoneManager.serverConfig.RecordVolume = PhoneManager.micVolume;

                        if (!String.IsNullOrEmpty(JSONServer.Transport))
                        {
                            // Transport strings are compared case-sensitively; any other non-empty
                            // value leaves SignallingTransport unchanged.
                            if (JSONServer.Transport == "TCP")
                            {
                                PhoneManager.phoneCfg.SignallingTransport = SIPVoipSDK.SignallingTransportType.eTransportTCP;
                            }
                            else if (JSONServer.Transport == "UDP")
                            {
                                PhoneManager.phoneCfg.SignallingTransport = SIPVoipSDK.SignallingTransportType.eTransportUDP;
                            }
                            else if (JSONServer.Transport == "TLS")
                            {
                                PhoneManager.phoneCfg.SignallingTransport = SIPVoipSDK.SignallingTransportType.eTransportTLSv1;
                            }
                            else if (JSONServer.Transport == "SSL")
                            {
                                PhoneManager.phoneCfg.SignallingTransport = SIPVoipSDK.SignallingTransportType.eTransportSSLv23;
                            }
                        }

                        // Each optional field overwrites its phone setting only when it is
                        // non-empty, so a field the server leaves out keeps its previous value.
                        if (!String.IsNullOrEmpty(JSONServer.Proxy))
                        {
                            PhoneManager.phoneCfg.RegDomain = JSONServer.Proxy;
                        }
                        if (!String.IsNullOrEmpty(JSONServer.ProxyUser))
                        {
                            PhoneManager.phoneCfg.RegUser = JSONServer.ProxyUser;
                        }
                        if (!String.IsNullOrEmpty(JSONServer.ProxyPass))
                        {
                            PhoneManager.phoneCfg.RegPass = JSONServer.ProxyPass;
                        }
                        if (!String.IsNullOrEmpty(JSONServer.AuthId))
                        {
                            PhoneManager.phoneCfg.RegAuthId = JSONServer.AuthId;
                        }
                        if (!String.IsNullOrEmpty(JSONServer.ExpireTime))
                        {
                            // Numeric fields go through Convert.ToInt32, and a non-numeric string
                            // throws FormatException. The outer catch then ends the call with -1
                            // and the connection-failure message, while settings applied before
                            // the bad field stay in place.
                            PhoneManager.phoneCfg.RegExpire = Convert.ToInt32(JSONServer.ExpireTime);
                        }
                        if (!String.IsNullOrEmpty(JSONServer.OutProxy))
                        {
                            PhoneManager.phoneCfg.ProxyDomain = JSONServer.OutProxy;
                        }
                        if (!String.IsNullOrEmpty(JSONServer.OutProxyPass))
                        {
                            PhoneManager.phoneCfg.ProxyPass = JSONServer.OutProxyPass;
                        }
                        if (!String.IsNullOrEmpty(JSONServer.OutProxyUser))
                        {
                            PhoneManager.phoneCfg.ProxyUser = JSONServer.OutProxyUser;
                        }
                        if (!String.IsNullOrEmpty(JSONServer.UserAgent))
                        {
                            PhoneManager.phoneCfg.UserAgent = JSONServer.UserAgent;
                        }
                        if (!String.IsNullOrEmpty(JSONServer.CallerId))
                        {
                            PhoneManager.phoneCfg.CallerId = JSONServer.CallerId;
                        }
                        if (!String.IsNullOrEmpty(JSONServer.EchoCancel))
                        {
                            PhoneManager.phoneCfg.EchoCancelationEnabled = Convert.ToInt32(JSONServer.EchoCancel);
                        }
                        if (!String.IsNullOrEmpty(JSONServer.NoiseReduction))
                        {
                            PhoneManager.phoneCfg.NoiseReductionEnabled = Convert.ToInt32(JSONServer.NoiseReduction);
                        }
                        if (!String.IsNullOrEmpty(JSONServer.SipListnerPort))
                        {
                            PhoneManager.phoneCfg.ListenPort = Convert.ToInt32(JSONServer.SipListnerPort);
                        }
                        if (!String.IsNullOrEmpty(JSONServer.Stun))
                        {
                            PhoneManager.phoneCfg.StunServer = JSONServer.Stun;
                        }
                        if (!String.IsNullOrEmpty(JSONServer.PlayDialtoneCalling))
                        {
                            PhoneManager.phoneCfg.DialToneEnabled = Convert.ToInt32(JSONServer.PlayDialtoneCalling);
                        }
                        if (!String.IsNullOrEmpty(JSONServer.AutoAnswer))
                        {
                            PhoneManager.phoneCfg.AutoAnswerEnabled = Convert.ToInt32(JSONServer.AutoAnswer);
                        }
                        if (!String.IsNullOrEmpty(JSONServer.RecordMp3))
                        {
                            PhoneManager.phoneCfg.MP3RecordingEnabled = Convert.ToInt32(JSONServer.RecordMp3);
                        }
                        if (!String.IsNullOrEmpty(JSONServer.EnableEncryptCall))
                        {
                            PhoneManager.phoneCfg.EncryptedCallEnabled = Convert.ToInt32(JSONServer.EnableEncryptCall);
                        }
                        if (!String.IsNullOrEmpty(JSONServer.ContactsLocation))
                        {
                            // When the server sends no location, the contacts path falls back to
                            // contacts.csv in the documents folder.
                            PhoneManager.contactsFileName = JSONServer.ContactsLocation;
                        }
                        else
                        {
                            PhoneManager.contactsFileName = PhoneManager.documentsFolder + "contacts.csv";
                        }

                        // Only a value that converts to 1 turns the flag on. Convert.ToInt32 turns
                        // null into 0, so a missing field means false.
                        if (Convert.ToInt32(JSONServer.ContactsLeitura) == 1)
                        {
                            PhoneManager.contactsLeitura = true;
                        }
                        else
                        {
                            PhoneManager.contactsLeitura = false;
                        }

                        if (!String.IsNullOrEmpty(JSONServer.SenhaConfig))
                        {
                            // Cleared when the server sends nothing, so a previously stored config
                            // password does not carry over.
                            PhoneManager.senhaAcessoConfig = JSONServer.SenhaConfig;
                        }
                        else
                        {
                            PhoneManager.senhaAcessoConfig = "";
                        }

                        if (!String.IsNullOrEmpty(JSONServer.DataAtivacaoLicenca))
                        {
                            DateTime tempActivationDate;
                            // Server dates come as year-month-day hour:minute:second and are
                            // reformatted for display as day/month/year 'às' hour:minute. The
                            // TryParseExact result is not checked, so text that fails to parse
                            // shows DateTime.MinValue in that format.
                            DateTime.TryParseExact(JSONServer.DataAtivacaoLicenca, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempActivationDate);
                            PhoneManager.DataAtivacaoLicenca = tempActivationDate.ToString("dd/MM/yyyy 'às' HH:mm");
                        }
                        else
                        {
                            PhoneManager.DataAtivacaoLicenca = "--/--/--";
                        }

                        if (!String.IsNullOrEmpty(JSONServer.DataExpiracaoLicenca))
                        {
                            DateTime tempExpireDate;
                            DateTime.TryParseExact(JSONServer.DataExpiracaoLicenca, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempExpireDate);
                            PhoneManager.DataExpiracaoLicenca = tempExpireDate.ToString("dd/MM/yyyy 'às' HH:mm");
                        }
                        else
                        {
                            PhoneManager.DataExpiracaoLicenca = "--/--/--";
                        }

                        // Saves the applied settings before the logo handling below; errors in
                        // that handling are caught and logged.
                        PhoneManager.SalvarConfig(); 

                        // CUSTOM LOGO

                        // delete old file
                        if (File.Exists(PhoneManager.configFolder + PhoneManager.customLogoLocalfile))
                        {
                            // On each successful validation an existing downloaded logo is
                            // dropped. Open forms are switched back to the built-in resource logo
                            // before the file is deleted, and a delete failure is only logged.
                            if (loginForm != null)
                            {
                                loginForm.pbLogo.Image.Dispose();
                                loginForm.pbLogo.Image = EvlaFen.Properties.Resources.Logo_Belderia;
                            }
                            if (phoneForm != null)
                            {
                                phoneForm.pbLogo.Image.Dispose();
                                phoneForm.pbLogo.Image = EvlaFen.Properties.Resources.Logo_Belderia;
                            }
                            try
                            {
                                File.Delete(PhoneManager.configFolder + PhoneManager.customLogoLocalfile);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - Erro deletando arquivo de logo - " + PhoneManager.configFolder + PhoneManager.customLogoLocalfile);
                            }
                            
                        }

                        // A new logo is downloaded only when the server gives a URL, and it is
                        // saved to the same local path. Download or image errors are logged, and
                        // validation still succeeds.
                        if (!String.IsNullOrEmpty(PhoneManager.serverConfig.CustomLogoUrl))
                        {
                            string tempDownloadUrl = PhoneManager.serverConfig.CustomLogoUrl;
                            
                            var httpClient = new WebClient();

                            try
                            {
                                httpClient.DownloadFile(tempDownloadUrl, PhoneManager.configFolder + PhoneManager.customLogoLocalfile);

                                if (phoneForm != null)
                                {
                                    // The displayed image is a copy of the file-backed Bitmap, so
                                    // disposing localBitmap releases the file and leaves phoneForm
                                    // with an image held only in memory.
                                    using (Bitmap localBitmap = new Bitmap(PhoneManager.configFolder + PhoneManager.customLogoLocalfile))
                                    {
                                        phoneForm.pbLogo.Image = new Bitmap(localBitmap);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("Impossivel baixar " + tempDownloadUrl);
                                Console.WriteLine(ex.Message.ToString());
                            }

                        }

                        //CUSTOM LINK LOGO
                        if (!String.IsNullOrEmpty(JSONServer.customUrlLinkLogo))
                        {
                            // Set only when the server sends a link; otherwise the previous click
                            // target stays.
                            PhoneManager.urlLogoClickLogoSoftphone = JSONServer.customUrlLinkLogo;
                        }

                        // got it!
                        if (loginForm != null)
                        {
                            // loginForm picks up the logo through confereLogoCustom, while
                            // phoneForm's picture box was set directly above.
                            loginForm.confereLogoCustom();
                        }


                        // end:LOGO
                        PhoneManager.tokenRegistrado = token_chave;
                        // At this point token_status is 1, so later calls without force_revalidate
                        // return from the cache.
                        Console.WriteLine("Token OK - Validado!");
                        return 1;
                    }
                    else
                    {
                        Console.WriteLine("Token Erro inválido - " + JSONServer.Motivo); 
                        // deu merda! : sem license ';_;
                        token_status = 0;
                        // A rejected token is stored as 0, not -1, so callers can tell a refused
                        // license apart from a connection problem.
                        token_erro = "Token inválido.\n" + JSONServer.Motivo;
                        return 0;
                    }

                }
            }
            catch (Exception ex)
            {
                // Catches any exception while getting or reading the response, decrypting, parsing
                // or applying settings, and reports -1. Values already written to PhoneManager
                // before the exception are not rolled back.
                token_status = -1;
                token_erro = "Falha conectando ao servidor\nTente novamente mais tarde.";
                Console.WriteLine("Erro conectando com Token server." + ex.ToString());
                // impossivel conectar com server.
                return -1;
            }



        }

        /// <summary>
        /// Request body for the block check; it carries only the token.
        /// </summary>
        private class BloqueioTokenRequest
        {
            public string token { get; set; }
        }

        /// <summary>
        /// Request body for checkLicense. JsonConvert uses these property names as the JSON keys,
        /// so renaming a property changes what is sent.
        /// </summary>
        private class UsuarioTokenRequest
        {
            public string token { get; set; }
            public string usuario { get; set; }
            public string dominio { get; set; }
            public string macAdress { get; set; }
            public string installationGuid { get; set; }
            public string hardwareId { get; set; }
            public string osName { get; set; }
            public string osBits { get; set; }
            public string osVersion { get; set; }
            public string osBuild { get; set; }

            public string softphoneVersion { get; set; }
        }
    }
}
