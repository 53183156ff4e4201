/*
 * Runs the login window for a SIP phone. It collects domain, account and password, checks a
 * license key through TokenValidator, starts an asynchronous registration through PhoneManager,
 * and then polls the registration status on a 500 ms timer. A click on the Entrar image, the Enter
 * key through the emulated button, and the auto-login timer all run token validation before
 * registration. OnTimerCheckRegister then waits for RegOK, moves to the next entry of the domain
 * list on timeout or failure, or restores the fields with an error. On success the phone window
 * opens and this form hides. Most shared state lives in static PhoneManager fields, plus dominios,
 * dominiosNum and TimerCount here.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Net;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvlaFen
{
    public partial class LoginForm : Form
    {
        private ArrayList m_lineConnections = new ArrayList();
        public const int LineCount = 8;

        /// <summary>
        /// Polls the registration started by RegisterAsync. Its Tick runs OnTimerCheckRegister
        /// every 500 ms, and TimerCount counts the ticks spent in the Trying state.
        /// </summary>
        private System.Windows.Forms.Timer TimerRegister = new System.Windows.Forms.Timer();
        private int TimerCount = 0;

        /// <summary>
        /// Drives OnTimerAutoLogin at 1000 ms. It is started from LoginForm_Shown when saved
        /// credentials exist, and again after the key dialog closes inside OnTimerAutoLogin.
        /// </summary>
        private System.Windows.Forms.Timer TimerAutoLogin = new System.Windows.Forms.Timer();

        /// <summary>
        /// One-shot timer. Its handler stops it first, so the update check runs once, 500 ms after
        /// construction, on the UI thread.
        /// </summary>
        private System.Windows.Forms.Timer TimerCheckUpdate = new System.Windows.Forms.Timer();

        /// <summary>
        /// Optional list of registration domains. When it is non-empty, the domain field is hidden,
        /// registration starts with dominios[0], and dominiosNum moves forward on each timeout or
        /// failure.
        /// </summary>
        private List<string> dominios = new List<string>();
        private int dominiosNum = 0;

        /// <summary>
        /// Holds the update prompt only while it is open. UpdateForm_FormClosed sets it back to
        /// null.
        /// </summary>
        private VersionCheck formUpdate;

        public LoginForm()
        {
            Application.EnableVisualStyles();
            
            InitializeComponent();
            

            // PhoneManager.nome is read here, before PhoneManager.initialize runs further down.
            this.Text = PhoneManager.nome + " - Login";
            // Sets the form height, 635 with a valid custom logo and 551 otherwise, before the
            // form is centered and shown.
            this.confereLogoCustom();

            StartPosition = FormStartPosition.CenterScreen;

            //diminui um pouco da borda
            this.panelDominio.BorderStyle = BorderStyle.None;
            // The border is removed before clipping because the rounded region would cut a drawn
            // border. The 10×10 ellipse sets the corner radius.
            // Region.FromHrgn copies the region, so each native handle is deleted after use.
            IntPtr regiao = CreateRoundRectRgn(0, 0, panelDominio.Width, panelDominio.Height, 10, 10);
            // The 10×10 ellipse values are the same for all three input panels, so all of them get
            // the same corner radius.
            this.panelDominio.Region = Region.FromHrgn(regiao);
            DeleteObject(regiao);

            this.panelContaSip.BorderStyle = BorderStyle.None;
            regiao = CreateRoundRectRgn(0, 0, panelContaSip.Width, panelContaSip.Height, 10, 10);
            this.panelContaSip.Region = Region.FromHrgn(regiao);
            DeleteObject(regiao);

            this.panelSenha.BorderStyle = BorderStyle.None;
            regiao = CreateRoundRectRgn(0, 0, panelSenha.Width, panelSenha.Height, 10, 10);
            this.panelSenha.Region = Region.FromHrgn(regiao);
            DeleteObject(regiao);

            // The handler is attached once here. Every later login path only resets TimerCount and
            // restarts the timer.
            TimerRegister.Tick += new EventHandler(OnTimerCheckRegister);

            // Must run before MostrarLog is read and before any RegisterAsync or ValidaToken call
            // uses PhoneManager state.
            PhoneManager.initialize();
            this.LogBox.Visible = PhoneManager.MostrarLog;

            // With a domain list, the domain row is hidden and every control below it moves up 61
            // px to close the gap. The controls that move are the account row, the password row
            // and the save-password toggle.
            if(dominios.Count > 0)
            {
                //deixar invisivel
                panelDominio.Visible = false;
                labelLoginDominio.Visible = false;
                textLoginDominio.Visible = false;
                //mover
                panelContaSip.Location = new Point(panelContaSip.Location.X, panelContaSip.Location.Y-61);
                labelContaSip.Location = new Point(labelContaSip.Location.X, labelContaSip.Location.Y - 61);
                panelSenha.Location = new Point(panelSenha.Location.X, panelSenha.Location.Y - 61);
                labelSenha.Location = new Point(labelSenha.Location.X, labelSenha.Location.Y - 61);
                lblSalvarSenha.Location = new Point(lblSalvarSenha.Location.X, lblSalvarSenha.Location.Y - 61);
                pbSalvarSenha.Location = new Point(pbSalvarSenha.Location.X, pbSalvarSenha.Location.Y - 61);                
            }

            // Gives TokenValidator a reference to this form.
            TokenValidator.loginForm = this;

            // The update check is scheduled only for non-custom builds. The timer delays it until
            // after the constructor has returned.
            if (!PhoneManager.customVersion)
            {
                TimerCheckUpdate.Tick += new EventHandler(timerCheckUpdate);
                TimerCheckUpdate.Interval = 500;
                TimerCheckUpdate.Start();
            }
        }

        /// <summary>
        /// Loads an optional custom logo from the config folder and sets the form height to match.
        /// The bitmap is copied into a second Bitmap inside the using block, because GDI+ keeps a
        /// file-backed Bitmap's file locked. Once the original is disposed, the file can be deleted
        /// or replaced. If loading throws, the file is deleted, so later calls take the else branch
        /// and use the 551 px height.
        /// </summary>
        public void confereLogoCustom()
        {
            if (System.IO.File.Exists(PhoneManager.configFolder + PhoneManager.customLogoLocalfile))
            {
                string imageLocation = PhoneManager.configFolder + PhoneManager.customLogoLocalfile;
                try
                {
                    using (Bitmap customImage = new Bitmap(imageLocation))
                    {
                        pbLogo.Image = new Bitmap(customImage);
                    }
                    pbLogo.Cursor = Cursors.Default; //nao usar handpoint quando tiver com link, pois identifica incorretamente como personalizado
                    this.Height = 635;
                }
                catch (Exception e)
                {
                    Console.WriteLine("Customlogo bitmap error: " + e.Message);
                    System.IO.File.Delete(imageLocation);
                    this.Height = 551;
                }
            }
            else
            {
                this.Height = 551;
            }
        }

        /// <summary>
        /// The finalizer runs on the GC finalizer thread, at a time the runtime chooses. It is not
        /// tied to the form closing.
        /// </summary>
        ~LoginForm()
        {
            PhoneManager.finalize();
        }

        /// <summary>
        /// Overridden with an empty body and no base call. Because of this, the Activated event is
        /// not raised for this form.
        /// </summary>
        protected override void OnActivated(EventArgs args)
        {

        }

        /// <summary>
        /// Blanks the registration domain, user, password and auth id in the SDK config.
        /// ApplyConfig then pushes the empty values to the SDK.
        /// </summary>
        private void unregisterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SIPVoipSDK.CConfig cfg = PhoneManager.phoneCfg;

            cfg.RegDomain = "";
            cfg.RegUser = "";
            cfg.RegPass = "";
            cfg.RegAuthId = "";

            PhoneManager.VoipSDK.ApplyConfig();
        }

        //procede com o login, vao para a tela de phone
        private void pbEntrar_Click(object sender, EventArgs e)
        {
            textoErroLogin.Visible = false;

            Console.WriteLine("Hardware ID: "+PhoneManager.GET_HARDWAREID);

            try
            {
                // Only the host part before a colon is resolved, so "host:5060" is looked up as
                // "host". The resolved address is discarded; any exception shows the error and
                // ends the attempt. This resolution runs before the empty-field check below.
                IPAddress ipDominio = Dns.GetHostAddresses(this.textLoginDominio.Text.Split(':')[0])[0];
            }
            catch (Exception ex)
            {
                textoErroLogin.Text = "Não foi possível resolver o Domínio informado.";
                textoErroLogin.Visible = true;
                // Also stops a pending auto-login, so it does not retry behind the error message.
                TimerAutoLogin.Stop();
                return;
            }

            // The domain text is required only when no domain list exists. Account and password
            // are always required.
            if (((this.dominios.Count == 0 && this.textLoginDominio.Text.Equals("")) || this.textLoginContaSip.Text.Equals("") || this.textLoginSenha.Text.Equals("")))
            {
                textoErroLogin.Text = "Informe os campos Conta, Domínio e Senha.";
                textoErroLogin.Visible = true;
                TimerAutoLogin.Stop();
                return;
            }
            else
            {
                imgLoading.Visible = true;
                // Set before ValidaToken, which calls SalvarConfig on every path, so the
                // save-password choice goes out with that call.
                PhoneManager.SalvaSenha = checkSalvaSenha.Checked;

                // On success the fields are locked while registration runs. They are unlocked
                // again only by OnTimerCheckRegister or PhoneFormClosed.
                if (this.ValidaToken())
                {
                    this.pbEntrar.Visible = false;
                    this.imgLoading.Visible = true;
                    this.textLoginDominio.Enabled = false;
                    this.textLoginContaSip.Enabled = false;
                    this.textLoginSenha.Enabled = false;
                    this.checkSalvaSenha.Enabled = false;
                    this.textoErroLogin.Visible = false;

                    //pega o valor do dominio
                    string dominio_ = "";
                    if (this.dominios.Count > 0)
                    {
                        // With a list, registration always starts at the first entry, and the
                        // index is reset for the fallback logic in OnTimerCheckRegister.
                        dominio_ = this.dominios[0];
                        this.dominiosNum = 0;
                    }
                    else
                    {
                        dominio_ = this.textLoginDominio.Text;
                    }

                    // The typed domain is recorded even when the list supplies the real domain.
                    // LoginForm_Shown and the auto-login dialog later refill the field from it.
                    PhoneManager.dominioDigitadoUsuario = this.textLoginDominio.Text;

                    //registra no servidor
                    PhoneManager.RegisterAsync(dominio_, this.textLoginContaSip.Text, this.textLoginSenha.Text);

                    // Delay for a second or 500ms.
                    TimerRegister.Interval = 500;
                    // Resetting the counter gives this attempt the full window of 30 Trying ticks.
                    TimerCount = 0;

                    TimerRegister.Start();                            
                }
                else
                {
                    imgLoading.Visible = false;
                    
                    // A status of -1 shows the validator's error inline. Any other failing status
                    // opens the key dialog instead.
                    if (TokenValidator.token_status == -1)
                    {
                        textoErroLogin.Text = TokenValidator.token_erro;
                        textoErroLogin.Visible = true;
                    }
                    else
                    {
                        TokenForm f = new TokenForm();
                        f.StartPosition = FormStartPosition.CenterScreen;
                        f.lblErro.Text = TokenValidator.token_erro;
                        f.lblErro.Visible = true;
                        // On close, this handler repeats the same lock-and-register steps as the
                        // valid-token branch. ValidaToken is not called again.
                        f.FormClosed += delegate (Object s, FormClosedEventArgs ev) {
                            this.pbEntrar.Visible = false;
                            this.imgLoading.Visible = true;
                            this.textLoginDominio.Enabled = false;
                            this.textLoginContaSip.Enabled = false;
                            this.textLoginSenha.Enabled = false;
                            this.checkSalvaSenha.Enabled = false;
                            this.textoErroLogin.Visible = false;

                            string dominio_ = "";
                            if(this.dominios.Count > 0)
                            {
                                dominio_ = this.dominios[0];
                                this.dominiosNum = 0;
                            }
                            else
                            {
                                dominio_ = this.textLoginDominio.Text;
                            }

                            PhoneManager.dominioDigitadoUsuario = this.textLoginDominio.Text;

                            //registra no servidor
                            PhoneManager.RegisterAsync(dominio_, this.textLoginContaSip.Text, this.textLoginSenha.Text);

                            // Delay for a second or 500ms.
                            TimerRegister.Interval = 500;
                            TimerCount = 0;

                            TimerRegister.Start();
                        };
                        // ShowDialog blocks until the dialog closes. The FormClosed handler above
                        // runs before this call returns.
                        f.ShowDialog(this);
                    }
                }
            }
        }

        private class UsuarioToken
        {
            public string token { get; set; }
            public string usuario { get; set; }
            public string dominio { get; set; }
        }

        /// <summary>
        /// Auto-login version of pbEntrar_Click. It checks for empty fields before the DNS lookup
        /// and stops TimerAutoLogin on every path, so each start of the timer produces at most one
        /// attempt.
        /// </summary>
        private void OnTimerAutoLogin(Object source, EventArgs e)
        {
            Console.WriteLine("Hardware ID: " + PhoneManager.GET_HARDWAREID);

            if (((this.dominios.Count == 0 && this.textLoginDominio.Text.Equals("")) || this.textLoginContaSip.Text.Equals("") || this.textLoginSenha.Text.Equals("")))
            {
                textoErroLogin.Text = "Informe os campos Conta, Domínio e Senha.";
                textoErroLogin.Visible = true;
                TimerAutoLogin.Stop();
                return;
            }

            try
            {
                IPAddress ipDominio = Dns.GetHostAddresses(this.textLoginDominio.Text.Split(':')[0])[0];
            }
            catch (Exception ex)
            {
                textoErroLogin.Text = "Não foi possível resolver o Domínio informado.";
                textoErroLogin.Visible = true;
                TimerAutoLogin.Stop();
                return;
            }

            // Here TimerRegister starts before RegisterAsync is called. Windows Forms timer ticks
            // run on this same UI thread, so no tick can run before this handler returns.
            if (this.ValidaToken())
            {
                this.pbEntrar.Visible = false;
                this.imgLoading.Visible = true;
                this.textLoginDominio.Enabled = false;
                this.textLoginContaSip.Enabled = false;
                this.textLoginSenha.Enabled = false;
                this.checkSalvaSenha.Enabled = false;
                this.textoErroLogin.Visible = false;

                // Delay for a second or 500ms.
                TimerRegister.Interval = 500;
                TimerCount = 0;

                TimerRegister.Start();

                //pega o valor do dominio
                string dominio_ = "";
                if (this.dominios.Count > 0)
                {
                    dominio_ = this.dominios[0];
                    this.dominiosNum = 0;
                }
                else
                {
                    dominio_ = this.textLoginDominio.Text;
                }

                PhoneManager.dominioDigitadoUsuario = this.textLoginDominio.Text;
                
                //registra no servidor
                PhoneManager.RegisterAsync(dominio_, this.textLoginContaSip.Text, this.textLoginSenha.Text);

                TimerAutoLogin.Stop();
            }
            else
            {
                TimerAutoLogin.Stop();
                
                if (TokenValidator.token_status == -1)
                {
                    textoErroLogin.Text = TokenValidator.token_erro;
                    textoErroLogin.Visible = true;
                }
                else
                {
                    TokenForm f = new TokenForm();
                    f.StartPosition = FormStartPosition.CenterScreen;
                    f.lblErro.Text = TokenValidator.token_erro;
                    f.lblErro.Visible = true;
                    // When the key dialog closes, the saved credentials are reloaded into the
                    // fields and auto-login is armed again for one second later.
                    f.FormClosed += delegate (Object s, FormClosedEventArgs ev) {
                        if (PhoneManager.dominioDigitadoUsuario != "")
                        {
                            textLoginDominio.Text = PhoneManager.dominioDigitadoUsuario;
                        }
                        else
                        {
                            textLoginDominio.Text = PhoneManager.dominio;
                        }

                        textLoginContaSip.Text = PhoneManager.usuario;
                        textLoginSenha.Text = PhoneManager.senha;

                        this.checkSalvaSenha.Checked = true;
                        this.pbSalvarSenha.Image = global::EvlaFen.Properties.Resources.Select;

                        // Removing before adding keeps exactly one subscription. Delegates compare
                        // equal by target and method, so the -= removes the handler attached in
                        // LoginForm_Shown even though it is a new instance.
                        TimerAutoLogin.Tick -= new EventHandler(OnTimerAutoLogin);
                        TimerAutoLogin.Tick += new EventHandler(OnTimerAutoLogin);

                        // Delay for a second or 1000ms.
                        TimerAutoLogin.Interval = 1000;

                        TimerAutoLogin.Start();
                    };
                    // Opened without an owner, unlike the dialog in pbEntrar_Click.
                    f.ShowDialog();
                }
            }

        }


        /// <summary>
        /// Picks the license key, checks it and the block state, and decides whether login may
        /// continue. The key comes from fixedToken first, then serverConfig.Codigo. If neither is
        /// set, statusToken stays -1 and token_chave keeps its earlier value. The block check runs
        /// in every case, and every return path calls SalvarConfig.
        /// </summary>
        private bool ValidaToken()
        {
            int statusToken = -1;


            if (!string.IsNullOrEmpty(PhoneManager.fixedToken))
            {
                TokenValidator.token_chave = PhoneManager.fixedToken;
                statusToken = TokenValidator.checkLicense(false);
            }
            else if (PhoneManager.serverConfig!=null)
            {
                TokenValidator.token_chave = PhoneManager.serverConfig.Codigo;
                statusToken = TokenValidator.checkLicense(false);
            }

            // The block check is separate from the license result. It sets clienteBloqueado, which
            // OnTimerCheckRegister reads after RegOK to refuse entry.
            if (TokenValidator.checkClientBloqState(TokenValidator.token_chave))
            {
                Console.WriteLine("Cliente bloqueado");
                PhoneManager.clienteBloqueado = true;
                //desregistra o usuario caso seja bloqueado
                PhoneManager.UnRegisterAsync();
            }
            else
            {
                PhoneManager.clienteBloqueado = false;
            }
            
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - Tentativas: "+PhoneManager.tokenTentativas.ToString());

            // Status 1 passes and resets the retry counter to 0.
            if (statusToken == 1)
            {
                PhoneManager.tokenValidado = true;
                PhoneManager.tokenTentativas = 0;
                PhoneManager.SalvarConfig();
                return true;
            }
            else if(statusToken == -1 && PhoneManager.tokenValidado && PhoneManager.tokenTentativas < PhoneManager.tokenMaxTentativas)
            {
                PhoneManager.tokenTentativas++;
                PhoneManager.SalvarConfig();
                return true;
            }
            else
            {
                // Every other outcome fails. Clearing tokenValidado means the grace path needs a
                // fresh status 1 before it can apply again.
                PhoneManager.tokenValidado = false;
                PhoneManager.SalvarConfig();
                return false;
            }
        }

        //Caso o login seja bem sucedido ele encerra  registro e vai para a tela de config
        //caso nao seja avisa os motivos do erro e encerra o registro
        private void OnTimerCheckRegister(Object source, EventArgs e)
        {
            // The log box is refreshed on every tick, whatever the status.
            LogBox.Text = PhoneManager.log;

            // While Trying, nothing happens until the counter passes 30. At 500 ms per tick, the
            // 31st tick (about 15.5 s) is treated as no response.
            if (PhoneManager.StatusLogin == EnumStatus.Trying) //Para evitar futura exceção
            {
                TimerCount++;
                if (TimerCount > 30)
                {
                    // The counter is cleared before moving to the next domain, so each domain gets
                    // its own 31-tick window.
                    TimerCount = 0;
                    TimerRegister.Stop();

                    // Falls back while entries remain. With 3 domains the index goes 0→1→2; at
                    // index 2, 2+1 < 3 is false, so the UI is restored with the no-response error.
                    if (((this.dominios.Count > 0 && this.dominiosNum + 1 < this.dominios.Count)))
                    {
                        this.dominiosNum++;

                        PhoneManager.dominioDigitadoUsuario = this.textLoginDominio.Text;

                        //registra no servidor
                        PhoneManager.RegisterAsync(this.dominios[this.dominiosNum], this.textLoginContaSip.Text, this.textLoginSenha.Text);

                        TimerRegister.Start();
                    }
                    else
                    {
                        this.pbEntrar.Visible = true;
                        this.imgLoading.Visible = false;
                        this.textLoginDominio.Enabled = true;
                        this.textLoginContaSip.Enabled = true;
                        this.textLoginSenha.Enabled = true;
                        this.checkSalvaSenha.Enabled = true;

                        textoErroLogin.Text = "Ocorreu um erro ao efetuar login\nSem resposta";
                        textoErroLogin.Visible = true;
                        PhoneManager.UnRegisterAsync();
                    }
                }
            }
            else if (PhoneManager.StatusLogin == EnumStatus.RegOK)
            {
                TimerRegister.Stop();

                PhoneManager.SalvarConfig();

                // A blocked client can still reach RegOK. The registration is then undone and the
                // notice is shown modally with the support email filled in.
                if (PhoneManager.clienteBloqueado)
                {
                    this.pbEntrar.Visible = true;
                    this.imgLoading.Visible = false;
                    this.textLoginDominio.Enabled = true;
                    this.textLoginContaSip.Enabled = true;
                    this.textLoginSenha.Enabled = true;
                    this.checkSalvaSenha.Enabled = true;

                    textoErroLogin.Text = "Acesso bloqueado!";
                    textoErroLogin.Visible = true;

                    PhoneManager.UnRegisterAsync();

                    AvisoBloqueio fBloq = new AvisoBloqueio();
                    fBloq.lblAcessoBloq.Text = fBloq.lblAcessoBloq.Text.Replace("{suporte.email}", PhoneManager.emailSuporte);
                    fBloq.StartPosition = FormStartPosition.CenterScreen;
                    fBloq.ShowDialog(this);
                }
                else
                {
                    textoErroLogin.Visible = false;

                    //Iniciando o formulario principal
                    PhoneForm f = new PhoneForm();
                    f.FormClosed += PhoneFormClosed;
                    f.StartPosition = FormStartPosition.CenterScreen;
                    f.Show();
                    Hide();
                }
            }
            else
            {
                // Any other status fails over at once, with no waiting. Only after the last domain
                // is the error from lastRegisterError shown.
                TimerRegister.Stop();

                if ((this.dominios.Count > 0 && this.dominiosNum+1 < this.dominios.Count))
                {
                    this.dominiosNum++;

                    PhoneManager.dominioDigitadoUsuario = this.textLoginDominio.Text;

                    //registra no servidor
                    PhoneManager.RegisterAsync(this.dominios[this.dominiosNum], this.textLoginContaSip.Text, this.textLoginSenha.Text);

                    TimerRegister.Start();
                }
                else
                {

                    this.pbEntrar.Visible = true;
                    this.imgLoading.Visible = false;
                    this.textLoginDominio.Enabled = true;
                    this.textLoginContaSip.Enabled = true;
                    this.textLoginSenha.Enabled = true;
                    this.checkSalvaSenha.Enabled = true;

                    textoErroLogin.Visible = true;
                    textoErroLogin.Text = "Ocorreu um erro ao efetuar login\n" + PhoneManager.lastRegisterError;
                    PhoneManager.UnRegisterAsync();

                }
            }
        }

        private void UpdateForm_FormClosed(Object sender, FormClosedEventArgs e)
        {
            formUpdate = null;
        }

        //ocorre quando o formulario phoneform é fechado
        //normalmente o fechamento ocorre quando
        //1 - é cliquado em sair, aí o programa fecha inteiro
        //2 - nao e registrado corretamente, aí exibi a tela de login novamente
        private void PhoneFormClosed(Object sender, FormClosedEventArgs e)
        {
            if (PhoneManager.StatusLogin == EnumStatus.Idle ||
                PhoneManager.StatusLogin == EnumStatus.RegFail)
            {
                Show();
                this.pbEntrar.Visible = true;
                this.imgLoading.Visible = false;
                this.textLoginDominio.Enabled = true;
                this.textLoginContaSip.Enabled = true;
                this.textLoginSenha.Enabled = true;
                this.checkSalvaSenha.Enabled = true;

                this.textoErroLogin.Visible = false;
                this.LogBox.Text = PhoneManager.log;
                this.confereLogoCustom();
            }
            else
            {
                //apenas fecha o programa
                Close();
            }
        }

        #region Ações dos components PBox
        /// <summary>
        /// The designer sets FormBorderStyle.None, so window dragging is done by hand with these
        /// three fields.
        /// </summary>
        private bool dragging = false;
        private Point dragCursorPoint;
        private Point dragFormPoint;

        /// <summary>
        /// Returns a GDI region handle that the caller owns. The constructor deletes each one with
        /// DeleteObject after Region.FromHrgn.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn
        (
            int nLeftRect,     // x-coordinate of upper-left corner
            int nTopRect,      // y-coordinate of upper-left corner
            int nRightRect,    // x-coordinate of lower-right corner
            int nBottomRect,   // y-coordinate of lower-right corner
            int nWidthEllipse, // width of ellipse
            int nHeightEllipse // height of ellipse
        );

        [DllImport("Gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);
        #endregion

        private void LoginForm_MouseDown(object sender, MouseEventArgs e)
        {
            dragging = true;
            // Screen coordinates are stored, not e.Location, so the offset does not change as the
            // form itself moves.
            dragCursorPoint = Cursor.Position;
            dragFormPoint = this.Location;
        }

        private void LoginForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragging)
            {
                // Moves the form by the cursor's travel since MouseDown. For example, a form at
                // (100,100) pressed at (300,200) with the cursor now at (350,260) gives a
                // difference of (50,60), so the form moves to (150,160).
                Point dif = Point.Subtract(Cursor.Position, new Size(dragCursorPoint));
                this.Location = Point.Add(dragFormPoint, new Size(dif));
            }
        }

        private void LoginForm_MouseUp(object sender, MouseEventArgs e)
        {
            dragging = false;
        }

        private void botaoMinimizar_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        private void botaoFechar_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void LoginForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Re-enables the form that LoginForm_Shown disabled before opening the key dialog.
        /// </summary>
        private void TokenForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.Enabled = true;
        }

        #region Ações dos components Panel e TextBox
        //Dominio
        private void textLoginDominio_Enter(object sender, EventArgs e)
        {
            // #494949 marks the focused field. The panel and the borderless text box change
            // together, so they look like one rounded field.
            this.textLoginDominio.BackColor = ColorTranslator.FromHtml("#494949");
            this.panelDominio.BackColor = ColorTranslator.FromHtml("#494949");
        }

        private void textLoginDominio_Leave(object sender, EventArgs e)
        {
            // #363636 is (54,54,54), the same resting color the designer sets.
            this.textLoginDominio.BackColor = ColorTranslator.FromHtml("#363636");
            this.panelDominio.BackColor = ColorTranslator.FromHtml("#363636");
        }

        private void panelDominio_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks on the panel's padding around the text box still put focus in the field.
            this.textLoginDominio.Focus();
        }

        //ContaSip
        private void textLoginContaSip_Enter(object sender, EventArgs e)
        {
            this.textLoginContaSip.BackColor = ColorTranslator.FromHtml("#494949");
            this.panelContaSip.BackColor = ColorTranslator.FromHtml("#494949");
        }

        private void textLoginContaSip_Leave(object sender, EventArgs e)
        {
            this.textLoginContaSip.BackColor = ColorTranslator.FromHtml("#363636");
            this.panelContaSip.BackColor = ColorTranslator.FromHtml("#363636");
        }

        private void panelContaSip_MouseClick(object sender, MouseEventArgs e)
        {
            this.textLoginContaSip.Focus();
        }

        //Senha
        private void textLoginSenha_Enter(object sender, EventArgs e)
        {
            this.textLoginSenha.BackColor = ColorTranslator.FromHtml("#494949");
            this.panelSenha.BackColor = ColorTranslator.FromHtml("#494949");
        }

        private void textLoginSenha_Leave(object sender, EventArgs e)
        {
            this.textLoginSenha.BackColor = ColorTranslator.FromHtml("#363636");
            this.panelSenha.BackColor = ColorTranslator.FromHtml("#363636");
        }

        private void panelSenha_MouseClick(object sender, MouseEventArgs e)
        {
            this.textLoginSenha.Focus();
        }

        /// <summary>
        /// The image shows the hidden check box's state: Select when checked, Hover when unchecked
        /// under the mouse, and None when unchecked otherwise.
        /// </summary>
        private void pbSalvarSenha_MouseEnter(object sender, EventArgs e)
        {
            if (checkSalvaSenha.Checked)
            {
                this.pbSalvarSenha.Image = global::EvlaFen.Properties.Resources.Select;
            }
            else
            {
                this.pbSalvarSenha.Image = global::EvlaFen.Properties.Resources.Hover;
            }
        }

        private void pbSalvarSenha_Click(object sender, EventArgs e)
        {
            // The invisible-looking check box holds the real state. pbEntrar_Click copies it into
            // PhoneManager.SalvaSenha.
            checkSalvaSenha.Checked = !checkSalvaSenha.Checked;

            if (checkSalvaSenha.Checked)
            {
                this.pbSalvarSenha.Image = global::EvlaFen.Properties.Resources.Select;
            }
            else
            {
                this.pbSalvarSenha.Image = global::EvlaFen.Properties.Resources.None;
            }
        }

        private void pbSalvarSenha_MouseLeave(object sender, EventArgs e)
        {
            if (checkSalvaSenha.Checked)
            {
                this.pbSalvarSenha.Image = global::EvlaFen.Properties.Resources.Select;
            }
            else
            {
                this.pbSalvarSenha.Image = global::EvlaFen.Properties.Resources.None;
            }
        }

        // Botao Entrar
        private void pbEntrar_MouseEnter(object sender, EventArgs e)
        {
            this.pbEntrar.Image = global::EvlaFen.Properties.Resources.entrar_hover;
        }

        private void pbEntrar_MouseLeave(object sender, EventArgs e)
        {
            this.pbEntrar.Image = global::EvlaFen.Properties.Resources.entrar_normal;
        }
        #endregion

        private void buttonConfig_MouseHover(object sender, EventArgs e)
        {
        }

        private void buttonConfig_MouseLeave(object sender, EventArgs e)
        {
        }
        private void buttonConfig_Click(object sender, EventArgs e)
        {
            // Modal dialog. MostrarLog is read again after it returns, so the log box matches the
            // current setting.
            AdvancedLoginOptions f = new AdvancedLoginOptions();
            f.StartPosition = FormStartPosition.CenterScreen;
            f.ShowDialog(this);
            this.LogBox.Visible = PhoneManager.MostrarLog;
        }

        /// <summary>
        /// With no server code saved, a fixed token is validated silently. Otherwise the key dialog
        /// is required, and this form stays disabled until TokenForm_FormClosed.
        /// </summary>
        private void LoginForm_Shown(object sender, EventArgs e)
        {
            if (PhoneManager.serverConfig == null || string.IsNullOrEmpty(PhoneManager.serverConfig.Codigo))  
            {
                if (!string.IsNullOrEmpty(PhoneManager.fixedToken))
                {
                    // Only the side effects of this call (token flags, block state, saved config)
                    // are used here; the result is ignored.
                    ValidaToken();
                }
                else
                {
                    this.Enabled = false;
                    TokenForm f = new TokenForm();
                    f.StartPosition = FormStartPosition.CenterScreen;
                    f.FormClosed += new FormClosedEventHandler(this.TokenForm_FormClosed);
                    f.ShowDialog(this);
                }
                
            }
            else
            {
                // A server code exists, so no key dialog is shown. Saved credentials, if any, are
                // loaded into the fields.
                LogBox.Text = PhoneManager.log;

                if (PhoneManager.SalvaSenha)
                {
                    // The domain the user typed takes priority over PhoneManager.dominio.
                    if (PhoneManager.dominioDigitadoUsuario != "")
                    {
                        textLoginDominio.Text = PhoneManager.dominioDigitadoUsuario;
                    }
                    else
                    {
                        textLoginDominio.Text = PhoneManager.dominio;
                    }

                    textLoginContaSip.Text = PhoneManager.usuario;
                    textLoginSenha.Text = PhoneManager.senha;

                    this.checkSalvaSenha.Checked = true;
                    this.pbSalvarSenha.Image = global::EvlaFen.Properties.Resources.Select;

                    // Shown is raised only once per form, so this is the single subscription that
                    // OnTimerAutoLogin later removes and adds again.
                    TimerAutoLogin.Tick += new EventHandler(OnTimerAutoLogin);

                    // Delay for a second or 1000ms.
                    TimerAutoLogin.Interval = 1000;
                    textLoginDominio.Focus();

                    // Auto-login is armed only when a saved account exists. OnTimerAutoLogin
                    // checks the other fields itself.
                    if (textLoginContaSip.Text != "")
                    {
                        TimerAutoLogin.Start();
                    }

                }
            }            
        }

        /// <summary>
        /// The designer makes this button the AcceptButton, so pressing Enter runs the same login
        /// as clicking the Entrar image. Focus moves to the password box first.
        /// </summary>
        private void buttonEntrarEmulado_Click(object sender, EventArgs e)
        {
            this.textLoginSenha.Focus();
            this.pbEntrar_Click(sender, e);
        }

        private void timerCheckUpdate(Object source, EventArgs e)
        {
            TimerCheckUpdate.Stop();
            JsonVersionCheck resultado;
            String json = PhoneManager.VersionCheckUpdates();
            // An empty response becomes a default object with no "OUT" status, so no prompt
            // appears. The null check covers JSON that deserializes to null and a body that is not JSON.
            if (json.Length > 0)
            {
                try
                {
                    resultado = JsonConvert.DeserializeObject<JsonVersionCheck>(json);
                }
                catch (JsonException)
                {
                    resultado = null;
                }
            }
            else
            {
                // The default object has no "OUT" status, so the block below stores its empty
                // fields and shows no prompt.
                resultado = new JsonVersionCheck();
            }

            if (resultado != null)
            {
                // The version details are stored even when the status is not "OUT".
                PhoneManager.lastVersion = resultado.VersaoAtual;
                PhoneManager.lastVersionDescription = resultado.DescricaoVersao;
                PhoneManager.lastVersionLink = resultado.LinkAtualizacao;

                if (resultado.Status == "OUT")
                {
                    PhoneManager.versionOutOfDate = true;

                    //verificar se a nova versão não foi a mesma ignorada pelo usuário
                    if (!PhoneManager.ignoraVersao.Equals(resultado.VersaoAtual))
                    {
                        formUpdate = new VersionCheck();
                        formUpdate.novaVersao = resultado.VersaoAtual;
                        formUpdate.linkAtualizacao = resultado.LinkAtualizacao;
                        formUpdate.textChangelog.Text = resultado.DescricaoVersao;

                        // Puts the new version into the label's {version} placeholder.
                        formUpdate.lblAddress.Text = formUpdate.lblAddress.Text.Replace("{version}", resultado.VersaoAtual);

                        formUpdate.FormClosed += new FormClosedEventHandler(UpdateForm_FormClosed);
                        formUpdate.StartPosition = FormStartPosition.CenterScreen;
                        // Modeless and owned by this form. The 400 px shift is applied after Show,
                        // so it starts from the centered position.
                        formUpdate.Show(this);
                        formUpdate.Location = new Point(formUpdate.Location.X + 400, formUpdate.Location.Y);
                    }
                }
            }
        }
        

    }
}
