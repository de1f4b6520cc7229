/*
 * Opens each export screen the way its menu does, scans waybills by typing a number and pressing
 * Enter, and checks the form's labels, the dialogs raised, the device's per-screen counters and
 * the waybill as the test server stores it. Login must run first: it fills the u field that Export
 * and Open pass on, turns printing on and sound off, zeroes the counter the screen uses and
 * removes the print output file. Every NetworkGone call sits in a try whose finally runs
 * ApplySettings, so a failed step does not leave later scans offline.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static CALMEVIA.Tests.Ui;

namespace CALMEVIA.Tests
{
    // The export screens (tile 2) and the return scan of the import menu, each opened with the arguments its
    // menu passes. Waybills 1000000301-339 (1000000339 is unknown).
    public class ExportTests
    {
        /// <summary>
        /// File that JQ_PRINTER_OUT sends printed labels to; Login deletes it, so its contents come
        /// only from the current test.
        /// </summary>
        const string Printer = "/tmp/calmevia-export-printer.txt";
        /// <summary>
        /// Key handler name shared by every WarehouseExportForm mode.
        /// </summary>
        const string Wef = "WarehouseExportForm_KeyDown";
        /// <summary>
        /// User fields from the last Login, passed to each screen opened; it is null until Login
        /// runs.
        /// </summary>
        Dictionary<string, string> u;

        // Logs in on this device with print on, and starts the screen's counter at 0. Sound stays off: the
        // voices are checked where the job's result is the sound (J8, J24, J30).
        void Login(string counter)
        {
            u = Ui.Login("admin", "123456");
            Switch("SelectPlaySound", 0);
            Switch("SelectPrint", 1);
            // The counter name picks the screen's tally, e.g. P03 for branch export, P21 for
            // return scan and P3B for bale export.
            Win32Api.SetHandledSerialNum(counter, 0);
            File.Delete(Printer);
        }

        /// <summary>
        /// Mode picks the variant of the one export form: 0 branch export, 1 urgent, 2 warehouse to
        /// warehouse, 3 return scan and 4 transfer, going by the tests that use each.
        /// </summary>
        WarehouseExportForm Export(int mode)
        {
            return Open<WarehouseExportForm>(u, mode);
        }

        [Fact]
        public void J11_ReturnScanNeedsAReturnStationThenSendsTheWaybillThere()
        {
            Run(delegate
            {
                Login("P21");
                WarehouseExportForm form = Export(3);
                // Request count before the scan; it must not change while no station is chosen.
                int sent = Sent("branchbackexport_submit");
                Key(form, Wef, "tBSerialNumber", "1000000301", Keys.Enter);
                Assert.Equal(new[] { "请选择目的站！" }, Dialogs);
                Assert.Equal(sent, Sent("branchbackexport_submit"));
                // The refused number stays in the box, so pressing Enter again resubmits it.
                Assert.Equal("1000000301", Text(form, "tBSerialNumber"));
                Choose(form, "pbDestStationDown_Click", "cbDestStation", "退货站");
                Key(form, Wef, "tBSerialNumber", "1000000301", Keys.Enter);
                Assert.StartsWith("1000000301退货出站成功，发往退货站", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("BO", Ui.Server.Find("1000000301").State);
                // The server stores the station's id, 6 for 退货站, not its name.
                Assert.Equal("6", Ui.Server.Find("1000000301").To);
                Leave(form);
            });
        }

        [Fact]
        public void J12_ExportToABranchWithDriverAndTruckCountsAndPrints()
        {
            // Set outside Run and cleared in the outer finally, so printing goes to the file for
            // the whole test and stops even if it fails.
            Environment.SetEnvironmentVariable("JQ_PRINTER_OUT", Printer);
            try
            {
                Run(delegate
                {
                    Login("P03");
                    WarehouseExportForm form = Export(0);
                    Choose(form, "pbDestStationDown_Click", "cbDestStation", "东城站");
                    Choose(form, "pbDriverDown_Click", "cbDriver", "王师傅");
                    Choose(form, "pbTruckDown_Click", "cbTruck", "京A12345");
                    Key(form, Wef, "tBSerialNumber", "1000000302", Keys.Enter);
                    Assert.StartsWith("1000000302出库扫描成功，发往东城站，司机王师傅，车辆京A12345", Text(form, "lbOrderNumber"));
                    Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                    // The box is emptied after a successful scan, ready for the next one.
                    Assert.Equal("", Text(form, "tBSerialNumber"));
                    Readable(form, "lbSuccessCwbNum");
                    Assert.Contains("东城站", File.ReadAllText(Printer));
                    var w = Ui.Server.Find("1000000302");
                    // State, destination, driver and truck as the server stores them: OUT and the
                    // ids of 东城站, 王师傅 and 京A12345.
                    Assert.Equal(new[] { "OUT", "2", "21", "31" }, new[] { w.State, w.To, w.Driver, w.Truck });
                    Leave(form);
                });
            }
            finally { Environment.SetEnvironmentVariable("JQ_PRINTER_OUT", null); }
        }

        [Fact]
        public void J12_ABranchOtherThanTheDestinationAsksAndSendsTheOkOrCancelUrl()
        {
            Run(delegate
            {
                Login("P03");
                WarehouseExportForm form = Export(0);
                Choose(form, "pbDestStationDown_Click", "cbDestStation", "东城站");
                Key(form, Wef, "tBSerialNumber", "1000000303", Keys.Enter);
                // With no answer queued the prompt is still accepted, as the count reaching 1 and
                // the OUT state below show.
                Assert.Equal(new[] { "1000000303的目的站是西城站，确定发往东城站？" }, Dialogs);
                Assert.True(Until(() => Text(form, "lbSuccessCwbNum") == "1", 10000));
                Assert.StartsWith("1000000303出库扫描成功，发往东城站", Text(form, "lbOrderNumber"));
                Assert.Equal("OUT", Ui.Server.Find("1000000303").State);

                // This answer records the prompt text and presses cancel, so the scan is taken
                // back with a popup_cancel request.
                Answers.Enqueue(f => { Dialogs.Add(Get<Label>(f, "lbErrorInfo").Text); Click(f, "pbInfoCancel_Click"); return true; });
                Key(form, Wef, "tBSerialNumber", "1000000304", Keys.Enter);
                Assert.Equal("1000000304的目的站是西城站，确定发往东城站？", Dialogs.Last());
                Assert.True(Until(() => Sent("popup_cancel") > 0 && Text(form, "lbOrderNumber").Contains("已取消出库"), 10000));
                // The count stays at 1 from the first waybill, and the cancelled waybill stays IN.
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("IN", Ui.Server.Find("1000000304").State);
                Leave(form);
            });
        }

        [Fact]
        public void J12_AnEmptyOrUnknownWaybillIsNotCountedAndWithoutNetworkTheScanIsQueued()
        {
            Run(delegate
            {
                Login("P03");
                WarehouseExportForm form = Export(0);
                int sent = Sent("warehouseexport_submit");
                // An empty number sends nothing to the server.
                Key(form, Wef, "tBSerialNumber", "", Keys.Enter);
                Assert.Equal(sent, Sent("warehouseexport_submit"));
                Key(form, Wef, "tBSerialNumber", "1000000339", Keys.Enter);
                Assert.Equal("1000000339单号不存在", Text(form, "lbOrderNumber"));
                Assert.Equal("0", Text(form, "lbSuccessCwbNum"));

                try
                {
                    NetworkGone();
                    Key(form, Wef, "tBSerialNumber", "1000000314", Keys.Enter);
                }
                finally { ApplySettings(); }
                Assert.Equal(new[] { "网络断开,进入异步模式!" }, Dialogs);
                // Offline, the scan goes to the async queue: a dialog announces it, the label says
                // it was queued, the check button appears, and the server still has the waybill
                // IN.
                Assert.Equal("单号：1000000314已提交后台异步提交", Text(form, "lbOrderNumber"));
                Assert.True(Get<Control>(form, "pBCheckAsyncUD").Visible);
                Assert.Equal("IN", Ui.Server.Find("1000000314").State);

                // Sizes the arrays from the queue count for P03; GetUploadOrderNumberState fills
                // time and cwb, while x takes the six fields the test ignores.
                int n = Win32Api.GetUploadOrderNumberByType("P03");
                string[] time = new string[n], cwb = new string[n], x = new string[n];
                Win32Api.GetUploadOrderNumberState("P03", time, cwb, x, x, x, x, x, x);
                // The last match is used, since the queue may already hold an earlier entry for
                // the same number.
                int i = Array.LastIndexOf(cwb, "1000000314");
                Assert.True(i >= 0);
                // Uploading the entry keyed by its time gives the same success message as an
                // online scan and moves the waybill to OUT.
                Assert.StartsWith("1000000314出库扫描成功，发往东城站", Win32Api.UploadAsyncOrder(time[i]));
                Assert.Equal("OUT", Ui.Server.Find("1000000314").State);
                Leave(form);
            });
        }

        [Fact]
        public void J12_ASubmitTheServerFailsWhileItAnswersIsReportedAndTheWaybillKeptForARetry()
        {
            // A server that answers the time probe and fails every submit.
            HttpListener failing = new HttpListener();
            failing.Prefixes.Add("http://127.0.0.1:" + (Port + 3) + "/dmp/");
            failing.Start();
            Background(delegate
            {
                while (true)
                {
                    HttpListenerContext c = failing.GetContext();
                    // Answers GET with 200 and every other method with 500, each time with a body
                    // holding the current time, so a time check passes while submits fail.
                    c.Response.StatusCode = c.Request.HttpMethod == "GET" ? 200 : 500;
                    byte[] body = Encoding.UTF8.GetBytes("<response><body>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</body></response>");
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            });
            try
            {
                Run(delegate
                {
                    Login("P03");
                    WarehouseExportForm form = Export(0);
                    Choose(form, "pbDestStationDown_Click", "cbDestStation", "东城站");
                    int queued = Win32Api.GetUploadOrderNumberByType("P03");
                    try
                    {
                        // Points the client at the failing server instead of cutting it off.
                        NetworkGone(Port + 3);
                        Key(form, Wef, "tBSerialNumber", "1000000315", Keys.Enter);
                    }
                    finally { ApplySettings(); }
                    // Unlike a lost network, a failed submit is reported, the number stays in the
                    // box and the queue count for P03 is unchanged.
                    Assert.Equal(new[] { "提交失败,请重试!" }, Dialogs);
                    Assert.Equal("1000000315", Text(form, "tBSerialNumber"));
                    Assert.Equal(queued, Win32Api.GetUploadOrderNumberByType("P03"));
                    // After ApplySettings the same number is submitted again to the normal server
                    // and succeeds.
                    Key(form, Wef, "tBSerialNumber", "1000000315", Keys.Enter);
                    Assert.Equal("OUT", Ui.Server.Find("1000000315").State);
                    Leave(form);
                });
            }
            finally { failing.Stop(); }
        }

        [Fact]
        public void J13_UrgentAndWarehouseToWarehouseExportKeepTheirOwnCounters()
        {
            Run(delegate
            {
                Login("P03U");
                // Zeroes the counter for mode 2, and the normal P03 count is read so it can be
                // shown unchanged at the end.
                Win32Api.SetHandledSerialNum("P20", 0);
                int normal = Win32Api.GetHandledSerialNum("P03");
                WarehouseExportForm form = Export(1);
                Key(form, Wef, "tBSerialNumber", "1000000305", Keys.Enter);
                Assert.StartsWith("1000000305出库扫描成功，发往西城站", Text(form, "lbOrderNumber"));
                // The first urgent scan fills the destination from the waybill, and later scans
                // keep it.
                Assert.Equal("西城站", Text(form, "cbDestStation"));
                // Urgent goes to the chosen station without asking, though 1000000306 is bound for 南城站.
                Key(form, Wef, "tBSerialNumber", "1000000306", Keys.Enter);
                Assert.Empty(Dialogs);
                Assert.StartsWith("1000000306出库扫描成功，发往西城站", Text(form, "lbOrderNumber"));
                Assert.Equal("2", Text(form, "lbSuccessCwbNum"));
                // The stored destination is 西城站's id 3, not the waybill's own station.
                Assert.Equal("3", Ui.Server.Find("1000000306").To);
                Leave(form);

                form = Export(2);
                Choose(form, "pbDestStationDown_Click", "cbDestStation", "北区库房");
                // Warehouse-to-warehouse offers only the placeholder and 北区库房.
                Assert.Equal(new[] { "目的站", "北区库房" }, Get<ComboBox>(form, "cbDestStation").Items.Cast<string>());
                Key(form, Wef, "tBSerialNumber", "1000000307", Keys.Enter);
                Assert.StartsWith("1000000307出库扫描成功，发往北区库房", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("5", Ui.Server.Find("1000000307").To);
                // Only the two urgent scans count under P03U. The scan in mode 2 leaves P03U
                // unchanged, and neither mode touches P03.
                Assert.Equal(2, Win32Api.GetHandledSerialNum("P03U"));
                Assert.Equal(normal, Win32Api.GetHandledSerialNum("P03"));
                Leave(form);
            });
        }

        [Fact]
        public void J14_BaleExportTakesABaleNumberThenWaybillsIntoIt()
        {
            Run(delegate
            {
                Login("P3B");
                WarehouseExportBaleForm form = Open<WarehouseExportBaleForm>(u);
                // Bale number 0 is refused with a dialog.
                Key(form, "WarehouseExportBaleForm_KeyDown", "tbBaleNo", "0", Keys.Enter);
                Assert.Equal(new[] { "包号不能为0" }, Dialogs);
                Key(form, "WarehouseExportBaleForm_KeyDown", "tbBaleNo", "9301", Keys.Enter);
                // A valid bale number locks the bale box and shows the waybill box; waybills
                // scanned then carry that bale number.
                Assert.False(Get<Control>(form, "tbBaleNo").Enabled);
                Assert.True(Get<Control>(form, "tBSerialNumber").Visible);
                Key(form, "WarehouseExportBaleForm_KeyDown", "tBSerialNumber", "1000000308", Keys.Enter);
                Assert.StartsWith("1000000308出库扫描成功，发往东城站，包号9301", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("9301", Ui.Server.Find("1000000308").Bale);
                Readable(form, "lbSuccessCwbNum");
                // Finishing the bale resets the P3B counter to 0 and unlocks the bale box for the
                // next bale.
                Click(form, "pBWareHouseFinishExportSubmit_Click");
                Assert.Equal(0, Win32Api.GetHandledSerialNum("P3B"));
                Assert.True(Get<Control>(form, "tbBaleNo").Enabled);
                Leave(form);
            });
        }

        [Fact]
        public void J15_BranchReturnExportSendsTheReturnToTheWarehouse()
        {
            Run(delegate
            {
                Login("P09");
                BranchBackExportForm form = Open<BranchBackExportForm>(u);
                Choose(form, "pbDriverDown_Click", "cbDriver", "赵师傅");
                Key(form, "BranchBackExportForm_KeyDown", "tBSerialNumber", "1000000309", Keys.Enter);
                // No station is chosen: a branch return always goes to 总仓, with the chosen driver.
                Assert.StartsWith("1000000309退货出站成功，发往总仓，司机赵师傅", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("BO", Ui.Server.Find("1000000309").State);
                Readable(form, "lbSuccessCwbNum");
                Leave(form);
            });
        }

        [Fact]
        public void J16_TransferExportNeedsAReason()
        {
            Run(delegate
            {
                Login("P10");
                WarehouseExportForm form = Export(4);
                Key(form, Wef, "tBSerialNumber", "1000000310", Keys.Enter);
                Assert.Equal(new[] { "请选择中转原因！" }, Dialogs);
                // The scan is refused until a transfer reason is chosen, and the reason appears in
                // the success message.
                Choose(form, "pbTransDown_Click", "cbTrans", "超区");
                Key(form, Wef, "tBSerialNumber", "1000000310", Keys.Enter);
                Assert.StartsWith("1000000310中转出站成功，发往中转站，原因：超区", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("7", Ui.Server.Find("1000000310").To);
                Leave(form);
            });
        }

        [Fact]
        public void J17_ReturnResendNeedsAStation()
        {
            Run(delegate
            {
                Login("P12");
                BackBranchExportSubmit form = Open<BackBranchExportSubmit>(u);
                Key(form, "BackBranchExportSubmit_KeyDown", "tBSerialNumber", "1000000311", Keys.Enter);
                Assert.Equal(new[] { "请选择站点！" }, Dialogs);
                Choose(form, "pbDestStationDown_Click", "cbDestStation", "西城站");
                Key(form, "BackBranchExportSubmit_KeyDown", "tBSerialNumber", "1000000311", Keys.Enter);
                Assert.StartsWith("1000000311退货再投成功，发往西城站", Text(form, "lbOrderNumber"));
                // This screen shows its count in lbFinishSubmitInfo instead of lbSuccessCwbNum.
                Assert.Equal("1", Text(form, "lbFinishSubmitInfo"));
                Assert.Equal("OUT", Ui.Server.Find("1000000311").State);
                Leave(form);
            });
        }

        [Fact]
        public void J18_TransitExportWithDestinationDriverAndTruck()
        {
            Run(delegate
            {
                Login("P14");
                TransBranchExportSubmit form = Open<TransBranchExportSubmit>(u);
                // As with resend, the scan is refused until a station is chosen; driver and truck
                // are then included in the message.
                Key(form, "TransBranchExportSubmit_KeyDown", "tBSerialNumber", "1000000312", Keys.Enter);
                Assert.Equal(new[] { "请选择站点！" }, Dialogs);
                Choose(form, "pbDestStationDown_Click", "cbDestStation", "南城站");
                Choose(form, "pbDriverDown_Click", "cbDriver", "赵师傅");
                Choose(form, "pbTruckDown_Click", "cbTruck", "京B67890");
                Key(form, "TransBranchExportSubmit_KeyDown", "tBSerialNumber", "1000000312", Keys.Enter);
                Assert.StartsWith("1000000312中转出库成功，发往南城站，司机赵师傅，车辆京B67890", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("OUT", Ui.Server.Find("1000000312").State);
                Leave(form);
            });
        }

        [Fact]
        public void J19_ReturnToSupplierChecksTheSupplier()
        {
            Run(delegate
            {
                Login("P18");
                BackToCustomerExportSubmit form = Open<BackToCustomerExportSubmit>(u);
                Choose(form, "pbCustomerDown_Click", "cbCustomer", "家居直销");
                Key(form, "BackToCustomerExportSubmit_KeyDown", "tBSerialNumber", "1000000313", Keys.Enter);
                // The wrong supplier is refused, and the waybill stays BI on the server.
                Assert.Equal("1000000313不是家居直销的订单", Text(form, "lbOrderNumber"));
                Assert.Equal("BI", Ui.Server.Find("1000000313").State);
                Choose(form, "pbCustomerDown_Click", "cbCustomer", "乐购网");
                // The same number is accepted once its real supplier is chosen, and the waybill
                // becomes SO.
                Key(form, "BackToCustomerExportSubmit_KeyDown", "tBSerialNumber", "1000000313", Keys.Enter);
                Assert.StartsWith("1000000313退供应商出库成功，退回乐购网", Text(form, "lbOrderNumber"));
                Assert.Equal("SO", Ui.Server.Find("1000000313").State);
                Leave(form);
            });
        }
    }
}
