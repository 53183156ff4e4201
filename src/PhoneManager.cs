/*
 * Keeps all softphone state in one static class and connects it to the SIP SDK. The static
 * constructor moves an older config file into the application-data folder, then creates the audio
 * device enumerator and reads the hardware id. initialize() builds the SDK object and subscribes
 * every SDK callback on its first successful run. It also decrypts and parses the config file into
 * SDK settings and static fields, applies them, and starts a one-second timer that follows Windows
 * default audio devices. SDK callbacks map SDK line and connection ids onto the Linha objects in
 * linhas and refresh the form set through setPhoneForm. Contacts and call history live in CSV
 * files, guarded by IsFileinUse polling, and SalvarConfig writes the same key lines that
 * initialize() parses back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Newtonsoft.Json;
using NAudio.MediaFoundation;

namespace EvlaFen
{
    /// <summary>
    /// PhoneManager de classe estatica
    /// </summary>
    public static class PhoneManager
    {
        /// <summary>
        /// Versão do aplicativo
        /// </summary>
        public static string version = "1.0.54";
        /// <summary>
        /// Starts equal to version, so a comparison of the two reports no newer release until a
        /// version check replaces it.
        /// </summary>
        public static string lastVersion = version;
        public static string lastVersionLink = "";
        public static string lastVersionDescription = "";
        public static bool versionOutOfDate = false;
        public static bool customVersion = false;

        /// <summary>
        /// Declared above the folder fields because static field initializers run in textual order;
        /// documentsFolder and configFolder read nome while they are built.
        /// </summary>
        public static string nome = "Belderia Softphone";
        public static string fixedToken = "";
        public static string urlBotaoComprar = "";
        public static string tempCommFile = "";
        /// <summary>
        /// The limit is 30. The attempt counter that pairs with it, tokenTentativas, is written by
        /// SalvarConfig and read back by initialize(), so the count survives restarts.
        /// </summary>
        public static int tokenMaxTentativas = 30;
        /// <summary>
        /// Plain holder of a code string and its expiry moment; no method in this class creates or
        /// reads one.
        /// </summary>
        public class Token
        {
            public string codigo { get; set; }
            public DateTime validade { get; set; }

        }
        /// <summary>
        /// Set true only after VoipSDK.Initialize() succeeds. While false, initialize() subscribes
        /// the SDK events again and reloads the config. If Initialize throws, the flag stays false.
        /// </summary>
        public static bool     initialized = false;

        /// <summary>
        /// Arquivo de configuração do softphone com todas as configurações
        /// </summary>
        
        public static string installFolder    = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Ends with a backslash, so the contact, history and recording paths below are built by
        /// plain concatenation. They are fixed at type initialization and do not follow later
        /// changes to this field.
        /// </summary>
        public static string documentsFolder  = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + PhoneManager.nome + "\\";
        /// <summary>
        /// Lives under the roaming application-data folder. The static constructor creates it
        /// before any config file is moved into it or read from it.
        /// </summary>
        public static string configFolder     = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PhoneManager.nome)+"\\";
        public static string cfgFileName      = "phoneCFG.ini";
        public static string customLogoLocalfile = "customlogo.img";
        /// <summary>
        /// Default location. initialize() replaces it with the caminhoContatos value from the
        /// config, and corrigeCaminhoDoArquivoDeContato turns a folder-only value back into a file
        /// path.
        /// </summary>
        public static string contactsFileName = documentsFolder  + "contacts.csv";
        public static string callHistoryFileName = documentsFolder + "calls.csv";
        /// <summary>
        /// Default recording folder. initialize() can override it with the recordPath key, and
        /// GravarLigacao creates the folder on first use.
        /// </summary>
        public static string recordPath = documentsFolder   + "records\\";

        /// <summary>
        /// Null until initialize() assigns it from VoipSDK.Config, so any member that touches it
        /// before initialize() throws NullReferenceException.
        /// </summary>
        public static SIPVoipSDK.CConfig       phoneCfg;      //!< abtoPHONE SDK configuration object.
        public static SIPVoipSDK.CAbtoPhoneClass     VoipSDK;

        /// <summary>
        /// Passphrase handed to RijndaelManagedEncryption for both SalvarConfig and the config
        /// decryption in initialize(). Changing it makes existing config files undecryptable.
        /// </summary>
        public static string crypt_file_pass = "<FILE_ENCRYPTION_KEY>";
        // Valores de desenvolvimento (32 caracteres, Rijndael-256); cada implantação põe os seus.
        public static string crypt_http_pass = "EvlaFenDevHttpKey-32bytes-000001";        
        public static string crypt_http_iv = "EvlaFenDevHttpIV--32bytes-000001";

        /// <summary>
        /// Null means no balance has been fetched. OnClearedCall asks BalanceQuery for a refresh
        /// only when this already holds a value.
        /// </summary>
        public static string balanceValue = null;
        public static string balanceMD5Prefix = "<BALANCE_HASH_PREFIX>";
        public static string balanceMD5Sufix = "<BALANCE_HASH_SUFFIX>";
        public static bool balanceConsultando = false;

        /// <summary>
        /// Persisted as tokenTentativas=N. A value that Convert.ToInt32 cannot parse is logged and
        /// leaves the field at its current value.
        /// </summary>
        public static int tokenTentativas = 0;
        public static bool tokenValidado = false;
        public static string tokenRegistrado = "";

        /// <summary>
        /// Values taken by StatusLogin. RegisterAsync sets REGISTRANDO, UnRegisterAsync and
        /// initialize() set PARADO, and OnRegistered sets REGISTRADO, SEMRESPOSTA or REGISTROFALHOU
        /// from the SDK's message text.
        /// </summary>
        public const int STATUS_PARADO          = 0;
        public const int STATUS_REGISTRANDO     = 1;
        public const int STATUS_REGISTRADO      = 2;
        public const int STATUS_REGISTROFALHOU  = 3;
        public const int STATUS_SEMRESPOSTA     = 4;
        public static int       StatusLogin  = STATUS_PARADO;
        /// <summary>
        /// Text log appended by nearly every callback and by the register calls. Nothing in this
        /// class trims it, so it grows for the whole session.
        /// </summary>
        public static string    log          = "";
        /// <summary>
        /// Holds the text after the first colon of a failed registration message. It is cleared
        /// when a new registration starts and when a success or removal arrives.
        /// </summary>
        public static string    lastRegisterError = "";
        /// <summary>
        /// Persisted as a bare salvarsenha marker line. On load, its presence anywhere in the
        /// decrypted text turns the flag on.
        /// </summary>
        public static bool      SalvaSenha   = false;
        public static bool      MostrarLog   = false;
        public static bool      MostrandoLog = false;
        /// <summary>
        /// dominio, usuario and senha mirror RegDomain, RegUser and RegPass. initialize() and
        /// SalvarConfig refresh them, and RegisterAsync writes only the SDK config.
        /// </summary>
        public static string dominio;
        public static string usuario;
        public static string senha;
        public static string teclaAUX = "";
        /// <summary>
        /// Stored as senhaAcessoConfig=value among the key lines that are encrypted together. On
        /// load, Split('=')[1] keeps only the text up to any second '='.
        /// </summary>
        public static string senhaAcessoConfig = "";
        /// <summary>
        /// Defaults to true. On load and on every save, the value is also pushed to Windows: enable
        /// registers the startup entry and anything else removes it.
        /// </summary>
        public static bool inicializaComSistema = true;
        internal static bool senhaAcessoConfigValidado = false;
        /// <summary>
        /// Filled in the static constructor by blocking on Utils.ReturnHardwareID().Result. If that
        /// throws, the value stays null.
        /// </summary>
        public static string GET_HARDWAREID = null;

        /// <summary>
        /// Loaded from bloquearEditContatos. Only the exact text True, which is what bool.ToString
        /// writes in SalvarConfig, turns it on.
        /// </summary>
        public static bool contactsLeitura = false;

        public static string osName = "";
        public static string osBits = "";
        public static string osVersion = "";
        public static string osBuild = "";
        public static string uri_version_check = "https://vendor.example/softphone/version_check.php";
        public static string urlLogoClickLogoSoftphone = "https://vendor.example";

        /// <summary>
        /// Set to the running version when the config text lacks an ignoraVersao key. A fresh
        /// install therefore ignores its own version.
        /// </summary>
        public static string ignoraVersao = "";

        public static bool MudoHabilitado = false;
        /// <summary>
        /// spkVolume and micVolume are loaded from speakerVolume= and micVolume= lines. A missing
        /// or unparsable value falls back to the matching max field, 50, and initialize() pushes
        /// the result into both serverConfig and the SDK.
        /// </summary>
        public static int spkVolume = 0;
        public static int micVolume = 0;
        public static int maxSpeakerVolume = 50;
        public static int maxMicVolume = 50;

        public static bool isPreTransfering = false;

        public static bool transferred = false;

        /// <summary>
        /// Null until setPhoneForm is called. OnIncomingCall returns early while it is null. The
        /// other callbacks use it directly, so they expect the form to be set before calls flow.
        /// </summary>
        public static PhoneForm phoneFormRef;
        /// <summary>
        /// Replaced by the object deserialized from the jsonConfig line when present. Its
        /// HabilitaVideo decides VideoCallEnabled only when defaults are generated, which happens
        /// while it is still a freshly built JsonConfig.
        /// </summary>
        public static JsonConfig serverConfig;

        /// <summary>
        /// Taken from serverConfig.installationGuid when the config carries JSON, otherwise a new
        /// Guid is generated along with the defaults.
        /// </summary>
        public static string installGuid = "";

        /// <summary>
        /// Persisted as dominioDigitadoUsuario=value and restored verbatim on load. Like the other
        /// keys, only the text up to a second '=' survives.
        /// </summary>
        public static string dominioDigitadoUsuario = "";

        /// <summary>
        /// Path of the last recording started by GravarLigacao. OnEstablishedCall resets it for
        /// each answered call, and both history writers store it as the sixth CSV column.
        /// </summary>
        private static string _gravacaoLigacaoPath = "";
        /// <summary>
        /// Each Linha is built with its list index as id, so getLinhaAtual and getLinhaId can index
        /// the list directly with a Linha id.
        /// </summary>
        public static List<Linha> linhas = new List<Linha>();
        /// <summary>
        /// Number of Linha objects initialize() creates, and the upper bound getLinhaId checks
        /// against.
        /// </summary>
        public static int linhasAtivas = 1;
        public static int linhaSelecionada = 0;
        /// <summary>
        /// Read only by OnRegistered. A DNS Timeout failure while it is true triggers one network
        /// restart, and every failed registration clears it.
        /// </summary>
        public static bool retornouSuspensao = false;
        /// <summary>
        /// Created in the static constructor. If construction throws there, it stays null and the
        /// timer's device checks fail inside their swallowing catch.
        /// </summary>
        private static NAudio.CoreAudioApi.MMDeviceEnumerator mmDeviceEnumerator;
        /// <summary>
        /// Fires OnPhoneManagerTimerEvent every 1000 ms once initialize() completes.
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
        /// </summary>
        private static System.Timers.Timer timerManager = new System.Timers.Timer();
        private static List<Contato> listaContatos = new List<Contato>();
        private static List<CDR> listaHistorico = new List<CDR>();
        /// <summary>
        /// Both fields hold the ToString text of the Windows default endpoints, compared once per
        /// second with fresh values to detect a switch.
        /// </summary>
        private static string defaultRecAudioDevice;
        private static string defaultPlayAudioDevice;
        public static IPAddress enderecoIP;
        public static string enderecoIPComPorta;
        public static bool clienteBloqueado = false;
        public static string emailSuporte = "suporte@vendor.example";
        /// <summary>
        /// Defaults to true when no config file exists. With a config file, the absence of the
        /// bloqueioAtaqueSIP marker turns it off. When on, OnIncomingCall rejects calls whose host
        /// does not match the registered server's IP and port.
        /// </summary>
        public static bool bloqueioAtaqueSIP = true;
        /// <summary>
        /// Loaded from popupSobreposicao=enable or disable. A parse error leaves the current value,
        /// and a missing key sets true.
        /// </summary>
        public static bool popupSobreposicao = true;
        public static string DataAtivacaoLicenca;
        public static string DataExpiracaoLicenca;

        /// <summary>
        /// The static constructor runs once, before the first use of any PhoneManager member. Each
        /// of its two try blocks logs its own failure, so a failed config move does not stop device
        /// and hardware-id setup.
        /// </summary>
        static PhoneManager()
        {
            try
            {
                // The folder must exist before File.Move can place the config file in it.
                if (!Directory.Exists(configFolder))
                {
                    Directory.CreateDirectory(configFolder);
                }
                // Migration order: a config in the install folder wins, then one in the documents
                // folder. Only one is moved. If the destination already exists, File.Move throws
                // and the catch logs it, leaving the old copy in place.
                if (File.Exists(installFolder + "\\" + cfgFileName))
                {
                    Console.WriteLine("Movendo CONFIG de Install Folder.");
                    File.Move(installFolder + "\\" + cfgFileName, configFolder + "\\" + cfgFileName);
                }
                else if (File.Exists(documentsFolder + "\\" + cfgFileName))
                {
                    Console.WriteLine("Movendo CONFIG de Documents Folder.");
                    File.Move(documentsFolder + "\\" + cfgFileName, configFolder + "\\" + cfgFileName);
                }
                else
                {
                    Console.WriteLine("CONFIG na pasta OK.");
                }                
            }
            catch (Exception e)
            {
                Console.WriteLine("Erro PhoneManager Const - " + e.ToString());
            }
            try
            {
                mmDeviceEnumerator = new NAudio.CoreAudioApi.MMDeviceEnumerator();
                // Blocks the static constructor until the async hardware-id task completes, so
                // every first access to PhoneManager waits for it.
                GET_HARDWAREID = Utils.ReturnHardwareID().Result;
                Utils.getOperatingSystemData();
            }
            catch (Exception e)
            {
                Console.WriteLine("Erro PhoneManager GetData - " + e.ToString());
            }
            // Set outside both try blocks, so the path is assigned even when the steps above
            // failed.
            tempCommFile = PhoneManager.configFolder + "comm.txt";
        }
        /// <summary>
        /// Este método faz as configurações do SDK para iniciar o softphone
        /// </summary>
        public static void initialize()
        {
            // A new SDK object is created on every call, including calls made after
            // initialization. The event subscriptions and config below are attached only while
            // initialized is false.
            VoipSDK = new SIPVoipSDK.CAbtoPhoneClass();
            // A failure to create the documents folder is logged and initialization continues.
            // Contact and history file access later reports its own errors.
            if (!Directory.Exists(documentsFolder))
            {
                try
                {
                    Directory.CreateDirectory(documentsFolder);
                }
                catch (Exception)
                {
                    Console.WriteLine("Erro criando diretorio do Softphone!");
                    log += "Erro criando diretorio "+ documentsFolder;
                }
            }

            // Adds linhasAtivas lines with ids 0..n-1. With the default of 1, a single Linha with
            // id 0 exists.
            for (int i = 0; i < linhasAtivas; i++)
            {
                linhas.Add(new Linha(i));
            }
            // A fresh JsonConfig supplies the HabilitaVideo value read while generating defaults.
            // It is replaced only when the decrypted text holds a jsonConfig line.
            serverConfig = new JsonConfig();
            if (!initialized)
            {
                // Every SDK event is routed to a static handler in this class. The handlers find
                // their Linha through the SDK line or connection ids stored on it.
                VoipSDK.OnInitialized += new SIPVoipSDK._IAbtoPhoneEvents_OnInitializedEventHandler(OnInitialized);
                VoipSDK.OnRegistered += new SIPVoipSDK._IAbtoPhoneEvents_OnRegisteredEventHandler(OnRegistered);
                VoipSDK.OnUnRegistered += new SIPVoipSDK._IAbtoPhoneEvents_OnUnRegisteredEventHandler(OnUnRegistered);
                VoipSDK.OnEstablishedCall += new SIPVoipSDK._IAbtoPhoneEvents_OnEstablishedCallEventHandler(OnEstablishedCall);
                VoipSDK.OnIncomingCall += new SIPVoipSDK._IAbtoPhoneEvents_OnIncomingCallEventHandler(OnIncomingCall);
                VoipSDK.OnClearedCall += new SIPVoipSDK._IAbtoPhoneEvents_OnClearedCallEventHandler(OnClearedCall);
                VoipSDK.OnVolumeUpdated += new SIPVoipSDK._IAbtoPhoneEvents_OnVolumeUpdatedEventHandler(OnVolumeUpdated);
                VoipSDK.OnPlayFinished += new SIPVoipSDK._IAbtoPhoneEvents_OnPlayFinishedEventHandler(OnPlayFinished);
                VoipSDK.OnEstablishedConnection += new SIPVoipSDK._IAbtoPhoneEvents_OnEstablishedConnectionEventHandler(OnEstablishedConnection);
                VoipSDK.OnClearedConnection += new SIPVoipSDK._IAbtoPhoneEvents_OnClearedConnectionEventHandler(OnClearedConnection);
                VoipSDK.OnToneReceived += new SIPVoipSDK._IAbtoPhoneEvents_OnToneReceivedEventHandler(OnToneReceived);
                VoipSDK.OnTextMessageReceived += new SIPVoipSDK._IAbtoPhoneEvents_OnTextMessageReceivedEventHandler(OnTextMessageReceived);
                VoipSDK.OnTextMessageSentStatus += new SIPVoipSDK._IAbtoPhoneEvents_OnTextMessageSentStatusEventHandler(OnTextMessageSentStatus);
                VoipSDK.OnPhoneNotify += new SIPVoipSDK._IAbtoPhoneEvents_OnPhoneNotifyEventHandler(OnPhoneNotify);
                VoipSDK.OnRemoteAlerting += new SIPVoipSDK._IAbtoPhoneEvents_OnRemoteAlertingEventHandler(OnRemoteAlerting);
                VoipSDK.OnHoldCall += new SIPVoipSDK._IAbtoPhoneEvents_OnHoldCallEventHandler(OnHoldCall);
                VoipSDK.OnLineSwiched += new SIPVoipSDK._IAbtoPhoneEvents_OnLineSwichedEventHandler(OnLineSwiched);
                VoipSDK.OnRecordFinished += new SIPVoipSDK._IAbtoPhoneEvents_OnRecordFinishedEventHandler(OnRecordFinished);
                phoneCfg = VoipSDK.Config;
                phoneCfg.LogLevel = (SIPVoipSDK.LogLevelType)11;
#region set defaults

                // Marks that defaults were generated. The config is then written back through
                // SalvarConfig only after ApplyConfig, because SalvarConfig serializes
                // VoipSDK.Config.
                bool hasChange = false;
                if (File.Exists(configFolder + cfgFileName))
                {
                    // The file holds one Base64 ciphertext produced by SalvarConfig, so it is read
                    // whole.
                    StreamReader readFile = new StreamReader(configFolder + cfgFileName);
                    string cText = readFile.ReadToEnd();
                    readFile.Close();
                    String txtDecrypt = "";
                    // Non-Base64 content is treated as corrupt. The user is told, SDK defaults are
                    // set and hasChange forces a rewrite. txtDecrypt keeps its initial value, so
                    // every key check below takes its not-found branch.
                    if (!RijndaelManagedEncryption.IsBase64String(cText))
                    {
                        MessageBox.Show("O arquivo de configuração do softphone está corrompido, por motivos de segurança estamos voltando o arquivo ao seu padrão de instalação.", "Arquivo Corrompido");
                        phoneCfg.SignallingTransport = SIPVoipSDK.SignallingTransportType.eTransportUDP;
                        phoneCfg.RegExpire = 300;
                        phoneCfg.LocalAudioEnabled = 1;
                        phoneCfg.LocalTonesEnabled = 1;
                        phoneCfg.DialToneEnabled = 1;
                        phoneCfg.RingToneEnabled = 1;
                        phoneCfg.EchoCancelationEnabled = 0;
                        if (Convert.ToInt32(serverConfig.HabilitaVideo) == 1)
                        {
                            VoipSDK.Config.VideoCallEnabled = 1;
                        }
                        else
                        {
                            VoipSDK.Config.VideoCallEnabled = 0;
                        }
                        // Codec preference list, highest priority first and separated by '|'. The
                        // same list is used in the no-file branch.
                        string CodecOrder = "G.729A|GSM|G.711 a-law|Speex UWB 8,400bps|iLBC 30ms RFC3951|RFC4733 DTMF tones|";
                        VoipSDK.Config.SetCodecOrder(CodecOrder, 0);
                        installGuid = Guid.NewGuid().ToString();
                        hasChange = true;
                    }
                    else
                    {
                        // Decrypts with crypt_file_pass. The result is the SDK's StoreAsStr text
                        // followed by the extra key lines SalvarConfig appends.
                        txtDecrypt = RijndaelManagedEncryption.Decrypt(cText, crypt_file_pass);
                    }
                    // The whole decrypted text, including the appended key lines, is handed to the
                    // SDK loader. The key lines are then picked out of the same text below.
                    phoneCfg.LoadFromStr(txtDecrypt);
                    // Marker detection is a plain substring search over the entire text, so the
                    // SDK part of the text is searched as well.
                    if (txtDecrypt.Contains("salvarsenha")) SalvaSenha = true;
                    else SalvaSenha = false;
                    if (txtDecrypt.Contains("mostralog"))
                    {
                        MostrarLog = true;
                    }
                    else
                    {
                        MostrarLog = false;
                    }
                    // bloqueioAtaqueSIP has no '=' value. Presence of the marker means on, and
                    // absence means off.
                    if (txtDecrypt.Contains("bloqueioAtaqueSIP"))
                    {
                        bloqueioAtaqueSIP = true;
                    }
                    else
                    {
                        bloqueioAtaqueSIP = false;
                    }

                    // Every key=value read below follows one pattern: cut from the key, stop at
                    // the next newline, then take the text after the first '='. For example,
                    // "speakerVolume=35\n..." gives "speakerVolume=35", then "35", then 35.
                    if (txtDecrypt.Contains("speakerVolume"))
                    {
                        try
                        {
                            // If "speakerVolume=" is absent, or no newline follows it, Substring
                            // gets -1 and throws. The catch then falls back to maxSpeakerVolume.
                            String vlm = txtDecrypt.Substring(txtDecrypt.IndexOf("speakerVolume="));
                            vlm = vlm.Substring(0, vlm.IndexOf("\n")).Split('=')[1];
                            spkVolume = int.Parse(vlm);
                        }
                        catch (Exception)
                        {
                            spkVolume = maxSpeakerVolume;
                        }
                    }
                    else
                    {
                         spkVolume = maxSpeakerVolume;
                    }
                    // Same parsing and fallback as the speaker volume, with maxMicVolume as the
                    // default.
                    if (txtDecrypt.Contains("micVolume"))
                    {
                        try
                        {
                            String vlm = txtDecrypt.Substring(txtDecrypt.IndexOf("micVolume="));
                            vlm = vlm.Substring(0, vlm.IndexOf("\n")).Split('=')[1];
                            micVolume = int.Parse(vlm);
                        }
                        catch (Exception)
                        {
                            micVolume = maxMicVolume;
                        }
                    }
                    else
                    {
                        micVolume = maxMicVolume;
                    }

                    // Only the exact text enable switches the popup flag on. Any other value
                    // switches it off, and a parse error keeps the default.
                    if (txtDecrypt.Contains("popupSobreposicao"))
                    {
                        try
                        {
                            String pos = txtDecrypt.Substring(txtDecrypt.IndexOf("popupSobreposicao="));
                            string valorPopup = pos.Substring(0, pos.IndexOf("\n")).Split('=')[1];
                            if (valorPopup.Equals("enable"))
                            {
                                popupSobreposicao = true;
                            }
                            else
                            {
                                popupSobreposicao = false;
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Erro popupSobreposicao: " + e.ToString());
                        }
                    }
                    else
                    {
                        popupSobreposicao = true;
                    }

                    // Loading this flag also updates the Windows startup registration immediately,
                    // before SalvarConfig runs. A missing key counts as enable.
                    if (txtDecrypt.Contains("inicializaComSistema"))
                    {
                        try
                        {
                            String inicia = txtDecrypt.Substring(txtDecrypt.IndexOf("inicializaComSistema="));
                            string inicializacao = inicia.Substring(0, inicia.IndexOf("\n")).Split('=')[1];
                            if (inicializacao.Equals("enable"))
                            {
                                inicializaComSistema = true;
                                Utils.registraIniciarComWindows(PhoneManager.nome);
                            }
                            else
                            {
                                inicializaComSistema = false;
                                Utils.removeRegistroIniciarComWindows(PhoneManager.nome);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Erro inicializaComSistema: " + e.ToString());
                        }
                    }
                    else
                    {
                        inicializaComSistema = true;
                        Utils.registraIniciarComWindows(PhoneManager.nome);
                    }

                    // Convert.ToBoolean accepts the True or False text that SalvarConfig writes by
                    // concatenating the bool. A parse failure is logged and the field stays false.
                    if (txtDecrypt.Contains("tokenValidado"))
                    {
                        try
                        {
                            String inicia = txtDecrypt.Substring(txtDecrypt.IndexOf("tokenValidado="));
                            string tv = inicia.Substring(0, inicia.IndexOf("\n")).Split('=')[1];
                            tokenValidado = Convert.ToBoolean(tv);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Erro tokenValidado: " + e.ToString());
                        }
                    }

                    // Restored as written. A missing key leaves the empty default.
                    if (txtDecrypt.Contains("dominioDigitadoUsuario"))
                    {
                        try
                        {
                            String ddu = txtDecrypt.Substring(txtDecrypt.IndexOf("dominioDigitadoUsuario="));
                            dominioDigitadoUsuario = ddu.Substring(0, ddu.IndexOf("\n")).Split('=')[1];
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Erro dominioDigitadoUsuario: " + e.ToString());
                        }
                    }

                    // Convert.ToInt32 throws on non-numeric text. The catch keeps the previous
                    // count.
                    if (txtDecrypt.Contains("tokenTentativas"))
                    {
                        try
                        {
                            String inicia = txtDecrypt.Substring(txtDecrypt.IndexOf("tokenTentativas="));
                            tokenTentativas = Convert.ToInt32(inicia.Substring(0, inicia.IndexOf("\n")).Split('=')[1]);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Erro tokenTentativas: " + e.ToString());
                        }
                    }

                    // SalvarConfig writes this line as "jsonConfig = {...}". The slice below runs
                    // from the key to the last '}' anywhere in the text, so no '}' may appear in
                    // the key lines after it.
                    if (txtDecrypt.Contains("jsonConfig"))
                    {
                        // Example: with the key at index 100 and the last '}' at index 150,
                        // fimJson is 50, and Substring(100, 51) ends on the '}'.
                        int fimJson = txtDecrypt.LastIndexOf('}') - txtDecrypt.IndexOf("jsonConfig");
                        // Remove(0, 12) drops the 12 characters "jsonConfig =", leaving " {...}".
                        // Json.NET skips the leading space. This parse has no try, so malformed
                        // JSON throws out of initialize().
                        serverConfig = JsonConvert.DeserializeObject<JsonConfig>(txtDecrypt.Substring(txtDecrypt.IndexOf("jsonConfig"), fimJson + 1).Remove(0, 12));
                        // An older JSON without an installation id gets a new one, which is saved
                        // on the next SalvarConfig.
                        if (String.IsNullOrEmpty(serverConfig.installationGuid))
                        {
                            serverConfig.installationGuid = Guid.NewGuid().ToString();
                        }
                        installGuid = serverConfig.installationGuid;
                    }

                    // recordPath replaces the default documents subfolder. The value is taken up
                    // to a second '=' like the other keys.
                    if (txtDecrypt.Contains("recordPath"))
                    {
                        try
                        {
                            String arc = txtDecrypt.Substring(txtDecrypt.IndexOf("recordPath="));
                            recordPath = arc.Substring(0, arc.IndexOf("\n")).Split('=')[1];
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Erro recordPath: " + e.ToString());
                        }
                    }

                    if (txtDecrypt.Contains("teclaAUX"))
                    {
                        try
                        {
                            String arc = txtDecrypt.Substring(txtDecrypt.IndexOf("teclaAUX="));
                            teclaAUX = arc.Substring(0, arc.IndexOf("\n")).Split('=')[1];
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Erro teclaAUX: " + e.ToString());
                        }
                    }

                    // The access password is read in the same way as the other keys and stays in
                    // this static field for the session.
                    if (txtDecrypt.Contains("senhaAcessoConfig"))
                    {
                        try
                        {
                            String arc = txtDecrypt.Substring(txtDecrypt.IndexOf("senhaAcessoConfig="));
                            senhaAcessoConfig = arc.Substring(0, arc.IndexOf("\n")).Split('=')[1];
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Erro senhaAcessoConfig: " + e.ToString());
                        }
                    }

                    // The raw value may be a folder or a file. loadContactsFromCSV calls
                    // corrigeCaminhoDoArquivoDeContato before using it.
                    if (txtDecrypt.Contains("caminhoContatos"))
                    {
                        try
                        {
                            String arc = txtDecrypt.Substring(txtDecrypt.IndexOf("caminhoContatos="));
                            contactsFileName = arc.Substring(0, arc.IndexOf("\n")).Split('=')[1];
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Erro caminhoContatos: " + e.ToString());
                        }
                    }

                    // bool.ToString writes True or False, so any other text, including lowercase
                    // true, leaves the flag off.
                    if (txtDecrypt.Contains("bloquearEditContatos"))
                    {
                        try
                        {
                            String leitura = txtDecrypt.Substring(txtDecrypt.IndexOf("bloquearEditContatos="));
                            string leitValue = leitura.Substring(0, leitura.IndexOf("\n")).Split('=')[1];
                            if (leitValue.Equals("True"))
                            {
                                contactsLeitura = true;
                            }
                            else
                            {
                                contactsLeitura = false;
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Erro bloquearEditContatos: " + e.ToString());
                        }
                    }

                    // A parse failure keeps the previous ignoraVersao value, while a missing key
                    // sets the running version.
                    if (txtDecrypt.Contains("ignoraVersao"))
                    {
                        try {
                            String ign = txtDecrypt.Substring(txtDecrypt.IndexOf("ignoraVersao="));
                            ignoraVersao = ign.Substring(0, ign.IndexOf("\n")).Split('=')[1];
                        }
                        catch (Exception e) {
                            Console.WriteLine("Erro ignoraVersao: " + e.ToString());
                        }
                    }
                    else
                    {
                        ignoraVersao = PhoneManager.version;
                    }
                } else
                {
                    // No config file: SDK defaults, codec order and a new install id are set. Both
                    // volumes take their maximum, and hasChange makes initialize() write the first
                    // config file.
                    phoneCfg.SignallingTransport = SIPVoipSDK.SignallingTransportType.eTransportUDP;
                    phoneCfg.RegExpire = 300;
                    phoneCfg.LocalAudioEnabled = 1;
                    phoneCfg.LocalTonesEnabled = 1;
                    phoneCfg.DialToneEnabled = 1;
                    phoneCfg.RingToneEnabled = 1;
                    phoneCfg.EchoCancelationEnabled = 0;
                    if (Convert.ToInt32(serverConfig.HabilitaVideo) == 1)
                    {
                        VoipSDK.Config.VideoCallEnabled = 1;
                    }
                    else
                    {
                        VoipSDK.Config.VideoCallEnabled = 0;
                    }
                    string CodecOrder = "G.729A|GSM|G.711 a-law|Speex UWB 8,400bps|iLBC 30ms RFC3951|RFC4733 DTMF tones|";
                    VoipSDK.Config.SetCodecOrder(CodecOrder, 0);
                    installGuid = Guid.NewGuid().ToString();

                    spkVolume = maxSpeakerVolume;
                    micVolume = maxMicVolume;
                    hasChange = true;
                }

                // New RTP base port on every start. Random.Next(20000) returns 0..19999, so the
                // port falls in 15000..34999, for example 15000 + 4321 = 19321.
                Random rnd = new Random();
                phoneCfg.RtpStartPort = 15000 + rnd.Next(20000);
                phoneCfg.VolumeUpdateSubscribed = 0;
                // These settings are applied on every start after the file is loaded, so values
                // stored in the file for them are overwritten here.
                phoneCfg.TlsVerifyServerEnabled = true;
                phoneCfg.EncryptedCallEnabled = 0; // 1 for SRTP / 0 for RTP
                phoneCfg.UserAgent = "Belderia Softphone"; //Optional
                //This needs to be set to successfully activate
                phoneCfg.LicenseUserId = "<ABTO_LICENSE_USER_ID>";
                phoneCfg.LicenseKey = "<ABTO_LICENSE_KEY>";
                phoneCfg.VideoAutoSendEnabled = 0; //toggle to 1 for auto sending video on calls connected
                phoneCfg.VideoFrameWidth = 1024;
                phoneCfg.VideoFrameHeight = 768;
                phoneCfg.KeepAliveTimeSIP = 30;
                phoneCfg.KeepAliveTimeRTP = 15;
                phoneCfg.IntenalVolumeImplEnabled = true;
                phoneCfg.AutoGainControlEnabled = 0;
                phoneCfg.NoiseReductionEnabled = 0; // 1 for enabled, 0 for disabled
                #endregion
                // Credentials come from the loaded SDK config, so they are empty on a fresh
                // install until a registration is saved.
                dominio = phoneCfg.RegDomain;
                usuario = phoneCfg.RegUser;
                senha = phoneCfg.RegPass;
                // Copies phoneCfg into VoipSDK.Config through its text form before ApplyConfig, so
                // everything set above reaches the config that gets applied and saved.
                VoipSDK.Config.LoadFromStr(phoneCfg.StoreAsStr());

                VoipSDK.ApplyConfig();
                
                //save settings
                if (hasChange)
                {
                    // Runs only after ApplyConfig, because SalvarConfig serializes VoipSDK.Config
                    // and must capture the defaults just applied.
                    SalvarConfig();
                }

                // If SDK initialization throws, the method returns here. initialized stays false,
                // volumes are not applied and the device timer never starts.
                try
                {
                    VoipSDK.Initialize();
                }
                catch (Exception)
                {
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - Erro inicializando SDK!");
                    return;
                }
                // Volumes are pushed to the SDK only after Initialize and are also kept in
                // serverConfig, so the next SalvarConfig carries them inside the JSON.
                serverConfig.PlaybackVolume = PhoneManager.spkVolume;
                VoipSDK.PlaybackVolume = PhoneManager.spkVolume;

                serverConfig.RecordVolume = PhoneManager.micVolume;
                VoipSDK.RecordVolume = PhoneManager.micVolume;
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - SDK initialized" + VoipSDK.RetrieveVersion());
                StatusLogin = STATUS_PARADO;
                initialized = true;

                try
                {
                    // Concatenating with an empty string stores the endpoint's ToString text. If
                    // no device exists, the field stays null and the first timer tick sees a
                    // change.
                    defaultPlayAudioDevice = "" + mmDeviceEnumerator.GetDefaultAudioEndpoint(NAudio.CoreAudioApi.DataFlow.Render, NAudio.CoreAudioApi.Role.Multimedia);
                }
                catch(Exception)
                {
                    Console.WriteLine("Não foi possivel encontrar dispositivos de reprodução");
                }

                try
                {
                    defaultRecAudioDevice = "" + mmDeviceEnumerator.GetDefaultAudioEndpoint(NAudio.CoreAudioApi.DataFlow.Capture, NAudio.CoreAudioApi.Role.Multimedia);
                }
                catch (Exception)
                {
                    Console.WriteLine("Não foi possivel encontrar dispositivos de gravação");
                }

                // Subscribed inside the initialized guard, so a later call to initialize() does
                // not add a second handler.
                timerManager.Elapsed += new System.Timers.ElapsedEventHandler(OnPhoneManagerTimerEvent);
                timerManager.Interval = 1000;
                timerManager.Start();
            }
        }

        /// <summary>
        /// Once a second, checks whether Windows changed its default playback or capture device. It
        /// acts only for SDK roles (playback, ringer, record) set to "Default". It resyncs the SDK
        /// device list, selects the SDK device whose name starts with the new Windows name, applies
        /// and restarts audio, then sets the role back to "Default".
        /// </summary>
        private static void OnPhoneManagerTimerEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            // Any exception, such as no audio endpoint being present, is swallowed, so the timer
            // keeps running and retries on the next tick.
            try
            {
                var playAudioDevice = "" + mmDeviceEnumerator.GetDefaultAudioEndpoint(NAudio.CoreAudioApi.DataFlow.Render, NAudio.CoreAudioApi.Role.Multimedia);
                var recAudioDevice = "" + mmDeviceEnumerator.GetDefaultAudioEndpoint(NAudio.CoreAudioApi.DataFlow.Capture, NAudio.CoreAudioApi.Role.Multimedia);

                bool changedPlay = false;
                bool ringChangedPlay = false;
                bool changedRec = false;

                // The stored name is updated even when the SDK uses a fixed device, so the same
                // switch is not reported again on later ticks.
                if (PhoneManager.defaultPlayAudioDevice != playAudioDevice)
                {
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " OnPhoneManager - Dispositivo Padrão de Reprodução mudou - De: " + PhoneManager.defaultPlayAudioDevice + " Para: " + playAudioDevice);
                    if (VoipSDK.Config.ActivePlaybackDevice.Equals("Default"))
                    {
                        changedPlay = true;
                    }
                    if (VoipSDK.Config.ActiveRingerDevice.Equals("Default"))
                    {
                        ringChangedPlay = true;
                    }
                    PhoneManager.defaultPlayAudioDevice = playAudioDevice;
                }

                if (PhoneManager.defaultRecAudioDevice != recAudioDevice)
                {
                    Console.WriteLine("Default Rec Audio Device changed from: " + PhoneManager.defaultRecAudioDevice + " - To: " + recAudioDevice);
                    if (PhoneManager.VoipSDK.Config.ActiveRecordDevice.Equals("Default"))
                    {
                        changedRec = true;
                    }
                    PhoneManager.defaultRecAudioDevice = recAudioDevice;
                }

                if (changedPlay | changedRec | ringChangedPlay)
                {
                    // The device list is refreshed before the lookups below, so a newly attached
                    // device can be found by name.
                    VoipSDK.SyncDevicesList();
                    if (changedPlay)
                    {
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - OnPhoneManager - Atualizando Playback Device");
                        int devCount = phoneCfg.PlaybackDeviceCount;
                        for (int j = 0; j < devCount; j++)
                        {
                            // Prefix match on the Windows endpoint name, with the first hit
                            // winning. If nothing matches, the role stays "Default" and only the
                            // audio restart takes effect.
                            if (phoneCfg.get_PlaybackDevice(j).StartsWith(playAudioDevice))
                            {
                                VoipSDK.Config.ActivePlaybackDevice = phoneCfg.get_PlaybackDevice(j);

                                break;
                            }
                        }
                    }

                    if (ringChangedPlay)
                    {
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - OnPhoneManager - Atualizando Ring Device");
                        int devCount = phoneCfg.PlaybackDeviceCount;
                        for (int j = 0; j < devCount; j++)
                        {
                            if (phoneCfg.get_PlaybackDevice(j).StartsWith(playAudioDevice))
                            {
                                VoipSDK.Config.ActiveRingerDevice = phoneCfg.get_PlaybackDevice(j);
                                break;
                            }
                        }
                    }

                    if (changedRec)
                    {
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - OnPhoneManager - Atualizando Record Device");
                        int devCount = phoneCfg.RecordDeviceCount;
                        for (int j = 0; j < devCount; j++)
                        {
                            if (phoneCfg.get_RecordDevice(j).StartsWith(recAudioDevice))
                            {
                                VoipSDK.Config.ActiveRecordDevice = phoneCfg.get_RecordDevice(j);
                                break;
                            }
                        }
                    }
                    // The concrete device is applied before RestartAudioSubsystem, so the
                    // restarted audio opens it rather than an earlier default.
                    VoipSDK.ApplyConfig();

                    VoipSDK.RestartAudioSubsystem();

                    // change back to default to use the App.Windows setting more than hard coded correct device
                    if (changedPlay)
                    {
                        VoipSDK.Config.ActivePlaybackDevice = "Default";
                    }
                    if (ringChangedPlay)
                    {
                        VoipSDK.Config.ActiveRingerDevice = "Default";
                    }
                    if (changedRec)
                    {
                        VoipSDK.Config.ActiveRecordDevice = "Default";
                    }
                    VoipSDK.ApplyConfig();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Must be called before calls arrive. Most SDK handlers dereference phoneFormRef without
        /// checking for null.
        /// </summary>
        public static void setPhoneForm(PhoneForm f)
        {
            phoneFormRef = f;
        }
        /// <summary>
        /// Chamado pelo sair do softphone
        /// Finaliza todas as atividades do SDK
        /// </summary>
        public static void finalize()
        {
            // A plain static method, not a finalizer. It hangs up every line whose status is not
            // PARADO, using the line's SDK connection id.
            foreach (Linha linha in PhoneManager.linhas)
            {
                if (linha.status != PhoneManager.Linha.LINHA_PARADO)
                {
                    VoipSDK.HangUp(linha.sdkConnId);
                }
            }
        }

        /// <summary>
        /// In-memory copy of the contacts CSV. loadContactsFromCSV rebuilds it, and excluiContato
        /// writes the file from it.
        /// </summary>
        public static List<PhoneContact> contacts = new List<PhoneContact>();
        /// <summary>
        /// Chat windows searched by address when text messages or send results arrive.
        /// </summary>
        public static List<VideoConferenceForm> activeChatsWindows = new List<VideoConferenceForm>();

        /// <summary>
        /// Rebuilds contacts from the CSV. Column 0 is the name, column 1 the number and the
        /// optional column 2 the email. A row with fewer than two columns makes row[1] throw. When
        /// the file is missing, it creates an empty one and, if that fails, retries once at the
        /// default documents path.
        /// </summary>
        public static void loadContactsFromCSV()
        {
            contacts.Clear();
            corrigeCaminhoDoArquivoDeContato();

            if (File.Exists(contactsFileName))
            {
                // Polls once a second for as long as any process holds the file, blocking the
                // calling thread for that whole time.
                while (IsFileinUse(new System.IO.FileInfo(PhoneManager.contactsFileName)))
                {
                    System.Threading.Thread.Sleep(1000);
                }
                using (ReadWriteCsv.CsvFileReader reader = new ReadWriteCsv.CsvFileReader(contactsFileName))
                {
                    // One CsvRow is reused for every record. Each field is copied into the new
                    // PhoneContact before the next ReadRow overwrites it.
                    ReadWriteCsv.CsvRow row = new ReadWriteCsv.CsvRow();
                    // Loop on all records
                    while (reader.ReadRow(row))
                    {
                        PhoneContact tempContact = new PhoneContact();
                        tempContact.Nome = row[0];
                        tempContact.Numero = row[1];
                        if(row.Count > 2)
                        {
                            tempContact.Email = row[2];
                        }
                        contacts.Add(tempContact);
                    }
                }
            }
            else
            {
                // The configured path may point to a folder that cannot be created or written. The
                // fallback switches contactsFileName to the default for the rest of the session.
                try
                {
                    File.Create(contactsFileName).Close();
                }
                catch (Exception e) {
                    log += "\nERRO - Erro criando arquivo de contatos, setando caminho padrão do arquivo de contatos e tentando novamente. - " + contactsFileName;
                    Console.WriteLine("\nERRO - Erro criando arquivo de contatos, setando caminho padrão do arquivo de contatos e tentando novamente. - " + contactsFileName);
                    Console.WriteLine(e.ToString());
                    try
                    {
                        contactsFileName = documentsFolder + "contacts.csv";
                        if (!File.Exists(PhoneManager.contactsFileName))
                        {
                            File.Create(contactsFileName).Close();
                        } else
                        {
                            log += "\nAlerta - ignora criação do arquivo de configuração, o arquivo já existe";
                        }
                    }
                    catch (Exception ex) {
                        log += "\nERRO - acessando arquivo de contatos.\n - " + contactsFileName;
                        Console.WriteLine("\nERRO - Erro criando arquivo de contatos, voltando a localização padrão e tentando novamente.\n - " + contactsFileName);
                        Console.WriteLine(ex.ToString());
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Normalizes contactsFileName: empty becomes the default file. A path without ".csv" is
        /// treated as a folder and gets "\contacts.csv" appended, with doubled backslashes
        /// collapsed. For example, C:\Dados\ becomes C:\Dados\\contacts.csv and then
        /// C:\Dados\contacts.csv.
        /// </summary>
        public static void corrigeCaminhoDoArquivoDeContato()
        {
            if (String.IsNullOrEmpty(contactsFileName))
            {
                contactsFileName = documentsFolder + "contacts.csv";
            }
            else
            {
                if(!contactsFileName.Contains(".csv"))
                {
                    contactsFileName = contactsFileName + "\\contacts.csv";
                    contactsFileName = contactsFileName.Replace("\\\\", "\\");
                }
            }

        }

        /// <summary>
        /// Appends one row to the CSV, creating the file first if needed. The in-memory contacts
        /// list is not updated, so callers reload it to see the new entry.
        /// </summary>
        public static void addContact(PhoneContact contact)
        {
            if (!File.Exists(contactsFileName))
            {
                try
                {
                    File.Create(contactsFileName).Close();
                }
                catch (Exception)
                {
                    Console.WriteLine("Erro acessando arquivo de contatos - " + contactsFileName);
                    MessageBox.Show("Erro acessando arquivo de contatos.");
                    log += "ERRO - Erro acessando arquivo de contatos.\n";
                    return;
                }
            }
            while (IsFileinUse(new System.IO.FileInfo(PhoneManager.contactsFileName)))
            {
                System.Threading.Thread.Sleep(1000);
            }
            using (ReadWriteCsv.CsvFileWriter writer = new ReadWriteCsv.CsvFileWriter(contactsFileName, true))
            {
                ReadWriteCsv.CsvRow row = new ReadWriteCsv.CsvRow();
                // String.Format("{0}", null) yields an empty string, so a contact without email
                // still writes three columns.
                row.Add(String.Format("{0}", contact.Nome));
                row.Add(String.Format("{0}", contact.Numero));
                row.Add(String.Format("{0}", contact.Email));
                writer.WriteRow(row);
                row.Clear();
                writer.Close();
            }
        }

        /// <summary>
        /// Rewrites the whole CSV from the in-memory contacts, leaving out only the first entry
        /// that matches on name, number and email, and then removes that entry from the list. The
        /// file is rewritten even when nothing matches, and the return value tells whether a match
        /// was found.
        /// </summary>
        public static bool excluiContato(PhoneContact contato)
        {
            bool excluido = false;
            PhoneContact tempContact = null;
            ReadWriteCsv.CsvRow row = new ReadWriteCsv.CsvRow();
            // The File.Exists check keeps a missing file from counting as locked, since
            // IsFileinUse reports missing files as in use.
            while (File.Exists(contactsFileName) && IsFileinUse(new System.IO.FileInfo(PhoneManager.contactsFileName)))
            {
                System.Threading.Thread.Sleep(100);
            }
            using (ReadWriteCsv.CsvFileWriter writer = new ReadWriteCsv.CsvFileWriter(contactsFileName, false))
            {
                foreach (PhoneContact c in PhoneManager.contacts)
                {
                    // Nulls in the stored contacts are turned into empty strings, changing those
                    // list entries in place. A contato argument whose fields are null therefore
                    // never equals them.
                    if (c.Email == null)
                    {
                        c.Email = "";
                    }
                    if (c.Numero == null)
                    {
                        c.Numero = "";
                    }
                    if (c.Nome == null)
                    {
                        c.Nome = "";
                    }
                    if (!excluido && c.Nome.Equals(contato.Nome) && c.Numero.Equals(contato.Numero) && c.Email.Equals(contato.Email))
                    {
                        excluido = true;
                        tempContact = c;
                    }
                    else
                    {
                        row.Clear();
                        row.Add(String.Format("{0}", c.Nome));
                        row.Add(String.Format("{0}", c.Numero));
                        row.Add(String.Format("{0}", c.Email));
                        writer.WriteRow(row);
                    }
                }
                writer.Close();
            }
            if (tempContact != null)
            {
                PhoneManager.contacts.Remove(tempContact);
            }
            return excluido;
        }

        /// <summary>
        /// Edits the file directly without touching the in-memory list. Every row whose name and
        /// number equal the old contact gets the new name and number, not only the first. The email
        /// is replaced only when the new one is non-empty. A missing file makes it return silently.
        /// </summary>
        public static void editContact(PhoneContact newContact, PhoneContact oldContact)
        {
            if (!File.Exists(contactsFileName)) { return; }

            while (IsFileinUse(new System.IO.FileInfo(PhoneManager.contactsFileName)))
            {
                System.Threading.Thread.Sleep(1000);
            }

            List<ReadWriteCsv.CsvRow> lines = new List<ReadWriteCsv.CsvRow>();
            using (ReadWriteCsv.CsvFileReader reader = new ReadWriteCsv.CsvFileReader(contactsFileName))
            {
                ReadWriteCsv.CsvRow line = new ReadWriteCsv.CsvRow();
                while (reader.ReadRow(line))
                {
                    lines.Add(line);
                    // A fresh CsvRow per record is needed here because the rows are kept in lines.
                    // Reusing one object would leave every list entry pointing at the last record.
                    line = new ReadWriteCsv.CsvRow();
                }
            }
            using (ReadWriteCsv.CsvFileWriter writer = new ReadWriteCsv.CsvFileWriter(contactsFileName, false))
            {
                foreach (ReadWriteCsv.CsvRow columns in lines)
                {
                    // Short rows are padded to three columns, so columns[2] can be assigned and
                    // every rewritten row has an email column.
                    while (columns.Count < 3)
                    {
                        columns.Add("");
                    }
                    if (columns[0] == oldContact.Nome && columns[1] == oldContact.Numero)
                    {
                        columns[0] = newContact.Nome;
                        columns[1] = newContact.Numero;
                        if (!String.IsNullOrEmpty(newContact.Email))
                        {
                            columns[2] = newContact.Email;
                        }
                    }
                    writer.WriteRow(columns);
                }
            }
        }

        /// <summary>
        /// Sends a registration with expiry 0, which in SIP removes the binding. The previous
        /// RegExpire is restored on phoneCfg afterwards but not applied, so it takes effect at the
        /// next ApplyConfig, for example in RegisterAsync.
        /// </summary>
        public static void UnRegisterAsync()
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - UnRegisterAsync - Cancelando registro.");
            PhoneManager.log += "UN-REGISTERING" + "\n";
            int reg = PhoneManager.phoneCfg.RegExpire;
            PhoneManager.phoneCfg.RegExpire = 0;
            PhoneManager.VoipSDK.ApplyConfig();
            PhoneManager.phoneCfg.RegExpire = reg;
            PhoneManager.StatusLogin = PhoneManager.STATUS_PARADO;
        }
        /// <summary>
        /// Stores the credentials in the SDK config, resolves the server host and applies the
        /// config with a network restart to start registration. The domain may carry a port, as in
        /// host:5080. The result arrives later in OnRegistered.
        /// </summary>
        public static void RegisterAsync(string l_dominio, string l_contasip, String l_senha)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - RegisterAsync - Iniciando registro:" + l_contasip + "@" + l_dominio);
            PhoneManager.log += "REGISTERING" + "\nDomain: " + l_dominio + "\n";
            PhoneManager.StatusLogin = PhoneManager.STATUS_REGISTRANDO;
            lastRegisterError = "";
            PhoneManager.phoneCfg.RegDomain = l_dominio;
            PhoneManager.phoneCfg.RegUser = l_contasip;
            PhoneManager.phoneCfg.RegPass = l_senha;
            PhoneManager.phoneCfg.RegAuthId = l_contasip;
            // Uses the first address DNS returns for the host part. If resolution throws, the
            // method exits before ApplyConfig and StatusLogin stays REGISTRANDO.
            PhoneManager.enderecoIP = Dns.GetHostAddresses(l_dominio.Split(':')[0])[0];

            // enderecoIPComPorta is the value OnIncomingCall compares callers against. For
            // example, "host:5080" gives "<ip>:5080", and a domain without a port gives
            // "<ip>:5060".
            string[] dominios = l_dominio.Split(':');
            if (dominios.Length > 1)
            {
                PhoneManager.enderecoIPComPorta = enderecoIP?.ToString() + ":" + dominios[1];
            }
            else
            {
                PhoneManager.enderecoIPComPorta = enderecoIP?.ToString() + ":5060";
            }

            PhoneManager.VoipSDK.ApplyConfig();
            VoipSDK.RestartNetworkSubsystem(true);
        }

        private static void OnInitialized(string Msg)
        {
            PhoneManager.log += "Inicializando... " + Msg.ToString()+"\n";
        }

        /// uint lineId - roving indexation
        private static void OnLineSwiched(int lineId)
        {
            // SDK line ids are treated as one-based here, matching the id + 1 passed in
            // AlternaChamadaParaLinha, so lineId 1 selects linhas[0].
            PhoneManager.log += "Linha ativa:" + lineId.ToString() + "\n";
            PhoneManager.linhaSelecionada = PhoneManager.linhas[lineId-1].id;
        }

        /// <summary>
        /// Clears the recording flag on the currently selected line, which is not necessarily the
        /// line that was recording.
        /// </summary>
        private static void OnRecordFinished(string msg)
        {
            PhoneManager.log += msg + "\n";
            PhoneManager.linhas[PhoneManager.linhaSelecionada].isRecording = false;
        }

        /// This event is fired when call is connected
        /// @param [in] address - phone number caller
        /// @param [in] voipLineId - line identifier
        private static void OnEstablishedCall(String address, int voipLineId)
        {
            // Fires when a call is answered on either side. The Linha is found by sdkLineId, which
            // OnEstablishedConnection stored earlier. An unknown line id only produces the log
            // entries.
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnEstablishedCall - address: " + address + " line:"+ voipLineId.ToString());
            PhoneManager.log += "Chamada atendida - Linha " + voipLineId.ToString() + "\n";
            // Cleared so a recording path from an earlier call is not written into this call's
            // history row.
            _gravacaoLigacaoPath = "";
            Linha linhaAtendida = null;
            linhaAtendida = getLinhaSdkLineId(voipLineId);
            if (linhaAtendida != null)
            {
                // The start time is reset at answer, so the duration OnClearedCall computes covers
                // only talk time.
                linhaAtendida.horaInicio = Utils.UnixTimeNow();
                linhaAtendida.status = Linha.LINHA_ATENDIDO;
                if (linhaAtendida.incommingFormRef != null)
                {
                    linhaAtendida.incommingFormRef.Close();
                }

                phoneFormRef.AtualizaGuiLinha(linhaAtendida);
                if (linhaAtendida.isVideoCall)
                {
                    // mostra tela de video chamada
                    if (VoipSDK.Config.VideoCallEnabled == 1)
                    {
                        string chamadaVideoAddress;
                        // The peer address is the destination for calls this phone placed and the
                        // origin for calls it received.
                        if (linhaAtendida.originouChamada)
                        {
                            chamadaVideoAddress = linhaAtendida.destino;
                        }
                        else
                        {
                            chamadaVideoAddress = linhaAtendida.origem;
                        }

                        // An existing video window on the line is reused. Only a missing one is
                        // created.
                        if (linhaAtendida.videoFormRef == null) {
                            linhaAtendida.videoFormRef = new VideoConferenceForm(chamadaVideoAddress);
                        }
                        linhaAtendida.videoFormRef.StartPosition = FormStartPosition.CenterScreen;
                        linhaAtendida.videoFormRef.Show();
                        linhaAtendida.videoFormRef.setVideoActive(linhaAtendida.sdkConnId);
                    }
                }
            }
        }

        /// This event is fired when incoming call
        /// @param [in] address - Incoming call's number
        private static void OnIncomingCall(String address, int lineId)
        {
            // Records a ringing call on its Linha and prepares the incoming-call popup. Without a
            // form it returns without answering or rejecting, so the call stays pending in the
            // SDK.
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnIncomingCall - adress: " + address+" line:"+ lineId.ToString());
            PhoneManager.log += "Incoming call - dest: " + address + " line:" + lineId.ToString()+"\n";
            if(PhoneManager.phoneFormRef == null)
            {
                Console.WriteLine("Chamada na fila, aguardando phoneForm para continuar");
                return;
            }

            // Extracts the caller's host from the SIP address. It takes the text after '@', drops
            // '>' and any ';' parameters, and adds port 5060 when none is given. For example,
            // <sip:100@host:5080;transport=udp> yields host:5080. Because the result is compared
            // with the registered server's resolved IP, a caller shown by hostname does not match.
            if (PhoneManager.bloqueioAtaqueSIP)
            {
                String dominioChamadora = address.Substring(address.IndexOf('@') + 1);
                dominioChamadora = dominioChamadora.Replace(">", "");
                if(dominioChamadora.IndexOf(';') > -1) dominioChamadora = dominioChamadora.Split(';')[0];

                String[] partesDominio = dominioChamadora.Split(':');
                String dominioIpComPorta = "";
                if (partesDominio.Length == 1)
                {
                    dominioIpComPorta = partesDominio[0] + ":5060";
                } else
                {
                    dominioIpComPorta = partesDominio[0] + ":" + partesDominio[1];
                }
                Console.WriteLine("Incomming Call");
                Console.WriteLine("Dominio chamada: " + dominioChamadora);
                Console.WriteLine("Dominio IP com porta chamada: " + dominioIpComPorta);
                Console.WriteLine("Endereço IP chamada: " + enderecoIPComPorta);
                // Either the host as received or the host with its default port must equal the
                // registered server's IP:port. Otherwise the call is rejected on that line and
                // never reaches the GUI.
                if (dominioChamadora != enderecoIPComPorta && dominioIpComPorta != enderecoIPComPorta)
                {
                    
                    log += "Chamada rejeitada: dominioChamada: " + dominioChamadora + " dominio:" + dominio + " IP:" + enderecoIPComPorta + " DominioIp:" + dominioIpComPorta + "\n";
                    VoipSDK.RejectCallLine(lineId);
                    return;
                }
            }

            // Checked before the line lookup so the video flag can be stored on the Linha together
            // with the other call details.
            int videoChamada = VoipSDK.HasSIPBodyVideoMedia(lineId);
            PhoneManager.Linha linhaTocando = getLinhaSdkLineId(lineId);
            if (linhaTocando != null && PhoneManager.phoneFormRef != null) {
                linhaTocando.status = Linha.LINHA_RECEBENDO;
                linhaTocando.horaInicio = Utils.UnixTimeNow();
                linhaTocando.origem = address;
                linhaTocando.originouChamada = false;

                // abre janela popup de chamada recebida  
                if (PhoneManager.phoneFormRef.hiddenTabsControl1.SelectedTab != PhoneManager.phoneFormRef.hiddenTabsControl1.TabPages[0])
                {
                    phoneFormRef.hiddenTabsControl1.SelectTab(0);
                }
                // A new popup is created for each incoming call and kept on the line, so
                // OnEstablishedCall and OnClearedConnection can close it.
                linhaTocando.incommingFormRef = new IncomingForm(linhaTocando);
                linhaTocando.incommingFormRef.StartPosition = FormStartPosition.CenterScreen;
                linhaTocando.incommingFormRef.lblAddress.Text = address;

                PhoneManager.log += "PopupSobreposicao\n";
                if (PhoneManager.popupSobreposicao)
                {
                    PhoneManager.log += "PopupSobreposicao: Enabled\n";
                }   
                else
                {
                    PhoneManager.log += "PopupSobreposicao: Disabled\n";
                }

                // The SDK result is compared with 1, and any other value marks the call as
                // audio-only.
                linhaTocando.isVideoCall = videoChamada == 1;

                PhoneManager.phoneFormRef.AtualizaGuiLinha(linhaTocando);
            }
        }

        /// <summary>
        /// Moves the active call to another Linha. It holds the old line if it has a call and was
        /// not already held by this code, selects the new line in the SDK, and resumes the new line
        /// if this code had held it. onHoldForced tracks only holds made here, while onHoldStatus
        /// mirrors what the SDK reports.
        /// </summary>
        public static void AlternaChamadaParaLinha(Linha novaLinha)
        {
            Linha antigaLinha = getLinhaAtual();
            if (antigaLinha == novaLinha)
            {
                return;
            }
            // HoldRetrieveCall toggles hold, so the flag is flipped alongside each call to keep
            // the two in step.
            if (antigaLinha.status != Linha.LINHA_PARADO && (!antigaLinha.onHoldForced))
            {
                antigaLinha.onHoldForced = !antigaLinha.onHoldForced;
                VoipSDK.HoldRetrieveCall(antigaLinha.sdkLineId);
            }

            linhaSelecionada = novaLinha.id;
            // A line with no SDK line yet (-1) is selected by its one-based number, id + 1.
            if (novaLinha.sdkLineId != -1)
            {
                VoipSDK.SetCurrentLine(novaLinha.sdkLineId);
            }
            else
            {
                VoipSDK.SetCurrentLine(novaLinha.id + 1);
            }

            if (novaLinha.onHoldForced)
            {
                novaLinha.onHoldForced = !novaLinha.onHoldForced;
                VoipSDK.HoldRetrieveCall(novaLinha.sdkLineId);
            }

            phoneFormRef.AtualizaGuiLinha(antigaLinha);
            phoneFormRef.AtualizaGuiLinha(novaLinha);
        }

        // atende chamada
        public static void AtendeChamada(Linha linhaAtende)
        {
            // The answer and reject buttons are hidden before the status check, so they disappear
            // even when the line is no longer ringing.
            phoneFormRef.btnAtender.Visible = false;
            phoneFormRef.btnRejeitar.Visible = false;
            phoneFormRef.buttonLigar.Visible = true;

            if (linhaAtende.status == PhoneManager.Linha.LINHA_RECEBENDO)
            {
                if (linhaAtende != getLinhaAtual())
                {
                    AlternaChamadaParaLinha(linhaAtende);
                }

                // Excessões de caracteres do form
                int pos = linhaAtende.origem.IndexOf('<');
                // Only the first '<' is removed, and the closing '>' stays. For example, "Name"
                // <sip:100@host> becomes "Name" sip:100@host> before the quotes are escaped.
                if (pos >= 0)
                {
                    linhaAtende.origem = linhaAtende.origem.Remove(pos, 1).Trim();
                }
                else
                {
                    linhaAtende.origem = linhaAtende.origem.Trim();
                }
                // Each double quote becomes a backslash-quote pair, the same escaping
                // OnClearedCall applies before writing the comma-separated history.
                linhaAtende.origem = System.Text.RegularExpressions.Regex.Replace(linhaAtende.origem, @"""", @"\""");

                // The destination is cleaned the same way, and any exception there is ignored so
                // the call is still answered.
                try
                {
                    pos = linhaAtende.destino.IndexOf('<');
                    if (pos >= 0)
                    {
                        linhaAtende.destino = linhaAtende.destino.Remove(pos, 1).Trim();
                    }
                    else
                    {
                        linhaAtende.destino = linhaAtende.destino.Trim();
                    }
                    linhaAtende.destino = System.Text.RegularExpressions.Regex.Replace(linhaAtende.destino, @"""", @"\""");
                }
                catch
                {
                }

                VoipSDK.AnswerCallLine(linhaAtende.sdkLineId);
                phoneFormRef.enviaPraFrenteTela();
            }
        }

        /// <summary>
        /// The balloon-tip handlers act on the SDK's current call, not on a specific Linha.
        /// </summary>
        private static void NotifyIncomming_BalloonTipClicked(object sender, EventArgs e)
        {
            VoipSDK.AnswerCall();
        }

        private static void NotifyIncomming_BalloonTipClosed(object sender, EventArgs e)
        {
            VoipSDK.RejectCall();
        }

        public static void GravarLigacao()
        {
            Linha linha = getLinhaAtual();
            if (linha.status == Linha.LINHA_ATENDIDO)
            {
                if (!linha.isRecording)
                {
                    if (!Directory.Exists(recordPath))
                    {
                        Directory.CreateDirectory(recordPath);
                    }
                    // The full path gets a trailing backslash so the file name can be appended
                    // directly.
                    string dir = Path.GetFullPath(recordPath);
                    if (dir[dir.Length - 1] != '\\')
                    {
                        dir += "\\";
                    }
                    String numTemp = linha.destino;
                    if (numTemp.StartsWith("sip:"))
                    {
                        numTemp = numTemp.Substring(4, numTemp.Length - 4);
                    }
                    if (numTemp.Contains("@"))
                    {
                        numTemp = numTemp.Substring(0, numTemp.IndexOf("@"));
                    }
                    string destino = dir + numTemp + "_" +Utils.UnixTimeStampToDateTime(linha.horaInicio).ToString("HH-mm-ss_dd-MM-yyyy");
                    destino +=  (PhoneManager.VoipSDK.Config.MP3RecordingEnabled == 1) ? ".mp3" : ".wav";
                    PhoneManager.VoipSDK.StartRecording(destino);
                    // Remembered so the history row written in OnClearedCall can point at the
                    // recording.
                    _gravacaoLigacaoPath = destino;

                    linha.isRecording = true;
                }
                else
                {
                    PhoneManager.VoipSDK.StopRecording();
                    //em OnRecordFinished(), setting isRecording = false;
                    linha.isRecording = false;
                }
                phoneFormRef.AtualizaGuiLinha(linha);
            }
        }

        /// This callback is dispatched when phone call is terminated.
        /// @param[in] Msg - call termination reason
        private static void OnClearedCall(string Msg, int status, int lineId)
        {
            // Writes a history row for the finished call and resets the line's SDK ids. Answered
            // calls are stored with status 200 and a duration equal to the difference of the start
            // and end timestamps. Other calls store the SDK's status with a duration of 0.
            // chamada_recebida is 1 for incoming and 0 for outgoing calls.
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnClearedCall - Msg:" + Msg +", lineId:"+ lineId.ToString());
            PhoneManager.log += "Chamada finalizada - Linha " + lineId.ToString() + "\n";
            PhoneManager.Linha l = getLinhaSdkLineId(lineId);
            if (l != null)
            {
                CDR cdrData = new CDR();
                cdrData.origem = System.Text.RegularExpressions.Regex.Replace(l.origem, @"""", @"\""");
                cdrData.destino = System.Text.RegularExpressions.Regex.Replace(l.destino, @"""", @"\""");
                cdrData.datahoraUnixtime = l.horaInicio;
                cdrData.chamada_recebida = (l.originouChamada) ? 0 : 1; 

                // The end time is taken before the status branch so the answered-call duration can
                // use it.
                l.horaFim = Utils.UnixTimeNow();

                if (l.status == PhoneManager.Linha.LINHA_ATENDIDO)
                {
                    cdrData.status = 200;
                    l.sipResponseCode = 200;
                    cdrData.duracao = (int)(l.horaFim - l.horaInicio);
                }
                else
                {
                    cdrData.status = status;
                    l.sipResponseCode = status;
                }
                if (!File.Exists(callHistoryFileName))
                {
                    try
                    {
                        File.Create(callHistoryFileName).Close();
                    }
                    catch (Exception) {
                        Console.WriteLine("Erro acessando histórico de chamadas - " + callHistoryFileName);
                        log += "ERRO - Erro acessando arquivo de historico das chamadas.\n";
                    }
                }
                String line;
                System.IO.FileInfo ci = new System.IO.FileInfo(callHistoryFileName);
                // Waits in 250 ms steps before reading and in 1000 ms steps before writing. If the
                // file is missing because creation failed, IsFileinUse keeps returning true and
                // these loops keep waiting.
                while (IsFileinUse(ci))
                {
                    Thread.Sleep(250);
                }
                List<String> contents = new List<String>();
                try
                {
                    System.IO.StreamReader file = new System.IO.StreamReader(callHistoryFileName);
                    while ((line = file.ReadLine()) != null)
                    {
                        contents.Add(line);
                    }
                    // Keeps at most the newest 99 existing rows, so the file holds 100 with the
                    // new one. For example, 120 rows become the last 99 plus the new call.
                    while (contents.Count > 99)
                    {
                        contents.RemoveAt(0);
                    }
                    file.Close();
                    file.Dispose();
                }
                catch (System.IO.IOException)
                {
                    Console.WriteLine("Não foi possivel ler o arquivo(1) - " + callHistoryFileName);
                    log += "ERRO - Não foi possível ler o arquivo de histórico de chamadas(1).\n";
                }
                while (IsFileinUse(ci))
                {
                    Thread.Sleep(1000);
                }
                try
                {
                    using (System.IO.StreamWriter file = new System.IO.StreamWriter(callHistoryFileName))
                    {
                        foreach (String texto in contents)
                        {
                            file.WriteLine(texto);
                        }
                        // Column order is origin, destination, start, duration, status, recording
                        // path, direction. It differs from the CDR field order, and the origin and
                        // destination are the only escaped fields.
                        file.WriteLine(String.Format("{0},{1},{2},{3},{4},{5},{6}",
                                    cdrData.origem,
                                    cdrData.destino,
                                    cdrData.datahoraUnixtime,
                                    cdrData.duracao,
                                    cdrData.status,
                                    _gravacaoLigacaoPath,
                                    cdrData.chamada_recebida
                                    ));
                        file.Close();
                        file.Dispose();
                    }
                }
                catch (System.IO.IOException)
                {
                    Console.WriteLine("Não foi possivel escrever no arquivo(1) - " + callHistoryFileName);
                    log += "ERRO - Não foi possível escrever no arquivo de histórico de chamadas(1).\n";
                }
                if (phoneFormRef != null)
                {
                    if (phoneFormRef.transferForm != null)
                    {
                        phoneFormRef.transferForm.Close();
                    }

                    // The line goes to FINALIZANDO rather than PARADO, so getLinhaDisponivel does
                    // not offer it yet. Its SDK ids return to -1. This reset happens only when a
                    // form is attached.
                    l.status = PhoneManager.Linha.LINHA_FINALIZANDO;
                    l.sdkConnId = -1;
                    l.sdkLineId = -1;
                    l.sdkConnListId.Clear();
                    l.onHoldForced = false;
                    l.isVideoCall = false;
                    if (l.videoFormRef != null)
                    {
                        l.videoFormRef.Close();
                        l.videoFormRef = null;
                    }
                    phoneFormRef.AtualizaGuiLinha(l);
                }
                if (balanceValue != null)
                {
                    // Refreshes the balance only once a balance has been fetched, since
                    // balanceValue is null until then.
                    BalanceQuery.getUpdatedBalanceAsync();
                }
            }
            else
            {
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnClearedCall - ERRO - Linha invalida! Msg:" + Msg + ", lineId:" + lineId.ToString());
            }
        }

        /// <summary>
        /// Tries to open the file for exclusive read and write and reports true when that raises an
        /// IOException. Other exceptions, such as UnauthorizedAccessException for a read-only file,
        /// are not caught and reach the caller.
        /// </summary>
        public static bool IsFileinUse(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist(has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        /// This callback is dispatched when DTMF has been received.
        // @param[in] tone - received DTMF
        // @param[in] connectionId - connection identifier
        // @param[in] lineId - line identifier
        private static void OnToneReceived(int tone, int connectionId, int lineId)
        {
        }

        /// This callback is dispatched when microphone or speaker
        /// volume has been updated. VolumeUpdateSubscribed property must be
        /// set before
        /// @param[in] IsMicrophone - shows that level is updated for
        /// microphone or speaker
        /// @param[in] level - volume level (0..100)
        private static void OnVolumeUpdated(int IsMicrophone, int level)
        {
        }

        /// This callback is dispatch when ready to
        /// play(isHeld=0) or on hold(isHeld=1)
        /// @param[in] LineId - line identifier
        /// @param[in] isHeld - callee state
        private static void OnHoldCall(int LineId, int isHeld)
        {
            // Stores the SDK's hold state on the matching Linha. The state counts as held for any
            // isHeld above zero, and events for unknown lines are dropped after logging.
            System.Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnHoldCall - Lineid: " + LineId.ToString() + ", isHeld:" + isHeld.ToString());
            if (isHeld == 1)
            {
                PhoneManager.log += "Linha " + LineId.ToString() + " - Em espera" + "\n";
            }
            else
            {
                PhoneManager.log += "Linha " + LineId.ToString() + " - Saiu da espera" + "\n";
            }

            Linha l = getLinhaSdkLineId(LineId);
            if (l == null) return;
            l.onHoldStatus = isHeld > 0;
            phoneFormRef.AtualizaGuiLinha(l);
        }

        /// This callback is dispatched when phone is registered or unregistered.
        /// @param[in] Msg - response message
        private static void OnRegistered(string Msg)
        {
            // Maps the SDK's registration message text onto StatusLogin. A success containing "200
            // OK" means registered, a success containing 408 means no response, and any other
            // success text means failed. "Registration removed" only logs and leaves the status
            // unchanged. Anything else is a failure.
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnRegistered - Msg: " + Msg);
            
            if (Msg.Contains("Registration success"))
            {
                lastRegisterError = "";
                if (Msg.Contains("Registration success: 200 OK"))
                {
                    PhoneManager.log += "REGISTRO - OK" + "\n";
                    PhoneManager.StatusLogin = PhoneManager.STATUS_REGISTRADO;
                }
                else
                if (Msg.Contains("408"))
                {
                    PhoneManager.log += "REGISTRO - SEM RESPOSTA" + "\n";
                    PhoneManager.StatusLogin = PhoneManager.STATUS_SEMRESPOSTA;
                }
                else
                {
                    PhoneManager.log += "REGISTRO - FALHA NO REGISTRO - " + Msg + "\n";
                    PhoneManager.StatusLogin = PhoneManager.STATUS_REGISTROFALHOU;
                }
            }
            else if (Msg.Contains("Registration removed"))
            {
                lastRegisterError = "";
                PhoneManager.log += "REGISTRO - Removido" + "\n";
            }
            else
            {
                PhoneManager.log += "REGISTRO - Falhou" + "\n";
                PhoneManager.StatusLogin = PhoneManager.STATUS_REGISTROFALHOU;
                // The error text is everything after the first colon. A message without a colon
                // gives IndexOf -1, so Substring(0) keeps the whole message.
                lastRegisterError = Msg.Substring(Msg.IndexOf(':') + 1);  
                // After a return from suspension, a DNS Timeout gets one network restart after a
                // 5-second sleep on the callback thread. Every failure clears the flag, so there
                // is at most one retry per suspension.
                if(retornouSuspensao && Msg.Contains("DNS Timeout"))
                {
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - OnRegistered - Falha DNS - Reiniciando Networking... ");
                    Thread.Sleep(5000);
                    VoipSDK.RestartNetworkSubsystem(true);
                    retornouSuspensao = false;
                }
                else
                {
                    retornouSuspensao = false;
                }
            }
        }

        /// This callback is dispatched when phone is unregistered.
        /// @param[in] Msg - response message
        private static void OnUnRegistered(string Msg)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnUnRegistered - Msg: " + Msg);
            PhoneManager.log += "OnUnRegistered - MSG:" + Msg + "\n";
        }

        /// This callback is dispatched when PlayFile is completed
        /// @param[in] Msg - response message
        private static void OnPlayFinished(string Msg)
        {
            PhoneManager.log += "OnPlayFinished - Msg:" + Msg + "\n";
            string busIn = "Reprodução finalizou na linha: ";
            if (Msg.IndexOf(busIn) == 0)
            {
                string ct = Msg.Substring(busIn.Length);
            }
        }

        /// <summary>
        /// Ties an SDK connection to a Linha. It first looks for the line already holding this
        /// connection id, then linhas[lineId - 1], then the first idle line when that one is
        /// missing or busy with an answered call. With no line free, a history row with status 486
        /// (SIP Busy Here) is written and the call is rejected.
        /// </summary>
        private static void OnEstablishedConnection(string addrFrom, string addrTo, int connectionId, int lineId)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnEstablishedConnection - addrFrom: " + addrFrom + ", addrTo:" + addrTo + ", connectionId:" + connectionId.ToString() + ", lineId:" + lineId.ToString());
            Linha linha = getLinhaSdkConnectionId(connectionId);
            if (linha == null)
            {
                linha = getLinhaId(lineId - 1);
                if (linha == null || linha.status == Linha.LINHA_ATENDIDO)
                {
                    linha = getLinhaDisponivel();
                    if (linha == null)
                    {
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnEstablishedConnection - Chamada recusada, nenhuma linha disponível.");
                        CDR cdrData = new CDR();
                        cdrData.origem = addrFrom;
                        cdrData.destino = addrTo;
                        cdrData.datahoraUnixtime = Utils.UnixTimeNow();
                        cdrData.chamada_recebida = 1;
                        cdrData.status = 486;
                        if (!File.Exists(callHistoryFileName))
                        {
                            try
                            {
                                File.Create(callHistoryFileName).Close();
                            }
                            catch (Exception)
                            {
                                Console.WriteLine("Erro acessando histórico de chamadas - " + callHistoryFileName);
                                log += "ERRO - Erro acessando arquivo de historico das chamadas.\n";
                            }
                        }
                        String line;
                        System.IO.FileInfo ci = new System.IO.FileInfo(callHistoryFileName);
                        while (IsFileinUse(ci))
                        {
                            Thread.Sleep(250);
                        }
                        List<String> contents = new List<String>();
                        try
                        {
                            System.IO.StreamReader file = new System.IO.StreamReader(callHistoryFileName);
                            while ((line = file.ReadLine()) != null)
                            {
                                contents.Add(line);
                            }
                            // Same 100-row cap as OnClearedCall: the newest 99 existing rows plus
                            // the refused call.
                            while (contents.Count > 99)
                            {
                                contents.RemoveAt(0);
                            }
                            file.Close();
                            file.Dispose();
                        }
                        catch (System.IO.IOException)
                        {
                            Console.WriteLine("Não foi possivel ler o arquivo(3) - " + callHistoryFileName);
                            log += "ERRO - Não foi possível ler o arquivo de histórico de chamadas(3).\n";
                        }
                        while (IsFileinUse(ci))
                        {
                            Thread.Sleep(1000);
                        }
                        try
                        {
                            using (System.IO.StreamWriter file = new System.IO.StreamWriter(callHistoryFileName))
                            {
                                foreach (String texto in contents)
                                {
                                    file.WriteLine(texto);
                                }
                                file.WriteLine(String.Format("{0},{1},{2},{3},{4},{5},{6}",
                                    cdrData.origem,
                                    cdrData.destino,
                                    cdrData.datahoraUnixtime,
                                    cdrData.duracao,
                                    cdrData.status,
                                    _gravacaoLigacaoPath,
                                    cdrData.chamada_recebida
                                    ));
                                file.Close();
                                file.Dispose();
                            }
                        }
                        catch (System.IO.IOException)
                        {
                            Console.WriteLine("Não foi possivel escrever o arquivo(3) - " + callHistoryFileName);
                            log += "ERRO - Não foi possível escrever no arquivo de histórico de chamadas(3).\n";
                        }
                        VoipSDK.RejectCallLine(lineId);
                        return;
                    }
                }
                // Addresses and connection id are recorded only when the line was not found by
                // connection id, so a repeated event for a known connection keeps the original
                // values.
                linha.origem = addrFrom;
                linha.destino = addrTo;
                linha.sdkConnId = connectionId;
                linha.sdkConnListId.Add(connectionId); // adicionando outra conexão a linha.
            } 
            // The SDK line id is stored in every path that reaches here, and OnEstablishedCall,
            // OnIncomingCall and OnClearedCall later look the line up by it.
            linha.sdkLineId = lineId;
            
            

            PhoneManager.log += "OnEstablishedConnection - addrFrom:" + addrFrom + " - addrTo:" + addrTo + " - Connid: " + connectionId.ToString() + " - lineId:" + lineId.ToString() + "\n";
        }

        /// <summary>
        /// Stops any recording and drops the line's connection ids. sdkLineId is kept, because
        /// OnClearedCall finds the line through it to write the history row.
        /// </summary>
        private static void OnClearedConnection(int connectionId, int lineId)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnClearedConnection - connectionId:" + connectionId.ToString() + ", lineId:" + lineId.ToString());
            PhoneManager.log += "OnClearedConnection - ConnId:" + connectionId.ToString() + " - lineId:" + lineId.ToString() + "\n";
            Linha linha = getLinhaSdkConnectionId(connectionId);
            if (linha != null)
            {
                if (linha.isRecording)
                {
                    PhoneManager.VoipSDK.StopRecording();
                }
                linha.sdkConnId = -1;
                linha.sdkConnListId.Clear();
                if(linha.incommingFormRef != null)
                {
                    linha.incommingFormRef.Close();
                }
            }
        }

        /// <summary>
        /// Returns true for any message that parses as XML up to an isComposing element or the end
        /// of input. Plain chat text raises XmlException at the first character and returns false.
        /// Well-formed XML of any kind counts as true, not only typing notifications.
        /// </summary>
        private static bool TryParseXml(string xml)
        {
            try
            {
                XmlReader reader = XmlReader.Create(new System.IO.StringReader(xml));
                reader.ReadToFollowing("isComposing");
                return true;
            }
            catch (XmlException e)
            {
                System.Console.WriteLine("Error parsing XML" + e.ToString() );
                return false;
            }
        }

        /// <summary>
        /// Only non-XML messages are shown. The text is added to every open chat window whose
        /// address contains the sender or is contained in it. When no window matches, a new
        /// VideoConferenceForm is opened for the sender.
        /// </summary>
        private static void OnTextMessageReceived(string from, string message)
        {
            System.Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnTextMessageReceived - from:" + from.ToString() + ", message:" + message.ToString());
            PhoneManager.log += "OnTextMessageReceived - From:" + from + " - Message:" + message + "\n";

            if (TryParseXml(message) == false)
            {
                if (from.Contains("<"))
                {
                    if (from.Split('<')[0].Contains(">"))
                    {
                        from.Split('<')[0]
                            .Remove(from.IndexOf('>'), 1)
                            .Remove(from.LastIndexOf(':'));
                    }
                    else
                    {
                        from.Split('<')[1]
                            .Remove(from.Split('<')[1].IndexOf('>'), 1)
                            .Remove(from.Split('<')[1].LastIndexOf(':'));
                    }
                }
                else
                {
                    from.Remove(from.LastIndexOf(':'));
                }

                bool chatOpen = false;

                foreach (VideoConferenceForm window in PhoneManager.activeChatsWindows)
                {
                    if (window.address.Contains(from) || from.Contains(window.address))
                    {
                        window.lvChat.Items.Add(from + ": " + message);
                        chatOpen = true;
                    }
                }

                if (chatOpen == false)
                {
                    VideoConferenceForm chat = new VideoConferenceForm(from);
                    chat.Show();
                    chat.lvChat.Items.Add(from + ": " + message);
                }

            }
        }

        /// <summary>
        /// Shows the result of a sent message in every chat window whose address contains the
        /// reported address. Success adds the window's lastSentMessage, and failure adds the
        /// reason.
        /// </summary>
        private static void OnTextMessageSentStatus(string address, string reason, int bSuccess)
        {
            System.Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnTextMessageSentStatus - address:" + address.ToString() + ", reason:" + reason.ToString() + ", bSucess:" + bSuccess.ToString());
            PhoneManager.log += "OnTextMessageSentStatus - Address:" + address + " - Reason:" + reason +" - Bsucess:" + bSuccess.ToString() + "\n";

            foreach (VideoConferenceForm window in PhoneManager.activeChatsWindows)
            {
                if (window.address.Contains(address))
                {
                    // Convert.ToBoolean on an int treats any nonzero value as success.
                    if (Convert.ToBoolean(bSuccess))
                    {
                        window.lvChat.Items.Add(window.lastSentMessage);
                    }
                    else
                    {
                        window.lvChat.Items.Add("Falha ao enviar: " + reason);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the SDK's transfer results. For both "Redirect Failure" and "Redirect Success",
        /// the third space-separated token after the prefix is parsed as a line id and that line is
        /// hung up. A non-numeric token makes int.Parse throw.
        /// </summary>
        private static void OnPhoneNotify(string message)
        {
            System.Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - OnPhoneNotify - message:" + message.ToString());
            if (message.Contains("Redirect Failure"))
            {
                // The last three characters of the message are logged alongside the full text.
                PhoneManager.log += "Transferencia Falhou - " + message.Substring(message.Length - 3) + "\n"+message+"\n";
                String output = "Redirect Failure. Connection: ";
                var res = message.Substring(output.Length).Split(' ');
                PhoneManager.log += "Deslingando chamada... \n";
                PhoneManager.VoipSDK.HangUpCallLine(int.Parse(res[2]));
            }
            else if (message.Contains("Redirect Success"))
            {
                PhoneManager.log += "Transferencia efetuada.\n";

                String output = "Redirect Success. Connection: ";
                var res = message.Substring(output.Length).Split(' ');
                PhoneManager.VoipSDK.HangUpCallLine(int.Parse(res[2]));
            }
        }

        private static void OnRemoteAlerting(int connectionId, int responseCode, string reasonMsg)
        {
            System.Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" - OnRemoteAlerting - connectionId:" + connectionId.ToString()+ ", responseCode:" + responseCode.ToString() + ", reasonMsg:" + reasonMsg.ToString());
            PhoneManager.log += "Recebido SIP " + responseCode.ToString() + " - " + reasonMsg + "\n";

            // 180 Ringing and 183 Session Progress both mark the outgoing line as ringing. Other
            // provisional codes are only logged.
            if (responseCode == 180 || responseCode == 183)
            {
                Linha l = getLinhaSdkConnectionId(connectionId);
                if (l != null)
            {
                l.status = Linha.LINHA_RING;
                phoneFormRef.AtualizaGuiLinha(l);
            }
        }
        }

        /// <summary>
        /// Retorna a linha atual selecionada da PhoneForm
        /// </summary>
        /// <returns>Linha</returns>
        public static Linha getLinhaAtual()
        {
            // Indexes linhas directly, so a linhaSelecionada outside the list throws.
            return PhoneManager.linhas[PhoneManager.linhaSelecionada];
        }

        /// <summary>
        /// Retorna *a* linha disponível
        /// </summary>
        /// <returns></returns>
        public static Linha getLinhaDisponivel()
        {
            // Returns the first line with status PARADO, or null. Lines still in LINHA_FINALIZANDO
            // are not counted as free.
            foreach (Linha linha in PhoneManager.linhas)
            {
                if (linha.status == Linha.LINHA_PARADO)
                {
                    return linha;
                }
            }
            return null;
        }

        /// <summary>
        /// Encontra a linha com o id indicado
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Linha getLinhaId(int id)
        {
            // Only the upper bound is checked. The -1 that OnEstablishedConnection passes for an
            // SDK line id of 0 throws ArgumentOutOfRangeException.
            if (id < PhoneManager.linhasAtivas)
            {
                return PhoneManager.linhas[id];
            }
            return null;
        }

        /// <summary>
        /// Encontra a linha com o sdkLineId indicado.
        /// </summary>
        /// <param name="sdkLineId"></param>
        /// <returns></returns>
        public static Linha getLinhaSdkLineId(int sdkLineId)
        {
            // First match wins. Because unused lines keep sdkLineId -1, a lookup with -1 returns
            // the first line without an SDK line.
            foreach (Linha linha in PhoneManager.linhas)
            {
                if (linha.sdkLineId == sdkLineId)
                {
                    return linha;
                }
            }
            return null;
        }

        /// <summary>
        /// <para>Encontra a Linha com o sdkConnectionId Indicado.</para>
        /// 
        /// </summary>
        /// <param name="sdkConnectionId"></param>
        /// <returns></returns>
        public static Linha getLinhaSdkConnectionId(int sdkConnectionId)
        {
            // Matches the current connection id or any id in the line's connection list. As with
            // line ids, a lookup with -1 returns the first line whose sdkConnId is -1.
            foreach (Linha l in PhoneManager.linhas)
            {
                if (l.sdkConnId == sdkConnectionId)
                {
                    return l;
                }
                else if (l.sdkConnListId.IndexOf(sdkConnectionId) != -1)
                {
                    return l;
                }
            }
            return null;
        }

        /// <summary>
        /// Transfere a Linha Atual pra outro lugar.
        /// </summary>
        /// <param name="Address"></param>
        public static void TransferCall(string Address)
        {
            // Hands the transfer to the SDK for its current line. Success or failure arrives later
            // through OnPhoneNotify, which hangs up the line.
            VoipSDK.TransferCall(Address);
        }

        public static void JoinConference(Linha linha)
        {

        }

        /// <summary>
        /// Salvar a configuração do softphone
        /// </summary>
        public static void SalvarConfig()
        {
            // Builds the config text as the SDK's StoreAsStr output followed by one line per
            // setting, then encrypts it with crypt_file_pass and overwrites the file in
            // configFolder. The key names and formats here must match the parsing in initialize().
            // Saving also updates the Windows startup registration.
            dominio = VoipSDK.Config.RegDomain;
            usuario = VoipSDK.Config.RegUser;
            senha = VoipSDK.Config.RegPass;
        
            //Criptografar essa String - efetivamente retornando um arquivo criptografado.
            String pConfig = VoipSDK.Config.StoreAsStr();

            String tCFG = pConfig;
            
                // salvarsenha, mostralog and bloqueioAtaqueSIP are written only when on. On load,
                // a missing marker means off.
                if(PhoneManager.SalvaSenha == true) tCFG = tCFG + "salvarsenha" + "\n";
                if (PhoneManager.inicializaComSistema == true)
                {
                    tCFG = tCFG + "inicializaComSistema=enable" + "\n";
                    Utils.registraIniciarComWindows(nome);
                }
                else
                {
                    tCFG = tCFG + "inicializaComSistema=disable" + "\n";
                    Utils.removeRegistroIniciarComWindows(nome);
                }
                                
                if (PhoneManager.MostrarLog == true) tCFG = tCFG + "mostralog"+"\n";
                if (PhoneManager.bloqueioAtaqueSIP == true) tCFG = tCFG + "bloqueioAtaqueSIP" + "\n";
                if (PhoneManager.popupSobreposicao == true)
                {
                    tCFG = tCFG + "popupSobreposicao=enable" + "\n";
                }
                else
                {
                    tCFG = tCFG + "popupSobreposicao=disable" + "\n";
                }

                tCFG = tCFG + "dominioDigitadoUsuario=" + PhoneManager.dominioDigitadoUsuario + "\n";
                tCFG = tCFG + "tokenValidado=" + PhoneManager.tokenValidado + "\n";
                tCFG = tCFG + "tokenTentativas=" + PhoneManager.tokenTentativas + "\n";
                // Written as "jsonConfig = " with spaces, which the Remove(0, 12) in initialize()
                // depends on. The serialized JSON must stay on one line, because each key is cut
                // at the next newline.
                tCFG = tCFG + "jsonConfig = " + JsonConvert.SerializeObject(serverConfig) + "\n";
                tCFG = tCFG + "teclaAUX=" + PhoneManager.teclaAUX + "\n";
                tCFG = tCFG + "senhaAcessoConfig=" + PhoneManager.senhaAcessoConfig + "\n";
                tCFG = tCFG + "caminhoContatos=" + PhoneManager.contactsFileName + "\n";
                tCFG = tCFG + "recordPath=" + PhoneManager.recordPath + "\n";
                tCFG = tCFG + "bloquearEditContatos=" + PhoneManager.contactsLeitura +"\n";
                tCFG = tCFG + "ignoraVersao=" + PhoneManager.ignoraVersao + "\n";
                // Volumes come last, after the JSON, so the last '}' that initialize() searches
                // for still belongs to the JSON unless a later value contains one.
                tCFG = tCFG + "speakerVolume="+PhoneManager.spkVolume+"\n";
                tCFG = tCFG + "micVolume=" + PhoneManager.micVolume + "\n";

                string cText = RijndaelManagedEncryption.Encrypt(tCFG, crypt_file_pass);

                StreamWriter w = new StreamWriter(PhoneManager.configFolder + PhoneManager.cfgFileName, false);
                w.Write(cText);
                w.Close();
        }

        /// <summary>
        /// Posts version=&lt;current version&gt; as form data and returns the response body, or an
        /// empty string when sending fails or the response raises IOException or WebException. The
        /// request runs synchronously and blocks the caller. Other exceptions from GetResponse
        /// propagate.
        /// </summary>
        public static string VersionCheckUpdates()
        {

            string postData = "version=" + version;
            var data = Encoding.UTF8.GetBytes(postData);

            WebRequest request = WebRequest.Create(new Uri(uri_version_check));
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = data.Length;
            try
            {
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            catch (Exception)
            {
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - Erro consultando versão 1.");
                return "";
            }
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    var encoding = Encoding.UTF8;
                    try
                    {
                        // Uses the charset from the response headers when it names an encoding
                        // .NET knows. An unknown name raises ArgumentException, which leaves UTF-8
                        // in place.
                        if (response != null && !string.IsNullOrEmpty(response.CharacterSet))
                        {
                            encoding = Encoding.GetEncoding(response.CharacterSet);
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                    var responseStream = response.GetResponseStream();
                    string responseString = "";
                    using (var reader = new StreamReader(responseStream, encoding))
                    {
                        responseString = reader.ReadToEnd();
                    }
                    return responseString;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is WebException)
            {
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - Erro consultando versão 2.");
            }
            return "";
        }

        private class Contato
        {
            public String nome = "";
            public String empresa = "";
            public String telefone1 = "";
            public String telefone2 = "";
            public String email = "";
        }

        /// <summary>
        /// One history entry. duracao stays 0 unless the call was answered, and status carries
        /// either 200 or the SIP code the SDK reported.
        /// </summary>
        private class CDR
        {
            public String origem;
            public String destino;        
            public long datahoraUnixtime;
            public int duracao;
            public int status;
            public int chamada_recebida;
        }

        /// <summary>
        /// Per-line call state shared by the SDK callbacks and the form. status takes the LINHA_
        /// constants: PARADO when idle, LIGANDO, RING after 180/183, ATENDIDO once answered,
        /// RECEBENDO while an incoming call rings, and FINALIZANDO after OnClearedCall.
        /// </summary>
        public class Linha
        {
            public const int LINHA_PARADO = 0;
            public const int LINHA_LIGANDO = 1;
            public const int LINHA_RING = 2;
            public const int LINHA_ATENDIDO = 3;
            public const int LINHA_RECEBENDO = 4;
            public const int LINHA_FINALIZANDO = 5;

            public int sdkLineId = -1; // AbtoVoip line id
            public int sdkConnId = -1; // AbtoVoip connection id
            public List<int> sdkConnListId = new List<int>(); // AbtoVoip id de chamada

            public int id; // phoneformId (indice na phonemanager.linhas)
            public String origem      = "";
            public String destino     = "";
            public long horaInicio  = 0;
            public long horaFim     = 0;
            public bool originouChamada;

            /// <summary>
            /// Only getLinhaDisponivel treats PARADO as free, and finalize() hangs up every line in
            /// any other state.
            /// </summary>
            public int status;
            public int guiStatus;
            public bool isRecording;
            public Linha conferenciaLinha;

            public int sipResponseCode;
            /// <summary>
            /// onHoldStatus mirrors the SDK's OnHoldCall report. onHoldForced records only holds
            /// placed by AlternaChamadaParaLinha, so it can resume them later.
            /// </summary>
            public bool onHoldStatus;
            public bool onHoldForced;
            public bool isVideoCall;

            public IncomingForm incommingFormRef = null;
            public VideoConferenceForm videoFormRef = null;

            public Linha(int _id)
            {
                this.id = _id;
            }
        }

        private delegate void ActivateSDK_Delegate(object sender, EventArgs e);
    }
}
