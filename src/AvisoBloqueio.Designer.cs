namespace EvlaFen
{
    partial class AvisoBloqueio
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
            this.lblAcessoBloq = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblAcessoBloq
            // 
            this.lblAcessoBloq.ForeColor = System.Drawing.Color.White;
            this.lblAcessoBloq.Location = new System.Drawing.Point(20, 20);
            this.lblAcessoBloq.Name = "lblAcessoBloq";
            this.lblAcessoBloq.Size = new System.Drawing.Size(320, 60);
            this.lblAcessoBloq.TabIndex = 0;
            this.lblAcessoBloq.Text = "Seu acesso ao softphone está bloqueado.\nEntre em contato com o suporte: {suporte.email}";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(240, 90);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(100, 28);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // AvisoBloqueio
            // 
            this.AcceptButton = this.btnOk;
            this.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.ClientSize = new System.Drawing.Size(360, 130);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblAcessoBloq);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AvisoBloqueio";
            this.Text = "Acesso bloqueado";
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.Label lblAcessoBloq;
        private System.Windows.Forms.Button btnOk;
    }
}
