namespace EvlaFen
{
    partial class TransferForm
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
            this.labelDestino = new System.Windows.Forms.Label();
            this.textDestino = new System.Windows.Forms.TextBox();
            this.btnTransferir = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelDestino
            // 
            this.labelDestino.AutoSize = true;
            this.labelDestino.ForeColor = System.Drawing.Color.White;
            this.labelDestino.Location = new System.Drawing.Point(20, 15);
            this.labelDestino.Name = "labelDestino";
            this.labelDestino.TabIndex = 0;
            this.labelDestino.Text = "Transferir a chamada para:";
            // 
            // textDestino
            // 
            this.textDestino.Location = new System.Drawing.Point(20, 38);
            this.textDestino.Name = "textDestino";
            this.textDestino.Size = new System.Drawing.Size(180, 20);
            this.textDestino.TabIndex = 1;
            // 
            // btnTransferir
            // 
            this.btnTransferir.Location = new System.Drawing.Point(210, 35);
            this.btnTransferir.Name = "btnTransferir";
            this.btnTransferir.Size = new System.Drawing.Size(90, 26);
            this.btnTransferir.TabIndex = 2;
            this.btnTransferir.Text = "Transferir";
            this.btnTransferir.UseVisualStyleBackColor = true;
            this.btnTransferir.Click += new System.EventHandler(this.btnTransferir_Click);
            // 
            // TransferForm
            // 
            this.AcceptButton = this.btnTransferir;
            this.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.ClientSize = new System.Drawing.Size(320, 80);
            this.Controls.Add(this.btnTransferir);
            this.Controls.Add(this.textDestino);
            this.Controls.Add(this.labelDestino);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TransferForm";
            this.ShowInTaskbar = false;
            this.Text = "Transferir";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelDestino;
        private System.Windows.Forms.TextBox textDestino;
        private System.Windows.Forms.Button btnTransferir;
    }
}
