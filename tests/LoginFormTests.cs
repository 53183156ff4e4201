/*
 * Exercises the login window through its controls. The tests cover the rounded input panels, the
 * messages for missing fields, an unknown domain and a wrong password, and a registration that the
 * licence check then stops. They also cover the gear button's log option and the update notice.
 * Each test acts on the shared App.Login form, and most call App.Logout first so an earlier
 * session does not carry over. The last test instead starts the program as a separate mono process
 * whose HOME holds saved settings, then starts a second process with a tel: link and checks that
 * the first one gets the number.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EvlaFen.Tests
{
    public class LoginFormTests
    {
        /// <summary>
        /// Sets all three login fields at once. An empty string is allowed and is how the
        /// missing-field case is built.
        /// </summary>
        private static void Fill(string domain, string account, string password)
        {
            Ui.Get<TextBox>(App.Login, "textLoginDominio").Text = domain;
            Ui.Get<TextBox>(App.Login, "textLoginContaSip").Text = account;
            Ui.Get<TextBox>(App.Login, "textLoginSenha").Text = password;
        }

        /// <summary>
        /// Looked up again on each access, so each read reflects the label's current text.
        /// </summary>
        private static Label Error
        {
            get { return Ui.Get<Label>(App.Login, "textoErroLogin"); }
        }

        [Fact]
        public void LoginWindowOpensWithRoundedFields()
        {
            Ui.Run(() =>
            {
                Assert.True(App.Login.IsHandleCreated);
                foreach (string name in new[] { "panelDominio", "panelContaSip", "panelSenha" })
                {
                    Panel panel = Ui.Get<Panel>(App.Login, name);
                    Assert.NotNull(panel.Region);
                    // A region with rounded corners leaves the top-left pixel outside and the
                    // centre inside. For example, a 200x40 panel is checked at (0,0) and at
                    // (100,20).
                    Assert.False(panel.Region.IsVisible(new Point(0, 0)), name + " corner");
                    Assert.True(panel.Region.IsVisible(new Point(panel.Width / 2, panel.Height / 2)), name + " centre");
                }
            });
        }

        [Fact]
        public void LoginRefusesMissingFieldsAndUnknownDomain()
        {
            Ui.Run(() =>
            {
                App.Logout();
                App.Login.Show();
                Fill(App.Domain, "", "senha1001");
                // The account is left empty, so the form stops with the missing-fields message.
                Ui.Click(App.Login, "buttonEntrarEmulado");
                Assert.Equal("Informe os campos Conta, Domínio e Senha.", Error.Text);

                // A host under .invalid cannot resolve, so the domain check is the one that fails
                // here.
                Fill("nao-existe.invalid", "1001", "senha1001");
                Ui.Click(App.Login, "buttonEntrarEmulado");
                Assert.Equal("Não foi possível resolver o Domínio informado.", Error.Text);
            });
        }

        [Fact]
        public void WrongPasswordShowsTheServersReason()
        {
            Ui.Run(() =>
            {
                App.Logout();
                App.Login.Show();
                Ui.closedDialogs.Clear();
                Fill(App.Domain, "1001", "errada");
                Ui.Click(App.Login, "buttonEntrarEmulado");
                // The token dialog closes first with its refusal text. The login error carrying
                // the server's 401 reason shows later, so it is polled.
                Assert.StartsWith("TokenForm: Token inválido.", Ui.closedDialogs.Single());
                Assert.True(Ui.WaitFor(() => Error.Visible && Error.Text.StartsWith("Ocorreu um erro ao efetuar login")));
                Assert.Contains("401", Error.Text);
                Assert.Contains(PhoneManager.lastRegisterError, Error.Text);
            });
        }

        [Fact]
        public void RegisteredLoginEndsAtTheBlockedAccessNotice()
        {
            Ui.Run(() =>
            {
                App.Logout();
                App.Login.Show();
                Ui.closedDialogs.Clear();
                Fill(App.Domain, "1001", "senha1001");
                Ui.Click(App.Login, "buttonEntrarEmulado");
                // closedDialogs keeps the order the dialogs closed in: index 0 is the token
                // refusal and index 1 is the blocked-access notice, which must contain the support
                // address.
                Assert.True(Ui.WaitFor(() => Ui.closedDialogs.Any(d => d.StartsWith("AvisoBloqueio"))));
                Assert.StartsWith("TokenForm: Token inválido.", Ui.closedDialogs[0]);
                Assert.Contains(PhoneManager.emailSuporte, Ui.closedDialogs[1]);
                Assert.Equal("Acesso bloqueado!", Error.Text);
                Assert.Equal(PhoneManager.STATUS_PARADO, PhoneManager.StatusLogin);
                // When access is blocked, no phone window may open and the login state returns to
                // stopped.
                Assert.Null(Ui.OpenForm<PhoneForm>());
            });
        }

        [Fact]
        public void GearButtonOptionShowsTheLog()
        {
            Ui.Run(() =>
            {
                App.Logout();
                App.Login.Show();
                // The handler is set up before the gear click that shows the dialog, so it ticks
                // the box and saves while the dialog is up.
                Ui.OnDialog<AdvancedLoginOptions>(f =>
                {
                    Ui.Get<CheckBox>(f, "checkMostrarLog").Checked = true;
                    Ui.Click(f, "btnSalvar");
                });
                Ui.Click(App.Login, "buttonConfig");
                Assert.True(PhoneManager.MostrarLog);
                Assert.True(Ui.Get<RichTextBox>(App.Login, "LogBox").Visible);

                Ui.OnDialog<AdvancedLoginOptions>(f =>
                {
                    Ui.Get<CheckBox>(f, "checkMostrarLog").Checked = false;
                    Ui.Click(f, "btnSalvar");
                });
                Ui.Click(App.Login, "buttonConfig");
                Assert.False(Ui.Get<RichTextBox>(App.Login, "LogBox").Visible);
            });
        }

        [Fact]
        public void UpdateCheckShowsTheNewVersion()
        {
            Ui.Run(() =>
            {
                // The test does not open the notice itself, so it waits for one to appear.
                Assert.True(Ui.WaitFor(() => Ui.OpenForm<VersionCheck>() != null));
                VersionCheck f = Ui.OpenForm<VersionCheck>();
                Assert.Equal("1.0.55", f.novaVersao);
                Assert.Contains("1.0.55", f.lblAddress.Text);
                Assert.Contains("1.0.55", f.textChangelog.Text);
                f.Close();

                // An update server answering with a body that is not JSON shows no window and no error.
                string uri = PhoneManager.uri_version_check;
                PhoneManager.uri_version_check = "https://vendor.example/painel/balance_query.php";
                try
                {
                    // timerCheckUpdate is non-public, so reflection calls it with a null sender
                    // and empty event arguments.
                    typeof(LoginForm).GetMethod("timerCheckUpdate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(App.Login, new object[] { null, EventArgs.Empty });
                    Assert.Null(Ui.OpenForm<VersionCheck>());
                }
                finally { PhoneManager.uri_version_check = uri; }
            });
        }

        /// <summary>
        /// The program as a user starts it, with a saved password: it logs in by itself, and the
        /// licence gate stops it. A link opened meanwhile goes to it.
        /// </summary>
        [Fact]
        public void SavedPasswordLogsInByItselfAndALinkGoesToTheRunningProgram()
        {
            // A private HOME for the child process. It is deleted first so that settings from an
            // earlier run cannot be read.
            string home = Path.Combine(Path.GetTempPath(), "evlafen-tests-autologin");
            Ui.Run(() =>
            {
                // Saves settings with password saving on, user 1003 and a key, then copies the
                // file into the child's HOME. The in-memory user, password, flag and key are then
                // put back and saved again, so this process keeps its own settings file.
                string user = PhoneManager.phoneCfg.RegUser, password = PhoneManager.phoneCfg.RegPass;
                PhoneManager.SalvaSenha = true;
                PhoneManager.phoneCfg.RegDomain = App.Domain;
                PhoneManager.phoneCfg.RegUser = "1003";
                PhoneManager.phoneCfg.RegPass = "senha1003";
                PhoneManager.serverConfig.Codigo = "CHAVE-SALVA";
                PhoneManager.SalvarConfig();
                PhoneManager.phoneCfg.RegUser = user;
                PhoneManager.phoneCfg.RegPass = password;
                if (Directory.Exists(home)) Directory.Delete(home, true);
                Directory.CreateDirectory(Path.Combine(home, ".config", PhoneManager.nome));
                File.Copy(PhoneManager.configFolder + PhoneManager.cfgFileName, Path.Combine(home, ".config", PhoneManager.nome, PhoneManager.cfgFileName));
                PhoneManager.SalvaSenha = false;
                PhoneManager.serverConfig.Codigo = null;
                PhoneManager.SalvarConfig();
            });

            ProcessStartInfo start = new ProcessStartInfo("mono", "EvlaFen.exe");
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.EnvironmentVariables["HOME"] = home;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            string output = "";
            using (Process p = Process.Start(start))
            {
                // Output arrives on another thread, so each append takes a lock. The loop below
                // stops at the token error line or after 20 seconds.
                p.OutputDataReceived += (s, e) => { lock (home) output += e.Data + "\n"; };
                p.BeginOutputReadLine();
                Stopwatch watch = Stopwatch.StartNew();
                while (!output.Contains("Token Erro inv") && watch.ElapsedMilliseconds < 20000) System.Threading.Thread.Sleep(100);

                // A second start with a link, while this one runs, leaves the number and ends.
                start.Arguments = "EvlaFen.exe tel:1003";
                using (Process second = Process.Start(start))
                    Assert.True(second.WaitForExit(10000), "the second start did not end");
                Assert.False(p.HasExited);
                p.Kill();
            }
            Assert.Contains("Validando token...", output);
            Assert.Contains("Token Erro inv", output);
            // The number reaches the running program through comm.txt in the child's config
            // folder, and the file must hold exactly the digits.
            Assert.Equal("1003", File.ReadAllText(Path.Combine(home, ".config", PhoneManager.nome, "comm.txt")));
        }
    }
}
