namespace EvlaFen
{
    partial class VersionCheck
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
            this.lblAddress = new System.Windows.Forms.Label();
            this.textChangelog = new System.Windows.Forms.TextBox();
            this.btnAtualizar = new System.Windows.Forms.Button();
            this.btnIgnorar = new System.Windows.Forms.Button();
            this.btnDepois = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblAddress
            // 
            this.lblAddress.ForeColor = System.Drawing.Color.White;
            this.lblAddress.Location = new System.Drawing.Point(20, 15);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(360, 20);
            this.lblAddress.TabIndex = 0;
            this.lblAddress.Text = "A versão {version} do softphone está disponível. Novidades:";
            // 
            // textChangelog
            // 
            this.textChangelog.Location = new System.Drawing.Point(20, 40);
            this.textChangelog.Multiline = true;
            this.textChangelog.Name = "textChangelog";
            this.textChangelog.ReadOnly = true;
            this.textChangelog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textChangelog.Size = new System.Drawing.Size(360, 120);
            this.textChangelog.TabIndex = 1;
            // 
            // btnAtualizar
            // 
            this.btnAtualizar.Location = new System.Drawing.Point(20, 170);
            this.btnAtualizar.Name = "btnAtualizar";
            this.btnAtualizar.Size = new System.Drawing.Size(110, 28);
            this.btnAtualizar.TabIndex = 2;
            this.btnAtualizar.Text = "Atualizar";
            this.btnAtualizar.UseVisualStyleBackColor = true;
            this.btnAtualizar.Click += new System.EventHandler(this.btnAtualizar_Click);
            // 
            // btnIgnorar
            // 
            this.btnIgnorar.Location = new System.Drawing.Point(145, 170);
            this.btnIgnorar.Name = "btnIgnorar";
            this.btnIgnorar.Size = new System.Drawing.Size(120, 28);
            this.btnIgnorar.TabIndex = 3;
            this.btnIgnorar.Text = "Ignorar esta versão";
            this.btnIgnorar.UseVisualStyleBackColor = true;
            this.btnIgnorar.Click += new System.EventHandler(this.btnIgnorar_Click);
            // 
            // btnDepois
            // 
            this.btnDepois.Location = new System.Drawing.Point(280, 170);
            this.btnDepois.Name = "btnDepois";
            this.btnDepois.Size = new System.Drawing.Size(100, 28);
            this.btnDepois.TabIndex = 4;
            this.btnDepois.Text = "Mais tarde";
            this.btnDepois.UseVisualStyleBackColor = true;
            this.btnDepois.Click += new System.EventHandler(this.btnDepois_Click);
            // 
            // VersionCheck
            // 
            this.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.ClientSize = new System.Drawing.Size(400, 210);
            this.Controls.Add(this.btnDepois);
            this.Controls.Add(this.btnIgnorar);
            this.Controls.Add(this.btnAtualizar);
            this.Controls.Add(this.textChangelog);
            this.Controls.Add(this.lblAddress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VersionCheck";
            this.Text = "Nova versão disponível";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Label lblAddress;
        public System.Windows.Forms.TextBox textChangelog;
        private System.Windows.Forms.Button btnAtualizar;
        private System.Windows.Forms.Button btnIgnorar;
        private System.Windows.Forms.Button btnDepois;
    }
}
