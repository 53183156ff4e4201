namespace EvlaFen
{
    partial class IncomingForm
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
            this.labelChamada = new System.Windows.Forms.Label();
            this.lblAddress = new System.Windows.Forms.Label();
            this.btnAtender = new System.Windows.Forms.Button();
            this.btnRejeitar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelChamada
            // 
            this.labelChamada.AutoSize = true;
            this.labelChamada.ForeColor = System.Drawing.Color.White;
            this.labelChamada.Location = new System.Drawing.Point(20, 15);
            this.labelChamada.Name = "labelChamada";
            this.labelChamada.TabIndex = 0;
            this.labelChamada.Text = "Chamada recebida de:";
            // 
            // lblAddress
            // 
            this.lblAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.lblAddress.ForeColor = System.Drawing.Color.White;
            this.lblAddress.Location = new System.Drawing.Point(20, 38);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(280, 40);
            this.lblAddress.TabIndex = 1;
            // 
            // btnAtender
            // 
            this.btnAtender.Location = new System.Drawing.Point(20, 85);
            this.btnAtender.Name = "btnAtender";
            this.btnAtender.Size = new System.Drawing.Size(135, 34);
            this.btnAtender.TabIndex = 2;
            this.btnAtender.Text = "Atender";
            this.btnAtender.UseVisualStyleBackColor = true;
            this.btnAtender.Click += new System.EventHandler(this.btnAtender_Click);
            // 
            // btnRejeitar
            // 
            this.btnRejeitar.Location = new System.Drawing.Point(165, 85);
            this.btnRejeitar.Name = "btnRejeitar";
            this.btnRejeitar.Size = new System.Drawing.Size(135, 34);
            this.btnRejeitar.TabIndex = 3;
            this.btnRejeitar.Text = "Rejeitar";
            this.btnRejeitar.UseVisualStyleBackColor = true;
            this.btnRejeitar.Click += new System.EventHandler(this.btnRejeitar_Click);
            // 
            // IncomingForm
            // 
            this.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.ClientSize = new System.Drawing.Size(320, 135);
            this.Controls.Add(this.btnRejeitar);
            this.Controls.Add(this.btnAtender);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.labelChamada);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IncomingForm";
            this.ShowInTaskbar = false;
            this.Text = "Chamada recebida";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelChamada;
        public System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.Button btnAtender;
        private System.Windows.Forms.Button btnRejeitar;
    }
}
