using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace EvlaFen
{
    static class Program
    {
        /// <summary>
        /// Ponto de entrada: registra o softphone para links tel:, sip: e callto: e abre o login.
        /// Um link recebido vai para PhoneManager.tempCommFile; se o softphone já está aberto,
        /// é ele quem disca, e este processo termina.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Utils.registraURISchema(Application.ExecutablePath);
            if (args.Length > 0)
            {
                RecebeLink(args[0]);
            }
            if (SoftphoneEmExecucao() && args.Length > 0)
            {
                return;
            }
            Application.Run(new LoginForm());
        }

        /// <summary>
        /// Grava o número do link (tel:123, sip:123@host, callto:123) em PhoneManager.tempCommFile.
        /// </summary>
        internal static void RecebeLink(string link)
        {
            string numero = Regex.Replace(Uri.UnescapeDataString(link), "^(tel|sip|callto):(//)?", "", RegexOptions.IgnoreCase);
            File.WriteAllText(PhoneManager.tempCommFile, numero.Split('@')[0].Trim());
        }

        /// <summary>
        /// Confere pelo arquivo de pid, entre processos, se outro softphone está aberto; se não, registra este.
        /// </summary>
        private static bool SoftphoneEmExecucao()
        {
            string pidFile = PhoneManager.configFolder + "softphone.pid";
            Process atual = Process.GetCurrentProcess();
            try
            {
                Process outro = Process.GetProcessById(int.Parse(File.ReadAllText(pidFile)));
                // Um pid reaproveitado por outro processo começou depois de o arquivo ser escrito.
                if (outro.Id != atual.Id && !outro.HasExited && outro.StartTime <= File.GetLastWriteTime(pidFile))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            File.WriteAllText(pidFile, atual.Id.ToString());
            return false;
        }
    }
}
