using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace CALMEVIA.Tests
{
    public class StartTests
    {
        // Starts FormLogin as Program.Main does and collects what its status line shows.
        static List<string> StartLogin(out FormLogin login)
        {
            List<string> states = new List<string>();
            FormLogin form = new FormLogin();
            Ui.Get<Label>(form, "lbStatusInfo").TextChanged += delegate (object s, EventArgs e) { states.Add(((Label)s).Text); };
            Ui.Show(form);
            Ui.Until(() => states.Exists(t => t.Contains("无需升级")), 20000);
            login = form;
            return states;
        }

        static void Quit(FormLogin form)
        {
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
                Assert.Equal("SEUIC", Win32Api.strDeviceType);
                Assert.Contains("与服务器同步时间成功", states);
                Assert.Contains("当前V1.0,最新V1.0,无需升级", states);
                Assert.True(Ui.Until(() => Ui.Get<Control>(form, "pBLoginButton").Visible, 3000));
                Assert.True(Directory.Exists("/Storage Card/CALMEVIA30ASYNCLOG"));
                Quit(form);
                Assert.True(Ui.Until(() => form.IsDisposed, 3000));
            });
        }

        [Fact]
        public void J1_AnotherDeviceTakesTheUrovoBranch()
        {
            Environment.SetEnvironmentVariable("CALMEVIA_DEVICE", "UROVO");
            try
            {
                Ui.Run(delegate
                {
                    FormLogin form;
                    StartLogin(out form);
                    Assert.Equal("UROVO", Win32Api.strDeviceType);
                    Assert.True(Directory.Exists("/ResidentFlash/CALMEVIA30ASYNCLOG"));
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
                    Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true).DeleteValue("UrlHeader");
                    FormLogin form = Ui.Show(new FormLogin());
                    Assert.Contains("UrlHeader子键不存在，请重新安装软件", Ui.Dialogs);
                Assert.True(Ui.Until(() => form.IsDisposed, 3000));
                });
            }
            finally { Ui.ApplySettings(); }
        }
    }
}
