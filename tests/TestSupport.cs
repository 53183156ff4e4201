using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvlaFen.Tests
{
    /// <summary>
    /// Every test body runs on one UI thread, the one that made the login window and the SDK,
    /// so the SDK's events (posted to that thread) arrive while a test waits with WaitFor.
    /// </summary>
    public static class Ui
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private static Thread thread;
        private static readonly Dictionary<Type, Action<Form>> dialogActions = new Dictionary<Type, Action<Form>>();
        public static readonly List<string> closedDialogs = new List<string>();

        public static void Run(Action body)
        {
            lock (work)
            {
                if (thread == null)
                {
                    thread = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); });
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                work.Add(() =>
                {
                    try { App.Start(); body(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.WaitOne();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Pumps the message loop until the condition holds; false after the timeout.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static void Pump(int milliseconds)
        {
            WaitFor(() => false, milliseconds);
        }

        /// <summary>The next modal dialog of type T gets this action instead of being closed.</summary>
        public static void OnDialog<T>(Action<T> action) where T : Form
        {
            dialogActions[typeof(T)] = f => action((T)f);
        }

        /// <summary>
        /// Runs on a timer, inside modal loops too: a modal TokenForm or AvisoBloqueio is noted
        /// (its message) and closed, as a user would, unless a test asked for something else.
        /// </summary>
        internal static void HandleDialogs(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || !f.Visible) continue;
                Action<Form> action;
                if (dialogActions.TryGetValue(f.GetType(), out action))
                {
                    dialogActions.Remove(f.GetType());
                    action(f);
                }
                else if (f is TokenForm)
                {
                    closedDialogs.Add("TokenForm: " + ((TokenForm)f).lblErro.Text);
                    f.Close();
                }
                else if (f is AvisoBloqueio)
                {
                    closedDialogs.Add("AvisoBloqueio: " + ((AvisoBloqueio)f).lblAcessoBloq.Text);
                    f.Close();
                }
            }
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static void Click(object form, string button)
        {
            Get<Button>(form, button).PerformClick();
        }

        public static T OpenForm<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().LastOrDefault();
        }
    }

    /// <summary>
    /// The program as the tests share it: one login window (which initializes PhoneManager once)
    /// in a scratch home, the phone window behind the licence gate, and far phones.
    /// </summary>
    public static class App
    {
        public const string Domain = "localhost";
        public static LoginForm Login;
        public static FarPhone Far1002;
        public static FarPhone Far1003;

        internal static void Start()
        {
            if (Login != null) return;
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (!home.Contains("evlafen-tests"))
                throw new InvalidOperationException("HOME is not the tests' scratch home: " + home);
            foreach (string dir in new[] { PhoneManager.configFolder, PhoneManager.documentsFolder })
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
                Directory.CreateDirectory(dir);
            }
            System.Windows.Forms.Timer dialogs = new System.Windows.Forms.Timer();
            dialogs.Interval = 100;
            dialogs.Tick += Ui.HandleDialogs;
            dialogs.Start();

            Login = new LoginForm();
            Login.Show();
            Ui.WaitFor(() => Ui.closedDialogs.Count > 0, 5000);
            // The far phones: 1002 through 127.0.0.1 (what enderecoIPComPorta holds), 1003 through localhost.
            Far1002 = new FarPhone("1002", "127.0.0.1");
            Far1003 = new FarPhone("1003", "localhost");
        }

        public static void Register()
        {
            if (PhoneManager.StatusLogin == PhoneManager.STATUS_REGISTRADO) return;
            PhoneManager.RegisterAsync(Domain, "1001", "senha1001");
            Assert.True(Ui.WaitFor(() => PhoneManager.StatusLogin == PhoneManager.STATUS_REGISTRADO), "1001 not registered");
        }

        /// <summary>The phone window as LoginForm opens it after a registration.</summary>
        public static PhoneForm Phone()
        {
            PhoneForm open = Ui.OpenForm<PhoneForm>();
            if (open != null) return open;
            Register();
            PhoneManager.SalvarConfig();
            PhoneForm f = new PhoneForm();
            MethodInfo closed = typeof(LoginForm).GetMethod("PhoneFormClosed", BindingFlags.Instance | BindingFlags.NonPublic);
            f.FormClosed += (FormClosedEventHandler)Delegate.CreateDelegate(typeof(FormClosedEventHandler), Login, closed);
            f.Show();
            Login.Hide();
            return f;
        }

        /// <summary>Leaves the phone window, if open, by its logout button.</summary>
        public static void Logout()
        {
            PhoneForm open = Ui.OpenForm<PhoneForm>();
            if (open != null) Ui.Click(open, "btnLogout");
        }

        public static PhoneManager.Linha Line
        {
            get { return PhoneManager.getLinhaAtual(); }
        }

        public static string[] LastCall()
        {
            return File.ReadAllLines(PhoneManager.callHistoryFileName).Last().Split(',');
        }
    }

    /// <summary>Another phone on the same kamailio, through the SDK replacement.</summary>
    public class FarPhone
    {
        public readonly SIPVoipSDK.CAbtoPhoneClass Sdk = new SIPVoipSDK.CAbtoPhoneClass();
        public int IncomingLine = -1;
        public string IncomingFrom;
        public int Established;
        public int ClearedCode;
        public readonly List<string> Messages = new List<string>();

        public FarPhone(string user, string domain)
        {
            bool registered = false;
            Sdk.OnRegistered += msg => registered = msg.Contains("success");
            Sdk.OnIncomingCall += (address, line) => { IncomingLine = line; IncomingFrom = address; };
            Sdk.OnEstablishedCall += (address, line) => Established++;
            Sdk.OnClearedCall += (msg, code, line) => { ClearedCode = code; IncomingLine = -1; };
            Sdk.OnTextMessageReceived += (from, text) => Messages.Add(from + ": " + text);
            Sdk.Config.RegDomain = domain;
            Sdk.Config.RegUser = user;
            Sdk.Config.RegPass = "senha" + user;
            Sdk.Config.RegExpire = 300;
            Sdk.Initialize();
            Sdk.ApplyConfig();
            Sdk.RestartNetworkSubsystem(true);
            Assert.True(Ui.WaitFor(() => registered), user + " not registered");
        }

        public void WaitIncoming()
        {
            Assert.True(Ui.WaitFor(() => IncomingLine > 0), "no call reached the far phone");
        }
    }
}
