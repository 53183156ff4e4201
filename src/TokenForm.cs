/*
 * Passes the trimmed key to TokenValidator through its static token_chave field. When
 * checkLicense(true) returns 1, the key goes into PhoneManager's server config, is marked
 * validated and saved, and the dialog closes; otherwise TokenValidator's token_erro is shown and
 * the dialog stays open.
 */
using System;
using System.Windows.Forms;

namespace EvlaFen
{
    /// <summary>
    /// Pede a chave de licença e a valida no servidor de licenças.
    /// </summary>
    public partial class TokenForm : Form
    {
        public TokenForm()
        {
            InitializeComponent();
            this.Text = PhoneManager.nome + " - Licença";
        }

        private void btnValidar_Click(object sender, EventArgs e)
        {
            TokenValidator.token_chave = this.textChave.Text.Trim();
            if (TokenValidator.checkLicense(true) == 1)
            {
                PhoneManager.serverConfig.Codigo = TokenValidator.token_chave;
                PhoneManager.tokenValidado = true;
                PhoneManager.SalvarConfig();
                Close();
            }
            else
            {
                this.lblErro.Text = TokenValidator.token_erro;
                this.lblErro.Visible = true;
            }
        }
    }
}
