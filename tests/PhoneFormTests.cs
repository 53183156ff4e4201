/*
 * Drives the phone window against the far phones App.Far1002 and App.Far1003: outgoing and
 * incoming calls, rejection, recording, transfer, contacts, balance, logout and tel: links. Call
 * state is read from App.Line.status and is awaited through WaitStatus, because it changes in
 * answer to far-side events. The last call record comes from App.LastCall. Its fields 1, 4 and 6
 * are checked as the number, the end code, and 0 or 1 for a placed or an answered call.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EvlaFen.Tests
{
    /// <summary>The phone window behind the licence gate: opened as LoginForm opens it after registering.</summary>
    public class PhoneFormTests
    {
        /// <summary>
        /// Polls App.Line.status. On timeout, the assertion message reports the last value seen and
        /// the value expected.
        /// </summary>
        private static void WaitStatus(int status)
        {
            Assert.True(Ui.WaitFor(() => App.Line.status == status), "line status " + App.Line.status + ", expected " + status);
        }

        /// <summary>Dials 1002 from the number box; the far phone answers.</summary>
        private static PhoneForm CallFar()
        {
            // Order matters: the line must be idle before dialling, ringing before the far phone
            // answers, and answered before the caller uses the call buttons.
            PhoneForm f = App.Phone();
            WaitStatus(PhoneManager.Linha.LINHA_PARADO);
            Ui.Get<TextBox>(f, "textNumero").Text = "1002";
            f.buttonLigar.PerformClick();
            App.Far1002.WaitIncoming();
            WaitStatus(PhoneManager.Linha.LINHA_RING);
            App.Far1002.Sdk.AnswerCallLine(App.Far1002.IncomingLine);
            WaitStatus(PhoneManager.Linha.LINHA_ATENDIDO);
            return f;
        }

        [Fact]
        public void OutgoingCallIsAnsweredHungUpAndLogged()
        {
            Ui.Run(() =>
            {
                PhoneForm f = CallFar();
                Assert.StartsWith("Em chamada", Ui.Get<Label>(f, "lblEstado").Text);
                Ui.Click(f, "btnDesligar");
                WaitStatus(PhoneManager.Linha.LINHA_PARADO);
                // A hang-up from this side gives end code 200, and 0 in field 6 for a call this
                // phone placed.
                string[] call = App.LastCall();
                Assert.Contains("1002", call[1]);
                Assert.Equal("200", call[4]);
                Assert.Equal("0", call[6]);
            });
        }

        [Fact]
        public void IncomingCallIsAnsweredFromThePopupAndEndsWhenTheFarPhoneHangsUp()
        {
            Ui.Run(() =>
            {
                PhoneForm f = App.Phone();
                App.Far1002.Sdk.StartCall("1001");
                // While the call rings, both the popup and the phone window's answer button are
                // visible. Answering from the popup must dispose it.
                Assert.True(Ui.WaitFor(() => Ui.OpenForm<IncomingForm>() != null && Ui.OpenForm<IncomingForm>().Visible));
                IncomingForm popup = Ui.OpenForm<IncomingForm>();
                Assert.Contains("1002", popup.lblAddress.Text);
                Assert.True(f.btnAtender.Visible);
                Ui.Click(popup, "btnAtender");
                WaitStatus(PhoneManager.Linha.LINHA_ATENDIDO);
                Assert.True(Ui.WaitFor(() => popup.IsDisposed));

                App.Far1002.Sdk.HangUpCallLine(1);
                WaitStatus(PhoneManager.Linha.LINHA_PARADO);
                Assert.Equal("200", App.LastCall()[4]);
                Assert.Equal("1", App.LastCall()[6]);
            });
        }

        [Fact]
        public void RejectedCallsEndWith486()
        {
            Ui.Run(() =>
            {
                PhoneForm f = App.Phone();
                App.Far1002.Sdk.StartCall("1001");
                // Rejecting ends the call with 486, and the far phone sees the same code as its
                // clearing code.
                Assert.True(Ui.WaitFor(() => f.btnRejeitar.Visible));
                f.btnRejeitar.PerformClick();
                WaitStatus(PhoneManager.Linha.LINHA_PARADO);
                Assert.Equal("486", App.LastCall()[4]);
                Assert.False(f.btnRejeitar.Visible);
                Assert.True(Ui.WaitFor(() => App.Far1002.ClearedCode == 486));

                // From another domain than the server's address the call is refused before it rings.
                App.Far1002.ClearedCode = 0;
                App.Far1003.Sdk.StartCall("1001");
                Assert.True(Ui.WaitFor(() => App.Far1003.ClearedCode == 486));
                Assert.Equal(PhoneManager.Linha.LINHA_PARADO, App.Line.status);
                Assert.Null(Ui.OpenForm<IncomingForm>());
            });
        }

        [Fact]
        public void RecordingLeavesAWavNamedAfterTheNumber()
        {
            Ui.Run(() =>
            {
                PhoneForm f = CallFar();
                Ui.Click(f, "btnGravar");
                Assert.True(App.Line.isRecording);
                // Keeps the UI running for 1.2 seconds, so the recording holds data past the
                // 44-byte WAV header.
                Ui.Pump(1200);
                Ui.Click(f, "btnGravar");
                string folder = Path.GetFullPath(PhoneManager.recordPath);
                Assert.True(Ui.WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder, "1002_*.wav").Length > 0));
                // Single fails if more than one 1002 recording is present, which is why the file
                // is deleted at the end.
                string wav = Directory.GetFiles(folder, "1002_*.wav").Single();
                Assert.True(new FileInfo(wav).Length > 44);
                Ui.Click(f, "btnDesligar");
                WaitStatus(PhoneManager.Linha.LINHA_PARADO);
                File.Delete(wav);
            });
        }

        [Fact]
        public void TransferEndsTheCallOnceTheFarPhoneReportsSuccess()
        {
            Ui.Run(() =>
            {
                PhoneForm f = CallFar();
                // Set to -1, the value the final check treats as no call, so the transferred call
                // is the one this test sees.
                App.Far1003.IncomingLine = -1;
                Ui.Click(f, "btnTransferir");
                Ui.Get<TextBox>(f.transferForm, "textDestino").Text = "1003";
                Ui.Click(f.transferForm, "btnTransferir");
                App.Far1003.WaitIncoming();
                // Until 1003 answers, the original call stays up; it ends only once the transfer
                // succeeds.
                Assert.Equal(PhoneManager.Linha.LINHA_ATENDIDO, App.Line.status);
                App.Far1003.Sdk.AnswerCallLine(App.Far1003.IncomingLine);
                WaitStatus(PhoneManager.Linha.LINHA_PARADO);
                Assert.Contains("Transferencia efetuada.", PhoneManager.log);
                App.Far1003.Sdk.HangUpCallLine(App.Far1003.IncomingLine > 0 ? App.Far1003.IncomingLine : 1);
                Assert.True(Ui.WaitFor(() => App.Far1002.IncomingLine == -1 && App.Far1003.IncomingLine == -1));
            });
        }

        [Fact]
        public void ContactsPageAddsAndDeletesContacts()
        {
            Ui.Run(() =>
            {
                PhoneForm f = App.Phone();
                // Empties the contacts file, so the added contact becomes its only line.
                File.WriteAllText(PhoneManager.contactsFileName, "");
                f.hiddenTabsControl1.SelectTab(1);
                Ui.Get<TextBox>(f, "textNomeContato").Text = "Carla, Suporte";
                Ui.Get<TextBox>(f, "textNumeroContato").Text = "1003";
                Ui.Get<TextBox>(f, "textEmailContato").Text = "carla@example.com";
                Ui.Click(f, "btnAdicionarContato");
                // A name containing a comma is quoted in the CSV line, and the list shows it
                // unquoted.
                Assert.Equal("\"Carla, Suporte\",1003,carla@example.com", File.ReadAllText(PhoneManager.contactsFileName).Trim());
                ListView list = Ui.Get<ListView>(f, "listContatos");
                Assert.Equal("Carla, Suporte", list.Items[0].Text);

                list.Items[0].Selected = true;
                Ui.Click(f, "btnExcluirContato");
                Assert.Equal("", File.ReadAllText(PhoneManager.contactsFileName).Trim());
                Assert.Empty(list.Items);
                f.hiddenTabsControl1.SelectTab(0);
            });
        }

        [Fact]
        public void BalanceIsShownInThePhoneWindow()
        {
            Ui.Run(() =>
            {
                App.Logout();
                PhoneForm f = App.Phone();
                // The label must match exactly: the fixed prefix followed by the value the balance
                // query returned.
                Assert.True(Ui.WaitFor(() => Ui.Get<Label>(f, "lblSaldo").Text == "Saldo: 25.50"));
            });
        }

        [Fact]
        public void LogoutOrALostRegistrationBringsTheLoginBack()
        {
            Ui.Run(() =>
            {
                PhoneForm f = App.Phone();
                Ui.Click(f, "btnLogout");
                Assert.True(f.IsDisposed);
                Assert.Equal(PhoneManager.STATUS_PARADO, PhoneManager.StatusLogin);
                Assert.True(App.Login.Visible);

                f = App.Phone();
                // Registering again with a changed password must close the phone window and bring
                // the login back.
                PhoneManager.RegisterAsync(App.Domain, "1001", "senha-trocada");
                Assert.True(Ui.WaitFor(() => f.IsDisposed));
                Assert.True(App.Login.Visible);
            });
        }

        [Fact]
        public void TelLinkMakesTheOpenPhoneWindowDial()
        {
            Ui.Run(() =>
            {
                App.Phone();
                WaitStatus(PhoneManager.Linha.LINHA_PARADO);
                // With a phone window open, the link dials at once, so no number is left behind in
                // tempCommFile.
                Program.RecebeLink("tel:1002");
                App.Far1002.WaitIncoming();
                // destino can carry a scheme and a domain. For example, sip:1002@host gives 1002:
                // the part after the last colon and before the @.
                Assert.Equal("1002", App.Line.destino.Split(':').Last().Split('@')[0]);
                Assert.False(File.Exists(PhoneManager.tempCommFile));
                App.Far1002.Sdk.RejectCallLine(App.Far1002.IncomingLine);
                WaitStatus(PhoneManager.Linha.LINHA_PARADO);
            });
        }
    }
}
