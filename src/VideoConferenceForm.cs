using System;
using System.Windows.Forms;

namespace EvlaFen
{
    /// <summary>
    /// Conversa por mensagens de texto com um endereço e, numa chamada de vídeo, a área do vídeo.
    /// </summary>
    public partial class VideoConferenceForm : Form
    {
        public string address;
        public string lastSentMessage = "";

        public VideoConferenceForm(string address)
        {
            InitializeComponent();
            this.address = address;
            this.Text = "Conversa - " + address;
            PhoneManager.activeChatsWindows.Add(this);
        }

        /// <summary>
        /// Mostra a área de vídeo da chamada; a imagem vem do SDK, que aqui não tem câmera nem vídeo.
        /// </summary>
        public void setVideoActive(int connectionId)
        {
            this.lblVideo.Text = "Vídeo da chamada " + connectionId;
            this.panelVideo.Visible = true;
        }

        private void btnEnviar_Click(object sender, EventArgs e)
        {
            if (this.textMensagem.Text == "")
            {
                return;
            }
            lastSentMessage = this.textMensagem.Text;
            this.textMensagem.Clear();
            PhoneManager.VoipSDK.SendTextMessage(address, lastSentMessage);
        }

        private void VideoConferenceForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            PhoneManager.activeChatsWindows.Remove(this);
        }
    }
}
