/*
 * Runs the main softphone window for the logged-in account. It dials, answers, rejects and hangs
 * up through PhoneManager.VoipSDK and PhoneManager, and mirrors the current line's state in
 * lblEstado. While open, the form is registered in PhoneManager and TokenValidator so they can
 * reach it, and the FormClosed handler clears both references. A one-second timer shows the
 * balance, closes the window when registration fails, and dials numbers that Program.RecebeLink
 * leaves in PhoneManager.tempCommFile. Contact edits go through PhoneManager, and the list is then
 * rebuilt from the CSV.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EvlaFen
{
    /// <summary>
    /// Janela do telefone: discagem, atender/rejeitar, desligar, gravar, transferir, mensagens,
    /// contatos, saldo, sair da conta e fechar o softphone.
    /// </summary>
    public partial class PhoneForm : Form
    {
        /// <summary>
        /// Holds the single open transfer window; it is null when none is open, which lets
        /// btnTransferir_Click create a new one.
        /// </summary>
        public TransferForm transferForm;

        public PhoneForm()
        {
            InitializeComponent();
            this.Text = PhoneManager.nome;
            this.lblConta.Text = PhoneManager.usuario + "@" + PhoneManager.dominio;

            // Registration happens before the first refresh so PhoneManager and TokenValidator can
            // update this form from then on; PhoneForm_FormClosed undoes both.
            PhoneManager.setPhoneForm(this);
            TokenValidator.phoneForm = this;
            this.AtualizaListaContatos();
            BalanceQuery.getUpdatedBalanceAsync();

            // When PhoneManager.contactsLeitura is true, the add, edit and delete buttons are
            // disabled, so the contact list can only be read and dialed from.
            this.btnAdicionarContato.Enabled = !PhoneManager.contactsLeitura;
            this.btnEditarContato.Enabled = !PhoneManager.contactsLeitura;
            this.btnExcluirContato.Enabled = !PhoneManager.contactsLeitura;

            this.AtualizaGuiLinha(PhoneManager.getLinhaAtual());
            this.timerTela.Start();
        }

        /// <summary>
        /// Mostra o estado da linha; uma chamada finalizada deixa a linha livre outra vez.
        /// </summary>
        public void AtualizaGuiLinha(PhoneManager.Linha linha)
        {
            // The shown number is the other party: the destination for an outgoing call and the
            // origin for an incoming one.
            string numero = linha.originouChamada ? linha.destino : linha.origem;
            string estado;
            switch (linha.status)
            {
                case PhoneManager.Linha.LINHA_LIGANDO:
                    estado = "Chamando " + numero;
                    break;
                case PhoneManager.Linha.LINHA_RING:
                    estado = "Tocando " + numero;
                    break;
                case PhoneManager.Linha.LINHA_ATENDIDO:
                    estado = (linha.onHoldStatus ? "Em espera: " : "Em chamada: ") + numero;
                    break;
                case PhoneManager.Linha.LINHA_RECEBENDO:
                    estado = "Chamada recebida de " + numero;
                    this.btnAtender.Visible = true;
                    this.btnRejeitar.Visible = true;
                    this.buttonLigar.Visible = false;
                    // The incoming-call popup is optional; when present it follows the
                    // popupSobreposicao setting for staying on top.
                    if (linha.incommingFormRef != null)
                    {
                        linha.incommingFormRef.TopMost = PhoneManager.popupSobreposicao;
                        linha.incommingFormRef.Show();
                    }
                    break;
                case PhoneManager.Linha.LINHA_FINALIZANDO:
                    estado = "Chamada finalizada";
                    // Resetting the status to LINHA_PARADO here is what lets buttonLigar_Click
                    // dial again, because it refuses any other state; the next refresh then falls
                    // to the default case and shows "Livre".
                    linha.status = PhoneManager.Linha.LINHA_PARADO;
                    this.btnAtender.Visible = false;
                    this.btnRejeitar.Visible = false;
                    this.buttonLigar.Visible = true;
                    break;
                default:
                    estado = "Livre";
                    break;
            }
            // The recording suffix is added in every state, so for example an answered call reads
            // "Em chamada: 123 (gravando)".
            if (linha.isRecording)
            {
                estado += " (gravando)";
            }
            this.lblEstado.Text = estado;
            this.btnGravar.Text = linha.isRecording ? "Parar gravação" : "Gravar";
        }

        public void enviaPraFrenteTela()
        {
            // Restores a minimized window first, because Show and Activate alone would leave it
            // minimized.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            Show();
            BringToFront();
            Activate();
        }

        /// <summary>
        /// Relê contacts.csv e mostra os contatos na lista.
        /// </summary>
        private void AtualizaListaContatos()
        {
            PhoneManager.loadContactsFromCSV();
            this.listContatos.Items.Clear();
            // Each item keeps its PhoneContact in Tag, and the edit, delete, select and
            // double-click handlers read it back from there.
            foreach (PhoneContact contato in PhoneManager.contacts)
            {
                ListViewItem item = new ListViewItem(new string[] { contato.Nome, contato.Numero, contato.Email });
                item.Tag = contato;
                this.listContatos.Items.Add(item);
            }
        }

        private void buttonLigar_Click(object sender, EventArgs e)
        {
            string numero = this.textNumero.Text.Trim();
            PhoneManager.Linha linha = PhoneManager.getLinhaAtual();
            // Dialing is ignored for a blank number or when the line is busy in any state other
            // than LINHA_PARADO.
            if (numero == "" || linha.status != PhoneManager.Linha.LINHA_PARADO)
            {
                return;
            }
            // The line state is filled in before StartCall so the label already reads "Chamando
            // <number>" when the call starts.
            linha.status = PhoneManager.Linha.LINHA_LIGANDO;
            linha.originouChamada = true;
            linha.destino = numero;
            linha.horaInicio = Utils.UnixTimeNow();
            AtualizaGuiLinha(linha);
            PhoneManager.VoipSDK.StartCall(numero);
        }

        private void btnDesligar_Click(object sender, EventArgs e)
        {
            PhoneManager.VoipSDK.HangUpCallLine(PhoneManager.getLinhaAtual().sdkLineId);
        }

        private void btnAtender_Click(object sender, EventArgs e)
        {
            PhoneManager.AtendeChamada(PhoneManager.getLinhaAtual());
        }

        private void btnRejeitar_Click(object sender, EventArgs e)
        {
            PhoneManager.VoipSDK.RejectCallLine(PhoneManager.getLinhaAtual().sdkLineId);
        }

        private void btnGravar_Click(object sender, EventArgs e)
        {
            PhoneManager.GravarLigacao();
        }

        private void btnTransferir_Click(object sender, EventArgs e)
        {
            if (this.transferForm == null)
            {
                this.transferForm = new TransferForm();
                // Clearing the field when the window closes allows a later click to open a fresh
                // one; while it stays open, further clicks do nothing.
                this.transferForm.FormClosed += delegate (object s, FormClosedEventArgs ev) { this.transferForm = null; };
                this.transferForm.StartPosition = FormStartPosition.CenterParent;
                // Passing this makes the transfer window owned by the phone window, and
                // CenterParent places it over it.
                this.transferForm.Show(this);
            }
        }

        private void btnMensagem_Click(object sender, EventArgs e)
        {
            if (this.textNumero.Text.Trim() != "")
            {
                new VideoConferenceForm(this.textNumero.Text.Trim()).Show();
            }
        }

        private void btnLogout_Click(object sender, EventArgs e)
        {
            PhoneManager.UnRegisterAsync();
            Close();
        }

        private void btnSair_Click(object sender, EventArgs e)
        {
            Close();
        }

        private PhoneContact ContatoDosCampos()
        {
            PhoneContact contato = new PhoneContact();
            contato.Nome = this.textNomeContato.Text;
            contato.Numero = this.textNumeroContato.Text;
            contato.Email = this.textEmailContato.Text;
            return contato;
        }

        private void btnAdicionarContato_Click(object sender, EventArgs e)
        {
            // The contact is built from the edit fields, and the list is then reloaded from the
            // CSV so it shows what was stored.
            PhoneManager.addContact(ContatoDosCampos());
            AtualizaListaContatos();
        }

        private void btnEditarContato_Click(object sender, EventArgs e)
        {
            if (this.listContatos.SelectedItems.Count == 0)
            {
                return;
            }
            // The new values from the fields are passed together with the selected contact from
            // Tag, which identifies the entry being replaced.
            PhoneManager.editContact(ContatoDosCampos(), (PhoneContact)this.listContatos.SelectedItems[0].Tag);
            AtualizaListaContatos();
        }

        private void btnExcluirContato_Click(object sender, EventArgs e)
        {
            if (this.listContatos.SelectedItems.Count == 0)
            {
                return;
            }
            PhoneManager.excluiContato((PhoneContact)this.listContatos.SelectedItems[0].Tag);
            AtualizaListaContatos();
        }

        private void listContatos_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting a contact copies it into the edit fields, which the edit button later
            // reads through ContatoDosCampos.
            if (this.listContatos.SelectedItems.Count > 0)
            {
                PhoneContact contato = (PhoneContact)this.listContatos.SelectedItems[0].Tag;
                this.textNomeContato.Text = contato.Nome;
                this.textNumeroContato.Text = contato.Numero;
                this.textEmailContato.Text = contato.Email;
            }
        }

        private void listContatos_DoubleClick(object sender, EventArgs e)
        {
            if (this.listContatos.SelectedItems.Count > 0)
            {
                this.textNumero.Text = ((PhoneContact)this.listContatos.SelectedItems[0].Tag).Numero;
                // Switches to the first tab and dials through buttonLigar_Click, so the same
                // blank-number and busy-line checks apply.
                this.hiddenTabsControl1.SelectTab(0);
                buttonLigar_Click(sender, e);
            }
        }

        /// <summary>
        /// A cada segundo: o saldo, o registro (uma falha fecha a janela e o login volta) e o
        /// número de um link tel:/sip:/callto: deixado em PhoneManager.tempCommFile.
        /// </summary>
        private void timerTela_Tick(object sender, EventArgs e)
        {
            // The balance label stays empty until PhoneManager.balanceValue has a value.
            this.lblSaldo.Text = (PhoneManager.balanceValue != null) ? "Saldo: " + PhoneManager.balanceValue : "";

            if (PhoneManager.StatusLogin == PhoneManager.STATUS_REGISTROFALHOU)
            {
                // Returning right after Close keeps a failed registration from dialing a pending
                // link.
                Close();
                return;
            }

            if (File.Exists(PhoneManager.tempCommFile))
            {
                string numero = File.ReadAllText(PhoneManager.tempCommFile).Trim();
                // The file is deleted before dialing, so each link is handled once even if the
                // call is then refused as busy; a blank file is just removed.
                File.Delete(PhoneManager.tempCommFile);
                if (numero != "")
                {
                    this.hiddenTabsControl1.SelectTab(0);
                    this.textNumero.Text = numero;
                    buttonLigar_Click(sender, e);
                }
            }
        }

        private void PhoneForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stopping the timer first keeps ticks from touching the closed form, and clearing the
            // references stops PhoneManager and TokenValidator from updating it.
            this.timerTela.Stop();
            PhoneManager.setPhoneForm(null);
            TokenValidator.phoneForm = null;
        }
    }
}
