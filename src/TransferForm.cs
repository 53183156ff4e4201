using System;
using System.Windows.Forms;

namespace EvlaFen
{
    /// <summary>
    /// Transfere a chamada da linha atual para outro número.
    /// </summary>
    public partial class TransferForm : Form
    {
        public TransferForm()
        {
            InitializeComponent();
        }

        private void btnTransferir_Click(object sender, EventArgs e)
        {
            PhoneManager.TransferCall(this.textDestino.Text.Trim());
            Close();
        }
    }
}
