/*
 * Starts the program from its login screen with Start, logs in with LogIn, and checks the main
 * menu, which opens on the login thread. The checks cover which tiles show and where they sit,
 * which second-level menus and screens those tiles open, logout and quit. Every step goes through
 * the forms' own key and click handlers. On marshals each step to the thread that owns the form,
 * and the calling thread keeps pumping meanwhile, so dialogs still get answered. SecondMenu runs
 * the same walk first as admin, who has every right, and then as a user with fewer rights.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static CALMEVIA.Tests.Ui;

namespace CALMEVIA.Tests
{
    // Login from the program's first screen, the main menu it opens on the login thread, the second-level menus
    // behind its tiles, logout and quit.
    public class LoginMenuTests
    {
        /// <summary>
        /// Escape on the login screen quits the program; the form must be disposed, not merely
        /// hidden, within 5 s.
        /// </summary>
        static void Quit(FormLogin login)
        {
            Key(login, "FormLogin_KeyDown", null, null, Keys.Escape);
            Assert.True(Until(() => login.IsDisposed, 5000));
        }

        // The tiles that show, in the slots Win32Api.iButtonX/Y give them in this order; the others are hidden.
        static void Slots(Form menu, string[] tiles, string[] shown, bool designerPlaces = false)
        {
            foreach (string tile in tiles)
            {
                Control control = Get<Control>(menu, tile);
                int slot = Array.IndexOf(shown, tile);
                // A tile is visible exactly when it is in shown, so a tile outside the user's
                // rights that still showed fails here, named by its field.
                Assert.True(control.Visible == slot >= 0, tile);
                // The n-th shown tile must sit at iButtonX[n], iButtonY[n]; in J4 pBStockScanQuery
                // is fifth in shown, so it must sit at index 4. A menu whose tiles keep their
                // designer positions skips this check.
                if (slot >= 0 && !designerPlaces) Assert.Equal(new Point(Win32Api.iButtonX[slot], Win32Api.iButtonY[slot]), control.Location);
            }
        }

        [Fact]
        public void J4_LoginShowsTheMenuWithExactlyTheTilesOfTheUsersRights()
        {
            Run(delegate
            {
                // Start returns only once the version check is over and the login button shows.
                FormLogin login = Start();
                // LogIn returns null if no visible main menu appears within the wait.
                MainMenuForm menu = LogIn(login, "zhan");
                Assert.NotNull(menu);
                Assert.EndsWith(" 东城站 东城站长", Get<Label>(menu, "lbNameAndBranch").Text);
                // zhan holds P04,P05,P06,P09,P10,P15,P16: export, print bar, branch import, deliver, stock/query.
                Slots(menu, new[] { "pBImportSubmit", "pBWarehouseExport", "pBPrintBarSubmit", "pBBranchImport", "pBBranchDeliver",
                    "pBDeliverPodForquery", "pBDeliverPodStatistics", "pBStockScanQuery", "pBSystemConfig" },
                    new[] { "pBWarehouseExport", "pBPrintBarSubmit", "pBBranchImport", "pBBranchDeliver", "pBStockScanQuery" });
                // The server log must hold zhan's login request together with the reply code
                // 000000.
                Assert.Contains(Ui.Server.Log, l => l.Contains(" zhan login ") && l.Contains("-> 000000"));
                Leave(menu);
                Quit(login);
            });
        }

        [Fact]
        public void J4_AWrongPasswordShowsTheServersErrorAndAnEmptyPasswordSendsNothing()
        {
            Run(delegate
            {
                FormLogin login = Start();
                int sent = Ui.Server.Log.Count;
                // With an empty password no main menu appears within 1 s, and the unchanged log
                // length shows no request was made.
                Assert.Null(LogIn(login, "admin", "", 1000));
                Assert.Equal(sent, Ui.Server.Log.Count);
                Assert.Null(LogIn(login, "admin", "654321", 3000));
                // The wrong password brings the server's error as the only dialog, and the log
                // after the earlier count holds the login with reply code 100001.
                Assert.Equal(new[] { "用户名或密码错误" }, Dialogs);
                Assert.Contains(Ui.Server.Log.Skip(sent), l => l.Contains(" admin login ") && l.Contains("-> 100001"));
                Quit(login);
            });
        }

        [Fact]
        public void J5_EscapeOnTheMenuAsksAndLogsOutToTheLoginScreen()
        {
            Run(delegate
            {
                FormLogin login = Start();
                MainMenuForm menu = LogIn(login, "admin");
                Assert.NotNull(menu);
                // Cancels the first logout prompt; a queued answer does not record the prompt's
                // text.
                Answers.Enqueue(f => f is MessageErrorInfoForm && Cancel(f));
                Key(menu, "MainMenuForm_KeyDown", null, null, Keys.Escape);
                // After the cancel the menu stays open.
                Assert.True(menu.Visible);
                // Leave's Escape brings the prompt again, now answered OK by default, which is why
                // Dialogs holds it exactly once.
                Leave(menu);
                Assert.Equal("确定退出登录？", Dialogs.Single());
                // Logging out empties both login fields; the wait allows for the menu's thread to
                // finish.
                Assert.True(Until(() => Get<TextBox>(login, "tBUsername").Text == "" && Get<TextBox>(login, "tBPassword").Text == "", 3000));
                Assert.True(login.Visible);
                Quit(login);
            });
        }

        static bool Cancel(Form f)
        {
            // Returning true takes this answer off the queue after the cancel has been pressed.
            Click(f, "pbInfoCancel_Click");
            return true;
        }

        // A second-level menu as its main-menu tile opens it: with all rights every tile shows in its slot and opens
        // its screen (WarehouseExportForm in its mode), which Escape closes; with fewer, only the tiles of the rights.
        static void SecondMenu(string mainTile, string user, string[] shown, Tuple<string, Type, int>[] tiles)
        {
            // One login screen serves both users: leaving the menu logs out back to it before the
            // next name logs in.
            Run(delegate
            {
                // Sound is switched off for every walk; SecondMenu does not switch it back on.
                Switch("SelectPlaySound", 0);
                FormLogin login = Start();
                foreach (string name in new[] { "admin", user })
                {
                    MainMenuForm menu = LogIn(login, name);
                    Form second = Tap(menu, mainTile);
                    string[] all = tiles.Select(t => t.Item1).ToArray();
                    // The delivery-result menu keeps its designer positions, so only its tile
                    // visibility is checked.
                    Slots(second, all, name == "admin" ? all : shown, second is DeliverPodForquerySecond);
                    // Only admin taps every tile; the second user is checked for visibility and
                    // slots alone.
                    for (int i = 0; name == "admin" && i < tiles.Length; i++)
                    {
                        Form screen = Tap(second, tiles[i].Item1);
                        Assert.IsType(tiles[i].Item2, screen);
                        // The export screens share one form class, so the mode passed by the tile
                        // is what tells them apart.
                        if (screen is WarehouseExportForm) Assert.Equal(tiles[i].Item3, Get<int>(screen, "iFunctionIndex"));
                        Leave(screen);
                    }
                    // Leaves the second-level menu and then the main menu, which logs out to the
                    // login screen.
                    Leave(second);
                    Leave(menu);
                }
                Quit(login);
            });
        }

        /// <summary>
        /// The mode defaults to -1 and is checked only when the screen is a WarehouseExportForm.
        /// </summary>
        static Tuple<string, Type, int> Tile(string tile, Type screen, int mode = -1) { return Tuple.Create(tile, screen, mode); }

        [Fact]
        public void J4_TheImportMenuOpensPickupImportSupplierRejectAndReturnScan()
        {
            // kuguan holds P02 and P03: import and the return scan, which every user has.
            SecondMenu("pBImportSubmit", "kuguan", new[] { "pBWarehouseImportSubmitSecond", "pBWareHouseExportTH" }, new[] {
                Tile("pBWarehouseCatchCargoSubmitSecond", typeof(WareHouseCatchCargoSubmit)),
                Tile("pBWarehouseImportSubmitSecond", typeof(ImportSubmitForm)),
                Tile("pBCustomerBackImportSubmitSecond", typeof(CustomerBackImportSubmit)),
                Tile("pBWareHouseExportTH", typeof(WarehouseExportForm), 3) });
        }

        [Fact]
        public void J4_TheExportMenuOpensEachExportInItsMode()
        {
            // zhan holds P09 and P10: branch return and transfer.
            SecondMenu("pBWarehouseExport", "zhan", new[] { "pBBranchBackExportSubmitSecond", "pBBranchTransExportSecond" }, new[] {
                Tile("pBWareHouseExportSecond", typeof(WarehouseExportForm), 0),
                Tile("pBWareHouseExportUrgent", typeof(WarehouseExportForm), 1),
                Tile("pBWareHouseExportBale", typeof(WarehouseExportBaleForm)),
                Tile("pBWareHouseExportKDK", typeof(WarehouseExportForm), 2),
                Tile("pBBranchBackExportSubmitSecond", typeof(BranchBackExportForm)),
                Tile("pBTransBranchExportSubmitSecond", typeof(TransBranchExportSubmit)),
                Tile("pBBackBranchExportSecond", typeof(BackBranchExportSubmit)),
                Tile("pBBranchTransExportSecond", typeof(WarehouseExportForm), 4),
                Tile("pBBackToCustomerExportSubmitSecond", typeof(BackToCustomerExportSubmit)) });
        }

        [Fact]
        public void J4_TheBranchImportMenuOpensArrivalReturnCheckInAndTransitImport()
        {
            // zhan holds P05 only: single, batch and bale arrival.
            SecondMenu("pBBranchImport", "zhan", new[] { "pBBranchImportSecondSubmit", "pBBranchImportBatchSubmit", "pBBranchImportBaleSubmit" }, new[] {
                Tile("pBBranchImportSecondSubmit", typeof(BranchImportForm)),
                Tile("pBBranchImportBatchSubmit", typeof(BranchImportBatchSubmitForm)),
                Tile("pBBranchImportBaleSubmit", typeof(BranchImportBaleForm)),
                Tile("pBBranchBackImportSecond", typeof(BackBranchImportSubmit)),
                Tile("pBBranchTransImportSecond", typeof(TransBranchImportSubmit)) });
        }

        [Fact]
        public void J4_TheHandOverMenuOpensSingleAndBatch()
        {
            // zhan sees both hand-over tiles, so the same array serves as the tiles and as zhan's
            // visible set.
            string[] both = { "pBBranchDeliverSecondSubmit", "pBBranchDeliverBatchSubmit" };
            SecondMenu("pBBranchDeliver", "zhan", both, new[] {
                Tile(both[0], typeof(BranchDeliverForm)), Tile(both[1], typeof(BranchDeliverBatchSubmitForm)) });
        }

        [Fact]
        public void J4_TheDeliveryResultMenuOpensSingleAndBatch()
        {
            // zhangsan sees both delivery-result tiles, in the same slots as admin.
            string[] both = { "pBDeliverPod", "pBDeliverPodBatch" };
            SecondMenu("pBDeliverPodForquery", "zhangsan", both, new[] {
                Tile(both[0], typeof(DeliverPodForquery)), Tile(both[1], typeof(DeliverPodForqueryBatch)) });
        }

        [Fact]
        public void J4_TheQueryMenuOpensTrackingStockTakeAndSorting()
        {
            // zhangsan holds P16 only: tracking, which every user has.
            SecondMenu("pBStockScanQuery", "zhangsan", new[] { "pBCwbTrack" }, new[] {
                Tile("pBCwbTrack", typeof(CwbTrackForm)),
                Tile("pBStockScan", typeof(StockScanQuery)),
                Tile("pBWareHouseScanCwbBranchSubmit", typeof(WareHouseScanCwbBranchSubmit)) });
        }
    }
}
