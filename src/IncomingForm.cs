using System;
using System.Windows.Forms;

namespace EvlaFen
{
    /// <summary>
    /// Janela de chamada recebida de uma linha: atender ou rejeitar. O PhoneManager a fecha.
    /// </summary>
    public partial class IncomingForm : Form
    {
        private PhoneManager.Linha linha;

        public IncomingForm(PhoneManager.Linha linha)
        {
            InitializeComponent();
            this.linha = linha;
        }

        private void btnAtender_Click(object sender, EventArgs e)
        {
            PhoneManager.AtendeChamada(this.linha);
        }

        private void btnRejeitar_Click(object sender, EventArgs e)
        {
            PhoneManager.VoipSDK.RejectCallLine(this.linha.sdkLineId);
        }
    }
}
