using System;
using System.Windows.Forms;

namespace EvlaFen
{
    /// <summary>
    /// Aviso de acesso bloqueado, com o e-mail do suporte.
    /// </summary>
    public partial class AvisoBloqueio : Form
    {
        public AvisoBloqueio()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
