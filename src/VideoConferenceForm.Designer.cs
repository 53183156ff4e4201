namespace EvlaFen
{
    partial class VideoConferenceForm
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
            this.panelVideo = new System.Windows.Forms.Panel();
            this.lblVideo = new System.Windows.Forms.Label();
            this.lvChat = new System.Windows.Forms.ListView();
            this.textMensagem = new System.Windows.Forms.TextBox();
            this.btnEnviar = new System.Windows.Forms.Button();
            this.panelVideo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelVideo
            // 
            this.panelVideo.BackColor = System.Drawing.Color.Black;
            this.panelVideo.Controls.Add(this.lblVideo);
            this.panelVideo.Location = new System.Drawing.Point(10, 10);
            this.panelVideo.Name = "panelVideo";
            this.panelVideo.Size = new System.Drawing.Size(360, 200);
            this.panelVideo.TabIndex = 0;
            this.panelVideo.Visible = false;
            // 
            // lblVideo
            // 
            this.lblVideo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblVideo.ForeColor = System.Drawing.Color.White;
            this.lblVideo.Name = "lblVideo";
            this.lblVideo.TabIndex = 0;
            this.lblVideo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lvChat
            // 
            this.lvChat.HideSelection = false;
            this.lvChat.Location = new System.Drawing.Point(10, 220);
            this.lvChat.Name = "lvChat";
            this.lvChat.Size = new System.Drawing.Size(360, 180);
            this.lvChat.TabIndex = 1;
            this.lvChat.UseCompatibleStateImageBehavior = false;
            this.lvChat.View = System.Windows.Forms.View.List;
            // 
            // textMensagem
            // 
            this.textMensagem.Location = new System.Drawing.Point(10, 410);
            this.textMensagem.Name = "textMensagem";
            this.textMensagem.Size = new System.Drawing.Size(270, 20);
            this.textMensagem.TabIndex = 2;
            // 
            // btnEnviar
            // 
            this.btnEnviar.Location = new System.Drawing.Point(290, 407);
            this.btnEnviar.Name = "btnEnviar";
            this.btnEnviar.Size = new System.Drawing.Size(80, 26);
            this.btnEnviar.TabIndex = 3;
            this.btnEnviar.Text = "Enviar";
            this.btnEnviar.UseVisualStyleBackColor = true;
            this.btnEnviar.Click += new System.EventHandler(this.btnEnviar_Click);
            // 
            // VideoConferenceForm
            // 
            this.AcceptButton = this.btnEnviar;
            this.BackColor = System.Drawing.Color.FromArgb(70, 77, 83);
            this.ClientSize = new System.Drawing.Size(380, 445);
            this.Controls.Add(this.btnEnviar);
            this.Controls.Add(this.textMensagem);
            this.Controls.Add(this.lvChat);
            this.Controls.Add(this.panelVideo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "VideoConferenceForm";
            this.Text = "Conversa";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VideoConferenceForm_FormClosed);
            this.panelVideo.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panelVideo;
        private System.Windows.Forms.Label lblVideo;
        public System.Windows.Forms.ListView lvChat;
        private System.Windows.Forms.TextBox textMensagem;
        private System.Windows.Forms.Button btnEnviar;
    }
}
