/*
 * Static helpers for a Windows desktop client. They cover Unix-time conversion, toggling a
 * control's visibility with a native window animation, MD5 hex digests, and registering or
 * removing a tel/sip/callto protocol handler and a per-user startup entry in the registry. They
 * also derive a short hardware fingerprint from WMI and copy operating-system details from WMI
 * into PhoneManager's static fields. The members don't call one another and share only
 * PhoneManager.nome and PhoneManager's OS fields. The URI-scheme helpers catch every exception and
 * log it to the console, while the startup helpers only report a missing Run key there.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace EvlaFen
{
    public class Utils
    {
        [DllImport("user32.dll")]
        private static extern bool AnimateWindow(IntPtr handle, int msec, int flags);

        /// <summary>
        /// The cast truncates fractional seconds. Mixing UtcNow with an epoch of unspecified Kind
        /// is harmless because DateTime subtraction ignores Kind.
        /// </summary>
        public static long UnixTimeNow()
        {           

            // Conversão de unix timeStamp

            var timespan = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
            return (long)timespan.TotalSeconds;
        }

        /// <summary>
        /// Fractional seconds are kept, and the result is converted to local time, so 0 yields
        /// midnight of 1 January 1970 shifted by the local offset.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime( double unixTimeStamp )
        {
            // Unix timestamp is seconds past epoch
            System.DateTime dtDateTime = new DateTime(1970,1,1,0,0,0,0, System.DateTimeKind.Utc);
            dtDateTime = dtDateTime.AddSeconds( unixTimeStamp ).ToLocalTime();
            return dtDateTime;
        }

        /// <summary>
        /// Eight entries, one per 45-degree sector, indexed in Animate by (angle % 360) / 45.
        /// </summary>
        private static int[] dirmap = new int[] { 0x0001, 0x0005, 0x0004, 0x0006, 0x0002, 0x000A, 0x0008, 0x0009 };
        /// <summary>
        /// Indexed by the Effect ordinal, so the entry order must match the declaration order of
        /// Effect.
        /// </summary>
        private static int[] effmap = new int[] { 0x00000, 0x40000, 0x00010, 0x80000 };

        public enum Effect
        {
            Roll,       //  value = 0
            Slide,      //  value = 1
            Center,     //  value = 2
            Blend       //  value = 3
        }

        /// <summary>
        /// Runs the native animation and then flips ctl.Visible, so each call hides a shown control
        /// or shows a hidden one.
        /// </summary>
        public static void Animate(Control ctl, Effect effect, int msec, int angle)
        {
            int flags = effmap[(int)effect];
            if (ctl.Visible)
            {
                flags |= 0x10000;
                // Hiding uses the opposite direction. For example, angle 90 on a visible control
                // becomes 270, 270 / 45 = 6, so dirmap[6] = 0x0008 is used, whereas a hidden
                // control with angle 90 gets dirmap[2] = 0x0004.
                angle += 180;
            }
            else
            {
                // A hidden top-level control gets an extra bit, while a hidden child control with
                // Blend is rejected with ArgumentException before any native call.
                if (ctl.TopLevelControl == ctl) flags |= 0x20000;
                else if (effect == Effect.Blend) throw new ArgumentException();
            }
            // angle must be non-negative, because a negative remainder would index outside dirmap.
            flags |= dirmap[(angle % 360) / 45];            
            if (!AnimateWindow(ctl.Handle, msec, flags))
                throw new Exception("Animation failed");
            // Visible is changed only after the native call succeeds, so a failed animation leaves
            // it as it was.
            ctl.Visible = !ctl.Visible;
        }

        /// <summary>
        /// ASCII encoding turns each non-ASCII character into '?', so strings differing only in
        /// such characters hash alike. The result is always 32 lowercase hex digits, two per hash
        /// byte.
        /// </summary>
        public static string MD5Hash(string text)
        {
            MD5CryptoServiceProvider md = new MD5CryptoServiceProvider();

            //compute hash from the bytes of text  
            md.ComputeHash(ASCIIEncoding.ASCII.GetBytes(text));

            //get hash result after compute it  
            byte[] result = md.Hash;

            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                //change it into hex  
                strBuilder.Append(result[i].ToString("x2"));
            }

            return strBuilder.ToString();
        }

        public static void registraURISchema(string caminhoExecutavel)
        {
            try
            {
                Registry.SetValue(@"HKEY_CLASSES_ROOT\tel", string.Empty, @"TEL:Belderia Softphone", RegistryValueKind.String);
                Registry.SetValue(@"HKEY_CLASSES_ROOT\tel", @"URL Protocol", string.Empty, RegistryValueKind.String);

                //Inserindo path da aplicação
                string path = @"""" + caminhoExecutavel + @""" ""%1""";
                // The command quotes the executable path and passes the launched URI as the quoted
                // %1 argument.
                Registry.SetValue(@"HKEY_CLASSES_ROOT\tel\shell\open\command", string.Empty, path, RegistryValueKind.String);
                // Only Windows NT reporting version 6.2.9200 or higher also gets the HKLM class,
                // capability and registered-application entries, all keyed by PhoneManager.nome.
                Version winVersion = new Version(6, 2, 9200, 0);

                // In Windows 8 and above, the way to register is different.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= winVersion)
                {
                    //Register Classes
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\" + PhoneManager.nome, string.Empty, @"TEL:Belderia Softphone", RegistryValueKind.String);

                    //Inserindo path da aplicação
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\" + PhoneManager.nome + @"\shell\open\command", string.Empty, path, RegistryValueKind.String);

                    //Register Capabilities
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\" + PhoneManager.nome + @"\Capabilities\URLAssociations", @"tel", PhoneManager.nome, RegistryValueKind.String);
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\" + PhoneManager.nome + @"\Capabilities\URLAssociations", @"sip", PhoneManager.nome, RegistryValueKind.String);
                    // tel, sip and callto all point to the same class name, so one open command
                    // serves the three schemes.
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\" + PhoneManager.nome + @"\Capabilities\URLAssociations", @"callto", PhoneManager.nome, RegistryValueKind.String);

                    //Register Application
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\RegisteredApplications", PhoneManager.nome, @"SOFTWARE\" + PhoneManager.nome + @"\Capabilities", RegistryValueKind.String);
                }

            }
            catch (Exception ex)
            {
                // Any exception stops the remaining writes and is only logged, so earlier writes
                // stay in place and the caller cannot tell a partial registration from a full one.
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @" - Erro registrando URI Schema. " + ex.ToString());
            }

        }

        /// <summary>
        /// Removes only the HKLM entries from the newer-Windows branch; the HKCR tel keys written
        /// by registraURISchema are left untouched.
        /// </summary>
        public static void apagaURISchema()
        {
            try
            {
                Version winVersion = new Version(6, 2, 9200, 0);
                if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= winVersion)
                {
                    // DeleteSubKeyTree throws when the key is absent, so the later deletions are
                    // skipped and the failure is just logged.
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Classes\" + PhoneManager.nome);
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\" + PhoneManager.nome);

                    using (RegistryKey appRegister = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RegisteredApplications", true))
                    {
                        if (appRegister != null)
                            appRegister.DeleteValue(PhoneManager.nome);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @" - Erro apagando URI Schema. " + ex.ToString());
            }
        }

        /// <summary>
        /// registerName is only the value name; the value is always the quoted path of the running
        /// executable.
        /// </summary>
        public static void registraIniciarComWindows(string registerName)
        {
            //
            // Let's start with the given process at the end of the Windows loading process
            //
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
            {
                if (rk != null)
                {
                    rk.SetValue(registerName, "\"" + Application.ExecutablePath + "\"");
                    rk.Close();
                }
                else
                {
                    Console.WriteLine("Não foi possivel inserir o softphone na inicialização do Windows ");
                }
                    
            }
        }

        public static void removeRegistroIniciarComWindows(string registerName)
        {
            //This part will remove the startup option from the process, so it won't be started at any time on the Windows loading process
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
            {
                if (rk != null)
                {
                    // Passing false makes removal of an absent value a no-op instead of an
                    // exception.
                    rk.DeleteValue(registerName, false);
                    rk.Close();
                }
                else
                {
                    Console.WriteLine("Não foi possivel remover o softphone da inicialização do Windows ");
                }
            }
        }

        /// <summary>
        /// Hashes the first four characters of each processor's ProcessorId and each BIOS Version
        /// into a short string. WMI is queried on a pool thread, but the method blocks until that
        /// work is done.
        /// </summary>
        public static async Task<String> ReturnHardwareID()
        {
            System.Threading.Tasks.Task readHashCPU;

            // sb is filled inside the task and read only after WaitAll, so it is never accessed
            // concurrently.
            StringBuilder sb = new StringBuilder();

            //Recuperando informações do processador e da BIOS
            readHashCPU = System.Threading.Tasks.Task.Run(() =>
            {
                //Inserindo o ID do processador no String Builder
                ManagementClass mcpu = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = mcpu.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    try
                    {
                        // A null property or a value shorter than four characters throws and is
                        // silently skipped, so that device adds nothing.
                        sb.Append(mo.Properties["ProcessorId"].Value.ToString().Substring(0, 4));
                    }
                    catch (Exception)
                    {

                    }
                }

                //Inserindo o BIOS Version no String Builder
                ManagementObjectSearcher searcherBios = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
                foreach (ManagementObject mo in searcherBios.Get())
                {
                    try
                    {
                        sb.Append(mo.Properties["Version"].Value.ToString().Substring(0, 4));
                    }
                    catch (Exception)
                    {

                    }
                }
            });

            //Aguarda tudo terminar
            Task.WaitAll(readHashCPU);

            //fazendo o hash do resultado gerado
            var bytes = Encoding.UTF8.GetBytes(sb.ToString());
            // SHA-256 yields 32 bytes, which is 44 Base64 characters, and Substring(25) keeps the
            // last 19. Even with nothing read from WMI, the hash of the empty string still yields
            // a value.
            String resultado = Convert.ToBase64String(SHA256.Create().ComputeHash(bytes)).Substring(25);
            
            // The result is already computed, so the returned task is complete and awaiting it
            // adds no asynchrony.
            return await Task.FromResult(resultado);
        }

        /// <summary>
        /// Each returned instance overwrites the PhoneManager fields, so the last one wins. A null
        /// property throws NullReferenceException, which is not caught here.
        /// </summary>
        public static void getOperatingSystemData()
        {
            using (ManagementObjectSearcher stmt = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
            {
                ManagementObjectCollection mObject = stmt.Get();
                if (mObject != null)
                {
                    foreach (ManagementObject mgObject in mObject)
                    {
                        //It will write the data
                        Console.WriteLine("OS Execution: " + mgObject["Caption"].ToString());
                        PhoneManager.osName = mgObject["Caption"].ToString();

                        Console.WriteLine("OS Architecture: " + mgObject["OSArchitecture"].ToString());
                        PhoneManager.osBits = mgObject["OSArchitecture"].ToString();

                        Console.WriteLine("OS Version: " + mgObject["Version"].ToString());
                        PhoneManager.osVersion = mgObject["Version"].ToString();

                        Console.WriteLine("OS Build Number: " + mgObject["BuildNumber"].ToString());
                        PhoneManager.osBuild = mgObject["BuildNumber"].ToString();
                    }
                }
            }
        }
    }
}
