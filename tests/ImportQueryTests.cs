/*
 * Drives the program's import and query screens through their own key and click handlers, on the
 * UI thread that Run or WithPrinter provides, and checks three things: what each screen shows,
 * what the local server replacement records for the waybill, and what lands in the printer file or
 * the sound folder. Each test first logs in through Login, which stores the reply tags in u and
 * sets the user's switches. It then opens a screen with Open and scans with Key. Dialogs shown
 * meanwhile are answered OK by default and their text collected in Dialogs, unless a test queues
 * its own answer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static CALMEVIA.Tests.Ui;

namespace CALMEVIA.Tests
{
    // Pickup, warehouse import, supplier-refused import, label print, tracking, stock take and sorting,
    // each screen opened with the arguments its menu passes. Waybills 1000000201-229 (1000000229 is unknown).
    public class ImportQueryTests
    {
        /// <summary>
        /// Folder where the program writes its sound files; a test deletes a file here first, so
        /// its existence afterwards proves the scan fetched it.
        /// </summary>
        const string Dir = "/ResidentFlash/CALMEVIA30/";
        /// <summary>
        /// WithPrinter points JQ_PRINTER_OUT at this file, so labels the program prints are written
        /// here and Printed can read them back.
        /// </summary>
        const string Printer = "/tmp/calmevia-importquery-printer.txt";
        /// <summary>
        /// Reply tags of the latest login; Open passes its username, authtoken, realname and
        /// branchname to every screen, so a second Login within a test makes later screens run as
        /// the new user.
        /// </summary>
        Dictionary<string, string> u;

        // Logs in on this device with the switches the user keeps in the system settings.
        void Login(string user, int sound, int print, int fee)
        {
            // Replaces u, so the screens opened after this call act for this user.
            u = Ui.Login(user, "123456");
            Switches(sound, print, fee);
            // Deleting the file makes Printed hold only what is printed after this login; in J20
            // the second user's label is checked without the first user's label in the same file.
            File.Delete(Printer);
        }

        /// <summary>
        /// Each value is written as a DWORD into the program's registry key by Switch, where the
        /// screens read it.
        /// </summary>
        static void Switches(int sound, int print, int fee)
        {
            Switch("SelectPlaySound", sound);
            Switch("SelectPrint", print);
            Switch("SelectPrintFee", fee);
        }

        /// <summary>
        /// A missing file means nothing was printed since the last Login, so it reads as an empty
        /// string.
        /// </summary>
        static string Printed() { return File.Exists(Printer) ? File.ReadAllText(Printer) : ""; }

        static void WithPrinter(Action body)
        {
            // Set before Run so every print made inside body goes to the file.
            Environment.SetEnvironmentVariable("JQ_PRINTER_OUT", Printer);
            try { Run(body); }
            finally
            {
                // Runs even when body fails: the variable is cleared and sound, print and fee are
                // all switched back on, so the next test does not inherit this one's switches.
                Environment.SetEnvironmentVariable("JQ_PRINTER_OUT", null);
                Switches(1, 1, 1);
            }
        }

        [Fact]
        public void J8_PickupScanShowsTheServerMessageCountsPrintsAndSounds()
        {
            WithPrinter(delegate
            {
                Login("admin", 1, 1, 1);
                // A nonzero counter makes the screen ask whether to continue the last run (see
                // J9), so it starts at 0 to open the screen without that prompt.
                Win32Api.SetHandledSerialNum("P01", 0);
                // Removed so that the assertion below proves the successful scan produced the
                // sound file.
                File.Delete(Dir + "success.wav");
                WareHouseCatchCargoSubmit form = Open<WareHouseCatchCargoSubmit>(u);
                Choose(form, "pbCustomerDown_Click", "cbCustomer", "优品商城");
                Choose(form, "pbDriverDown_Click", "cbDriver", "王师傅");
                // Key writes the number into the box, sends Enter through the screen's own
                // handler, then pumps 200 ms so replies and dialogs are handled.
                Key(form, "WareHouseCatchCargoSubmit_KeyDown", "tBSerialNumber", "1000000201", Keys.Enter);
                Assert.StartsWith("1000000201提货扫描成功，供应商优品商城，司机王师傅", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccess"));
                // The server record moves to state PK only when the pickup submit reached it.
                Assert.Equal("PK", Ui.Server.Find("1000000201").State);
                Assert.Equal("21", Ui.Server.Find("1000000201").Driver);
                Assert.Contains("东城站", Printed());
                Assert.True(File.Exists(Dir + "success.wav"));
                Click(form, "pBWareHouseFinishCargoSubmit_Click");
                // Finishing the batch resets the handled counter that the screen kept while
                // scanning.
                Assert.Equal(0, Win32Api.GetHandledSerialNum("P01"));
                // Leave presses Escape and fails unless the screen hides within 5 s.
                Leave(form);
            });
        }

        [Fact]
        public void J8_NoSupplierAnUnknownWaybillAndPrintSwitchedOffThenOnByItsIcon()
        {
            WithPrinter(delegate
            {
                Login("admin", 1, 0, 1);
                Win32Api.SetHandledSerialNum("P01", 0);
                WareHouseCatchCargoSubmit form = Open<WareHouseCatchCargoSubmit>(u);
                // Server log length before the scans; an unchanged length later proves no request
                // was sent.
                int sent = Ui.Server.Log.Count;
                Key(form, "WareHouseCatchCargoSubmit_KeyDown", "tBSerialNumber", "", Keys.Enter);
                Key(form, "WareHouseCatchCargoSubmit_KeyDown", "tBSerialNumber", "1000000212", Keys.Enter);
                // Exactly one message: the empty scan shows nothing, and the scan without a
                // supplier shows the supplier prompt.
                Assert.Equal(new[] { "请选择供应商" }, Dialogs);
                Assert.Equal(sent, Ui.Server.Log.Count);
                Choose(form, "pbCustomerDown_Click", "cbCustomer", "优品商城");
                Key(form, "WareHouseCatchCargoSubmit_KeyDown", "tBSerialNumber", "1000000229", Keys.Enter);
                // An unknown waybill is reported on the label and the success counter stays at 0.
                Assert.Equal("1000000229单号不存在", Text(form, "lbOrderNumber"));
                Assert.Equal("0", Text(form, "lbSuccess"));
                Key(form, "WareHouseCatchCargoSubmit_KeyDown", "tBSerialNumber", "1000000212", Keys.Enter);
                Assert.Equal("PK", Ui.Server.Find("1000000212").State);
                // With the print switch at 0 a successful pickup prints nothing.
                Assert.Equal("", Printed());
                // The printer icon switches printing on for this screen, so the next scan prints
                // its label.
                Click(form, "pbSelectPrinter_Click");
                Key(form, "WareHouseCatchCargoSubmit_KeyDown", "tBSerialNumber", "1000000213", Keys.Enter);
                Assert.Contains("南城站", Printed());
                Click(form, "pBWareHouseFinishCargoSubmit_Click");
                Leave(form);
            });
        }

        [Fact]
        public void J9_WarehouseImportTakesTheFourRemarksAndKeepsItsCounterAcrossARestart()
        {
            Run(delegate
            {
                Login("admin", 1, 1, 1);
                // Starts the import counter at 0 so the first Open does not ask to continue.
                Win32Api.SetHandledSerialNum("P02", 0);
                ImportSubmitForm form = Open<ImportSubmitForm>(u);
                Choose(form, "pbCustomerDown_Click", "cbCustomer", "乐购网");
                Choose(form, "pbDriverDown_Click", "cbDriver", "赵师傅");
                Key(form, "ImportSubmitForm_KeyDown", "tBSerialNumber", "1000000202", Keys.Enter);
                Assert.StartsWith("1000000202入库扫描成功，入总仓，司机赵师傅", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("IN", Ui.Server.Find("1000000202").State);
                // The multi-piece button shows once a waybill has been scanned in.
                Assert.True(Get<Control>(form, "pBMultiCwbNum").Visible);
                Click(form, "pBImportDamaged_Click");
                Assert.StartsWith("1000000202入库备注成功：破损", Text(form, "lbOrderNumber"));
                Click(form, "pBImportExSize_Click");
                Click(form, "pBImportExWeight_Click");
                // Returns false for any form but EnterNum, so a MessageErrorInfoForm shown first
                // still gets the default OK and its text lands in Dialogs; on EnterNum it types 3,
                // confirms, and returning true takes the answer off the queue.
                Answers.Enqueue(f =>
                {
                    if (!(f is EnterNum)) return false;
                    Get<TextBox>(f, "tBNum").Text = "3";
                    Click(f, "pbInfoOK_Click");
                    return true;
                });
                Click(form, "pBMultiCwbNum_Click");
                Assert.StartsWith("1000000202入库备注成功：多件，共3件", Text(form, "lbOrderNumber"));
                Assert.Equal(3, Ui.Server.Find("1000000202").Pieces);
                // The first two history entries come before the remarks; the four remarks follow
                // in the order the buttons were pressed.
                Assert.Equal(new[] { "入库备注：破损", "入库备注：超大", "入库备注：超重", "入库备注：多件，共3件" },
                    Ui.Server.Find("1000000202").History.Skip(2).Select(e => e.Text));
                // Leaving without finishing keeps the counter at 1, which the next Open detects.
                Leave(form);

                // The resume prompt is answered OK by default, so the counter of 1 comes back.
                form = Open<ImportSubmitForm>(u);
                Assert.Equal(new[] { "上次操作未完成，是否继续？" }, Dialogs);
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Leave(form);

                // This answer takes the first modal form, the resume prompt, and cancels it; a
                // queued answer does not add the text to Dialogs.
                Answers.Enqueue(f => { Click(f, "pbInfoCancel_Click"); return true; });
                form = Open<ImportSubmitForm>(u);
                Assert.Equal("0", Text(form, "lbSuccessCwbNum"));
                // Declining to continue clears the stored counter as well as the label.
                Assert.Equal(0, Win32Api.GetHandledSerialNum("P02"));
                Leave(form);
            });
        }

        [Fact]
        public void J9_NetworkGoneQueuesTheScanAndTheQueueUploadsIt()
        {
            Run(delegate
            {
                Login("admin", 1, 1, 1);
                ImportSubmitForm form = Open<ImportSubmitForm>(u);
                Choose(form, "pbCustomerDown_Click", "cbCustomer", "家居直销");
                try
                {
                    // Submits now go to port 1, where nothing listens; the finally block rewrites
                    // the settings from settings.ini even if the scan throws, so the upload below
                    // and the later tests reach the server again.
                    NetworkGone();
                    Key(form, "ImportSubmitForm_KeyDown", "tBSerialNumber", "1000000211", Keys.Enter);
                }
                finally { ApplySettings(); }
                Assert.Equal(new[] { "网络断开,进入异步模式!" }, Dialogs);
                Assert.Equal("单号：1000000211已提交后台异步提交", Text(form, "lbOrderNumber"));
                Assert.True(Get<Control>(form, "pBCheckAsyncUD").Visible);
                // The server record keeps its first state N because the scan never arrived.
                Assert.Equal("N", Ui.Server.Find("1000000211").State);

                // Reads the queued records of type P02: n gives the array sizes, and x collects
                // the columns this test does not check.
                int n = Win32Api.GetUploadOrderNumberByType("P02");
                string[] time = new string[n], cwb = new string[n], state = new string[n], x = new string[n];
                Win32Api.GetUploadOrderNumberState("P02", time, cwb, state, x, x, x, x, x);
                // LastIndexOf takes the newest record of the waybill, since the queue may still
                // hold older ones.
                int i = Array.LastIndexOf(cwb, "1000000211");
                Assert.True(i >= 0);
                // Replays the record by its time key and returns the reply's info, which now
                // reports the import as done.
                Assert.StartsWith("1000000211入库扫描成功", Win32Api.UploadAsyncOrder(time[i]));
                Assert.Equal("IN", Ui.Server.Find("1000000211").State);
                Leave(form);
            });
        }

        [Fact]
        public void J10_SupplierRefusedReturnIsTakenBackIn()
        {
            Run(delegate
            {
                Login("admin", 1, 1, 1);
                CustomerBackImportSubmit form = Open<CustomerBackImportSubmit>(u);
                Key(form, "CustomerBackImportSubmit_KeyDown", "tbSerialNumber", "1000000203", Keys.Enter);
                // The waybill is taken back into the warehouse, and the server state becomes SR.
                Assert.StartsWith("1000000203供应商拒收返库成功，入总仓", Text(form, "lbOrderNumber"));
                Assert.Equal("SR", Ui.Server.Find("1000000203").State);
                Leave(form);
            });
        }

        [Fact]
        public void J20_LabelNamesTheBranchOrAtTheStationTheCourierWithTheFeeAsSet()
        {
            WithPrinter(delegate
            {
                // Fee switch on: the label should carry the amount due.
                Login("admin", 1, 1, 1);
                WareHousePrintBarSubmit form = Open<WareHousePrintBarSubmit>(u);
                Key(form, "WareHousePrintBarSubmit_KeyDown", "tbSerialNumber", "1000000204", Keys.Enter);
                Assert.Equal("1000000204(成功扫描)", Text(form, "lbOrderNumber"));
                Assert.Equal("成功扫描 1", Text(form, "lbStatisticsInfo"));
                Assert.Contains("西城站", Printed());
                // The fee line appears only because the fee switch is 1 for this login.
                Assert.Contains("应收：66", Printed());
                Assert.Equal("打印标签", Ui.Server.Find("1000000204").History.Last().Text);
                Leave(form);

                // Logs in as a station user with the fee switch at 0; Login also empties the
                // printer file, so the checks below see only this label.
                Login("zhan", 1, 1, 0);
                form = Open<WareHousePrintBarSubmit>(u);
                Key(form, "WareHousePrintBarSubmit_KeyDown", "tbSerialNumber", "1000000205", Keys.Enter);
                // At the station the label names the courier instead of the branch, and with the
                // fee switch off it has no amount due.
                Assert.Contains("李四", Printed());
                Assert.DoesNotContain("东城站", Printed());
                Assert.DoesNotContain("应收", Printed());
                Leave(form);
            });
        }

        [Fact]
        public void J20_UnknownWaybillIsRefusedAndWithoutNetworkTheNumberStays()
        {
            WithPrinter(delegate
            {
                Login("admin", 1, 1, 1);
                WareHousePrintBarSubmit form = Open<WareHousePrintBarSubmit>(u);
                Key(form, "WareHousePrintBarSubmit_KeyDown", "tbSerialNumber", "1000000229", Keys.Enter);
                Assert.Equal("1000000229(异常扫描)", Text(form, "lbOrderNumber"));
                // An unknown waybill turns the result label red as well as raising the server's
                // message.
                Assert.Equal(Color.Red, Get<Label>(form, "lbOrderNumber").ForeColor);
                Assert.Equal(new[] { "1000000229单号不存在" }, Dialogs);
                try
                {
                    NetworkGone();
                    Key(form, "WareHousePrintBarSubmit_KeyDown", "tbSerialNumber", "1000000204", Keys.Enter);
                }
                finally { ApplySettings(); }
                // A failed submit leaves the number in the box for another try and prints nothing.
                Assert.Equal("1000000204", Text(form, "tbSerialNumber"));
                Assert.Equal("", Printed());
                Leave(form);
            });
        }

        [Fact]
        public void J28_TrackingShowsTheHistoryOfAMovedWaybill()
        {
            Run(delegate
            {
                Login("admin", 1, 1, 1);
                // These two submits record pickup and import for 1000000206 on the server without
                // opening their screens, so tracking has a moved waybill to show.
                Win32Api.HttpSubmitRequest("11_0_-1_P01", u["authtoken"], "&requestparam=warehouse_catchcargo_submit&cwb=1000000206&customerid=11&driverid=-1", 10000, true);
                Win32Api.HttpSubmitRequest("11_0__P02", u["authtoken"], "&requestparam=warehouseimport_submit&cwb=1000000206&customerid=11&driverid=", 10000, true);
                CwbTrackForm form = Open<CwbTrackForm>(u);
                Key(form, "CwbTrackForm_KeyDown", "tbSerialNumber", "1000000206", Keys.Enter);
                string flow = Text(form, "tbOrderFlow");
                Assert.StartsWith("1000000206 丙六，目的站南城站，当前状态：已入库（总仓）", flow);
                Assert.Contains("订单录入，收件人丙六", flow);
                Assert.Contains("总仓 提货扫描，供应商优品商城 操作人：管理员", flow);
                Assert.Contains("总仓 入库扫描，入总仓 操作人：管理员", flow);
                // Each history line ends with a single carriage return; a doubled one would show
                // as blank lines in the box.
                Assert.DoesNotContain("\r\r", flow);
                Key(form, "CwbTrackForm_KeyDown", "tbSerialNumber", "1000000229", Keys.Enter);
                // An unknown waybill replaces the whole flow with the server's message.
                Assert.Equal("1000000229单号不存在", Text(form, "tbOrderFlow"));
                Leave(form);
            });
        }

        [Fact]
        public void J29_StockTakeCountsScannedMissingAndSurplus()
        {
            Run(delegate
            {
                Login("admin", 1, 1, 1);
                StockScanQuery form = Open<StockScanQuery>(u);
                // The query without a station must show a prompt and send nothing; the unchanged
                // log length checks the second part.
                int sent = Ui.Server.Log.Count;
                Click(form, "pBStockScanQuery_Click");
                Assert.Equal(new[] { "请选择站点！" }, Dialogs);
                Assert.Equal(sent, Ui.Server.Log.Count);

                Choose(form, "pbDestStationDown_Click", "cbDestStation", "北区库房");
                Click(form, "pBStockScanQuery_Click");
                // The server's records hold 1000000207 and 1000000208 at 北区库房.
                Assert.Equal("库存票数：2", Text(form, "lbStockCwbNum"));
                // The scan box shows once the stock query has answered.
                Assert.True(Get<Control>(form, "tBSerialNumber").Visible);
                Key(form, "StockScanQuery_KeyDown", "tBSerialNumber", "1000000207", Keys.Enter);
                Assert.Equal("1000000207（成功扫描）", Text(form, "lbOrderNumber"));
                Key(form, "StockScanQuery_KeyDown", "tBSerialNumber", "1000000209", Keys.Enter);
                Assert.Equal("1000000209（异常扫描）", Text(form, "lbOrderNumber"));
                // The surplus scan raises a dialog, which is the latest entry in Dialogs.
                Assert.StartsWith("1000000209不在北区库房库存中（多货）", Dialogs.Last());
                Click(form, "pBStockScanFinishSubmit_Click");
                // Totals after finishing: 1000000207 scanned, 1000000209 surplus and 1000000208
                // missing, one each.
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("1", Text(form, "lbMoreCwbNum"));
                Assert.Equal("1", Text(form, "lbLessCwbNum"));
                // Each count label must be at least as tall as its font, or the number would not
                // be drawn.
                Readable(form, "lbSuccessCwbNum", "lbMoreCwbNum", "lbLessCwbNum");
                Assert.Equal("库存盘点扫描", Ui.Server.Find("1000000207").History.Last().Text);
                Leave(form);
            });
        }

        [Fact]
        public void J30_SortingScanShowsTheDestinationAndFetchesItsVoice()
        {
            Run(delegate
            {
                Login("admin", 1, 1, 1);
                // Removed so that the check below proves the sorting scan fetched the
                // destination's voice file.
                File.Delete(Dir + "b4.wav");
                WareHouseScanCwbBranchSubmit form = Open<WareHouseScanCwbBranchSubmit>(u);
                Key(form, "WareHouseScanCwbBranchSubmit_KeyDown", "tbSerialNumber", "1000000210", Keys.Enter);
                Assert.Equal("1000000210(成功扫描)", Text(form, "lbOrderNumber"));
                // The next-station label shows the destination followed by an underscore.
                Assert.Equal("南城站_", Text(form, "lbNextStation"));
                Assert.True(File.Exists(Dir + "b4.wav"));
                Assert.Equal("理货扫描，目的站南城站", Ui.Server.Find("1000000210").History.Last().Text);
                Leave(form);
            });
        }
    }
}
