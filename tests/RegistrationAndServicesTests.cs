/*
 * Calls PhoneManager, TokenValidator and BalanceQuery directly, without windows, and checks their
 * results in static fields. These cover registration and unregistration status, licence refusal
 * and block state, the update answer parsed as JsonVersionCheck, and the account balance. Tests
 * that change shared fields such as uri_version_check or the login values put them back before
 * they end.
 */
using Newtonsoft.Json;
using Xunit;

namespace EvlaFen.Tests
{
    /// <summary>kamailio and the vendor's stand-in services, through PhoneManager and TokenValidator.</summary>
    public class RegistrationAndServicesTests
    {
        [Fact]
        public void RegistrationSucceedsFailsWithTheReasonAndUnregisters()
        {
            Ui.Run(() =>
            {
                // A wrong password moves StatusLogin to the failed state with a 401 reason. The
                // right password then resets lastRegisterError to an empty string.
                PhoneManager.RegisterAsync(App.Domain, "1001", "senha-errada");
                Assert.True(Ui.WaitFor(() => PhoneManager.StatusLogin == PhoneManager.STATUS_REGISTROFALHOU));
                Assert.Contains("401", PhoneManager.lastRegisterError);

                PhoneManager.RegisterAsync(App.Domain, "1001", "senha1001");
                Assert.True(Ui.WaitFor(() => PhoneManager.StatusLogin == PhoneManager.STATUS_REGISTRADO));
                Assert.Equal("", PhoneManager.lastRegisterError);

                // The log is cleared so that the OnUnRegistered entry can only come from this
                // call. StatusLogin drops to stopped at once, while the log entry follows later.
                PhoneManager.log = "";
                PhoneManager.UnRegisterAsync();
                Assert.Equal(PhoneManager.STATUS_PARADO, PhoneManager.StatusLogin);
                Assert.True(Ui.WaitFor(() => PhoneManager.log.Contains("OnUnRegistered")));
            });
        }

        [Fact]
        public void LicenceIsRefusedAndTheClientBlocked()
        {
            Ui.Run(() =>
            {
                TokenValidator.token_chave = "CHAVE-QUALQUER";
                // checkLicense returns 0 on refusal and sets token_erro, and the same key is then
                // reported as blocked.
                Assert.Equal(0, TokenValidator.checkLicense(true));
                Assert.StartsWith("Token inválido.\n", TokenValidator.token_erro);
                Assert.True(TokenValidator.checkClientBloqState("CHAVE-QUALQUER"));
            });
        }

        [Fact]
        public void UpdateCheckReportsTheNewerVersion()
        {
            Ui.Run(() =>
            {
                // VersionCheckUpdates returns the raw JSON, here with status OUT, the newer
                // version and a link that names it.
                JsonVersionCheck answer = JsonConvert.DeserializeObject<JsonVersionCheck>(PhoneManager.VersionCheckUpdates());
                Assert.Equal("OUT", answer.Status);
                Assert.Equal("1.0.55", answer.VersaoAtual);
                Assert.Contains("1.0.55", answer.LinkAtualizacao);

                // An HTTP error from the update server is no update, not an exception.
                string uri = PhoneManager.uri_version_check;
                PhoneManager.uri_version_check = "https://vendor.example/softphone/nao_existe.php";
                try { Assert.Equal("", PhoneManager.VersionCheckUpdates()); }
                finally { PhoneManager.uri_version_check = uri; }
            });
        }

        [Fact]
        public void BalanceIsGivenOnlyForTheRightPassword()
        {
            Ui.Run(() =>
            {
                string user = PhoneManager.usuario, domain = PhoneManager.dominio, password = PhoneManager.senha;
                PhoneManager.usuario = "1001";
                PhoneManager.dominio = App.Domain;
                PhoneManager.senha = "senha1001";
                // getUpdatedBalance writes its result to balanceValue. A wrong password leaves it
                // null, not the earlier 25.50.
                BalanceQuery.getUpdatedBalance();
                Assert.Equal("25.50", PhoneManager.balanceValue);

                PhoneManager.senha = "errada";
                BalanceQuery.getUpdatedBalance();
                Assert.Null(PhoneManager.balanceValue);

                // A domain that is no host name ends the query with no balance, and it may run again.
                PhoneManager.dominio = "dominio inválido";
                BalanceQuery.getUpdatedBalance();
                Assert.Null(PhoneManager.balanceValue);
                // The busy flag must be cleared even when the query fails.
                Assert.False(PhoneManager.balanceConsultando);
                PhoneManager.usuario = user;
                PhoneManager.dominio = domain;
                PhoneManager.senha = password;
            });
        }
    }
}
