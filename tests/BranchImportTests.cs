/*
 * Drives the branch import arrival screens through their key and click handlers and checks both
 * what each screen shows and the waybill state the test server then holds. Every test calls Login
 * first, which stores the session arguments in u that Open hands to each form, resets the screen's
 * counter and switches sound and print off. Each test runs inside Run, types into or clicks named
 * controls, and reads results from labels, the dialog texts collected in Dialogs and
 * Ui.Server.Find. The offline test cuts the network with NetworkGone and brings it back with
 * ApplySettings in a finally block before it checks the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static CALMEVIA.Tests.Ui;

namespace CALMEVIA.Tests
{
    // The arrival screens of the branch import menu (tile P05, P11, P13), each opened with the arguments its menu
    // passes. Waybills 1000000401-424 (1000000424 is unknown).
    public class BranchImportTests
    {
        /// <summary>
        /// Name of the BranchImportForm key handler that Key invokes for every scan on that form.
        /// </summary>
        const string Bif = "BranchImportForm_KeyDown";
        /// <summary>
        /// Session arguments from Ui.Login. Login sets them and every Open passes them on, so Login
        /// must run before any form is opened.
        /// </summary>
        Dictionary<string, string> u;

        // Logs in on this device with print off and starts the screen's counter at 0. Sound stays off: the
        // voices are checked where the job's result is the sound (J8, J24, J30).
        void Login(string counter)
        {
            u = Ui.Login("admin", "123456");
            Switch("SelectPlaySound", 0);
            Switch("SelectPrint", 0);
            // Resets the stored counter for this screen code to 0, so a single successful scan
            // shows exactly 1 whatever earlier runs left behind.
            Win32Api.SetHandledSerialNum(counter, 0);
        }

        [Fact]
        public void J21_ArrivalWithDriverCountsAndABatchShowsItsDetailList()
        {
            Run(delegate
            {
                Login("P05");
                BranchImportForm form = Open<BranchImportForm>(u);
                Click(form, "pbDriverDown_Click");
                ComboBox cb = Get<ComboBox>(form, "cbDriver");
                // The drop-down click before this fills the list, so IndexOf can find the driver
                // by text. The list is closed again before the scan.
                cb.SelectedIndex = cb.Items.IndexOf("王师傅");
                cb.DroppedDown = false;
                Key(form, Bif, "tbSerialNumber", "1000000401", Keys.Enter);
                Assert.StartsWith("1000000401到货成功，东城站，司机王师傅", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("", Text(form, "tbSerialNumber"));
                // The scan must change the server, not only the label: state AR at location 2.
                Assert.Equal("AR", Ui.Server.Find("1000000401").State);
                Assert.Equal("2", Ui.Server.Find("1000000401").At);
                Leave(form);

                BranchImportBatchSubmitForm batch = Open<BranchImportBatchSubmitForm>(u);
                string detail = null;
                // The batch submit opens a detail form. This queued answer matches it by type,
                // copies its text and closes it with Escape. It returns false for any other form.
                Answers.Enqueue(f =>
                {
                    if (!(f is DeliverPodForqueryBatchDetail)) return false;
                    detail = Text(f, "tbPodForqueryBatchDetail");
                    Call(f, "DeliverPodForqueryBatchDetail_KeyDown", null, new KeyEventArgs(Keys.Escape));
                    return true;
                });
                Get<TextBox>(batch, "tBSerialNumbers").Text = "1000000402\n1000000403\n1000000404";
                Click(batch, "pBOK_Click");
                // The result has one CRLF-separated line per input waybill, in input order.
                // 1000000404 gets the repeat-scan message with its current state instead of a
                // success.
                string[] lines = detail.Split(new[] { "\r\n" }, StringSplitOptions.None);
                Assert.Equal(3, lines.Length);
                Assert.StartsWith("1000000402 : 到货成功，东城站", lines[0]);
                Assert.StartsWith("1000000403 : 到货成功，东城站", lines[1]);
                Assert.StartsWith("1000000404 : 重复扫描，当前状态：已到站（东城站）", lines[2]);
                Assert.Equal("", Text(batch, "tBSerialNumbers"));
                Assert.Equal("AR", Ui.Server.Find("1000000403").State);
                Leave(batch);
            });
        }

        [Fact]
        public void J21_BaleArrivalTakesABaleNumberThenOnlyItsWaybills()
        {
            Run(delegate
            {
                Login("P5B");
                const string keys = "BranchImportBaleForm_KeyDown";
                BranchImportBaleForm form = Open<BranchImportBaleForm>(u);
                // A bale number of 0 is refused with a dialog, and the waybill box stays hidden
                // until a usable bale number is taken.
                Key(form, keys, "tbBaleNo", "0", Keys.Enter);
                Assert.Equal(new[] { "包号不能为0" }, Dialogs);
                Assert.False(Get<Control>(form, "tbSerialNumber").Visible);
                Key(form, keys, "tbBaleNo", "8401", Keys.Enter);
                // Once a bale is taken its box is locked. Only the finish button frees it again.
                Assert.False(Get<Control>(form, "tbBaleNo").Enabled);
                Assert.True(Get<Control>(form, "tbSerialNumber").Visible);
                Key(form, keys, "tbSerialNumber", "1000000405", Keys.Enter);
                Assert.StartsWith("1000000405到货成功，东城站，包号8401", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("AR", Ui.Server.Find("1000000405").State);
                // 1000000407 is not in bale 8401, so it is rejected. The count stays at 1 and the
                // server keeps it OUT.
                Key(form, keys, "tbSerialNumber", "1000000407", Keys.Enter);
                Assert.Equal("1000000407不在包号8401中", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                Assert.Equal("OUT", Ui.Server.Find("1000000407").State);
                // Finishing the bale sets the P5B counter back to 0 and unlocks the bale box for
                // the next bale.
                Click(form, "pBBranchFinishImportSubmit_Click");
                Assert.Equal(0, Win32Api.GetHandledSerialNum("P5B"));
                Assert.True(Get<Control>(form, "tbBaleNo").Enabled);
                Leave(form);
            });
        }

        [Fact]
        public void J21_EmptyOrUnknownWaybillIsNotCountedAndWithoutNetworkSingleAndBatchAreQueued()
        {
            Run(delegate
            {
                Login("P05");
                BranchImportForm form = Open<BranchImportForm>(u);
                // Request count before the empty scan. An empty Enter must send nothing, so the
                // count must still be equal afterwards.
                int sent = Sent("branchimport_submit");
                Key(form, Bif, "tbSerialNumber", "", Keys.Enter);
                Assert.Equal(sent, Sent("branchimport_submit"));
                // The unknown waybill gives the not-found text, and the success count stays at 0.
                Key(form, Bif, "tbSerialNumber", "1000000424", Keys.Enter);
                Assert.Equal("1000000424单号不存在", Text(form, "lbOrderNumber"));
                Assert.Equal("0", Text(form, "lbSuccessCwbNum"));

                // Declared outside the try so the assertions after the finally can still read its
                // box.
                BranchImportBatchSubmitForm batch = null;
                try
                {
                    // From here requests fail. The first scan shows the async-mode dialog, and the
                    // finally restores the settings even if an assertion inside fails.
                    NetworkGone();
                    Key(form, Bif, "tbSerialNumber", "1000000410", Keys.Enter);
                    Assert.Equal(new[] { "网络断开,进入异步模式!" }, Dialogs);
                    Assert.Equal("单号：1000000410已提交后台异步提交", Text(form, "lbOrderNumber"));
                    Assert.True(Get<Control>(form, "pBCheckAsyncUD").Visible);
                    Leave(form);

                    batch = Open<BranchImportBatchSubmitForm>(u);
                    Get<TextBox>(batch, "tBSerialNumbers").Text = "1000000411";
                    Click(batch, "pBOK_Click");
                }
                finally { ApplySettings(); }
                // The batch submit adds exactly one dialog to the one from the single scan.
                Assert.Equal(2, Dialogs.Count);
                Assert.Equal("单号：1000000411已提交后台异步提交", Text(batch, "tBSerialNumbers"));
                // Queued submits have not reached the server yet, so both waybills stay OUT until
                // Upload sends them.
                Assert.Equal("OUT", Ui.Server.Find("1000000410").State);
                Assert.Equal("OUT", Ui.Server.Find("1000000411").State);
                // The single scan is queued under screen code P05 and the batch under P98, so each
                // is uploaded by its own code before both turn AR.
                Upload("P05", "1000000410");
                Upload("P98", "1000000411");
                Assert.Equal("AR", Ui.Server.Find("1000000410").State);
                Assert.Equal("AR", Ui.Server.Find("1000000411").State);
                Leave(batch);
            });
        }

        [Fact]
        public void J22_ReturnCheckInTakesTheReturnIntoTheWarehouse()
        {
            Run(delegate
            {
                Login("P11");
                BackBranchImportSubmit form = Open<BackBranchImportSubmit>(u);
                Key(form, "BackBranchImportSubmit_KeyDown", "tbSerialNumber", "1000000408", Keys.Enter);
                Assert.StartsWith("1000000408退货入库成功，入总仓", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                // A return check-in must leave the waybill in state BI at location 1 on the
                // server.
                Assert.Equal("BI", Ui.Server.Find("1000000408").State);
                Assert.Equal("1", Ui.Server.Find("1000000408").At);
                Leave(form);
            });
        }

        [Fact]
        public void J23_TransitImportTakesTheWaybillInAtTheTransferStation()
        {
            Run(delegate
            {
                Login("P13");
                TransBranchImportSubmit form = Open<TransBranchImportSubmit>(u);
                Key(form, "TransBranchImportSubmit_KeyDown", "tbSerialNumber", "1000000409", Keys.Enter);
                Assert.StartsWith("1000000409中转入库成功，入中转站", Text(form, "lbOrderNumber"));
                Assert.Equal("1", Text(form, "lbSuccessCwbNum"));
                // A transit import must leave the waybill in state TI on the server.
                Assert.Equal("TI", Ui.Server.Find("1000000409").State);
                Readable(form, "lbOrderNumber", "lbSuccessCwbNum");
                Leave(form);
            });
        }
    }
}
