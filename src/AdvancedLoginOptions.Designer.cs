namespace EvlaFen
{
    partial class AdvancedLoginOptions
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
            this.panelSenhaAcesso = new System.Windows.Forms.Panel();
            this.labelSenhaAcesso = new System.Windows.Forms.Label();
            this.textSenhaAcesso = new System.Windows.Forms.TextBox();
            this.btnAcessar = new System.Windows.Forms.Button();
            this.lblErroSenha = new System.Windows.Forms.Label();
            this.panelOpcoes = new System.Windows.Forms.Panel();
            this.checkIniciarComSistema = new System.Windows.Forms.CheckBox();
            this.checkMostrarLog = new System.Windows.Forms.CheckBox();
            this.checkBloqueioAtaqueSIP = new System.Windows.Forms.CheckBox();
            this.checkPopupSobreposicao = new System.Windows.Forms.CheckBox();
            this.labelRecordPath = new System.Windows.Forms.Label();
            this.textRecordPath = new System.Windows.Forms.TextBox();
            this.btnSalvar = new System.Windows.Forms.Button();
            this.panelSenhaAcesso.SuspendLayout();
            this.panelOpcoes.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSenhaAcesso
            // 
            this.panelSenhaAcesso.Controls.Add(this.lblErroSenha);
            this.panelSenhaAcesso.Controls.Add(this.btnAcessar);
            this.panelSenhaAcesso.Controls.Add(this.textSenhaAcesso);
            this.panelSenhaAcesso.Controls.Add(this.labelSenhaAcesso);
            this.panelSenhaAcesso.Location = new System.Drawing.Point(0, 0);
            this.panelSenhaAcesso.Name = "panelSenhaAcesso";
            this.panelSenhaAcesso.Size = new System.Drawing.Size(380, 230);
            this.panelSenhaAcesso.TabIndex = 0;
            // 
            // labelSenhaAcesso
            // 
            this.labelSenhaAcesso.AutoSize = true;
            this.labelSenhaAcesso.ForeColor = System.Drawing.Color.White;
            this.labelSenhaAcesso.Location = new System.Drawing.Point(20, 20);
            this.labelSenhaAcesso.Name = "labelSenhaAcesso";
            this.labelSenhaAcesso.TabIndex = 0;
            this.labelSenhaAcesso.Text = "Senha de acesso às configurações:";
            // 
            // textSenhaAcesso
            // 
            this.textSenhaAcesso.Location = new System.Drawing.Point(20, 45);
            this.textSenhaAcesso.Name = "textSenhaAcesso";
            this.textSenhaAcesso.PasswordChar = '*';
            this.textSenhaAcesso.Size = new System.Drawing.Size(220, 20);
            this.textSenhaAcesso.TabIndex = 1;
            // 
            // btnAcessar
            // 
            this.btnAcessar.Location = new System.Drawing.Point(250, 42);
            this.btnAcessar.Name = "btnAcessar";
            this.btnAcessar.Size = new System.Drawing.Size(100, 26);
            this.btnAcessar.TabIndex = 2;
            this.btnAcessar.Text = "Acessar";
            this.btnAcessar.UseVisualStyleBackColor = true;
            this.btnAcessar.Click += new System.EventHandler(this.btnAcessar_Click);
            // 
            // lblErroSenha
            // 
            this.lblErroSenha.AutoSize = true;
            this.lblErroSenha.ForeColor = System.Drawing.Color.OrangeRed;
            this.lblErroSenha.Location = new System.Drawing.Point(20, 75);
            this.lblErroSenha.Name = "lblErroSenha";
            this.lblErroSenha.TabIndex = 3;
            this.lblErroSenha.Text = "Senha incorreta.";
            this.lblErroSenha.Visible = false;
            // 
            // panelOpcoes
            // 
            this.panelOpcoes.Controls.Add(this.btnSalvar);
            this.panelOpcoes.Controls.Add(this.textRecordPath);
            this.panelOpcoes.Controls.Add(this.labelRecordPath);
            this.panelOpcoes.Controls.Add(this.checkPopupSobreposicao);
            this.panelOpcoes.Controls.Add(this.checkBloqueioAtaqueSIP);
            this.panelOpcoes.Controls.Add(this.checkMostrarLog);
            this.panelOpcoes.Controls.Add(this.checkIniciarComSistema);
            this.panelOpcoes.Location = new System.Drawing.Point(0, 0);
            this.panelOpcoes.Name = "panelOpcoes";
            this.panelOpcoes.Size = new System.Drawing.Size(380, 230);
            this.panelOpcoes.TabIndex = 1;
            // 
            // checkIniciarComSistema
            // 
            this.checkIniciarComSistema.ForeColor = System.Drawing.Color.White;
            this.checkIniciarComSistema.Location = new System.Drawing.Point(20, 15);
            this.checkIniciarComSistema.Name = "checkIniciarComSistema";
            this.checkIniciarComSistema.Size = new System.Drawing.Size(340, 22);
            this.checkIniciarComSistema.TabIndex = 0;
            this.checkIniciarComSistema.Text = "Iniciar com o sistema";
            // 
            // checkMostrarLog
            // 
            this.checkMostrarLog.ForeColor = System.Drawing.Color.White;
            this.checkMostrarLog.Location = new System.Drawing.Point(20, 42);
            this.checkMostrarLog.Name = "checkMostrarLog";
            this.checkMostrarLog.Size = new System.Drawing.Size(340, 22);
            this.checkMostrarLog.TabIndex = 1;
            this.checkMostrarLog.Text = "Mostrar o log na tela de login";
            // 
            // checkBloqueioAtaqueSIP
            // 
            this.checkBloqueioAtaqueSIP.ForeColor = System.Drawing.Color.White;
            this.checkBloqueioAtaqueSIP.Location = new System.Drawing.Point(20, 69);
            this.checkBloqueioAtaqueSIP.Name = "checkBloqueioAtaqueSIP";
            this.checkBloqueioAtaqueSIP.Size = new System.Drawing.Size(340, 22);
            this.checkBloqueioAtaqueSIP.TabIndex = 2;
            this.checkBloqueioAtaqueSIP.Text = "Rejeitar chamadas de outros domínios";
            // 
            // checkPopupSobreposicao
            // 
            this.checkPopupSobreposicao.ForeColor = System.Drawing.Color.White;
            this.checkPopupSobreposicao.Location = new System.Drawing.Point(20, 96);
            this.checkPopupSobreposicao.Name = "checkPopupSobreposicao";
            this.checkPopupSobreposicao.Size = new System.Drawing.Size(340, 22);
            this.checkPopupSobreposicao.TabIndex = 3;
            this.checkPopupSobreposicao.Text = "Janela de chamada recebida sempre à frente";
            // 
            // labelRecordPath
            // 
            this.labelRecordPath.AutoSize = true;
            this.labelRecordPath.ForeColor = System.Drawing.Color.White;
            this.labelRecordPath.Location = new System.Drawing.Point(20, 128);
            this.labelRecordPath.Name = "labelRecordPath";
            this.labelRecordPath.TabIndex = 4;
            this.labelRecordPath.Text = "Pasta das gravações:";
            // 
            // textRecordPath
            // 
            this.textRecordPath.Location = new System.Drawing.Point(20, 148);
            this.textRecordPath.Name = "textRecordPath";
            this.textRecordPath.Size = new System.Drawing.Size(340, 20);
            this.textRecordPath.TabIndex = 5;
            // 
            // btnSalvar
            // 
            this.btnSalvar.Location = new System.Drawing.Point(260, 185);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new System.Drawing.Size(100, 28);
            this.btnSalvar.TabIndex = 6;
            this.btnSalvar.Text = "Salvar";
            this.btnSalvar.UseVisualStyleBackColor = true;
            this.btnSalvar.Click += new System.EventHandler(this.btnSalvar_Click);
            // 
            // AdvancedLoginOptions
            // 
            this.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.ClientSize = new System.Drawing.Size(380, 230);
            this.Controls.Add(this.panelOpcoes);
            this.Controls.Add(this.panelSenhaAcesso);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedLoginOptions";
            this.Text = "Configurações avançadas";
            this.panelSenhaAcesso.ResumeLayout(false);
            this.panelSenhaAcesso.PerformLayout();
            this.panelOpcoes.ResumeLayout(false);
            this.panelOpcoes.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelSenhaAcesso;
        private System.Windows.Forms.Label labelSenhaAcesso;
        private System.Windows.Forms.TextBox textSenhaAcesso;
        private System.Windows.Forms.Button btnAcessar;
        private System.Windows.Forms.Label lblErroSenha;
        private System.Windows.Forms.Panel panelOpcoes;
        private System.Windows.Forms.CheckBox checkIniciarComSistema;
        private System.Windows.Forms.CheckBox checkMostrarLog;
        private System.Windows.Forms.CheckBox checkBloqueioAtaqueSIP;
        private System.Windows.Forms.CheckBox checkPopupSobreposicao;
        private System.Windows.Forms.Label labelRecordPath;
        private System.Windows.Forms.TextBox textRecordPath;
        private System.Windows.Forms.Button btnSalvar;
    }
}
