/*
 * Asks what to do about a new version. The public fields novaVersao and linkAtualizacao are empty
 * by default and are read only on a click. Atualizar opens the link with Process.Start, Ignorar
 * stores the version in PhoneManager.ignoraVersao and saves, and Mais tarde only closes; every
 * button closes the dialog.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace EvlaFen
{
    /// <summary>
    /// Avisa que há uma versão nova: atualizar, ignorar esta versão ou lembrar mais tarde.
    /// </summary>
    public partial class VersionCheck : Form
    {
        public string novaVersao = "";
        public string linkAtualizacao = "";

        public VersionCheck()
        {
            InitializeComponent();
        }

        private void btnAtualizar_Click(object sender, EventArgs e)
        {
            Process.Start(linkAtualizacao);
            Close();
        }

        private void btnIgnorar_Click(object sender, EventArgs e)
        {
            PhoneManager.ignoraVersao = novaVersao;
            PhoneManager.SalvarConfig();
            Close();
        }

        private void btnDepois_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
