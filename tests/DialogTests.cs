/*
 * Drives three dialogs directly, without the login flow: the token form given a key the server
 * refuses, the ignore button on the new-version notice, and the password-gated advanced options.
 * The last two tests check the result in PhoneManager's static fields and in the saved settings
 * file, which SavedSettings decrypts with PhoneManager.crypt_file_pass. They put back the shared
 * static values they changed before they end.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace EvlaFen.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// The settings are stored encrypted, so any check on a saved line needs the decrypted
        /// text.
        /// </summary>
        private static string SavedSettings()
        {
            return RijndaelManagedEncryption.Decrypt(File.ReadAllText(PhoneManager.configFolder + PhoneManager.cfgFileName), PhoneManager.crypt_file_pass);
        }

        [Fact]
        public void TokenFormShowsTheRefusalAndStaysOpen()
        {
            Ui.Run(() =>
            {
                TokenForm f = new TokenForm();
                f.Show();
                Ui.Get<TextBox>(f, "textChave").Text = "CHAVE-ERRADA";
                Ui.Click(f, "btnValidar");
                Assert.True(f.lblErro.Visible);
                Assert.StartsWith("Token inválido.", f.lblErro.Text);
                Assert.True(f.Visible);
                // A refused key must leave serverConfig.Codigo empty, so the refused key is not
                // kept.
                Assert.True(string.IsNullOrEmpty(PhoneManager.serverConfig.Codigo));
                f.Close();
            });
        }

        [Fact]
        public void IgnoringANewVersionIsSaved()
        {
            Ui.Run(() =>
            {
                VersionCheck f = new VersionCheck();
                f.novaVersao = "1.0.55";
                f.Show();
                Ui.Click(f, "btnIgnorar");
                Assert.Equal("1.0.55", PhoneManager.ignoraVersao);
                // The trailing newline makes the check match the whole value, so a longer string
                // such as 1.0.555 would fail it.
                Assert.Contains("ignoraVersao=1.0.55\n", SavedSettings());
                Assert.True(f.IsDisposed);
                PhoneManager.ignoraVersao = "";
            });
        }

        [Fact]
        public void AdvancedOptionsAskThePasswordAndSaveTheOptions()
        {
            Ui.Run(() =>
            {
                const string run = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
                // Seeds a Run-key value under the program's name, so the test can check that
                // saving with the start-with-system box unchecked removes it.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(run))
                    key.SetValue(PhoneManager.nome, "softphone");
                PhoneManager.senhaAcessoConfig = "segredo";
                PhoneManager.senhaAcessoConfigValidado = false;

                AdvancedLoginOptions f = new AdvancedLoginOptions();
                f.Show();
                Ui.Get<TextBox>(f, "textSenhaAcesso").Text = "outra";
                Ui.Click(f, "btnAcessar");
                // A wrong password keeps the options panel hidden and shows the error label, and
                // the validated flag stays false.
                Assert.False(Ui.Get<Panel>(f, "panelOpcoes").Visible);
                Assert.True(Ui.Get<Label>(f, "lblErroSenha").Visible);
                Assert.False(PhoneManager.senhaAcessoConfigValidado);

                Ui.Get<TextBox>(f, "textSenhaAcesso").Text = "segredo";
                Ui.Click(f, "btnAcessar");
                Assert.True(Ui.Get<Panel>(f, "panelOpcoes").Visible);
                Assert.True(PhoneManager.senhaAcessoConfigValidado);

                Ui.Get<CheckBox>(f, "checkIniciarComSistema").Checked = false;
                Ui.Click(f, "btnSalvar");
                Assert.False(PhoneManager.inicializaComSistema);
                Assert.Contains("inicializaComSistema=disable\n", SavedSettings());
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(run))
                    Assert.Null(key.GetValue(PhoneManager.nome));

                // Restores the shared values this test set, because other tests read them.
                PhoneManager.senhaAcessoConfig = "";
                PhoneManager.inicializaComSistema = true;
            });
        }
    }
}
