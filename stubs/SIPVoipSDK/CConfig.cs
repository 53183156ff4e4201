// Stand-in for the commercial COM VoIP SDK that the softphone drives: the
// configuration object, the enums and the event delegates. See CAbtoPhoneClass.cs.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace SIPVoipSDK
{
    public enum LogLevelType
    {
        eLogNone = 0,
        eLogError = 1,
        eLogWarning = 2,
        eLogInfo = 3,
        eLogDebug = 4
    }

    public enum SignallingTransportType
    {
        eTransportUDP,
        eTransportTCP,
        eTransportTLSv1,
        eTransportSSLv23
    }

    public delegate void _IAbtoPhoneEvents_OnInitializedEventHandler(string Msg);
    public delegate void _IAbtoPhoneEvents_OnRegisteredEventHandler(string Msg);
    public delegate void _IAbtoPhoneEvents_OnUnRegisteredEventHandler(string Msg);
    public delegate void _IAbtoPhoneEvents_OnEstablishedCallEventHandler(string address, int lineId);
    public delegate void _IAbtoPhoneEvents_OnIncomingCallEventHandler(string address, int lineId);
    public delegate void _IAbtoPhoneEvents_OnClearedCallEventHandler(string Msg, int status, int lineId);
    public delegate void _IAbtoPhoneEvents_OnVolumeUpdatedEventHandler(int IsMicrophone, int level);
    public delegate void _IAbtoPhoneEvents_OnPlayFinishedEventHandler(string Msg);
    public delegate void _IAbtoPhoneEvents_OnEstablishedConnectionEventHandler(string addrFrom, string addrTo, int connectionId, int lineId);
    public delegate void _IAbtoPhoneEvents_OnClearedConnectionEventHandler(int connectionId, int lineId);
    public delegate void _IAbtoPhoneEvents_OnToneReceivedEventHandler(int tone, int connectionId, int lineId);
    public delegate void _IAbtoPhoneEvents_OnTextMessageReceivedEventHandler(string from, string message);
    public delegate void _IAbtoPhoneEvents_OnTextMessageSentStatusEventHandler(string address, string reason, int bSuccess);
    public delegate void _IAbtoPhoneEvents_OnPhoneNotifyEventHandler(string message);
    public delegate void _IAbtoPhoneEvents_OnRemoteAlertingEventHandler(int connectionId, int responseCode, string reasonMsg);
    public delegate void _IAbtoPhoneEvents_OnHoldCallEventHandler(int LineId, int isHeld);
    public delegate void _IAbtoPhoneEvents_OnLineSwichedEventHandler(int lineId);
    public delegate void _IAbtoPhoneEvents_OnRecordFinishedEventHandler(string msg);

    /// <summary>
    /// The phone's settings. Devices, audio processing, video and licensing values
    /// are only kept; the SIP ones (Reg*, ListenPort, RtpStartPort, UserAgent) are used.
    /// </summary>
    public class CConfig
    {
        private string codecOrder = "";

        public string ActivePlaybackDevice { get; set; } = "Default";
        public string ActiveRecordDevice { get; set; } = "Default";
        public string ActiveRingerDevice { get; set; } = "Default";
        public string CallerId { get; set; } = "";
        public string LicenseKey { get; set; } = "";
        public string LicenseUserId { get; set; } = "";
        public string ProxyDomain { get; set; } = "";
        public string ProxyPass { get; set; } = "";
        public string ProxyUser { get; set; } = "";
        public string RegAuthId { get; set; } = "";
        public string RegDomain { get; set; } = "";
        public string RegPass { get; set; } = "";
        public string RegUser { get; set; } = "";
        public string StunServer { get; set; } = "";
        public string UserAgent { get; set; } = "";

        public int AutoAnswerEnabled { get; set; }
        public int AutoGainControlEnabled { get; set; }
        public int DialToneEnabled { get; set; }
        public int EchoCancelationEnabled { get; set; }
        public int EncryptedCallEnabled { get; set; }
        public int KeepAliveTimeRTP { get; set; }
        public int KeepAliveTimeSIP { get; set; }
        public int ListenPort { get; set; }
        public int LocalAudioEnabled { get; set; }
        public int LocalTonesEnabled { get; set; }
        public int MP3RecordingEnabled { get; set; }
        public int NoiseReductionEnabled { get; set; }
        public int RegExpire { get; set; }
        public int RingToneEnabled { get; set; }
        public int RtpStartPort { get; set; }
        public int VideoAutoSendEnabled { get; set; }
        public int VideoCallEnabled { get; set; }
        public int VideoFrameHeight { get; set; }
        public int VideoFrameWidth { get; set; }
        public int VolumeUpdateSubscribed { get; set; }

        public bool IntenalVolumeImplEnabled { get; set; }
        public bool TlsVerifyServerEnabled { get; set; }

        public LogLevelType LogLevel { get; set; }
        public SignallingTransportType SignallingTransport { get; set; }

        /// <summary>
        /// This stub always reports exactly one playback device and one record device, and names
        /// each one "Default" whatever index is passed, while the real SDK counts and names the
        /// audio devices present on the machine.
        /// </summary>
        public int PlaybackDeviceCount
        {
            get { return 1; }
        }

        public int RecordDeviceCount
        {
            get { return 1; }
        }

        public string get_PlaybackDevice(int i)
        {
            return "Default";
        }

        public string get_RecordDevice(int i)
        {
            return "Default";
        }

        /// <summary>
        /// In this stub the second argument is ignored and the order is only stored, so it never
        /// affects which codecs a call offers, unlike the real SDK.
        /// </summary>
        public void SetCodecOrder(string order, int x)
        {
            codecOrder = order ?? "";
        }

        /// <summary>Every read/write property as a "Name=value\n" line.</summary>
        public string StoreAsStr()
        {
            var text = new StringBuilder();
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                if (property.CanRead && property.CanWrite)
                {
                    text.Append(property.Name).Append('=')
                        .Append(Convert.ToString(property.GetValue(this), CultureInfo.InvariantCulture))
                        .Append('\n');
                }
            }
            return text.ToString();
        }

        /// <summary>Reads StoreAsStr lines back; other lines are ignored.</summary>
        public void LoadFromStr(string text)
        {
            foreach (string rawLine in (text ?? "").Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                int equals = line.IndexOf('=');
                if (equals <= 0)
                {
                    continue;
                }
                PropertyInfo property = GetType().GetProperty(line.Substring(0, equals).Trim());
                if (property == null || !property.CanWrite)
                {
                    continue;
                }
                string value = line.Substring(equals + 1);
                try
                {
                    if (property.PropertyType == typeof(string))
                    {
                        property.SetValue(this, value);
                    }
                    else if (property.PropertyType.IsEnum)
                    {
                        property.SetValue(this, Enum.Parse(property.PropertyType, value.Trim()));
                    }
                    else
                    {
                        property.SetValue(this, Convert.ChangeType(value.Trim(), property.PropertyType, CultureInfo.InvariantCulture));
                    }
                }
                catch (FormatException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (OverflowException)
                {
                }
            }
        }
    }
}
