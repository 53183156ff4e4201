/*
 * Data shapes for license server responses, plus constants for login states. JsonConfig carries
 * the client_access configuration; JsonBloqCheck and JsonVersionCheck each hold a small check
 * reply; EnumStatus gives the login states a second set of names with the same values as
 * PhoneManager's constants, so either name can be compared with PhoneManager.StatusLogin.
 */
namespace EvlaFen
{
    /// <summary>
    /// Configuração recebida do servidor de licenças (client_access) e guardada em phoneCFG.ini.
    /// </summary>
    public class JsonConfig
    {
        public string Codigo { get; set; }
        public string Status { get; set; }
        public string Motivo { get; set; }
        public string HabilitaVideo { get; set; }
        public string installationGuid { get; set; }
        /// <summary>
        /// PlaybackVolume and RecordVolume are the only numeric properties; every other setting,
        /// flags and ports such as SipListnerPort included, is held as a string and must be parsed
        /// by whoever reads it.
        /// </summary>
        public int PlaybackVolume { get; set; }
        public int RecordVolume { get; set; }
        public string Transport { get; set; }
        public string Proxy { get; set; }
        public string ProxyUser { get; set; }
        public string ProxyPass { get; set; }
        public string AuthId { get; set; }
        public string ExpireTime { get; set; }
        public string OutProxy { get; set; }
        public string OutProxyUser { get; set; }
        public string OutProxyPass { get; set; }
        public string UserAgent { get; set; }
        public string CallerId { get; set; }
        public string EchoCancel { get; set; }
        public string NoiseReduction { get; set; }
        public string SipListnerPort { get; set; }
        public string Stun { get; set; }
        public string PlayDialtoneCalling { get; set; }
        public string AutoAnswer { get; set; }
        public string RecordMp3 { get; set; }
        public string EnableEncryptCall { get; set; }
        public string ContactsLocation { get; set; }
        public string ContactsLeitura { get; set; }
        public string SenhaConfig { get; set; }
        public string DataAtivacaoLicenca { get; set; }
        public string DataExpiracaoLicenca { get; set; }
        public string CustomLogoUrl { get; set; }
        public string customUrlLinkLogo { get; set; }
    }

    /// <summary>
    /// Resposta de bloqueio_check (Status 1 = bloqueado).
    /// </summary>
    public class JsonBloqCheck
    {
        public string Status { get; set; }
    }

    /// <summary>
    /// Resposta de version_check (Status "OUT" = existe versão mais nova).
    /// </summary>
    public class JsonVersionCheck
    {
        public string Status { get; set; }
        public string VersaoAtual { get; set; }
        public string DescricaoVersao { get; set; }
        public string LinkAtualizacao { get; set; }
    }

    /// <summary>
    /// Estados do login, os mesmos valores de PhoneManager.StatusLogin.
    /// </summary>
    public static class EnumStatus
    {
        /// <summary>
        /// A const takes only a constant expression, so the PhoneManager status values are const
        /// too; their values are copied in at compile time, so these four match them as long as
        /// both are built together.
        /// </summary>
        public const int Idle = PhoneManager.STATUS_PARADO;
        public const int Trying = PhoneManager.STATUS_REGISTRANDO;
        public const int RegOK = PhoneManager.STATUS_REGISTRADO;
        public const int RegFail = PhoneManager.STATUS_REGISTROFALHOU;
    }
}
