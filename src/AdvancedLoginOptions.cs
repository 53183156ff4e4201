/*
 * Edits the advanced login settings kept in static fields of PhoneManager, optionally behind an
 * access password. The constructor copies the current values into the controls and picks which of
 * two overlapping, same-sized panels to show. btnAcessar_Click checks the typed password and, on a
 * match, marks it validated in PhoneManager, so later openings skip the prompt. btnSalvar_Click
 * writes the controls back and calls PhoneManager.SalvarConfig before closing.
 */
using System;
using System.Windows.Forms;

namespace EvlaFen
{
    /// <summary>
    /// Opções avançadas do login. Com senha de acesso definida pelo servidor de licenças,
    /// as opções só aparecem depois da senha certa.
    /// </summary>
    public partial class AdvancedLoginOptions : Form
    {
        public AdvancedLoginOptions()
        {
            InitializeComponent();

            this.checkIniciarComSistema.Checked = PhoneManager.inicializaComSistema;
            this.checkMostrarLog.Checked = PhoneManager.MostrarLog;
            this.checkBloqueioAtaqueSIP.Checked = PhoneManager.bloqueioAtaqueSIP;
            this.checkPopupSobreposicao.Checked = PhoneManager.popupSobreposicao;
            this.textRecordPath.Text = PhoneManager.recordPath;

            // The prompt appears only when a password is set and not yet validated; a null or
            // empty password shows the options directly.
            bool pedeSenha = !string.IsNullOrEmpty(PhoneManager.senhaAcessoConfig) && !PhoneManager.senhaAcessoConfigValidado;
            this.panelSenhaAcesso.Visible = pedeSenha;
            this.panelOpcoes.Visible = !pedeSenha;
            // Enter presses whichever button belongs to the visible panel.
            this.AcceptButton = pedeSenha ? this.btnAcessar : this.btnSalvar;
        }

        private void btnAcessar_Click(object sender, EventArgs e)
        {
            if (this.textSenhaAcesso.Text == PhoneManager.senhaAcessoConfig)
            {
                PhoneManager.senhaAcessoConfigValidado = true;
                this.panelSenhaAcesso.Visible = false;
                this.panelOpcoes.Visible = true;
                this.AcceptButton = this.btnSalvar;
            }
            else
            {
                // On a wrong password the prompt stays open for another try.
                this.lblErroSenha.Visible = true;
            }
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            PhoneManager.inicializaComSistema = this.checkIniciarComSistema.Checked;
            PhoneManager.MostrarLog = this.checkMostrarLog.Checked;
            PhoneManager.bloqueioAtaqueSIP = this.checkBloqueioAtaqueSIP.Checked;
            PhoneManager.popupSobreposicao = this.checkPopupSobreposicao.Checked;
            PhoneManager.recordPath = this.textRecordPath.Text;
            // Called after every field is assigned, so the saved configuration includes all of
            // this dialog's values.
            PhoneManager.SalvarConfig();
            Close();
        }
    }
}
