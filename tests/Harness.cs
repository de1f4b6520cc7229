using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CALMEVIA;
using Microsoft.Win32;

namespace CALMEVIA.Tests
{
    // Runs every test body on one WinForms thread, with the server replacement on 127.0.0.1 and the
    // installer's settings applied, and answers the program's dialogs as a user would.
    public static class Ui
    {
        public const int Port = 18080;
        public static CALMEVIA.Server.Server Server;
        public static readonly List<string> Dialogs = new List<string>();
        public static readonly Queue<Func<Form, bool>> Answers = new Queue<Func<Form, bool>>();
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Ui()
        {
            ApplySettings();
            string dir = Path.GetDirectoryName(typeof(Ui).Assembly.Location);
            Server = CALMEVIA.Server.Server.Start(Port, Path.Combine(dir, "data.xml"));
            Thread t = new Thread(Loop);
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        public static void ApplySettings()
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\CALMEVIA30");
            string ini = Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "settings.ini");
            foreach (string line in File.ReadAllLines(ini))
                if (line.Contains("=") && !line.StartsWith(";"))
                    key.SetValue(line.Substring(0, line.IndexOf('=')), line.Substring(line.IndexOf('=') + 1));
            key.Close();
        }

        static void Loop()
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate { AnswerDialogs(); };
            timer.Start();
            foreach (Action a in work.GetConsumingEnumerable())
                a();
        }

        // A MessageErrorInfoForm is read and answered with OK unless a test queued another answer;
        // a queued answer may handle any other modal form (EnterNum, a list, ...) and returns true when done.
        static void AnswerDialogs()
        {
            foreach (Form f in new List<Form>(FormsOpen()))
            {
                if (!f.Visible || !f.Modal) continue;
                Form form = f;
                form.Invoke((MethodInvoker)delegate
                {
                    if (Answers.Count > 0 && Answers.Peek()(form)) Answers.Dequeue();
                    else if (form is MessageErrorInfoForm)
                    {
                        Dialogs.Add(Get<Label>(form, "lbErrorInfo").Text);
                        Click(form, "pbInfoOK_Click");
                    }
                });
            }
        }

        static IEnumerable<Form> FormsOpen()
        {
            foreach (Form f in Application.OpenForms) yield return f;
        }

        // Runs body on the UI thread and rethrows what it threw.
        public static void Run(Action body)
        {
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            work.Add(delegate
            {
                try { Dialogs.Clear(); Answers.Clear(); Win32Api.mQuitEvent.Reset(); body(); }
                catch (Exception e) { error = e; }
                finally
                {
                    // Screens a test leaves open (the menus behind a screen, or after a failure) end as the program quits.
                    if (Application.OpenForms.Count > 0)
                    {
                        Win32Api.mQuitEvent.Set();
                        Until(() => Application.OpenForms.Count == 0, 10000);
                        Win32Api.mQuitEvent.Reset();
                    }
                    done.Set();
                }
            });
            if (!done.WaitOne(180000)) throw new TimeoutException("UI thread hung");
            if (error != null) throw new Exception("on the UI thread: " + error.Message, error);
        }

        // Pumps the message loop until cond holds or the time is up.
        public static bool Until(Func<bool> cond, int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!cond())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static void Pump(int ms) { Until(() => false, ms); }

        public static T Show<T>(T form) where T : Form
        {
            form.Show();
            Pump(300);
            return form;
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static object Call(object o, string method, params object[] args)
        {
            try
            {
                return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        // The arrow picture fetches the list; the user then picks an item.
        public static void Choose(Form form, string arrow, string combo, string item)
        {
            Click(form, arrow);
            ComboBox cb = Get<ComboBox>(form, combo);
            cb.SelectedIndex = cb.Items.IndexOf(item);
            cb.DroppedDown = false;
        }

        // Opens a screen with the arguments its menu passes for the user logged in as u, and any more (a mode).
        public static T Open<T>(Dictionary<string, string> u, params object[] more) where T : Form
        {
            object[] args = { u["username"], u["authtoken"], u["realname"], u["branchname"] };
            return Show((T)Activator.CreateInstance(typeof(T), args.Concat(more).ToArray()));
        }

        // A switch the user keeps in the system settings (SelectPlaySound, SelectPrint, SelectPrintFee).
        public static void Switch(string name, int value)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\CALMEVIA30");
            key.SetValue(name, value, RegistryValueKind.DWord);
            key.Close();
        }

        public static string Text(Form form, string control) { return Get<Control>(form, control).Text; }

        public static int Sent(string request) { return Server.Log.ToArray().Count(l => l.Contains(" " + request + " ")); }

        // Submits go to a closed port, or the one given, until ApplySettings() restores the settings.
        public static void NetworkGone(int port = 1)
        {
            Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true).SetValue("UrlHeader", "http://127.0.0.1:" + port + "/dmp/submit");
        }

        // Runs body on a background thread until it ends or throws, as a listener does when it is closed.
        public static void Background(ThreadStart body)
        {
            new Thread(delegate () { try { body(); } catch (Exception) { } }) { IsBackground = true }.Start();
        }

        // Replays the newest queued record of a waybill by hand, as the queue screen does; returns the reply's info.
        public static string Upload(string type, string cwb)
        {
            int n = Win32Api.GetUploadOrderNumberByType(type);
            string[] time = new string[n], no = new string[n], x = new string[n];
            Win32Api.GetUploadOrderNumberState(type, time, no, x, x, x, x, x, x);
            int i = Array.LastIndexOf(no, cwb);
            Xunit.Assert.True(i >= 0);
            return Win32Api.UploadAsyncOrder(time[i]);
        }

        // Mono's Label draws no line that does not fit whole, so a result label must be as tall as its font.
        public static void Readable(Form form, params string[] labels)
        {
            foreach (string l in labels) Xunit.Assert.True(Get<Label>(form, l).Height >= Get<Label>(form, l).Font.Height, l);
        }

        public static void Click(object form, string handler) { On(form, () => Call(form, handler, null, EventArgs.Empty)); }

        // Types text into a box and presses a key, through the form's own key handler.
        public static void Key(Form form, string handler, string box, string text, Keys key)
        {
            On(form, delegate
            {
                if (box != null) Get<TextBox>(form, box).Text = text;
                Call(form, handler, null, new KeyEventArgs(key));
            });
            Pump(200);
        }

        // Runs act on the thread that owns form: the login thread for every screen reached through the menus.
        // This thread pumps meanwhile, so it answers the dialogs that act shows.
        public static void On(object form, Action act)
        {
            Control control = form as Control;
            if (control == null || !control.InvokeRequired) { act(); return; }
            Exception error = null;
            bool done = false;
            control.BeginInvoke((MethodInvoker)delegate
            {
                try { act(); }
                catch (Exception e) { error = e; }
                finally { done = true; }
            });
            Xunit.Assert.True(Until(() => done, 60000), "the screen's thread hung");
            if (error != null) throw error;
        }

        // The program's first screen, once its version check is over and it asks for the login.
        public static FormLogin Start()
        {
            FormLogin login = Show(new FormLogin());
            Xunit.Assert.True(Until(() => Get<Control>(login, "pBLoginButton").Visible && !Get<bool>(login, "bIsUpdating"), 20000));
            return login;
        }

        // Types the user and password and presses Enter; returns the main menu, which the login opens on its own
        // thread, or null.
        public static MainMenuForm LogIn(FormLogin login, string user, string password = "123456", int ms = 10000)
        {
            Get<TextBox>(login, "tBUsername").Text = user;
            Get<TextBox>(login, "tBPassword").Text = password;
            Key(login, "FormLogin_KeyDown", null, null, Keys.Enter);
            Until(() => FormsOpen().OfType<MainMenuForm>().Any(f => f.Visible), ms);
            return FormsOpen().OfType<MainMenuForm>().FirstOrDefault(f => f.Visible);
        }

        // Presses a tile or button through its click handler, as the user does, and returns the screen it opens.
        public static Form Tap(Form from, string tile)
        {
            List<Form> before = new List<Form>(FormsOpen());
            from.BeginInvoke((MethodInvoker)delegate { Click(from, tile + "_Click"); });
            Form opened = null;
            Xunit.Assert.True(Until(() => (opened = FormsOpen().FirstOrDefault(f => f.Visible && !before.Contains(f) && !(f is MessageErrorInfoForm))) != null, 10000), tile);
            Pump(300);
            return opened;
        }

        // Escape on a screen, through its own key handler, as the user leaves it.
        public static void Leave(Form form)
        {
            Key(form, form.GetType().Name + "_KeyDown", null, null, Keys.Escape);
            Xunit.Assert.True(Until(() => !form.Visible, 5000), form.GetType().Name);
        }

        // Logs in on this device (its login finds the SEUIC SDK) through the program's own login request and
        // returns the reply's tags.
        public static Dictionary<string, string> Login(string user, string password)
        {
            Win32Api.strDeviceType = "SEUIC";
            Win32Api.strCompanyInfo = "CALMEVIA";
            string reply = Win32Api.HttpSubmitLoginRequest("j_username=" + user + "&j_password=" + password, 60000);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(reply);
            Dictionary<string, string> tags = new Dictionary<string, string>();
            foreach (XmlNode n in doc.DocumentElement.ChildNodes) tags[n.Name] = n.InnerText;
            return tags;
        }
    }
}
