/*
 * Runs FormLogin's start-up against test servers and checks device detection, the version check,
 * time sync, a missing registry setting, an unreachable update server, a download rejected by MD5
 * or cut short, and a newer build swapped in. Each test hooks the status label's TextChanged event
 * to record every status text. It then waits on those texts or on form state, and most tests end
 * by pressing Escape and expecting the exit question. Tests that change the CALMEVIA30 registry
 * key or the CALMEVIA_DEVICE variable call Ui.ApplySettings or clear the variable in finally
 * blocks, so the next test starts from the same settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace CALMEVIA.Tests
{
    public class StartTests
    {
        // Starts FormLogin as Program.Main does; states collects what its status line shows.
        static FormLogin Show(List<string> states)
        {
            FormLogin form = new FormLogin();
            // The handler is attached before the form is shown so that texts set during start-up
            // are captured. The list keeps every text in order, including repeats, not just the
            // last one.
            Ui.Get<Label>(form, "lbStatusInfo").TextChanged += delegate (object s, EventArgs e) { states.Add(((Label)s).Text); };
            return Ui.Show(form);
        }

        static List<string> StartLogin(out FormLogin login)
        {
            List<string> states = new List<string>();
            login = Show(states);
            // The no-upgrade text marks the end of the version check, so callers of this helper
            // expect the installed and offered versions to match.
            Ui.Until(() => states.Exists(t => t.Contains("无需升级")), 20000);
            return states;
        }

        static void Quit(FormLogin form)
        {
            // Escape is delivered through the form's KeyDown handler by name. Quit only checks
            // that the exit question was asked; the first test separately asserts that the form is
            // disposed.
            Ui.Key(form, "FormLogin_KeyDown", null, null, Keys.Escape);
            Assert.Contains("确定退出程序？", Ui.Dialogs);
        }

        [Fact]
        public void J1_J2_J3_StartDetectsTheDeviceChecksTheVersionAndSyncsTheTime()
        {
            Ui.Run(delegate
            {
                FormLogin form;
                List<string> states = StartLogin(out form);
                // With CALMEVIA_DEVICE unset the device is expected to be SEUIC. The next test
                // sets UROVO to take the other branch.
                Assert.Equal("SEUIC", Win32Api.strDeviceType);
                Assert.Contains("与服务器同步时间成功", states);
                Assert.Contains("当前V1.0,最新V1.0,无需升级", states);
                Assert.True(Ui.Until(() => Ui.Get<Control>(form, "pBLoginButton").Visible, 3000));
                Quit(form);
                Assert.True(Ui.Until(() => form.IsDisposed, 3000));
            });
        }

        [Fact]
        public void J1_AnotherDeviceTakesTheUrovoBranch()
        {
            // The variable is set before the form starts so that detection sees it. It is cleared
            // in finally so that other tests return to the default device.
            Environment.SetEnvironmentVariable("CALMEVIA_DEVICE", "UROVO");
            try
            {
                Ui.Run(delegate
                {
                    FormLogin form;
                    StartLogin(out form);
                    Assert.Equal("UROVO", Win32Api.strDeviceType);
                    Quit(form);
                });
            }
            finally { Environment.SetEnvironmentVariable("CALMEVIA_DEVICE", null); }
        }

        [Fact]
        public void J1_AMissingSettingAsksForReinstallAndEnds()
        {
            try
            {
                Ui.Run(delegate
                {
                    // Once UrlHeader is gone, start-up shows the reinstall message and the form
                    // disposes itself, so no Quit is needed.
                    Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true).DeleteValue("UrlHeader");
                    FormLogin form = Ui.Show(new FormLogin());
                    Assert.Contains("UrlHeader子键不存在，请重新安装软件", Ui.Dialogs);
                Assert.True(Ui.Until(() => form.IsDisposed, 3000));
                });
            }
            finally { Ui.ApplySettings(); }
        }
    
        [Fact]
        public void J2_NoUpdateServerLeavesOnlyTheRetryButton()
        {
            try
            {
                Ui.Run(delegate
                {
                    // Pointing the update URL at loopback port 1 makes the version fetch fail. The
                    // failure text is shown, and the login button still appears.
                    Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true).SetValue("UpdateUrlHeader", "http://127.0.0.1:1/dmp/uppda");
                    Environment.SetEnvironmentVariable("CALMEVIA_DEVICE", "UROVO");
                    List<string> states = new List<string>();
                    FormLogin form = Show(states);
                    Assert.True(Ui.Until(() => states.Contains("获取最新版本失败！") && Ui.Get<Control>(form, "pBLoginButton").Visible, 20000));
                    Ui.Get<TextBox>(form, "tBUsername").Text = "admin";
                    Ui.Get<TextBox>(form, "tBPassword").Text = "123456";
                    // The count is taken before the click. An unchanged count afterwards shows
                    // that the button repeated the version check instead of sending a login.
                    int logins = Ui.Server.Log.Count;
                    states.Clear();
                    // Blanking the label makes the repeated failure text a real change. Otherwise
                    // setting the same text again would not raise TextChanged.
                    Ui.Get<Label>(form, "lbStatusInfo").Text = "";
                    Ui.Click(form, "pBLoginButton_Click");
                    Assert.True(Ui.Until(() => states.Contains("获取最新版本失败！"), 20000));
                    Assert.Equal(logins, Ui.Server.Log.Count);
                    Quit(form);
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALMEVIA_DEVICE", null);
                Ui.ApplySettings();
            }
        }

        [Fact]
        public void J2_ADownloadThatFailsTheMD5CheckOrEndsEarlyIsDroppedAndTheProgramStays()
        {
            const string dir = "/ResidentFlash/CALMEVIA30/";
            // This hash is offered in the descriptor, so the served bytes "not the program" cannot
            // match it.
            string md5 = Win32Api.GetMD5HashFromFile(dir + "CALMEVIA30.exe");
            bool early = false;
            // An update server that offers version 2.0 with the installed program's MD5 and serves other bytes,
            // or, once early is set, announces more bytes than it sends before the connection ends.
            HttpListener update = new HttpListener();
            // Port + 2 keeps this listener apart from the server that the last test starts on
            // Ui.Port + 1.
            update.Prefixes.Add("http://127.0.0.1:" + (Ui.Port + 2) + "/dmp/uppda/");
            update.Start();
            Ui.Background(delegate
            {
                while (true)
                {
                    HttpListenerContext c = update.GetContext();
                    // An .xml path gets a descriptor offering version 2.0; any other path gets the
                    // 15-byte dummy body.
                    byte[] body = Encoding.UTF8.GetBytes(c.Request.Url.AbsolutePath.EndsWith(".xml")
                        ? "<update><version>2.0</version><md5>" + md5 + "</md5></update>" : "not the program");
                    bool cut = early && !c.Request.Url.AbsolutePath.EndsWith(".xml");
                    // Announcing 100000 bytes, sending 15 and then aborting lets the client see
                    // the connection end before the download is complete.
                    if (cut) c.Response.ContentLength64 = 100000;
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    if (cut) c.Response.Abort(); else c.Response.Close();
                }
            });
            try
            {
                Ui.Run(delegate
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
                    key.SetValue("UpdateUrlHeader", "http://127.0.0.1:" + (Ui.Port + 2) + "/dmp/uppda");
                    key.SetValue("CVersion", "1.0");
                    List<string> states = new List<string>();
                    FormLogin form = Show(states);
                    // Waiting also for bIsUpdating to be false ensures the update attempt has
                    // finished before files and registry are checked.
                    Assert.True(Ui.Until(() => states.Contains("升级失败(MD5校验错误)") && Ui.Get<Control>(form, "pBLoginButton").Visible && !Ui.Get<bool>(form, "bIsUpdating"), 20000));
                    // After the rejected download, CVersion stays 1.0, the program's bytes are
                    // unchanged, and no versioned file is left behind.
                    Assert.Equal("1.0", key.GetValue("CVersion"));
                    Assert.Equal(md5, Win32Api.GetMD5HashFromFile(dir + "CALMEVIA30.exe"));
                    Assert.False(File.Exists(dir + "CALMEVIA30.exe.V2.0") || File.Exists(dir + "CALMEVIA30.exe.V1.0"));

                    // Setting early makes the background loop cut the next program download. The
                    // click starts the version check again.
                    early = true;
                    states.Clear();
                    Ui.Click(form, "pBLoginButton_Click");
                    Assert.True(Ui.Until(() => states.Contains("升级失败(与服务器连接断开)") && Ui.Get<Control>(form, "pBLoginButton").Visible, 20000));
                    Assert.Equal("1.0", key.GetValue("CVersion"));
                    Assert.False(File.Exists(dir + "CALMEVIA30.exe.V2.0"));
                    Quit(form);
                });
            }
            finally
            {
                update.Stop();
                Ui.ApplySettings();
            }
        }

        [Fact]
        public void J2_ANewerVersionIsDownloadedCheckedAndSwappedIn()
        {
            // The program ends itself with a reset after the swap, so it runs as its own process here.
            const string dir = "/ResidentFlash/CALMEVIA30/";
            // A temporary copy of data.xml raises the offered version to 2.0. The server on
            // Ui.Port + 1 then serves the installed program as the newer build, so its MD5 check
            // passes.
            string data = Path.GetTempFileName();
            File.WriteAllText(data, File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "data.xml"))
                .Replace("<update version=\"1.0\"", "<update version=\"2.0\""));
            CALMEVIA.Server.Server newer = null;
            RegistryKey key = null;
            Ui.Run(delegate
            {
                newer = CALMEVIA.Server.Server.Start(Ui.Port + 1, data, dir + "CALMEVIA30.exe");
                key = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
                key.SetValue("UpdateUrlHeader", "http://127.0.0.1:" + (Ui.Port + 1) + "/dmp/uppda");
                key.SetValue("CVersion", "1.0");
                // Flush writes the values to Mono's registry files, so that the separate process
                // started below reads them.
                key.Flush();
            });
            try
            {
                // The program runs under mono in its own process with the UROVO device, because
                // the reset after the swap ends that process.
                ProcessStartInfo start = new ProcessStartInfo("mono", dir + "CALMEVIA30.exe") { UseShellExecute = false, WorkingDirectory = dir };
                start.EnvironmentVariables["CALMEVIA_DEVICE"] = "UROVO";
                Process program = Process.Start(start);
                Assert.True(program.WaitForExit(60000), "the program did not reset itself after the update");
                // The process wrote the registry, so its file is read directly. Line breaks are
                // removed so that the value element matches whatever the formatting is.
                Assert.Contains("<value name=\"CVersion\" type=\"string\">2.0</value>",
                    File.ReadAllText("/etc/mono/registry/LocalMachine/software/calmevia30/values.xml").Replace("\n", " ").Replace("\r", ""));
                // After the swap the old program is kept as .V1.0, and no .V2.0 download remains.
                Assert.True(File.Exists(dir + "CALMEVIA30.exe.V1.0"));
                Assert.False(File.Exists(dir + "CALMEVIA30.exe.V2.0"));
            }
            finally
            {
                // Cleanup removes the backup and sets CVersion back to 1.0. The flush makes other
                // processes and later runs see that value too.
                newer.Stop();
                File.Delete(dir + "CALMEVIA30.exe.V1.0");
                key.SetValue("CVersion", "1.0");
                Ui.ApplySettings();
                key.Flush();
            }
        }
    }
}
