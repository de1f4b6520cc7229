/*
 * Runs the station hand-over, delivery result and shift statistics screens through their handlers.
 * Each test checks screen text, dialog texts, request counts and the test server's waybill state,
 * courier, history and paid amount. Each test logs in with Login, which keeps the session in u for
 * Open and sets sound for that test. Batch submits any batch form: it queues an answer for the
 * detail form that opens and returns that form's text to the caller. Statistics reads the
 * statistics screen before and after a series of direct HTTP submits, and the test compares the
 * figures label by label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static CALMEVIA.Tests.Ui;

namespace CALMEVIA.Tests
{
    // Courier hand-over (P06), delivery results single and batch (P07) and end-of-shift statistics (P08), each screen
    // opened with the arguments its menu passes: the station master zhan hands over, the courier zhangsan (张三) records.
    // Waybills 1000000425-449 (1000000449 is unknown).
    public class DeliveryTests
    {
        /// <summary>
        /// Folder that holds the fetched voice files. J24 deletes the courier's file there first,
        /// so its reappearance shows the hand-over fetched it.
        /// </summary>
        const string Dir = "/ResidentFlash/CALMEVIA30/";
        /// <summary>
        /// Session arguments from Ui.Login. Login sets them and every Open passes them on.
        /// </summary>
        Dictionary<string, string> u;

        // Logs in on this device. Sound is on only where a test checks the voice fetched.
        void Login(string user, int sound)
        {
            u = Ui.Login(user, "123456");
            // Sound is set per test, so a voice fetch only happens in the test that checks it.
            Switch("SelectPlaySound", sound);
        }

        static bool Shown(Form form, string control) { return Get<Control>(form, control).Visible; }

        // Submits a batch with OK; the detail list it opens is read and closed with Escape. Returns its text.
        static string Batch(Form form, string box, string cwbs)
        {
            string detail = null;
            Get<TextBox>(form, box).Text = cwbs;
            // The OK click opens the detail form. This answer matches it by type, copies its text
            // and closes it with Escape. It returns false for any other form.
            Answers.Enqueue(f =>
            {
                if (!(f is DeliverPodForqueryBatchDetail)) return false;
                detail = Get<TextBox>(f, "tbPodForqueryBatchDetail").Text;
                Call(f, "DeliverPodForqueryBatchDetail_KeyDown", null, new KeyEventArgs(Keys.Escape));
                return true;
            });
            Click(form, "pBOK_Click");
            // Fails the test if no detail form was opened.
            Assert.NotNull(detail);
            return detail;
        }

        [Fact]
        public void J24_HandOverNamesTheCourierAndFetchesTheCourierVoice()
        {
            Run(delegate
            {
                Login("zhan", 1);
                // With the file removed, the Exists check below can only pass if this hand-over
                // wrote it again.
                File.Delete(Dir + "c301.wav");
                BranchDeliverForm form = Open<BranchDeliverForm>(u);
                Choose(form, "pbDeliverDown_Click", "cbDeliver", "张三");
                // The list starts with a placeholder item before the two couriers.
                Assert.Equal(new[] { "小件员", "张三", "李四" }, Get<ComboBox>(form, "cbDeliver").Items.Cast<string>());
                Key(form, "BranchDeliverForm_KeyDown", "tBSerialNumber", "1000000425", Keys.Enter);
                Assert.Equal("1000000425（成功扫描）", Text(form, "lbOrderNumber"));
                Assert.Equal("张三", Text(form, "lbDeliver"));
                Assert.Equal("成功扫描 1", Text(form, "lbStatisticsInfo"));
                Assert.Equal("", Text(form, "tBSerialNumber"));
                Readable(form, "lbOrderNumber", "lbDeliver", "lbSendNumScanNum", "lbStatisticsInfo");
                Assert.True(File.Exists(Dir + "c301.wav"));
                var w = Ui.Server.Find("1000000425");
                // The server stores 张三 as courier 301. 李四 appears as 302 in the tests below.
                Assert.Equal(new[] { "DL", "301" }, new[] { w.State, w.Courier });
                Leave(form);
            });
        }

        [Fact]
        public void J24_NoCourierAnEmptyOrUnknownWaybillAndAWaybillOfTwoPieces()
        {
            Run(delegate
            {
                Login("zhan", 0);
                BranchDeliverForm form = Open<BranchDeliverForm>(u);
                int sent = Sent("branchdeliver_submit");
                // The empty Enter adds no dialog. The scan without a chosen courier is stopped by
                // one dialog. Neither sends a request.
                Key(form, "BranchDeliverForm_KeyDown", "tBSerialNumber", "", Keys.Enter);
                Key(form, "BranchDeliverForm_KeyDown", "tBSerialNumber", "1000000426", Keys.Enter);
                Assert.Equal(new[] { "请选择小件员！" }, Dialogs);
                Assert.Equal(sent, Sent("branchdeliver_submit"));

                Choose(form, "pbDeliverDown_Click", "cbDeliver", "李四");
                // The unknown waybill is labelled an abnormal scan with a not-found dialog, and
                // the success count stays 0.
                Key(form, "BranchDeliverForm_KeyDown", "tBSerialNumber", "1000000449", Keys.Enter);
                Assert.Equal("1000000449（异常扫描）", Text(form, "lbOrderNumber"));
                Assert.Equal("1000000449单号不存在", Dialogs.Last());
                Assert.Equal("成功扫描 0", Text(form, "lbStatisticsInfo"));

                // 1000000426 has two pieces. The first scan counts 1 of 2 and leaves it AR. The
                // second scan completes it and hands it to 302.
                Key(form, "BranchDeliverForm_KeyDown", "tBSerialNumber", "1000000426", Keys.Enter);
                Assert.Equal("货物件数:2，扫描次数:1", Text(form, "lbSendNumScanNum"));
                Assert.Equal("AR", Ui.Server.Find("1000000426").State);
                Key(form, "BranchDeliverForm_KeyDown", "tBSerialNumber", "1000000426", Keys.Enter);
                Assert.Equal("1000000426（成功扫描）", Text(form, "lbOrderNumber"));
                Assert.Equal("李四", Text(form, "lbDeliver"));
                Assert.Equal(new[] { "DL", "302" }, new[] { Ui.Server.Find("1000000426").State, Ui.Server.Find("1000000426").Courier });
                Leave(form);
            });
        }

        [Fact]
        public void J24_NetworkGoneQueuesTheSingleAndTheBatchHandOver()
        {
            Run(delegate
            {
                Login("zhan", 0);
                BranchDeliverForm form = Open<BranchDeliverForm>(u);
                Choose(form, "pbDeliverDown_Click", "cbDeliver", "张三");
                // The finally restores the network even if the scan throws, and it runs before the
                // assertions.
                try
                {
                    NetworkGone();
                    Key(form, "BranchDeliverForm_KeyDown", "tBSerialNumber", "1000000427", Keys.Enter);
                }
                finally { ApplySettings(); }
                Assert.Equal(new[] { "网络断开,进入异步模式!" }, Dialogs);
                Assert.Equal("单号：1000000427已提交后台异步提交", Text(form, "lbOrderNumber"));
                Assert.True(Shown(form, "pBCheckAsyncUD"));
                // The hand-over is only queued, so the server keeps AR until Upload sends the P06
                // queue.
                Assert.Equal("AR", Ui.Server.Find("1000000427").State);
                Upload("P06", "1000000427");
                Assert.Equal("301", Ui.Server.Find("1000000427").Courier);
                Leave(form);

                BranchDeliverBatchSubmitForm batch = Open<BranchDeliverBatchSubmitForm>(u);
                Choose(batch, "pbDeliverDown_Click", "cbDeliver", "张三");
                Get<TextBox>(batch, "tBSerialNumbers").Text = "1000000444";
                try
                {
                    NetworkGone();
                    Click(batch, "pBOK_Click");
                }
                finally { ApplySettings(); }
                Assert.Equal("网络断开,进入异步模式!", Dialogs.Last());
                Assert.Equal("单号：1000000444已提交后台异步提交", Text(batch, "tBSerialNumbers"));
                Assert.Equal("AR", Ui.Server.Find("1000000444").State);
                // The batch hand-over is queued under P99, while the single one was queued under
                // P06.
                Upload("P99", "1000000444");
                Assert.Equal(new[] { "DL", "301" }, new[] { Ui.Server.Find("1000000444").State, Ui.Server.Find("1000000444").Courier });
                Leave(batch);
            });
        }

        [Fact]
        public void J24_BatchHandOverNeedsACourierThenListsEachWaybill()
        {
            Run(delegate
            {
                Login("zhan", 0);
                BranchDeliverBatchSubmitForm form = Open<BranchDeliverBatchSubmitForm>(u);
                int sent = Sent("branchdeliverbatch_submit");
                // Without a courier the batch is refused with a dialog before any request, as the
                // unchanged count shows.
                Get<TextBox>(form, "tBSerialNumbers").Text = "1000000428";
                Click(form, "pBOK_Click");
                Assert.Equal(new[] { "请选择小件员！" }, Dialogs);
                Assert.Equal(sent, Sent("branchdeliverbatch_submit"));

                Choose(form, "pbDeliverDown_Click", "cbDeliver", "李四");
                // The lines follow input order. Successes are only prefix-checked, while the
                // unknown 1000000449 must match the not-found line exactly.
                string[] lines = Batch(form, "tBSerialNumbers", "1000000428\n1000000429\n1000000449").Split(new[] { "\r\n" }, StringSplitOptions.None);
                Assert.Equal(3, lines.Length);
                Assert.StartsWith("1000000428 : 领货成功，派送员李四", lines[0]);
                Assert.StartsWith("1000000429 : 领货成功，派送员李四", lines[1]);
                Assert.Equal("1000000449 : 单号不存在", lines[2]);
                Assert.Equal("", Text(form, "tBSerialNumbers"));
                foreach (string c in new[] { "1000000428", "1000000429" })
                    Assert.Equal(new[] { "DL", "302" }, new[] { Ui.Server.Find(c).State, Ui.Server.Find(c).Courier });
                Leave(form);
            });
        }

        [Fact]
        public void J25_DeliveredWithAPaymentSplitReturnedPartReturnedAndLeftEachWithItsReason()
        {
            Run(delegate
            {
                Login("zhangsan", 0);
                DeliverPodForquery form = Open<DeliverPodForquery>(u);
                Key(form, "DeliverPodForquery_KeyDown", "tbSerialNumber", "1000000430", Keys.Enter);
                // The screen shows 100 due and 0 to refund. Of the five result buttons only the
                // no-return one stays hidden for this delivery.
                Assert.Equal(new[] { "1000000430", "配送", "应收100元 应退0元" }, new[] { Text(form, "lbOrderNumber"), Text(form, "lbOrderType"), Text(form, "lbOrderPay") });
                Readable(form, "lbOrderNumber", "lbOrderType", "lbOrderPay");
                Assert.Equal(new[] { true, true, true, true, false }, new[] { "pBSuccess", "pBBack", "pBPartBack", "pBLeaved", "pBNoBack" }.Select(b => Shown(form, b)));
                Click(form, "pBSuccess_Click");
                // Amounts are typed per payment way. The first 60 is booked as cash, then POS is
                // chosen and 40 typed, so the summary totals 60 + 40 = 100.
                Get<TextBox>(form, "tBPayFee").Text = "60";
                Choose(form, "pbPayWay_Click", "cbPayWay", "POS");
                Get<TextBox>(form, "tBPayFee").Text = "40";
                Assert.Equal("现金：60元，POS：40元，支票：0元，其他：0元，共计：100元", Text(form, "lbPayWayInfo"));
                Choose(form, "pBPodRemark_Click", "cbPodRemark", "本人签收");
                Click(form, "pBOK_Click");
                Assert.Equal(new[] { "反馈成功" }, Dialogs);
                var w = Ui.Server.Find("1000000430");
                Assert.Equal("OK", w.State);
                Assert.Equal(100, w.Paid);
                // The history line lists each way that was paid and the chosen remark.
                Assert.Equal("反馈：配送成功，现金60元，POS40元，备注：本人签收", w.History.Last().Text);

                // Parts that add up to the amount exactly are taken, also in fractions: 10.1 + 20.2 of 30.3.
                Key(form, "DeliverPodForquery_KeyDown", "tbSerialNumber", "1000000445", Keys.Enter);
                Click(form, "pBSuccess_Click");
                Choose(form, "pbPayWay_Click", "cbPayWay", "现金");
                Get<TextBox>(form, "tBPayFee").Text = "10.1";
                Choose(form, "pbPayWay_Click", "cbPayWay", "POS");
                Get<TextBox>(form, "tBPayFee").Text = "20.2";
                Click(form, "pBOK_Click");
                Assert.Equal("反馈成功", Dialogs.Last());
                // 10.1 + 20.2 is accepted as 30.3, so the submit goes through and the waybill
                // turns OK.
                Assert.Equal("OK", Ui.Server.Find("1000000445").State);

                // Each row holds: waybill, result button, reason drop-down button, reason combo,
                // reason, expected state and expected history prefix.
                string[][] cases = {
                    new[] { "1000000431", "pBBack_Click", "pbBackReason_Click", "cbBackReason", "客户拒收", "BK", "反馈：全部退货，原因：客户拒收" },
                    new[] { "1000000432", "pBPartBack_Click", "pbBackReason_Click", "cbBackReason", "商品破损", "BK", "反馈：部分退货，原因：商品破损" },
                    new[] { "1000000433", "pBLeaved_Click", "pbLeavedReason_Click", "cbLeavedReason", "地址不详", "LV", "反馈：分站滞留，原因：地址不详" } };
                foreach (string[] c in cases)
                {
                    Key(form, "DeliverPodForquery_KeyDown", "tbSerialNumber", c[0], Keys.Enter);
                    Click(form, c[1]);
                    Choose(form, c[2], c[3], c[4]);
                    Click(form, "pBOK_Click");
                    Assert.Equal("反馈成功", Dialogs.Last());
                    Assert.Equal(c[5], Ui.Server.Find(c[0]).State);
                    Assert.StartsWith(c[6], Ui.Server.Find(c[0]).History.Last().Text);
                }
                Leave(form);
            });
        }

        [Fact]
        public void J25_UnknownOrAnotherCouriersWaybillAWrongPaymentAndNoNetworkSendNoResult()
        {
            Run(delegate
            {
                Login("zhangsan", 0);
                DeliverPodForquery form = Open<DeliverPodForquery>(u);
                // Query request count before the empty scan. An equal count afterwards shows
                // nothing was sent.
                int sent = Sent("deliverpod_forquery");
                Key(form, "DeliverPodForquery_KeyDown", "tbSerialNumber", "", Keys.Enter);
                Assert.Equal(sent, Sent("deliverpod_forquery"));
                Key(form, "DeliverPodForquery_KeyDown", "tbSerialNumber", "1000000449", Keys.Enter);
                Key(form, "DeliverPodForquery_KeyDown", "tbSerialNumber", "1000000434", Keys.Enter);
                // An unknown waybill and another courier's waybill are each refused by a dialog,
                // and the result buttons stay hidden.
                Assert.Equal(new[] { "1000000449单号不存在", "1000000434不是张三的派送单" }, Dialogs);
                Assert.False(Shown(form, "pBSuccess"));

                Key(form, "DeliverPodForquery_KeyDown", "tbSerialNumber", "1000000435", Keys.Enter);
                Click(form, "pBSuccess_Click");
                // The submit count is taken after the query, so it measures only the two OK
                // clicks. Paying 30 and paying 60 are each refused, one as too little and one as
                // too much.
                int submits = Sent("deliverpod_submit");
                Get<TextBox>(form, "tBPayFee").Text = "30";
                Click(form, "pBOK_Click");
                Get<TextBox>(form, "tBPayFee").Text = "60";
                Click(form, "pBOK_Click");
                // Skip(2) passes over the two dialogs from the refused scans above.
                Assert.Equal(new[] { "支付金额不能小于应收金额", "支付金额不能大于应收金额" }, Dialogs.Skip(2));
                Assert.Equal(submits, Sent("deliverpod_submit"));
                // No result was sent, so the waybill is still DL.
                Assert.Equal("DL", Ui.Server.Find("1000000435").State);

                try
                {
                    NetworkGone();
                    Key(form, "DeliverPodForquery_KeyDown", "tbSerialNumber", "1000000435", Keys.Enter);
                }
                finally { ApplySettings(); }
                // Offline, the query does not load the waybill. The number stays in the box and no
                // dialog is added, so the count stays at 4.
                Assert.Equal("1000000435", Text(form, "tbSerialNumber"));
                Assert.Equal(4, Dialogs.Count);
                Leave(form);
            });
        }

        [Fact]
        public void J26_BatchResultNeedsAChoiceThenCountsSuccessesAndFailures()
        {
            Run(delegate
            {
                Login("zhangsan", 0);
                DeliverPodForqueryBatch form = Open<DeliverPodForqueryBatch>(u);
                int sent = Sent("deliverpod_submit_batch");
                Get<TextBox>(form, "tBSerialNubmers").Text = "1000000436";
                // Before a result is chosen, OK sends nothing.
                Click(form, "pBOK_Click");
                Assert.Equal(sent, Sent("deliverpod_submit_batch"));

                Click(form, "pBSuccess_Click");
                // Choosing a result clears the waybill box.
                Assert.Equal("", Text(form, "tBSerialNubmers"));
                Choose(form, "pBPayWayID_Click", "cbPayWayID", "POS");
                // The summary counts successes, then lists each failure with its reason on its own
                // CRLF-ended line. Here both succeed, so the failure part is empty.
                Assert.Equal("提交成功票数:2\r\n提交失败信息:\r\n", Batch(form, "tBSerialNubmers", "1000000436\n1000000437"));
                Assert.Equal("", Text(form, "tBSerialNubmers"));
                foreach (string c in new[] { "1000000436", "1000000437" })
                {
                    Assert.Equal("OK", Ui.Server.Find(c).State);
                    Assert.Equal("反馈：配送成功，POS", Ui.Server.Find(c).History.Last().Text);
                }

                Click(form, "pBLeaved_Click");
                Choose(form, "pBLeavedReasonID_Click", "cbLeavedReasonID", "电话无人接听");
                Assert.Equal("提交成功票数:1\r\n提交失败信息:\r\n1000000449(单号不存在)\r\n", Batch(form, "tBSerialNubmers", "1000000438\n1000000449"));
                Assert.Equal("LV", Ui.Server.Find("1000000438").State);
                Assert.Equal("反馈：分站滞留，原因：电话无人接听", Ui.Server.Find("1000000438").History.Last().Text);

                Click(form, "pBAllBack_Click");
                Choose(form, "pBBackReasonID_Click", "cbBackReasonID", "客户拒收");
                // 1000000440 is a pick-up return order and cannot be fully returned. It is listed
                // as a failure and stays DL, while 1000000439 turns BK.
                Assert.Equal("提交成功票数:1\r\n提交失败信息:\r\n1000000440(是上门退订单，不能全部退货)\r\n", Batch(form, "tBSerialNubmers", "1000000439\n1000000440"));
                Assert.Equal("BK", Ui.Server.Find("1000000439").State);
                Assert.Equal("反馈：全部退货，原因：客户拒收", Ui.Server.Find("1000000439").History.Last().Text);
                Assert.Equal("DL", Ui.Server.Find("1000000440").State);
                Leave(form);
            });
        }

        // Opens the statistics as the menu does, waits for its figures and closes it; the 14 figures in screen order.
        double[] Statistics()
        {
            DeliverPodStatistics form = Open<DeliverPodStatistics>(u);
            // The figures load asynchronously. Waits up to 10000 until the last label has text and
            // the submit button is hidden, and fails if that never happens.
            Assert.True(Until(() => Text(form, "lbPodNoConfirmAmount") != "" && !Shown(form, "pBDeliverPodStatisticsSubmit"), 10000));
            // Labels are parsed with the invariant culture, so a point is always read as the
            // decimal separator.
            double[] v = new[] { "lbDeliverCwbNum", "lbDeliverCwbAmount", "lbLeavedNoPodCwbNum", "lbLeavedNoPodCwbAmount", "lbAllCwbNum", "lbAllCwbAmount",
                "lbSuccessCwbNum", "lbSuccessCwbAmount", "lbBackCwbNum", "lbBackCwbAmount", "lbLeavedCwbNum", "lbLeavedCwbAmount",
                "lbNopodCwbNum", "lbNopodCwbAmount", "lbPodNoConfirmCwb", "lbPodNoConfirmAmount" }.Select(l => double.Parse(Text(form, l), CultureInfo.InvariantCulture)).ToArray();
            Leave(form);
            return v;
        }

        [Fact]
        public void J27_StatisticsFollowTheCouriersHandOversAndResults()
        {
            Run(delegate
            {
                Login("zhangsan", 0);
                double[] before = Statistics();
                // The submits go straight to the server: hand-overs with the station master's
                // token, results with the courier's.
                string station = Ui.Login("zhan", "123456")["authtoken"], courier = u["authtoken"];
                foreach (string c in new[] { "1000000441", "1000000442" })
                    Win32Api.HttpSubmitRequest("0_0_0_P06", station, "&requestparam=branchdeliver_submit&cwb=" + c + "&deliverid=301&confirmflag=0", 10000, true);
                // podresultid 1 with 33 cash turns 1000000441 OK. The batch with result 4 leaves
                // 1000000442, and result 2 returns 1000000443, as the state check below confirms.
                Win32Api.HttpSubmitRequest("0_0_0_P07", courier, "&requestparam=deliverpod_submit&cwb=1000000441&username=张三&podresultid=1&receivedfeecash=33", 10000, true);
                Win32Api.HttpSubmitRequest("0_0_0_P07", courier, "&requestparam=deliverpod_submit_batch&username=张三&podresultid=4&leavedreasonid=1&cwbs=1000000442", 10000, true);
                Win32Api.HttpSubmitRequest("0_0_0_P07", courier, "&requestparam=deliverpod_submit&cwb=1000000443&username=张三&podresultid=2&backreasonid=1", 10000, true);
                Assert.Equal(new[] { "OK", "LV", "BK" }, new[] { "1000000441", "1000000442", "1000000443" }.Select(c => Ui.Server.Find(c).State));

                double[] after = Statistics();
                // handed over today 2 (33+44), earlier unchanged, all 2, delivered 1 (33), returned 1 (55), left 1 (44),
                // without result -1 (-55), results to confirm 3 (132)
                double[] change = { 2, 77, 0, 0, 2, 77, 1, 33, 1, 55, 1, 44, -1, -55, 3, 132 };
                // Differences are rounded to 2 decimals to drop floating error from parsing and
                // subtracting. The 132 to confirm is 33 + 44 + 55 from the three results.
                Assert.Equal(change, after.Select((v, i) => Math.Round(v - before[i], 2)));
                // In the absolute figures, too, today's hand-overs plus the earlier ones without a
                // result make up the total.
                Assert.Equal(after[0] + after[2], after[4]);
            });
        }
    }
}
