namespace EvlaFen
{
    partial class PhoneForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.hiddenTabsControl1 = new System.Windows.Forms.TabControl();
            this.tabTelefone = new System.Windows.Forms.TabPage();
            this.tabContatos = new System.Windows.Forms.TabPage();
            this.lblConta = new System.Windows.Forms.Label();
            this.lblSaldo = new System.Windows.Forms.Label();
            this.lblEstado = new System.Windows.Forms.Label();
            this.textNumero = new System.Windows.Forms.TextBox();
            this.buttonLigar = new System.Windows.Forms.Button();
            this.btnDesligar = new System.Windows.Forms.Button();
            this.btnAtender = new System.Windows.Forms.Button();
            this.btnRejeitar = new System.Windows.Forms.Button();
            this.btnGravar = new System.Windows.Forms.Button();
            this.btnTransferir = new System.Windows.Forms.Button();
            this.btnMensagem = new System.Windows.Forms.Button();
            this.btnLogout = new System.Windows.Forms.Button();
            this.btnSair = new System.Windows.Forms.Button();
            this.listContatos = new System.Windows.Forms.ListView();
            this.labelNomeContato = new System.Windows.Forms.Label();
            this.textNomeContato = new System.Windows.Forms.TextBox();
            this.labelNumeroContato = new System.Windows.Forms.Label();
            this.textNumeroContato = new System.Windows.Forms.TextBox();
            this.labelEmailContato = new System.Windows.Forms.Label();
            this.textEmailContato = new System.Windows.Forms.TextBox();
            this.btnAdicionarContato = new System.Windows.Forms.Button();
            this.btnEditarContato = new System.Windows.Forms.Button();
            this.btnExcluirContato = new System.Windows.Forms.Button();
            this.columnNome = new System.Windows.Forms.ColumnHeader();
            this.columnNumero = new System.Windows.Forms.ColumnHeader();
            this.columnEmail = new System.Windows.Forms.ColumnHeader();
            this.timerTela = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.hiddenTabsControl1.SuspendLayout();
            this.tabTelefone.SuspendLayout();
            this.tabContatos.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbLogo
            // 
            this.pbLogo.BackColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.pbLogo.Image = global::EvlaFen.Properties.Resources.Logo_Belderia;
            this.pbLogo.Location = new System.Drawing.Point(0, 0);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(340, 80);
            this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbLogo.TabStop = false;
            // 
            // hiddenTabsControl1
            // 
            this.hiddenTabsControl1.Controls.Add(this.tabTelefone);
            this.hiddenTabsControl1.Controls.Add(this.tabContatos);
            this.hiddenTabsControl1.Location = new System.Drawing.Point(0, 80);
            this.hiddenTabsControl1.Name = "hiddenTabsControl1";
            this.hiddenTabsControl1.SelectedIndex = 0;
            this.hiddenTabsControl1.Size = new System.Drawing.Size(340, 460);
            this.hiddenTabsControl1.TabIndex = 0;
            // 
            // tabTelefone
            // 
            this.tabTelefone.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.tabTelefone.Controls.Add(this.btnSair);
            this.tabTelefone.Controls.Add(this.btnLogout);
            this.tabTelefone.Controls.Add(this.btnMensagem);
            this.tabTelefone.Controls.Add(this.btnTransferir);
            this.tabTelefone.Controls.Add(this.btnGravar);
            this.tabTelefone.Controls.Add(this.btnRejeitar);
            this.tabTelefone.Controls.Add(this.btnAtender);
            this.tabTelefone.Controls.Add(this.btnDesligar);
            this.tabTelefone.Controls.Add(this.buttonLigar);
            this.tabTelefone.Controls.Add(this.textNumero);
            this.tabTelefone.Controls.Add(this.lblEstado);
            this.tabTelefone.Controls.Add(this.lblSaldo);
            this.tabTelefone.Controls.Add(this.lblConta);
            this.tabTelefone.Location = new System.Drawing.Point(4, 22);
            this.tabTelefone.Name = "tabTelefone";
            this.tabTelefone.Size = new System.Drawing.Size(332, 434);
            this.tabTelefone.TabIndex = 0;
            this.tabTelefone.Text = "Telefone";
            // 
            // tabContatos
            // 
            this.tabContatos.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.tabContatos.Controls.Add(this.btnExcluirContato);
            this.tabContatos.Controls.Add(this.btnEditarContato);
            this.tabContatos.Controls.Add(this.btnAdicionarContato);
            this.tabContatos.Controls.Add(this.textEmailContato);
            this.tabContatos.Controls.Add(this.labelEmailContato);
            this.tabContatos.Controls.Add(this.textNumeroContato);
            this.tabContatos.Controls.Add(this.labelNumeroContato);
            this.tabContatos.Controls.Add(this.textNomeContato);
            this.tabContatos.Controls.Add(this.labelNomeContato);
            this.tabContatos.Controls.Add(this.listContatos);
            this.tabContatos.Location = new System.Drawing.Point(4, 22);
            this.tabContatos.Name = "tabContatos";
            this.tabContatos.Size = new System.Drawing.Size(332, 434);
            this.tabContatos.TabIndex = 1;
            this.tabContatos.Text = "Contatos";
            // 
            // lblConta
            // 
            this.lblConta.ForeColor = System.Drawing.Color.White;
            this.lblConta.Location = new System.Drawing.Point(10, 10);
            this.lblConta.Name = "lblConta";
            this.lblConta.Size = new System.Drawing.Size(310, 20);
            this.lblConta.TabIndex = 0;
            this.lblConta.Text = "";
            // 
            // lblSaldo
            // 
            this.lblSaldo.ForeColor = System.Drawing.Color.White;
            this.lblSaldo.Location = new System.Drawing.Point(10, 32);
            this.lblSaldo.Name = "lblSaldo";
            this.lblSaldo.Size = new System.Drawing.Size(310, 20);
            this.lblSaldo.TabIndex = 1;
            this.lblSaldo.Text = "";
            // 
            // lblEstado
            // 
            this.lblEstado.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.lblEstado.ForeColor = System.Drawing.Color.White;
            this.lblEstado.Location = new System.Drawing.Point(10, 58);
            this.lblEstado.Name = "lblEstado";
            this.lblEstado.Size = new System.Drawing.Size(310, 40);
            this.lblEstado.TabIndex = 2;
            this.lblEstado.Text = "Livre";
            // 
            // textNumero
            // 
            this.textNumero.Location = new System.Drawing.Point(10, 105);
            this.textNumero.Name = "textNumero";
            this.textNumero.Size = new System.Drawing.Size(310, 20);
            this.textNumero.TabIndex = 3;
            // 
            // buttonLigar
            // 
            this.buttonLigar.Location = new System.Drawing.Point(10, 140);
            this.buttonLigar.Name = "buttonLigar";
            this.buttonLigar.Size = new System.Drawing.Size(150, 36);
            this.buttonLigar.TabIndex = 4;
            this.buttonLigar.Text = "Ligar";
            this.buttonLigar.UseVisualStyleBackColor = true;
            this.buttonLigar.Click += new System.EventHandler(this.buttonLigar_Click);
            // 
            // btnDesligar
            // 
            this.btnDesligar.Location = new System.Drawing.Point(170, 140);
            this.btnDesligar.Name = "btnDesligar";
            this.btnDesligar.Size = new System.Drawing.Size(150, 36);
            this.btnDesligar.TabIndex = 5;
            this.btnDesligar.Text = "Desligar";
            this.btnDesligar.UseVisualStyleBackColor = true;
            this.btnDesligar.Click += new System.EventHandler(this.btnDesligar_Click);
            // 
            // btnAtender
            // 
            this.btnAtender.Location = new System.Drawing.Point(10, 185);
            this.btnAtender.Name = "btnAtender";
            this.btnAtender.Size = new System.Drawing.Size(150, 36);
            this.btnAtender.TabIndex = 6;
            this.btnAtender.Text = "Atender";
            this.btnAtender.UseVisualStyleBackColor = true;
            this.btnAtender.Visible = false;
            this.btnAtender.Click += new System.EventHandler(this.btnAtender_Click);
            // 
            // btnRejeitar
            // 
            this.btnRejeitar.Location = new System.Drawing.Point(170, 185);
            this.btnRejeitar.Name = "btnRejeitar";
            this.btnRejeitar.Size = new System.Drawing.Size(150, 36);
            this.btnRejeitar.TabIndex = 7;
            this.btnRejeitar.Text = "Rejeitar";
            this.btnRejeitar.UseVisualStyleBackColor = true;
            this.btnRejeitar.Visible = false;
            this.btnRejeitar.Click += new System.EventHandler(this.btnRejeitar_Click);
            // 
            // btnGravar
            // 
            this.btnGravar.Location = new System.Drawing.Point(10, 235);
            this.btnGravar.Name = "btnGravar";
            this.btnGravar.Size = new System.Drawing.Size(100, 30);
            this.btnGravar.TabIndex = 8;
            this.btnGravar.Text = "Gravar";
            this.btnGravar.UseVisualStyleBackColor = true;
            this.btnGravar.Click += new System.EventHandler(this.btnGravar_Click);
            // 
            // btnTransferir
            // 
            this.btnTransferir.Location = new System.Drawing.Point(115, 235);
            this.btnTransferir.Name = "btnTransferir";
            this.btnTransferir.Size = new System.Drawing.Size(100, 30);
            this.btnTransferir.TabIndex = 9;
            this.btnTransferir.Text = "Transferir";
            this.btnTransferir.UseVisualStyleBackColor = true;
            this.btnTransferir.Click += new System.EventHandler(this.btnTransferir_Click);
            // 
            // btnMensagem
            // 
            this.btnMensagem.Location = new System.Drawing.Point(220, 235);
            this.btnMensagem.Name = "btnMensagem";
            this.btnMensagem.Size = new System.Drawing.Size(100, 30);
            this.btnMensagem.TabIndex = 10;
            this.btnMensagem.Text = "Mensagem";
            this.btnMensagem.UseVisualStyleBackColor = true;
            this.btnMensagem.Click += new System.EventHandler(this.btnMensagem_Click);
            // 
            // btnLogout
            // 
            this.btnLogout.Location = new System.Drawing.Point(10, 385);
            this.btnLogout.Name = "btnLogout";
            this.btnLogout.Size = new System.Drawing.Size(150, 30);
            this.btnLogout.TabIndex = 11;
            this.btnLogout.Text = "Sair da conta";
            this.btnLogout.UseVisualStyleBackColor = true;
            this.btnLogout.Click += new System.EventHandler(this.btnLogout_Click);
            // 
            // btnSair
            // 
            this.btnSair.Location = new System.Drawing.Point(170, 385);
            this.btnSair.Name = "btnSair";
            this.btnSair.Size = new System.Drawing.Size(150, 30);
            this.btnSair.TabIndex = 12;
            this.btnSair.Text = "Fechar";
            this.btnSair.UseVisualStyleBackColor = true;
            this.btnSair.Click += new System.EventHandler(this.btnSair_Click);
            // 
            // listContatos
            // 
            this.listContatos.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnNome, this.columnNumero, this.columnEmail });
            this.listContatos.FullRowSelect = true;
            this.listContatos.HideSelection = false;
            this.listContatos.Location = new System.Drawing.Point(10, 10);
            this.listContatos.MultiSelect = false;
            this.listContatos.Name = "listContatos";
            this.listContatos.Size = new System.Drawing.Size(310, 250);
            this.listContatos.TabIndex = 0;
            this.listContatos.UseCompatibleStateImageBehavior = false;
            this.listContatos.View = System.Windows.Forms.View.Details;
            this.listContatos.SelectedIndexChanged += new System.EventHandler(this.listContatos_SelectedIndexChanged);
            this.listContatos.DoubleClick += new System.EventHandler(this.listContatos_DoubleClick);
            // 
            // labelNomeContato
            // 
            this.labelNomeContato.ForeColor = System.Drawing.Color.White;
            this.labelNomeContato.Location = new System.Drawing.Point(10, 272);
            this.labelNomeContato.Name = "labelNomeContato";
            this.labelNomeContato.Size = new System.Drawing.Size(65, 20);
            this.labelNomeContato.TabIndex = 1;
            this.labelNomeContato.Text = "Nome";
            // 
            // textNomeContato
            // 
            this.textNomeContato.Location = new System.Drawing.Point(80, 270);
            this.textNomeContato.Name = "textNomeContato";
            this.textNomeContato.Size = new System.Drawing.Size(240, 20);
            this.textNomeContato.TabIndex = 2;
            // 
            // labelNumeroContato
            // 
            this.labelNumeroContato.ForeColor = System.Drawing.Color.White;
            this.labelNumeroContato.Location = new System.Drawing.Point(10, 300);
            this.labelNumeroContato.Name = "labelNumeroContato";
            this.labelNumeroContato.Size = new System.Drawing.Size(65, 20);
            this.labelNumeroContato.TabIndex = 3;
            this.labelNumeroContato.Text = "Número";
            // 
            // textNumeroContato
            // 
            this.textNumeroContato.Location = new System.Drawing.Point(80, 298);
            this.textNumeroContato.Name = "textNumeroContato";
            this.textNumeroContato.Size = new System.Drawing.Size(240, 20);
            this.textNumeroContato.TabIndex = 4;
            // 
            // labelEmailContato
            // 
            this.labelEmailContato.ForeColor = System.Drawing.Color.White;
            this.labelEmailContato.Location = new System.Drawing.Point(10, 328);
            this.labelEmailContato.Name = "labelEmailContato";
            this.labelEmailContato.Size = new System.Drawing.Size(65, 20);
            this.labelEmailContato.TabIndex = 5;
            this.labelEmailContato.Text = "E-mail";
            // 
            // textEmailContato
            // 
            this.textEmailContato.Location = new System.Drawing.Point(80, 326);
            this.textEmailContato.Name = "textEmailContato";
            this.textEmailContato.Size = new System.Drawing.Size(240, 20);
            this.textEmailContato.TabIndex = 6;
            // 
            // btnAdicionarContato
            // 
            this.btnAdicionarContato.Location = new System.Drawing.Point(10, 365);
            this.btnAdicionarContato.Name = "btnAdicionarContato";
            this.btnAdicionarContato.Size = new System.Drawing.Size(100, 30);
            this.btnAdicionarContato.TabIndex = 7;
            this.btnAdicionarContato.Text = "Adicionar";
            this.btnAdicionarContato.UseVisualStyleBackColor = true;
            this.btnAdicionarContato.Click += new System.EventHandler(this.btnAdicionarContato_Click);
            // 
            // btnEditarContato
            // 
            this.btnEditarContato.Location = new System.Drawing.Point(115, 365);
            this.btnEditarContato.Name = "btnEditarContato";
            this.btnEditarContato.Size = new System.Drawing.Size(100, 30);
            this.btnEditarContato.TabIndex = 8;
            this.btnEditarContato.Text = "Editar";
            this.btnEditarContato.UseVisualStyleBackColor = true;
            this.btnEditarContato.Click += new System.EventHandler(this.btnEditarContato_Click);
            // 
            // btnExcluirContato
            // 
            this.btnExcluirContato.Location = new System.Drawing.Point(220, 365);
            this.btnExcluirContato.Name = "btnExcluirContato";
            this.btnExcluirContato.Size = new System.Drawing.Size(100, 30);
            this.btnExcluirContato.TabIndex = 9;
            this.btnExcluirContato.Text = "Excluir";
            this.btnExcluirContato.UseVisualStyleBackColor = true;
            this.btnExcluirContato.Click += new System.EventHandler(this.btnExcluirContato_Click);
            // 
            // columnNome
            // 
            this.columnNome.Text = "Nome";
            this.columnNome.Width = 110;
            // 
            // columnNumero
            // 
            this.columnNumero.Text = "Número";
            this.columnNumero.Width = 80;
            // 
            // columnEmail
            // 
            this.columnEmail.Text = "E-mail";
            this.columnEmail.Width = 110;
            // 
            // timerTela
            // 
            this.timerTela.Interval = 1000;
            this.timerTela.Tick += new System.EventHandler(this.timerTela_Tick);
            // 
            // PhoneForm
            // 
            this.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.ClientSize = new System.Drawing.Size(340, 540);
            this.Controls.Add(this.hiddenTabsControl1);
            this.Controls.Add(this.pbLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "PhoneForm";
            this.Text = "Softphone";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PhoneForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.hiddenTabsControl1.ResumeLayout(false);
            this.tabTelefone.ResumeLayout(false);
            this.tabTelefone.PerformLayout();
            this.tabContatos.ResumeLayout(false);
            this.tabContatos.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.PictureBox pbLogo;
        public System.Windows.Forms.TabControl hiddenTabsControl1;
        private System.Windows.Forms.TabPage tabTelefone;
        private System.Windows.Forms.TabPage tabContatos;
        private System.Windows.Forms.Label lblConta;
        private System.Windows.Forms.Label lblSaldo;
        private System.Windows.Forms.Label lblEstado;
        private System.Windows.Forms.TextBox textNumero;
        public System.Windows.Forms.Button buttonLigar;
        private System.Windows.Forms.Button btnDesligar;
        public System.Windows.Forms.Button btnAtender;
        public System.Windows.Forms.Button btnRejeitar;
        private System.Windows.Forms.Button btnGravar;
        private System.Windows.Forms.Button btnTransferir;
        private System.Windows.Forms.Button btnMensagem;
        private System.Windows.Forms.Button btnLogout;
        private System.Windows.Forms.Button btnSair;
        private System.Windows.Forms.ListView listContatos;
        private System.Windows.Forms.Label labelNomeContato;
        private System.Windows.Forms.TextBox textNomeContato;
        private System.Windows.Forms.Label labelNumeroContato;
        private System.Windows.Forms.TextBox textNumeroContato;
        private System.Windows.Forms.Label labelEmailContato;
        private System.Windows.Forms.TextBox textEmailContato;
        private System.Windows.Forms.Button btnAdicionarContato;
        private System.Windows.Forms.Button btnEditarContato;
        private System.Windows.Forms.Button btnExcluirContato;
        private System.Windows.Forms.ColumnHeader columnNome;
        private System.Windows.Forms.ColumnHeader columnNumero;
        private System.Windows.Forms.ColumnHeader columnEmail;
        private System.Windows.Forms.Timer timerTela;
    }
}
