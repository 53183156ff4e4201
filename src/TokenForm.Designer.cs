namespace EvlaFen
{
    partial class TokenForm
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
            this.labelChave = new System.Windows.Forms.Label();
            this.textChave = new System.Windows.Forms.TextBox();
            this.btnValidar = new System.Windows.Forms.Button();
            this.lblErro = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelChave
            // 
            this.labelChave.AutoSize = true;
            this.labelChave.ForeColor = System.Drawing.Color.White;
            this.labelChave.Location = new System.Drawing.Point(20, 20);
            this.labelChave.Name = "labelChave";
            this.labelChave.TabIndex = 0;
            this.labelChave.Text = "Informe a chave de licença do softphone:";
            // 
            // textChave
            // 
            this.textChave.Location = new System.Drawing.Point(20, 45);
            this.textChave.Name = "textChave";
            this.textChave.Size = new System.Drawing.Size(300, 20);
            this.textChave.TabIndex = 1;
            // 
            // btnValidar
            // 
            this.btnValidar.Location = new System.Drawing.Point(220, 75);
            this.btnValidar.Name = "btnValidar";
            this.btnValidar.Size = new System.Drawing.Size(100, 28);
            this.btnValidar.TabIndex = 2;
            this.btnValidar.Text = "Validar";
            this.btnValidar.UseVisualStyleBackColor = true;
            this.btnValidar.Click += new System.EventHandler(this.btnValidar_Click);
            // 
            // lblErro
            // 
            this.lblErro.ForeColor = System.Drawing.Color.OrangeRed;
            this.lblErro.Location = new System.Drawing.Point(20, 110);
            this.lblErro.Name = "lblErro";
            this.lblErro.Size = new System.Drawing.Size(300, 45);
            this.lblErro.TabIndex = 3;
            this.lblErro.Visible = false;
            // 
            // TokenForm
            // 
            this.AcceptButton = this.btnValidar;
            this.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.ClientSize = new System.Drawing.Size(340, 165);
            this.Controls.Add(this.lblErro);
            this.Controls.Add(this.btnValidar);
            this.Controls.Add(this.textChave);
            this.Controls.Add(this.labelChave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TokenForm";
            this.Text = "Licença";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelChave;
        private System.Windows.Forms.TextBox textChave;
        private System.Windows.Forms.Button btnValidar;
        public System.Windows.Forms.Label lblErro;
    }
}
