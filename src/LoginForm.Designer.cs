namespace EvlaFen
{
    partial class LoginForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            this.checkSalvaSenha = new System.Windows.Forms.CheckBox();
            this.labelSenha = new System.Windows.Forms.Label();
            this.labelContaSip = new System.Windows.Forms.Label();
            this.labelLoginDominio = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.imgLoading = new System.Windows.Forms.PictureBox();
            this.LogBox = new System.Windows.Forms.RichTextBox();
            this.textoErroLogin = new System.Windows.Forms.Label();
            this.botaoMinimizar = new System.Windows.Forms.Button();
            this.botaoFechar = new System.Windows.Forms.Button();
            this.panelDominio = new System.Windows.Forms.Panel();
            this.textLoginDominio = new System.Windows.Forms.TextBox();
            this.panelContaSip = new System.Windows.Forms.Panel();
            this.textLoginContaSip = new System.Windows.Forms.TextBox();
            this.panelSenha = new System.Windows.Forms.Panel();
            this.textLoginSenha = new System.Windows.Forms.TextBox();
            this.pbSalvarSenha = new System.Windows.Forms.PictureBox();
            this.lblSalvarSenha = new System.Windows.Forms.Label();
            this.pbEntrar = new System.Windows.Forms.PictureBox();
            this.buttonConfig = new System.Windows.Forms.Button();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.buttonEntrarEmulado = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            this.panelDominio.SuspendLayout();
            this.panelContaSip.SuspendLayout();
            this.panelSenha.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSalvarSenha)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbEntrar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // checkSalvaSenha
            // 
            resources.ApplyResources(this.checkSalvaSenha, "checkSalvaSenha");
            this.checkSalvaSenha.ForeColor = System.Drawing.Color.White;
            this.checkSalvaSenha.Name = "checkSalvaSenha";
            this.checkSalvaSenha.TabStop = false;
            this.checkSalvaSenha.UseVisualStyleBackColor = true;
            // 
            // labelSenha
            // 
            resources.ApplyResources(this.labelSenha, "labelSenha");
            this.labelSenha.BackColor = System.Drawing.Color.Transparent;
            this.labelSenha.ForeColor = System.Drawing.Color.White;
            this.labelSenha.Name = "labelSenha";
            // 
            // labelContaSip
            // 
            resources.ApplyResources(this.labelContaSip, "labelContaSip");
            this.labelContaSip.BackColor = System.Drawing.Color.Transparent;
            this.labelContaSip.ForeColor = System.Drawing.Color.White;
            this.labelContaSip.Name = "labelContaSip";
            // 
            // labelLoginDominio
            // 
            resources.ApplyResources(this.labelLoginDominio, "labelLoginDominio");
            this.labelLoginDominio.BackColor = System.Drawing.Color.Transparent;
            this.labelLoginDominio.ForeColor = System.Drawing.Color.White;
            this.labelLoginDominio.Name = "labelLoginDominio";
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = global::EvlaFen.Properties.Resources.Logo_softphone;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // imgLoading
            // 
            this.imgLoading.BackColor = System.Drawing.Color.Transparent;
            this.imgLoading.Image = global::EvlaFen.Properties.Resources.gif_64;
            resources.ApplyResources(this.imgLoading, "imgLoading");
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.TabStop = false;
            // 
            // LogBox
            // 
            resources.ApplyResources(this.LogBox, "LogBox");
            this.LogBox.Name = "LogBox";
            this.LogBox.TabStop = false;
            // 
            // textoErroLogin
            // 
            this.textoErroLogin.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.textoErroLogin, "textoErroLogin");
            this.textoErroLogin.ForeColor = System.Drawing.Color.OrangeRed;
            this.textoErroLogin.Name = "textoErroLogin";
            // 
            // botaoMinimizar
            // 
            this.botaoMinimizar.BackColor = System.Drawing.Color.Transparent;
            this.botaoMinimizar.FlatAppearance.BorderSize = 0;
            this.botaoMinimizar.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(80, 80, 80);
            this.botaoMinimizar.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            resources.ApplyResources(this.botaoMinimizar, "botaoMinimizar");
            this.botaoMinimizar.Image = global::EvlaFen.Properties.Resources.icone_minimizar_box_sem_fundo;
            this.botaoMinimizar.Name = "botaoMinimizar";
            this.botaoMinimizar.UseVisualStyleBackColor = false;
            this.botaoMinimizar.Click += new System.EventHandler(this.botaoMinimizar_Click);
            // 
            // botaoFechar
            // 
            this.botaoFechar.BackColor = System.Drawing.Color.Transparent;
            this.botaoFechar.FlatAppearance.BorderSize = 0;
            this.botaoFechar.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(232, 17, 35);
            this.botaoFechar.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            resources.ApplyResources(this.botaoFechar, "botaoFechar");
            this.botaoFechar.Image = global::EvlaFen.Properties.Resources.icone_fechar_box_sem_fundo;
            this.botaoFechar.Name = "botaoFechar";
            this.botaoFechar.UseVisualStyleBackColor = false;
            this.botaoFechar.Click += new System.EventHandler(this.botaoFechar_Click);
            // 
            // panelDominio
            // 
            this.panelDominio.BackColor = System.Drawing.Color.FromArgb(54, 54, 54);
            this.panelDominio.Controls.Add(this.textLoginDominio);
            resources.ApplyResources(this.panelDominio, "panelDominio");
            this.panelDominio.Name = "panelDominio";
            this.panelDominio.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelDominio_MouseClick);
            // 
            // textLoginDominio
            // 
            this.textLoginDominio.BackColor = System.Drawing.Color.FromArgb(54, 54, 54);
            this.textLoginDominio.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textLoginDominio, "textLoginDominio");
            this.textLoginDominio.ForeColor = System.Drawing.Color.White;
            this.textLoginDominio.Name = "textLoginDominio";
            this.textLoginDominio.Enter += new System.EventHandler(this.textLoginDominio_Enter);
            this.textLoginDominio.Leave += new System.EventHandler(this.textLoginDominio_Leave);
            // 
            // panelContaSip
            // 
            this.panelContaSip.BackColor = System.Drawing.Color.FromArgb(54, 54, 54);
            this.panelContaSip.Controls.Add(this.textLoginContaSip);
            resources.ApplyResources(this.panelContaSip, "panelContaSip");
            this.panelContaSip.Name = "panelContaSip";
            this.panelContaSip.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelContaSip_MouseClick);
            // 
            // textLoginContaSip
            // 
            this.textLoginContaSip.BackColor = System.Drawing.Color.FromArgb(54, 54, 54);
            this.textLoginContaSip.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textLoginContaSip, "textLoginContaSip");
            this.textLoginContaSip.ForeColor = System.Drawing.Color.White;
            this.textLoginContaSip.Name = "textLoginContaSip";
            this.textLoginContaSip.Enter += new System.EventHandler(this.textLoginContaSip_Enter);
            this.textLoginContaSip.Leave += new System.EventHandler(this.textLoginContaSip_Leave);
            // 
            // panelSenha
            // 
            this.panelSenha.BackColor = System.Drawing.Color.FromArgb(54, 54, 54);
            this.panelSenha.Controls.Add(this.textLoginSenha);
            resources.ApplyResources(this.panelSenha, "panelSenha");
            this.panelSenha.Name = "panelSenha";
            this.panelSenha.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelSenha_MouseClick);
            // 
            // textLoginSenha
            // 
            this.textLoginSenha.BackColor = System.Drawing.Color.FromArgb(54, 54, 54);
            this.textLoginSenha.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textLoginSenha, "textLoginSenha");
            this.textLoginSenha.ForeColor = System.Drawing.Color.White;
            this.textLoginSenha.Name = "textLoginSenha";
            this.textLoginSenha.Enter += new System.EventHandler(this.textLoginSenha_Enter);
            this.textLoginSenha.Leave += new System.EventHandler(this.textLoginSenha_Leave);
            // 
            // pbSalvarSenha
            // 
            this.pbSalvarSenha.BackColor = System.Drawing.Color.Transparent;
            this.pbSalvarSenha.Image = global::EvlaFen.Properties.Resources.None;
            resources.ApplyResources(this.pbSalvarSenha, "pbSalvarSenha");
            this.pbSalvarSenha.Name = "pbSalvarSenha";
            this.pbSalvarSenha.TabStop = false;
            this.pbSalvarSenha.Click += new System.EventHandler(this.pbSalvarSenha_Click);
            this.pbSalvarSenha.MouseEnter += new System.EventHandler(this.pbSalvarSenha_MouseEnter);
            this.pbSalvarSenha.MouseLeave += new System.EventHandler(this.pbSalvarSenha_MouseLeave);
            // 
            // lblSalvarSenha
            // 
            resources.ApplyResources(this.lblSalvarSenha, "lblSalvarSenha");
            this.lblSalvarSenha.BackColor = System.Drawing.Color.Transparent;
            this.lblSalvarSenha.ForeColor = System.Drawing.Color.White;
            this.lblSalvarSenha.Name = "lblSalvarSenha";
            // 
            // pbEntrar
            // 
            this.pbEntrar.BackColor = System.Drawing.Color.Transparent;
            this.pbEntrar.Image = global::EvlaFen.Properties.Resources.entrar_normal;
            resources.ApplyResources(this.pbEntrar, "pbEntrar");
            this.pbEntrar.Name = "pbEntrar";
            this.pbEntrar.TabStop = false;
            this.pbEntrar.Click += new System.EventHandler(this.pbEntrar_Click);
            this.pbEntrar.MouseEnter += new System.EventHandler(this.pbEntrar_MouseEnter);
            this.pbEntrar.MouseLeave += new System.EventHandler(this.pbEntrar_MouseLeave);
            // 
            // buttonConfig
            // 
            this.buttonConfig.BackColor = System.Drawing.Color.Transparent;
            this.buttonConfig.FlatAppearance.BorderSize = 0;
            this.buttonConfig.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(80, 80, 80);
            this.buttonConfig.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            resources.ApplyResources(this.buttonConfig, "buttonConfig");
            this.buttonConfig.Image = global::EvlaFen.Properties.Resources.gear_icon;
            this.buttonConfig.Name = "buttonConfig";
            this.buttonConfig.UseVisualStyleBackColor = false;
            this.buttonConfig.Click += new System.EventHandler(this.buttonConfig_Click);
            // 
            // pbLogo
            // 
            this.pbLogo.BackColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.pbLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbLogo.Image = global::EvlaFen.Properties.Resources.Logo_Belderia;
            resources.ApplyResources(this.pbLogo, "pbLogo");
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.TabStop = false;
            // 
            // buttonEntrarEmulado
            // 
            resources.ApplyResources(this.buttonEntrarEmulado, "buttonEntrarEmulado");
            this.buttonEntrarEmulado.Name = "buttonEntrarEmulado";
            this.buttonEntrarEmulado.UseVisualStyleBackColor = true;
            this.buttonEntrarEmulado.Click += new System.EventHandler(this.buttonEntrarEmulado_Click);
            // 
            // LoginForm
            // 
            this.AcceptButton = this.buttonEntrarEmulado;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.BackgroundImage = global::EvlaFen.Properties.Resources.fubdo_c_imagem;
            this.Controls.Add(this.buttonEntrarEmulado);
            this.Controls.Add(this.pbLogo);
            this.Controls.Add(this.buttonConfig);
            this.Controls.Add(this.pbEntrar);
            this.Controls.Add(this.lblSalvarSenha);
            this.Controls.Add(this.pbSalvarSenha);
            this.Controls.Add(this.panelSenha);
            this.Controls.Add(this.panelContaSip);
            this.Controls.Add(this.panelDominio);
            this.Controls.Add(this.botaoFechar);
            this.Controls.Add(this.botaoMinimizar);
            this.Controls.Add(this.textoErroLogin);
            this.Controls.Add(this.LogBox);
            this.Controls.Add(this.imgLoading);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.checkSalvaSenha);
            this.Controls.Add(this.labelSenha);
            this.Controls.Add(this.labelContaSip);
            this.Controls.Add(this.labelLoginDominio);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "LoginForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.LoginForm_Load);
            this.Shown += new System.EventHandler(this.LoginForm_Shown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LoginForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.LoginForm_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LoginForm_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            this.panelDominio.ResumeLayout(false);
            this.panelDominio.PerformLayout();
            this.panelContaSip.ResumeLayout(false);
            this.panelContaSip.PerformLayout();
            this.panelSenha.ResumeLayout(false);
            this.panelSenha.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSalvarSenha)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbEntrar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkSalvaSenha;
        private System.Windows.Forms.Label labelSenha;
        private System.Windows.Forms.Label labelContaSip;
        private System.Windows.Forms.Label labelLoginDominio;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox imgLoading;
        private System.Windows.Forms.RichTextBox LogBox;
        private System.Windows.Forms.Label textoErroLogin;
        private System.Windows.Forms.Button botaoMinimizar;
        private System.Windows.Forms.Button botaoFechar;
        private System.Windows.Forms.Panel panelDominio;
        private System.Windows.Forms.TextBox textLoginDominio;
        private System.Windows.Forms.Panel panelContaSip;
        private System.Windows.Forms.TextBox textLoginContaSip;
        private System.Windows.Forms.Panel panelSenha;
        private System.Windows.Forms.TextBox textLoginSenha;
        private System.Windows.Forms.PictureBox pbSalvarSenha;
        private System.Windows.Forms.Label lblSalvarSenha;
        private System.Windows.Forms.PictureBox pbEntrar;
        private System.Windows.Forms.Button buttonConfig;
        public System.Windows.Forms.PictureBox pbLogo;
        private System.Windows.Forms.Button buttonEntrarEmulado;
    }
}
