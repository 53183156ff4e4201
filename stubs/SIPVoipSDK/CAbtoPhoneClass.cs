// SIPVoipSDK: a stand-in for the commercial COM VoIP SDK that the softphone drives.
// It speaks plain SIP over UDP (RFC 3261) for real: REGISTER with digest auth,
// calls (INVITE/CANCEL/BYE, hold by re-INVITE), REFER transfers with NOTIFY and
// MESSAGE. Audio, video, devices, volumes and the SDK's licensing are plain
// stand-ins: the SDP offers an audio stream but no RTP is sent, and a recording
// is a WAV file of silence as long as the recording lasted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NAudio.Wave;

namespace SIPVoipSDK
{
    public class CAbtoPhoneClass
    {
        private const int TransactionTimeoutMs = 8000;
        private const int MaxRetransmitIntervalMs = 4000;

        private readonly CConfig config = new CConfig();
        private readonly SynchronizationContext context;
        private readonly object sync = new object();
        private readonly List<ClientTransaction> transactions = new List<ClientTransaction>();
        private readonly List<PendingResponse> pendingResponses = new List<PendingResponse>();
        private readonly Dictionary<string, AnsweredRequest> answered = new Dictionary<string, AnsweredRequest>();
        private readonly List<Call> calls = new List<Call>();

        private Socket socket;
        private Timer timer;
        private IPAddress localAddress = IPAddress.Loopback;
        private int localPort;
        private int nextConnectionId = 1;
        private int currentLine = 1;

        private bool registerWanted;
        private bool registered;
        private int registerGeneration;
        private int registerCSeq;
        private readonly string registerCallId = NewId();
        private DateTime refreshAt = DateTime.MaxValue;

        private string recordPath;
        private DateTime recordStart;

        public CAbtoPhoneClass()
        {
            context = SynchronizationContext.Current;
        }

        public CConfig Config
        {
            get { return config; }
        }

        public int PlaybackVolume { get; set; }
        public int RecordVolume { get; set; }

        public event _IAbtoPhoneEvents_OnInitializedEventHandler OnInitialized;
        public event _IAbtoPhoneEvents_OnRegisteredEventHandler OnRegistered;
        public event _IAbtoPhoneEvents_OnUnRegisteredEventHandler OnUnRegistered;
        public event _IAbtoPhoneEvents_OnEstablishedCallEventHandler OnEstablishedCall;
        public event _IAbtoPhoneEvents_OnIncomingCallEventHandler OnIncomingCall;
        public event _IAbtoPhoneEvents_OnClearedCallEventHandler OnClearedCall;
#pragma warning disable 67 // audio stand-ins: never raised
        public event _IAbtoPhoneEvents_OnVolumeUpdatedEventHandler OnVolumeUpdated;
        public event _IAbtoPhoneEvents_OnPlayFinishedEventHandler OnPlayFinished;
        public event _IAbtoPhoneEvents_OnToneReceivedEventHandler OnToneReceived;
#pragma warning restore 67
        public event _IAbtoPhoneEvents_OnEstablishedConnectionEventHandler OnEstablishedConnection;
        public event _IAbtoPhoneEvents_OnClearedConnectionEventHandler OnClearedConnection;
        public event _IAbtoPhoneEvents_OnTextMessageReceivedEventHandler OnTextMessageReceived;
        public event _IAbtoPhoneEvents_OnTextMessageSentStatusEventHandler OnTextMessageSentStatus;
        public event _IAbtoPhoneEvents_OnPhoneNotifyEventHandler OnPhoneNotify;
        public event _IAbtoPhoneEvents_OnRemoteAlertingEventHandler OnRemoteAlerting;
        public event _IAbtoPhoneEvents_OnHoldCallEventHandler OnHoldCall;
        public event _IAbtoPhoneEvents_OnLineSwichedEventHandler OnLineSwiched;
        public event _IAbtoPhoneEvents_OnRecordFinishedEventHandler OnRecordFinished;

        #region Public methods

        /// <summary>Opens the UDP socket (Config.ListenPort, any free port when 0) and starts receiving.</summary>
        public void Initialize()
        {
            lock (sync)
            {
                if (socket == null)
                {
                    socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    socket.Bind(new IPEndPoint(IPAddress.Any, config.ListenPort));
                    localPort = ((IPEndPoint)socket.LocalEndPoint).Port;
                    var receiver = new Thread(ReceiveLoop) { IsBackground = true, Name = "SIPVoipSDK receiver" };
                    receiver.Start();
                    timer = new Timer(state => Tick(), null, 100, 100);
                }
                Raise(() => OnInitialized?.Invoke("Initialized, listening on UDP port " + localPort));
            }
        }

        /// <summary>Unregisters when RegExpire is 0 and a registration was asked for; otherwise nothing on the network.</summary>
        public void ApplyConfig()
        {
            lock (sync)
            {
                if (socket == null || string.IsNullOrEmpty(config.RegDomain))
                {
                    return;
                }
                if (config.RegExpire == 0 && (registerWanted || registered))
                {
                    registerWanted = false;
                    registered = false;
                    refreshAt = DateTime.MaxValue;
                    SendRegister(0);
                }
            }
        }

        /// <summary>(Re)registers RegUser@RegDomain.</summary>
        public void RestartNetworkSubsystem(bool b)
        {
            lock (sync)
            {
                if (socket == null || string.IsNullOrEmpty(config.RegDomain))
                {
                    return;
                }
                registerWanted = true;
                SendRegister(config.RegExpire > 0 ? config.RegExpire : 300);
            }
        }

        /// <summary>
        /// The body is empty in this stub, so nothing is restarted, whereas the SDK's own method
        /// restarts its audio subsystem.
        /// </summary>
        public void RestartAudioSubsystem()
        {
        }

        /// <summary>
        /// The body is empty in this stub, so no device list is refreshed, unlike the SDK, which
        /// re-reads its list of devices.
        /// </summary>
        public void SyncDevicesList()
        {
        }

        /// <summary>
        /// Returns a fixed text naming this library, not the version string that the SDK's own
        /// method reports.
        /// </summary>
        public string RetrieveVersion()
        {
            return "SIPVoipSDK stand-in 1.0 (SIP over UDP)";
        }

        public void StartCall(string address)
        {
            lock (sync)
            {
                if (socket != null)
                {
                    StartOutgoingCall(address, null);
                }
            }
        }

        public void AnswerCall()
        {
            AnswerCallLine(currentLine);
        }

        public void AnswerCallLine(int lineId)
        {
            lock (sync)
            {
                Call call = calls.FirstOrDefault(c => c.LineId == lineId && c.State == CallState.Incoming);
                if (call == null)
                {
                    return;
                }
                SipMessage ok = Response(call.Invite, 200, "OK", call.LocalTag);
                ok.Add("Contact", Contact());
                ok.Add("Content-Type", "application/sdp");
                ok.Body = Sdp(call, "sendrecv");
                SendFinalToInvite(call, ok);
                call.State = CallState.Established;
                Raise(() => OnEstablishedCall?.Invoke(call.RemoteUri, call.LineId));
            }
        }

        public void RejectCall()
        {
            RejectCallLine(currentLine);
        }

        public void RejectCallLine(int lineId)
        {
            lock (sync)
            {
                Call call = calls.FirstOrDefault(c => c.LineId == lineId);
                if (call != null)
                {
                    End(call, 486, "Busy Here");
                }
            }
        }

        public void HangUp(int connectionId)
        {
            lock (sync)
            {
                Call call = calls.FirstOrDefault(c => c.ConnectionId == connectionId);
                if (call != null)
                {
                    End(call, 603, "Decline");
                }
            }
        }

        public void HangUpCallLine(int lineId)
        {
            lock (sync)
            {
                Call call = calls.FirstOrDefault(c => c.LineId == lineId);
                if (call != null)
                {
                    End(call, 603, "Decline");
                }
            }
        }

        public int HasSIPBodyVideoMedia(int lineId)
        {
            lock (sync)
            {
                Call call = calls.FirstOrDefault(c => c.LineId == lineId);
                return call != null && call.HasVideo ? 1 : 0;
            }
        }

        /// <summary>Puts the line's call on hold (re-INVITE a=sendonly), or takes it off hold (a=sendrecv).</summary>
        public void HoldRetrieveCall(int lineId)
        {
            lock (sync)
            {
                Call call = calls.FirstOrDefault(c => c.LineId == lineId && c.State == CallState.Established);
                if (call == null)
                {
                    return;
                }
                call.OnHold = !call.OnHold;
                SipMessage invite = InDialogRequest(call, "INVITE");
                invite.Add("Contact", Contact());
                invite.Add("Content-Type", "application/sdp");
                invite.Body = Sdp(call, call.OnHold ? "sendonly" : "sendrecv");
                Send(invite, RemoteEndPoint(call), (tx, response) =>
                {
                    if (response.Status >= 200 && response.Status < 300)
                    {
                        SendAck(call, tx, response);
                    }
                });
            }
        }

        public void SetCurrentLine(int lineId)
        {
            lock (sync)
            {
                currentLine = lineId;
                Raise(() => OnLineSwiched?.Invoke(lineId));
            }
        }

        /// <summary>Sends REFER on the current line's call; the NOTIFYs that follow fire OnPhoneNotify.</summary>
        public void TransferCall(string address)
        {
            lock (sync)
            {
                Call call = calls.FirstOrDefault(c => c.LineId == currentLine && c.State == CallState.Established);
                if (call == null)
                {
                    return;
                }
                SipMessage refer = InDialogRequest(call, "REFER");
                refer.Add("Contact", Contact());
                refer.Add("Refer-To", "<" + TargetUri(address) + ">");
                refer.Add("Referred-By", "<" + call.LocalUri + ">");
                Send(refer, RemoteEndPoint(call), (tx, response) =>
                {
                    if (response.Status >= 300)
                    {
                        Raise(() => OnPhoneNotify?.Invoke(string.Format("Redirect Failure. Connection: {0} Line: {1} Status: {2}",
                            call.ConnectionId, call.LineId, response.Status)));
                    }
                });
            }
        }

        public void SendTextMessage(string address, string text)
        {
            lock (sync)
            {
                if (socket == null)
                {
                    return;
                }
                string uri = TargetUri(address);
                IPEndPoint target = OutboundTarget(uri);
                if (target == null)
                {
                    Raise(() => OnTextMessageSentStatus?.Invoke(address, "Not Found", 0));
                    return;
                }
                UpdateLocalAddress(target);
                SipMessage message = NewRequest("MESSAGE", uri, "<" + Aor() + ">;tag=" + NewTag(), "<" + uri + ">", NewId(), 1);
                message.Add("Content-Type", "text/plain; charset=UTF-8");
                message.Body = text ?? "";
                Send(message, target, (tx, response) =>
                {
                    if (response.Status >= 200)
                    {
                        int success = response.Status < 300 ? 1 : 0;
                        Raise(() => OnTextMessageSentStatus?.Invoke(address, response.Reason, success));
                    }
                });
            }
        }

        /// <summary>Starts a recording: StopRecording writes a WAV (8 kHz, 16-bit, mono) of silence at path.</summary>
        public void StartRecording(string path)
        {
            lock (sync)
            {
                recordPath = path;
                recordStart = DateTime.UtcNow;
            }
        }

        public void StopRecording()
        {
            string path;
            TimeSpan length;
            lock (sync)
            {
                if (recordPath == null)
                {
                    return;
                }
                path = recordPath;
                length = DateTime.UtcNow - recordStart;
                recordPath = null;
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (var writer = new WaveFileWriter(path, new WaveFormat(8000, 16, 1)))
            {
                var silence = new byte[16000];
                long remaining = (long)(length.TotalSeconds * 8000) * 2;
                while (remaining > 0)
                {
                    int count = (int)Math.Min(silence.Length, remaining);
                    writer.Write(silence, 0, count);
                    remaining -= count;
                }
            }
            Raise(() => OnRecordFinished?.Invoke("Recording finished: " + path));
        }

        #endregion

        #region Network

        private void ReceiveLoop()
        {
            var buffer = new byte[65535];
            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length;
                try
                {
                    length = socket.ReceiveFrom(buffer, ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                SipMessage message = SipMessage.Parse(buffer, length);
                if (message == null || message.Get("Call-ID") == null || message.Get("CSeq") == null ||
                    message.Get("From") == null || message.Get("To") == null || message.Get("Via") == null)
                {
                    continue;
                }
                lock (sync)
                {
                    if (message.IsRequest)
                    {
                        OnRequest(message, (IPEndPoint)from);
                    }
                    else
                    {
                        OnResponse(message);
                    }
                }
            }
        }

        private void SendRaw(string text, IPEndPoint target)
        {
            if (target == null)
            {
                return;
            }
            byte[] data = Encoding.UTF8.GetBytes(text);
            try
            {
                socket.SendTo(data, target);
            }
            catch (SocketException)
            {
            }
        }

        /// <summary>Retransmissions, timeouts, registration refresh.</summary>
        private void Tick()
        {
            lock (sync)
            {
                DateTime now = DateTime.UtcNow;
                foreach (ClientTransaction tx in transactions.ToArray())
                {
                    if (tx.Completed)
                    {
                        if (now - tx.CompletedAt > TimeSpan.FromSeconds(32))
                        {
                            transactions.Remove(tx);
                        }
                    }
                    else if (tx.Request.Method == "INVITE" && tx.GotProvisional)
                    {
                        // the proxy or the far phone is working on it; its timers end it
                    }
                    else if ((now - tx.Started).TotalMilliseconds > TransactionTimeoutMs)
                    {
                        tx.Completed = true;
                        tx.CompletedAt = now;
                        tx.Handler(tx, new SipMessage { Status = 408, Reason = "Request Timeout" });
                    }
                    else if (now >= tx.NextSend)
                    {
                        SendRaw(tx.Request.ToString(), tx.Target);
                        tx.Interval = tx.Request.Method == "INVITE" ? tx.Interval * 2 : Math.Min(tx.Interval * 2, MaxRetransmitIntervalMs);
                        tx.NextSend = now.AddMilliseconds(tx.Interval);
                    }
                }
                foreach (PendingResponse pending in pendingResponses.ToArray())
                {
                    if (now > pending.Until)
                    {
                        pendingResponses.Remove(pending);
                    }
                    else if (now >= pending.NextSend)
                    {
                        SendRaw(pending.Text, pending.Target);
                        pending.Interval = Math.Min(pending.Interval * 2, MaxRetransmitIntervalMs);
                        pending.NextSend = now.AddMilliseconds(pending.Interval);
                    }
                }
                foreach (var entry in answered.Where(a => now - a.Value.At > TimeSpan.FromSeconds(32)).ToList())
                {
                    answered.Remove(entry.Key);
                }
                if (registerWanted && registered && now >= refreshAt)
                {
                    refreshAt = DateTime.MaxValue;
                    if (!string.IsNullOrEmpty(config.RegDomain))
                    {
                        SendRegister(config.RegExpire > 0 ? config.RegExpire : 300);
                    }
                }
            }
        }

        private ClientTransaction Send(SipMessage request, IPEndPoint target, Action<ClientTransaction, SipMessage> handler)
        {
            var tx = new ClientTransaction
            {
                Request = request,
                Target = target,
                Handler = handler,
                Started = DateTime.UtcNow,
                Interval = 500,
                NextSend = DateTime.UtcNow.AddMilliseconds(500)
            };
            transactions.Add(tx);
            SendRaw(request.ToString(), target);
            return tx;
        }

        private void OnResponse(SipMessage response)
        {
            ClientTransaction tx = transactions.FirstOrDefault(t => t.Request.Branch == response.Branch && t.Request.Method == response.CSeqMethod);
            if (tx == null)
            {
                return;
            }
            if (tx.Completed)
            {
                if (response.Status >= 200 && tx.Ack != null)
                {
                    SendRaw(tx.Ack, tx.AckTarget);
                }
                return;
            }
            if (response.Status < 200)
            {
                tx.GotProvisional = true;
                tx.Handler(tx, response);
                return;
            }
            tx.Completed = true;
            tx.CompletedAt = DateTime.UtcNow;
            if (tx.Request.Method == "INVITE" && response.Status >= 300)
            {
                // ACK for a non-2xx final goes with the INVITE's branch, through the same hop
                var ack = new SipMessage { Method = "ACK", Uri = tx.Request.Uri };
                ack.Add("Via", tx.Request.Get("Via"));
                ack.Add("Max-Forwards", "70");
                ack.Add("From", tx.Request.Get("From"));
                ack.Add("To", response.Get("To"));
                ack.Add("Call-ID", tx.Request.Get("Call-ID"));
                ack.Add("CSeq", tx.Request.CSeq + " ACK");
                tx.Ack = ack.ToString();
                tx.AckTarget = tx.Target;
                SendRaw(tx.Ack, tx.AckTarget);
            }
            if ((response.Status == 401 || response.Status == 407) && !tx.Authorized)
            {
                string challenge = response.Get(response.Status == 407 ? "Proxy-Authenticate" : "WWW-Authenticate");
                string user = !string.IsNullOrEmpty(config.RegAuthId) ? config.RegAuthId : config.RegUser;
                string authorization = challenge == null ? null :
                    SipMessage.DigestAuthorization(challenge, tx.Request.Method, tx.Request.Uri, user, config.RegPass);
                if (authorization != null)
                {
                    SipMessage retry = tx.Request.Clone();
                    retry.Set("Via", Via());
                    retry.Set("CSeq", (tx.Request.CSeq + 1) + " " + tx.Request.Method);
                    retry.Remove("Authorization");
                    retry.Remove("Proxy-Authorization");
                    retry.Add(response.Status == 407 ? "Proxy-Authorization" : "Authorization", authorization);
                    tx.Retry = Send(retry, tx.Target, tx.Handler);
                    tx.Retry.Authorized = true;
                    return;
                }
            }
            tx.Handler(tx, response);
        }

        private void OnRequest(SipMessage request, IPEndPoint source)
        {
            AnsweredRequest previous;
            if (request.Method != "ACK" && answered.TryGetValue(request.Branch + " " + request.Method, out previous))
            {
                SendRaw(previous.Text, source);
                return;
            }
            string callId = request.Get("Call-ID");
            string toTag = SipMessage.Param(request.Get("To"), "tag");
            Call call = calls.FirstOrDefault(c => c.CallId == callId && (toTag == null || toTag == c.LocalTag));

            switch (request.Method)
            {
                case "INVITE":
                    if (toTag == null)
                    {
                        OnIncomingInvite(request, source);
                    }
                    else if (call == null || call.State != CallState.Established)
                    {
                        Reply(request, source, 481, "Call/Transaction Does Not Exist");
                    }
                    else
                    {
                        OnReInvite(call, request, source);
                    }
                    break;
                case "ACK":
                    pendingResponses.RemoveAll(p => p.CallId == callId && p.CSeq == request.CSeq);
                    break;
                case "CANCEL":
                    call = calls.FirstOrDefault(c => c.CallId == callId && c.State == CallState.Incoming && c.Invite.CSeq == request.CSeq);
                    if (call == null)
                    {
                        Reply(request, source, 481, "Call/Transaction Does Not Exist");
                        break;
                    }
                    Reply(request, source, 200, "OK");
                    SendFinalToInvite(call, Response(call.Invite, 487, "Request Terminated", call.LocalTag));
                    ClearCall(call, "Request Terminated", 487);
                    break;
                case "BYE":
                    if (call == null || toTag == null)
                    {
                        Reply(request, source, 481, "Call/Transaction Does Not Exist");
                        break;
                    }
                    Reply(request, source, 200, "OK");
                    ClearCall(call, "Call finished by the remote party", 200);
                    break;
                case "MESSAGE":
                    Reply(request, source, 200, "OK");
                    string from = SipMessage.UriOf(request.Get("From"));
                    string text = request.Body;
                    Raise(() => OnTextMessageReceived?.Invoke(from, text));
                    break;
                case "REFER":
                    if (call == null || toTag == null || call.State != CallState.Established || request.Get("Refer-To") == null)
                    {
                        Reply(request, source, 481, "Call/Transaction Does Not Exist");
                        break;
                    }
                    OnRefer(call, request, source);
                    break;
                case "NOTIFY":
                    Reply(request, source, 200, "OK");
                    if (call != null && toTag != null)
                    {
                        OnNotify(call, request);
                    }
                    break;
                case "OPTIONS":
                case "INFO":
                    Reply(request, source, 200, "OK");
                    break;
                default:
                    Reply(request, source, 501, "Not Implemented");
                    break;
            }
        }

        #endregion

        #region Registration

        private void SendRegister(int expires)
        {
            int generation = ++registerGeneration;
            IPEndPoint server = SipMessage.Resolve(config.RegDomain);
            if (server == null)
            {
                if (expires > 0)
                {
                    Raise(() => OnRegistered?.Invoke("Registration failed: 503 DNS Timeout (" + config.RegDomain + " not resolved)"));
                }
                return;
            }
            UpdateLocalAddress(server);
            string aor = "<" + Aor() + ">";
            SipMessage register = NewRequest("REGISTER", "sip:" + config.RegDomain, aor + ";tag=" + NewTag(), aor, registerCallId, ++registerCSeq);
            register.Add("Contact", Contact());
            register.Add("Expires", expires.ToString());
            Send(register, server, (tx, response) =>
            {
                registerCSeq = Math.Max(registerCSeq, tx.Request.CSeq);
                if (generation != registerGeneration || response.Status < 200)
                {
                    return;
                }
                string status = response.Status + " " + response.Reason;
                if (expires == 0)
                {
                    Raise(() => OnUnRegistered?.Invoke(response.Status < 300 ? "Unregistered: " + status : "Unregistration failed: " + status));
                }
                else if (response.Status < 300)
                {
                    registered = true;
                    int granted = GrantedExpires(response, expires);
                    refreshAt = DateTime.UtcNow.AddSeconds(granted > 60 ? granted - 30 : Math.Max(1, granted / 2));
                    Raise(() => OnRegistered?.Invoke("Registration success: 200 OK"));
                }
                else
                {
                    registered = false;
                    refreshAt = DateTime.MaxValue;
                    Raise(() => OnRegistered?.Invoke("Registration failed: " + status));
                }
            });
        }

        private int GrantedExpires(SipMessage response, int requested)
        {
            string ours = localAddress + ":" + localPort;
            foreach (string contact in response.GetAll("Contact").SelectMany(c => c.Split(',')))
            {
                int value;
                if (contact.Contains(ours) && int.TryParse(SipMessage.Param(contact, "expires"), out value))
                {
                    return value;
                }
            }
            int expires;
            return int.TryParse(response.Get("Expires"), out expires) ? expires : requested;
        }

        #endregion

        #region Calls

        private Call StartOutgoingCall(string address, Call referredBy)
        {
            string uri = TargetUri(address);
            var call = new Call
            {
                LineId = FreeLine(),
                ConnectionId = nextConnectionId++,
                State = CallState.Calling,
                CallId = NewId(),
                LocalTag = NewTag(),
                LocalUri = Aor(),
                RemoteUri = uri,
                RemoteTarget = uri,
                LocalCSeq = 1,
                ReferredBy = referredBy
            };
            calls.Add(call);
            Raise(() => OnEstablishedConnection?.Invoke(call.LocalUri, call.RemoteUri, call.ConnectionId, call.LineId));

            IPEndPoint target = OutboundTarget(uri);
            if (target == null)
            {
                ClearCall(call, "Not Found", 404);
                NotifyReferrer(call, 404, "Not Found");
                return call;
            }
            UpdateLocalAddress(target);
            SipMessage invite = NewRequest("INVITE", uri, call.LocalHeader, call.RemoteHeader, call.CallId, call.LocalCSeq);
            invite.Add("Contact", Contact());
            invite.Add("Allow", "INVITE, ACK, CANCEL, BYE, REFER, NOTIFY, MESSAGE, OPTIONS, INFO");
            invite.Add("Content-Type", "application/sdp");
            invite.Body = Sdp(call, "sendrecv");
            call.InviteTx = Send(invite, target, (tx, response) => OnInviteResponse(call, tx, response));
            return call;
        }

        private void OnInviteResponse(Call call, ClientTransaction tx, SipMessage response)
        {
            call.LocalCSeq = Math.Max(call.LocalCSeq, tx.Request.CSeq);
            if (response.Status < 200)
            {
                if (call.CancelPending)
                {
                    call.CancelPending = false;
                    SendCancel(tx);
                }
                if (call.State == CallState.Calling && response.Status > 100)
                {
                    Raise(() => OnRemoteAlerting?.Invoke(call.ConnectionId, response.Status, response.Reason));
                }
                return;
            }
            if (response.Status < 300)
            {
                call.RemoteTag = SipMessage.Param(response.Get("To"), "tag");
                call.RemoteTarget = SipMessage.UriOf(response.Get("Contact")) ?? call.RemoteTarget;
                SendAck(call, tx, response);
                if (call.State != CallState.Calling)
                {
                    // answered after we gave up on it: end it at once
                    SipMessage bye = InDialogRequest(call, "BYE");
                    Send(bye, RemoteEndPoint(call), (t, r) => { });
                    return;
                }
                call.State = CallState.Established;
                Raise(() => OnEstablishedCall?.Invoke(call.RemoteUri, call.LineId));
            }
            else
            {
                ClearCall(call, response.Reason, response.Status);
            }
            NotifyReferrer(call, response.Status, response.Reason);
        }

        private void SendAck(Call call, ClientTransaction tx, SipMessage response)
        {
            var ack = new SipMessage { Method = "ACK", Uri = call.RemoteTarget };
            ack.Add("Via", Via());
            ack.Add("Max-Forwards", "70");
            ack.Add("From", tx.Request.Get("From"));
            ack.Add("To", response.Get("To"));
            ack.Add("Call-ID", call.CallId);
            ack.Add("CSeq", tx.Request.CSeq + " ACK");
            tx.Ack = ack.ToString();
            tx.AckTarget = RemoteEndPoint(call);
            SendRaw(tx.Ack, tx.AckTarget);
        }

        private void SendCancel(ClientTransaction inviteTx)
        {
            while (inviteTx.Retry != null)
            {
                inviteTx = inviteTx.Retry;
            }
            SipMessage invite = inviteTx.Request;
            var cancel = new SipMessage { Method = "CANCEL", Uri = invite.Uri };
            cancel.Add("Via", invite.Get("Via"));
            cancel.Add("Max-Forwards", "70");
            cancel.Add("From", invite.Get("From"));
            cancel.Add("To", invite.Get("To"));
            cancel.Add("Call-ID", invite.Get("Call-ID"));
            cancel.Add("CSeq", invite.CSeq + " CANCEL");
            Send(cancel, inviteTx.Target, (tx, response) => { });
        }

        private void OnIncomingInvite(SipMessage invite, IPEndPoint source)
        {
            var call = new Call
            {
                LineId = FreeLine(),
                ConnectionId = nextConnectionId++,
                State = CallState.Incoming,
                CallId = invite.Get("Call-ID"),
                LocalTag = NewTag(),
                RemoteTag = SipMessage.Param(invite.Get("From"), "tag"),
                LocalUri = SipMessage.UriOf(invite.Get("To")),
                RemoteUri = SipMessage.UriOf(invite.Get("From")),
                RemoteTarget = SipMessage.UriOf(invite.Get("Contact")) ?? SipMessage.UriOf(invite.Get("From")),
                LocalCSeq = 1,
                Invite = invite,
                InviteSource = source,
                HasVideo = invite.Body.Contains("m=video")
            };
            calls.Add(call);
            Reply(invite, source, 100, "Trying");
            SipMessage ringing = Response(invite, 180, "Ringing", call.LocalTag);
            ringing.Add("Contact", Contact());
            SendResponse(invite, source, ringing);
            Raise(() => OnEstablishedConnection?.Invoke(call.RemoteUri, call.LocalUri, call.ConnectionId, call.LineId));
            Raise(() => OnIncomingCall?.Invoke(call.RemoteUri, call.LineId));
        }

        private void OnReInvite(Call call, SipMessage invite, IPEndPoint source)
        {
            call.RemoteTarget = SipMessage.UriOf(invite.Get("Contact")) ?? call.RemoteTarget;
            string sdp = invite.Body;
            bool held = sdp.Contains("a=sendonly") || sdp.Contains("a=inactive") || sdp.Contains("c=IN IP4 0.0.0.0");
            SipMessage ok = Response(invite, 200, "OK", call.LocalTag);
            ok.Add("Contact", Contact());
            ok.Add("Content-Type", "application/sdp");
            ok.Body = Sdp(call, sdp.Contains("a=inactive") ? "inactive" : held ? "recvonly" : "sendrecv");
            call.Invite = invite;
            call.InviteSource = source;
            SendFinalToInvite(call, ok);
            Raise(() => OnHoldCall?.Invoke(call.LineId, held ? 1 : 0));
        }

        /// <summary>Hangs up, cancels or declines the call, whatever state it is in.</summary>
        private void End(Call call, int declineCode, string declineReason)
        {
            switch (call.State)
            {
                case CallState.Incoming:
                    SendFinalToInvite(call, Response(call.Invite, declineCode, declineReason, call.LocalTag));
                    ClearCall(call, declineReason, declineCode);
                    break;
                case CallState.Calling:
                    ClientTransaction latest = call.InviteTx;
                    while (latest.Retry != null)
                    {
                        latest = latest.Retry;
                    }
                    if (latest.GotProvisional && !latest.Completed)
                    {
                        SendCancel(latest);
                    }
                    else
                    {
                        call.CancelPending = true;
                    }
                    ClearCall(call, "Request Terminated", 487);
                    break;
                case CallState.Established:
                    Send(InDialogRequest(call, "BYE"), RemoteEndPoint(call), (tx, response) => { });
                    ClearCall(call, "Call finished", 200);
                    break;
            }
        }

        private void ClearCall(Call call, string message, int status)
        {
            if (call.State == CallState.Ended)
            {
                return;
            }
            call.State = CallState.Ended;
            calls.Remove(call);
            Raise(() => OnClearedConnection?.Invoke(call.ConnectionId, call.LineId));
            Raise(() => OnClearedCall?.Invoke(message, status, call.LineId));
        }

        private void OnRefer(Call call, SipMessage refer, IPEndPoint source)
        {
            Reply(refer, source, 202, "Accepted");
            string target = SipMessage.UriOf(refer.Get("Refer-To"));
            int query = target.IndexOf('?');
            if (query >= 0)
            {
                target = target.Substring(0, query);
            }
            SendReferNotify(call, 100, "Trying", "active;expires=60");
            StartOutgoingCall(target, call);
        }

        private void NotifyReferrer(Call call, int status, string reason)
        {
            if (call.ReferredBy != null)
            {
                SendReferNotify(call.ReferredBy, status, reason, "terminated;reason=noresource");
                call.ReferredBy = null;
            }
        }

        private void SendReferNotify(Call call, int status, string reason, string subscriptionState)
        {
            SipMessage notify = InDialogRequest(call, "NOTIFY");
            notify.Add("Contact", Contact());
            notify.Add("Event", "refer");
            notify.Add("Subscription-State", subscriptionState);
            notify.Add("Content-Type", "message/sipfrag;version=2.0");
            notify.Body = "SIP/2.0 " + status + " " + reason + "\r\n";
            Send(notify, RemoteEndPoint(call), (tx, response) => { });
        }

        private void OnNotify(Call call, SipMessage notify)
        {
            string[] status = notify.Body.Trim().Split(new[] { '\r', '\n' })[0].Split(' ');
            int code;
            if (status.Length < 2 || !status[0].StartsWith("SIP/") || !int.TryParse(status[1], out code) || code < 200)
            {
                return;
            }
            string message = code < 300
                ? string.Format("Redirect Success. Connection: {0} Line: {1}", call.ConnectionId, call.LineId)
                : string.Format("Redirect Failure. Connection: {0} Line: {1} Status: {2}", call.ConnectionId, call.LineId, code);
            Raise(() => OnPhoneNotify?.Invoke(message));
        }

        #endregion

        #region Message building

        private SipMessage NewRequest(string method, string uri, string from, string to, string callId, int cseq)
        {
            var request = new SipMessage { Method = method, Uri = uri };
            request.Add("Via", Via());
            request.Add("Max-Forwards", "70");
            request.Add("From", from);
            request.Add("To", to);
            request.Add("Call-ID", callId);
            request.Add("CSeq", cseq + " " + method);
            if (!string.IsNullOrEmpty(config.UserAgent))
            {
                request.Add("User-Agent", config.UserAgent);
            }
            return request;
        }

        private SipMessage InDialogRequest(Call call, string method)
        {
            return NewRequest(method, call.RemoteTarget, call.LocalHeader, call.RemoteHeader, call.CallId, ++call.LocalCSeq);
        }

        private static SipMessage Response(SipMessage request, int status, string reason, string toTag)
        {
            var response = new SipMessage { Status = status, Reason = reason };
            foreach (string via in request.GetAll("Via"))
            {
                response.Add("Via", via);
            }
            response.Add("From", request.Get("From"));
            string to = request.Get("To");
            response.Add("To", toTag != null && SipMessage.Param(to, "tag") == null ? to + ";tag=" + toTag : to);
            response.Add("Call-ID", request.Get("Call-ID"));
            response.Add("CSeq", request.Get("CSeq"));
            return response;
        }

        private void Reply(SipMessage request, IPEndPoint source, int status, string reason)
        {
            SendResponse(request, source, Response(request, status, reason, status > 100 ? NewTag() : null));
        }

        private void SendResponse(SipMessage request, IPEndPoint source, SipMessage response)
        {
            string text = response.ToString();
            answered[request.Branch + " " + request.Method] = new AnsweredRequest { Text = text, At = DateTime.UtcNow };
            SendRaw(text, source);
        }

        /// <summary>Sends a final response to a received INVITE and repeats it until the ACK comes.</summary>
        private void SendFinalToInvite(Call call, SipMessage response)
        {
            SendResponse(call.Invite, call.InviteSource, response);
            pendingResponses.Add(new PendingResponse
            {
                Text = response.ToString(),
                Target = call.InviteSource,
                CallId = call.CallId,
                CSeq = call.Invite.CSeq,
                Interval = 500,
                NextSend = DateTime.UtcNow.AddMilliseconds(500),
                Until = DateTime.UtcNow.AddSeconds(32)
            });
        }

        private string Sdp(Call call, string direction)
        {
            int port = (config.RtpStartPort > 0 ? config.RtpStartPort : 10000) + 2 * (call.LineId - 1);
            return "v=0\r\n" +
                   "o=- " + call.ConnectionId + " " + (++call.SdpVersion) + " IN IP4 " + localAddress + "\r\n" +
                   "s=-\r\n" +
                   "c=IN IP4 " + localAddress + "\r\n" +
                   "t=0 0\r\n" +
                   "m=audio " + port + " RTP/AVP 0 8 101\r\n" +
                   "a=rtpmap:0 PCMU/8000\r\n" +
                   "a=rtpmap:8 PCMA/8000\r\n" +
                   "a=rtpmap:101 telephone-event/8000\r\n" +
                   "a=fmtp:101 0-16\r\n" +
                   "a=" + direction + "\r\n";
        }

        private string Via()
        {
            return "SIP/2.0/UDP " + localAddress + ":" + localPort + ";rport;branch=z9hG4bK" + Guid.NewGuid().ToString("N");
        }

        private string Contact()
        {
            string user = !string.IsNullOrEmpty(config.RegUser) ? config.RegUser + "@" : "";
            return "<sip:" + user + localAddress + ":" + localPort + ">";
        }

        private string Aor()
        {
            return "sip:" + config.RegUser + "@" + (!string.IsNullOrEmpty(config.RegDomain) ? config.RegDomain : localAddress + ":" + localPort);
        }

        /// <summary>A bare number becomes sip:number@RegDomain; a SIP URI is taken as it is.</summary>
        private string TargetUri(string address)
        {
            string uri = (address ?? "").Trim();
            if (uri.Contains("<"))
            {
                uri = SipMessage.UriOf(uri);
            }
            if (uri.StartsWith("sip:", StringComparison.OrdinalIgnoreCase) || uri.StartsWith("sips:", StringComparison.OrdinalIgnoreCase))
            {
                return uri;
            }
            return "sip:" + uri + (uri.Contains("@") ? "" : "@" + config.RegDomain);
        }

        /// <summary>Out-of-dialog requests go to the server (RegDomain), or straight to the URI's host without one.</summary>
        private IPEndPoint OutboundTarget(string uri)
        {
            return SipMessage.Resolve(!string.IsNullOrEmpty(config.RegDomain) ? config.RegDomain : SipMessage.HostPort(uri));
        }

        private static IPEndPoint RemoteEndPoint(Call call)
        {
            return SipMessage.Resolve(SipMessage.HostPort(call.RemoteTarget));
        }

        /// <summary>Our address is the one the system would use toward the server.</summary>
        private void UpdateLocalAddress(IPEndPoint target)
        {
            try
            {
                using (var probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    probe.Connect(target);
                    localAddress = ((IPEndPoint)probe.LocalEndPoint).Address;
                }
            }
            catch (SocketException)
            {
            }
        }

        private int FreeLine()
        {
            int line = 1;
            while (calls.Any(c => c.LineId == line))
            {
                line++;
            }
            return line;
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static string NewTag()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>Raises an event through the SynchronizationContext the phone was created on, or at once without one.</summary>
        private void Raise(Action raise)
        {
            if (context != null)
            {
                context.Post(state => raise(), null);
            }
            else
            {
                raise();
            }
        }

        #endregion

        #region Types

        private enum CallState
        {
            Calling,
            Incoming,
            Established,
            Ended
        }

        private sealed class Call
        {
            public int LineId;
            public int ConnectionId;
            public CallState State;
            public string CallId;
            public string LocalTag;
            public string RemoteTag;
            public string LocalUri;
            public string RemoteUri;
            public string RemoteTarget;
            public int LocalCSeq;
            public int SdpVersion;
            public SipMessage Invite;
            public IPEndPoint InviteSource;
            public ClientTransaction InviteTx;
            public bool CancelPending;
            public bool HasVideo;
            public bool OnHold;
            public Call ReferredBy;

            public string LocalHeader
            {
                get { return "<" + LocalUri + ">;tag=" + LocalTag; }
            }

            public string RemoteHeader
            {
                get { return "<" + RemoteUri + ">" + (RemoteTag != null ? ";tag=" + RemoteTag : ""); }
            }
        }

        private sealed class ClientTransaction
        {
            public SipMessage Request;
            public IPEndPoint Target;
            public Action<ClientTransaction, SipMessage> Handler;
            public DateTime Started;
            public DateTime NextSend;
            public int Interval;
            public bool GotProvisional;
            public bool Completed;
            public DateTime CompletedAt;
            public bool Authorized;
            public ClientTransaction Retry;
            public string Ack;
            public IPEndPoint AckTarget;
        }

        private sealed class PendingResponse
        {
            public string Text;
            public IPEndPoint Target;
            public string CallId;
            public int CSeq;
            public DateTime NextSend;
            public int Interval;
            public DateTime Until;
        }

        private sealed class AnsweredRequest
        {
            public string Text;
            public DateTime At;
        }

        #endregion
    }
}
