using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CALMEVIA.Tests
{
    // Login from the program's first screen, the main menu it opens on the login thread, logout and quit.
    public class LoginMenuTests
    {
        static FormLogin StartLogin()
        {
            FormLogin login = Ui.Show(new FormLogin());
            Assert.True(Ui.Until(() => Ui.Get<Control>(login, "pBLoginButton").Visible && !Ui.Get<bool>(login, "bIsUpdating"), 20000));
            return login;
        }

        // Types the user and password and presses Enter; returns the menu when one opens.
        static MainMenuForm LogIn(FormLogin login, string user, string password, int ms = 10000)
        {
            Ui.Get<TextBox>(login, "tBUsername").Text = user;
            Ui.Get<TextBox>(login, "tBPassword").Text = password;
            Ui.Key(login, "FormLogin_KeyDown", null, null, Keys.Enter);
            Ui.Until(() => Menu() != null, ms);
            return Menu();
        }

        static MainMenuForm Menu()
        {
            return Application.OpenForms.OfType<MainMenuForm>().FirstOrDefault(f => f.Visible);
        }

        // The menu runs on the login thread, so its keys are pressed there.
        static void Escape(MainMenuForm menu)
        {
            menu.BeginInvoke((MethodInvoker)delegate { Ui.Call(menu, "MainMenuForm_KeyDown", null, new KeyEventArgs(Keys.Escape)); });
        }

        static void Quit(FormLogin login)
        {
            Ui.Key(login, "FormLogin_KeyDown", null, null, Keys.Escape);
            Assert.True(Ui.Until(() => login.IsDisposed, 5000));
        }

        [Fact]
        public void J4_LoginShowsTheMenuWithExactlyTheTilesOfTheUsersRights()
        {
            Ui.Run(delegate
            {
                FormLogin login = StartLogin();
                MainMenuForm menu = LogIn(login, "zhan", "123456");
                Assert.NotNull(menu);
                Assert.EndsWith(" 东城站 东城站长", Ui.Get<Label>(menu, "lbNameAndBranch").Text);
                // zhan holds P04,P05,P06,P09,P10,P15,P16: export, print bar, branch import, deliver, stock/query.
                string[] shown = { "pBWarehouseExport", "pBPrintBarSubmit", "pBBranchImport", "pBBranchDeliver", "pBStockScanQuery" };
                for (int i = 0; i < shown.Length; i++)
                {
                    Control tile = Ui.Get<Control>(menu, shown[i]);
                    Assert.True(tile.Visible, shown[i]);
                    Assert.Equal(new Point(Win32Api.iButtonX[i], Win32Api.iButtonY[i]), tile.Location);
                }
                foreach (string hidden in new[] { "pBImportSubmit", "pBDeliverPodForquery", "pBDeliverPodStatistics", "pBSystemConfig" })
                    Assert.False(Ui.Get<Control>(menu, hidden).Visible, hidden);
                Assert.Contains(Ui.Server.Log, l => l.Contains(" zhan login ") && l.Contains("-> 000000"));
                Escape(menu);
                Assert.True(Ui.Until(() => !menu.Visible, 5000));
                Quit(login);
            });
        }

        [Fact]
        public void J4_AWrongPasswordShowsTheServersErrorAndAnEmptyPasswordSendsNothing()
        {
            Ui.Run(delegate
            {
                FormLogin login = StartLogin();
                int sent = Ui.Server.Log.Count;
                Assert.Null(LogIn(login, "admin", "", 1000));
                Assert.Equal(sent, Ui.Server.Log.Count);
                Assert.Null(LogIn(login, "admin", "654321", 3000));
                Assert.Equal(new[] { "用户名或密码错误" }, Ui.Dialogs);
                Assert.Contains(Ui.Server.Log.Skip(sent), l => l.Contains(" admin login ") && l.Contains("-> 100001"));
                Quit(login);
            });
        }

        [Fact]
        public void J5_EscapeOnTheMenuAsksAndLogsOutToTheLoginScreen()
        {
            Ui.Run(delegate
            {
                FormLogin login = StartLogin();
                MainMenuForm menu = LogIn(login, "admin", "123456");
                Assert.NotNull(menu);
                Ui.Answers.Enqueue(f => f is MessageErrorInfoForm && Cancel(f));
                Escape(menu);
                Ui.Pump(1500);
                Assert.True(menu.Visible);
                Escape(menu);
                Assert.True(Ui.Until(() => !menu.Visible, 5000));
                Assert.Equal("确定退出登录？", Ui.Dialogs.Single());
                Assert.True(Ui.Until(() => Ui.Get<TextBox>(login, "tBUsername").Text == "" && Ui.Get<TextBox>(login, "tBPassword").Text == "", 3000));
                Assert.True(login.Visible);
                Quit(login);
            });
        }

        static bool Cancel(Form f)
        {
            Ui.Click(f, "pbInfoCancel_Click");
            return true;
        }

        [Fact]
        public void J5_TheQuitButtonOfADialogClosesEveryOpenScreen()
        {
            Ui.Run(delegate
            {
                try
                {
                    FormLogin login = StartLogin();
                    MainMenuForm menu = LogIn(login, "admin", "123456");
                    Assert.NotNull(menu);
                    menu.BeginInvoke((MethodInvoker)delegate { Ui.Click(menu, "pBSystemConfig_Click"); });
                    Assert.True(Ui.Until(() => Application.OpenForms.OfType<SystemConfigForm>().Any(f => f.Visible), 5000));
                    SystemConfigForm config = Application.OpenForms.OfType<SystemConfigForm>().First();
                    MessageErrorInfoForm dialog = Ui.Show(new MessageErrorInfoForm("网络连接失败", "", "确定", "", true));
                    Assert.True(Ui.Get<Control>(dialog, "pbInfoQuit").Visible);
                    Ui.Click(dialog, "pbInfoQuit_Click");
                    Assert.True(Ui.Until(() => login.IsDisposed && !menu.Visible && !config.Visible, 10000));
                    Assert.Empty(Application.OpenForms.OfType<Form>().Where(f => f.Visible));
                }
                finally { Win32Api.mQuitEvent.Reset(); }
            });
        }
    }
}
