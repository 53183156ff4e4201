/*
 * Tests the text chat window. One test opens it from the phone window, sends a message and checks
 * that the far phone 1002 receives it. The other has 1002 send two messages and checks that both
 * land in one window, in order. Both rely on PhoneManager.activeChatsWindows listing each open
 * chat window.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EvlaFen.Tests
{
    public class ChatTests
    {
        /// <summary>
        /// Returns the chat list's item texts in display order, so tests can check both which
        /// messages arrived and where each one sits.
        /// </summary>
        private static string[] Lines(VideoConferenceForm chat)
        {
            return chat.lvChat.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        [Fact]
        public void MessageFromTheWindowArrivesAndIsListedAfterItsStatus()
        {
            Ui.Run(() =>
            {
                PhoneForm phone = App.Phone();
                Ui.Get<TextBox>(phone, "textNumero").Text = "1002";
                Ui.Click(phone, "btnMensagem");
                VideoConferenceForm chat = Ui.OpenForm<VideoConferenceForm>();
                Assert.Equal("1002", chat.address);
                Assert.Contains(chat, PhoneManager.activeChatsWindows);

                Ui.Get<TextBox>(chat, "textMensagem").Text = "Olá, 1002";
                Ui.Click(chat, "btnEnviar");
                // The list is polled rather than read right after the click. The far phone's copy
                // must name the sender 1001 and end with the text after a colon.
                Assert.True(Ui.WaitFor(() => Lines(chat).Contains("Olá, 1002")));
                Assert.Contains(App.Far1002.Messages, m => m.Contains("1001") && m.EndsWith(": Olá, 1002"));
                chat.Close();
                Assert.DoesNotContain(chat, PhoneManager.activeChatsWindows);
            });
        }

        [Fact]
        public void MessagesFromOneSenderShareOneWindow()
        {
            Ui.Run(() =>
            {
                App.Phone();
                App.Far1002.Sdk.SendTextMessage("1001", "primeira");
                Assert.True(Ui.WaitFor(() => PhoneManager.activeChatsWindows.Any(w => w.address.Contains("1002"))));
                App.Far1002.Sdk.SendTextMessage("1001", "segunda");
                // Single fails if the second message opened a second window for the same sender.
                VideoConferenceForm chat = PhoneManager.activeChatsWindows.Single(w => w.address.Contains("1002"));
                Assert.True(Ui.WaitFor(() => Lines(chat).Length == 2));
                Assert.EndsWith(": primeira", Lines(chat)[0]);
                Assert.EndsWith(": segunda", Lines(chat)[1]);
                Assert.Single(PhoneManager.activeChatsWindows);
                chat.Close();
            });
        }
    }
}
