/*
 * These tests drive the sorting screen, the async queue screen, the offline capture screen and the
 * offline loader through the Ui helpers, then check what each screen shows against the stored
 * queue records, the batch files on disk and the log of the test server. Loss of the network is
 * simulated by NetworkGone and undone by ApplySettings in a finally block, so the later asserts
 * and later tests always run with the network back. Sent, SortingQueue and Batch read the state
 * back. Because the constructor sets the device type, BatchFile builds storage-card paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static CALMEVIA.Tests.Ui;

namespace CALMEVIA.Tests
{
    // The async queue (a scan kept while the network is gone, sent later) and the offline batches
    // (captured without login, uploaded from a scanning screen). Waybills 1000000101-129.
    public class QueueOfflineTests
    {
        /// <summary>
        /// Names of the KeyDown handlers that Key calls on the loader and on the capture form.
        /// </summary>
        const string Load = "LoadOffLineDataForm_KeyDown", Capture = "OffLineOperateForm_KeyDown";

        // This machine's login finds the SEUIC SDK, so the queue and the offline batches live on the storage card.
        public QueueOfflineTests() { Win32Api.strDeviceType = "SEUIC"; }

        /// <summary>
        /// Matches log lines of the form "warehouse_scancwbbranch_submit &lt;waybill&gt; -&gt;
        /// &lt;code&gt;". With code "" any reply matches, so Sent(cwb, "") only asks whether the
        /// waybill was submitted at all. The search runs on the array copy made by ToArray.
        /// </summary>
        static bool Sent(string cwb, string code)
        {
            return Ui.Server.Log.ToArray().Any(l => l.Contains("warehouse_scancwbbranch_submit " + cwb + " -> " + code));
        }

        /// <summary>
        /// Reads the three visible rows of a paged list, whose controls are numbered from 1. For
        /// example, "bState" reads bState1, bState2 and bState3, and an empty row reads as "".
        /// </summary>
        static string[] Rows(Form f, string control)
        {
            return new[] { Text(f, control + "1"), Text(f, control + "2"), Text(f, control + "3") };
        }

        // The sorting screen as the user reaches it: login, the query tile, the sorting tile. The run ends the screens
        // as the program's quit does.
        static WareHouseScanCwbBranchSubmit SortingScreen()
        {
            // Taps the query tile on the menu, then the sorting tile on the screen it opens.
            MainMenuForm menu = LogIn(Start(), "admin");
            return (WareHouseScanCwbBranchSubmit)Tap(Tap(menu, "pBStockScanQuery"), "pBWareHouseScanCwbBranchSubmit");
        }

        /// <summary>
        /// Types the waybill into tbSerialNumber and presses Enter through the form's own KeyDown
        /// handler.
        /// </summary>
        static void Scan(Form f, string cwb) { Key(f, "WareHouseScanCwbBranchSubmit_KeyDown", "tbSerialNumber", cwb, Keys.Enter); }

        // The sorting records of the queue, oldest first: time, waybill, state, info.
        static string[][] SortingQueue()
        {
            // The record count is read first only to size the eight parallel arrays that the next
            // call fills.
            int n = Win32Api.GetUploadOrderNumberByType("P04");
            string[][] a = Enumerable.Range(0, 8).Select(i => new string[n]).ToArray();
            // n is reset to the number of rows the call actually filled, so the projection below
            // reads only filled entries.
            n = Win32Api.GetUploadOrderNumberState("P04", a[0], a[1], a[2], a[3], a[4], a[5], a[6], a[7]);
            // Keeps columns 0, 1, 2 and 7 of each row. Row i becomes { a[0][i], a[1][i], a[2][i],
            // a[7][i] }.
            return Enumerable.Range(0, n).Select(i => new[] { a[0][i], a[1][i], a[2][i], a[7][i] }).ToArray();
        }

        /// <summary>
        /// Last picks the newest record, because earlier runs may have queued the same waybill. It
        /// throws if the waybill was never queued.
        /// </summary>
        static string[] Queued(string cwb) { return SortingQueue().Last(r => r[1] == cwb); }

        static string BatchFile(string type, string batch)
        {
            return (Win32Api.strDeviceType == "SEUIC" ? "/Storage Card" : "/ResidentFlash") + "/CALMEVIA30OFFLINELOG/"
                + type + "_" + batch.Replace(':', '@').Replace('/', '-') + ".txt";
        }

        static string[] Batch(string type, string batch)
        {
            // The file is read as UTF-16.
            string s = File.ReadAllText(BatchFile(type, batch), Encoding.Unicode);
            // Drops the last two characters, the closing "\r\n", so that the split yields exactly
            // one element per record and no empty tail.
            return s.Substring(0, s.Length - 2).Split(new[] { "\r\n" }, StringSplitOptions.None);
        }

        /// <summary>
        /// Opens the loader from its tile on the sorting screen.
        /// </summary>
        static LoadOffLineDataForm Loader() { return (LoadOffLineDataForm)Tap(SortingScreen(), "pBLoadOfflineData"); }

        // "Upload" of the loader, waiting for its upload thread to end.
        static void Upload(LoadOffLineDataForm form)
        {
            Click(form, "pBUploadOfflineData_Click");
            // Fails the test if the upload thread is still alive after 20 seconds.
            Assert.True(Until(() => !Get<Thread>(form, "thTRDRequest").IsAlive, 20000));
        }

        [Fact]
        public void J31_AScanWhileTheNetworkIsGoneIsQueuedAndSentWhenItIsBack()
        {
            Run(delegate
            {
                // Sound off: the sorting voice is J30's concern. The main menu starts the uploader after the login.
                Switch("SelectPlaySound", 0);
                // Reaching the screen through login also starts the background uploader.
                WareHouseScanCwbBranchSubmit form = SortingScreen();
                try
                {
                    // The scan runs while the network is gone, so it takes the async path and
                    // lands in the queue.
                    NetworkGone();
                    Scan(form, "1000000101");
                    Assert.Contains("网络断开,进入异步模式!", Dialogs);
                    Assert.Equal("单号：1000000101已提交后台异步提交", Text(form, "lbOrderNumber"));
                    Assert.True(Get<PictureBox>(form, "pBCheckAsyncUD").Visible);
                    // Two seconds of pumping show that the record stays unsent while the network
                    // is still gone.
                    Pump(2000);
                    Assert.Equal("未上传", Queued("1000000101")[2]);
                    Assert.False(Sent("1000000101", ""));
                }
                finally { ApplySettings(); }
                // Once the network is restored, the uploader started at login has to send the
                // record by itself within 20 seconds.
                Assert.True(Until(() => Queued("1000000101")[2] == "成功", 20000));
                Assert.StartsWith("1000000101理货扫描成功，目的站东城站", Queued("1000000101")[3]);
                Assert.True(Sent("1000000101", "000000"));
                // The server's own history for the waybill must record the sorting scan, not only
                // the log line.
                Assert.Contains("理货扫描", Ui.Server.Find("1000000101").History.Last().Text);
            });
        }

        [Fact]
        public void J32_TheQueueScreenFiltersSearchesAndSendsAFailedRecordByHand()
        {
            Run(delegate
            {
                WareHouseScanCwbBranchSubmit scan = SortingScreen();
                // No background uploader runs (as after logout), so only the hand upload sends.
                Win32Api.StopAsyncRequestThread();
                // Switches the screen to async mode, so the scans below are queued even though the
                // network is up, as the label check confirms.
                Click(scan, "pBAsync_Click");
                Scan(scan, "1000000102");
                Scan(scan, "1000000103");
                Assert.Equal("单号：1000000103已提交后台异步提交", Text(scan, "lbOrderNumber"));
                // The record's time tells this run's record apart from older ones with the same
                // waybill.
                string time = Queued("1000000102")[0];

                CheckUploadDataForm form = (CheckUploadDataForm)Tap(scan, "pBCheckAsyncUD");
                // The records are loaded once the search button shows.
                Assert.True(Until(() => Get<Control>(form, "pBSearchOrder").Visible, 5000));
                // The state filter has to be set on the UI thread.
                On(form, () => Get<ComboBox>(form, "cbUploadDataState").SelectedIndex = 3);
                // The total must equal the number of queue records in the "未上传" state, which
                // includes records left by other tests.
                Assert.Equal("合计：" + SortingQueue().Count(r => r[2] == "未上传") + " 单", Text(form, "lbAllOrderNumber"));
                Assert.Contains("未上传", Rows(form, "bState"));
                // Every visible row is either in that state or empty.
                Assert.All(Rows(form, "bState"), s => Assert.Contains(s, new[] { "未上传", "" }));

                // Clears the state filter before searching by waybill.
                Click(form, "pBAllOrder_Click");
                Key(form, "CheckUploadDataForm_KeyDown", "tBSearchOrder", "1000000102", Keys.Enter);
                Assert.All(Rows(form, "lbOrder"), s => Assert.Contains(s, new[] { "1000000102", "" }));
                // Earlier runs left records of the same waybill; the newest is the last one.
                for (int page = 0; page < 100 && !Rows(form, "tbTime").Contains(time); page++) Click(form, "btnPageD_Click");
                // Converts the array index into the 1-based control suffix.
                int row = Array.IndexOf(Rows(form, "tbTime"), time) + 1;
                Assert.Equal("未上传", Text(form, "bState" + row));

                NetworkGone();
                // Pressing the state button while the network is gone asks for confirmation and
                // then marks the record failed without sending it.
                try { Click(form, "bState" + row + "_Click"); }
                finally { ApplySettings(); }
                Assert.Contains("是否手动上传？", Dialogs);
                Assert.Equal("失败", Text(form, "bState" + row));
                Assert.Equal("失败", Queued("1000000102")[2]);
                Assert.False(Sent("1000000102", ""));

                // The same press with the network back sends the record and stores the server's
                // reply.
                Click(form, "bState" + row + "_Click");
                Assert.Equal("成功", Text(form, "bState" + row));
                Assert.StartsWith("1000000102理货扫描成功，目的站西城站", Text(form, "lbReturnCode" + row));
                Assert.Equal("成功", Queued("1000000102")[2]);
                Assert.True(Sent("1000000102", "000000"));
                Leave(form);
            });
        }

        // A queued record pressed by hand while the uploader sends it goes to the server once, and both keep the first reply.
        [Fact]
        public void J32_ARecordPressedByHandWhileTheUploaderSendsItGoesOutOnce()
        {
            // The submits pass through this port, which holds every connection until it is released.
            TcpListener hold = new TcpListener(IPAddress.Loopback, 0);
            hold.Start();
            ManualResetEvent release = new ManualResetEvent(false);
            int held = 0;
            Background(delegate
            {
                while (true)
                {
                    // Each connection is relayed to the real server in both directions, but only
                    // once release is set.
                    TcpClient client = hold.AcceptTcpClient();
                    Interlocked.Increment(ref held);
                    Background(delegate
                    {
                        release.WaitOne();
                        NetworkStream server = new TcpClient("127.0.0.1", Port).GetStream();
                        server.CopyToAsync(client.GetStream());
                        client.GetStream().CopyTo(server);
                    });
                }
            });
            Run(delegate
            {
                Switch("SelectPlaySound", 0);
                WareHouseScanCwbBranchSubmit scan = SortingScreen();
                // The uploader the menu started first sends what earlier tests queued.
                FileInfo log = new FileInfo("/Storage Card/CALMEVIA30ASYNCLOG/ASYNCLOG.txt");
                // Waits until the registry index equals the log length, that is, until the
                // uploader has consumed the whole async log, or until no log exists.
                Assert.True(Until(() => { log.Refresh(); return !log.Exists || Convert.ToInt64(Registry.LocalMachine
                    .OpenSubKey("Software\\CALMEVIA30").GetValue("AsyncIndex")) == log.Length; }, 30000));
                // Stops the uploader so that 1000000113 stays queued until the held port is in
                // place.
                Win32Api.StopAsyncRequestThread();
                Click(scan, "pBAsync_Click");
                Scan(scan, "1000000113");
                string info = null;
                try
                {
                    // Routes submits through the holding port, then restarts the uploader. held ==
                    // 1 means its submit for the record is now being held.
                    NetworkGone(((IPEndPoint)hold.LocalEndpoint).Port);
                    Win32Api.StartAsyncRequestThread();
                    Assert.True(Until(() => held == 1, 10000));
                    // The hand upload runs on its own thread, because it blocks while the
                    // uploader's request is held.
                    Thread hand = new Thread(delegate () { info = Ui.Upload("P04", "1000000113"); });
                    hand.Start();
                    // Gives the hand upload time to start while the uploader's submit is still
                    // held, before both are let through.
                    Pump(1000);
                    release.Set();
                    Assert.True(hand.Join(20000));
                }
                finally { ApplySettings(); }
                // Exactly one submit reaches the server.
                Assert.Equal(1, Ui.Server.Log.Count(l => l.Contains("warehouse_scancwbbranch_submit 1000000113 -> ")));
                // The queue record ends in the success state and keeps the same info that the hand
                // upload returned.
                Assert.Equal(new[] { "成功", info }, Queued("1000000113").Skip(2));
                Assert.StartsWith("1000000113理货扫描成功", info);
            });
        }

        [Fact]
        public void J33_OfflineCaptureKeepsPlainAndBagScansInTheirBatches()
        {
            Run(delegate
            {
                OffLineOperateForm form = Show(new OffLineOperateForm());
                ComboBox type = Get<ComboBox>(form, "cbOperateType");
                // Operation types are picked by their item text.
                type.SelectedIndex = type.Items.IndexOf("理货扫描");
                // The form shows the batch that the scans are written to.
                string batch = Text(form, "tBBatchNumber");
                Key(form, Capture, "tBSerialNumbers", "1000000105", Keys.Enter);
                Assert.Equal("", Text(form, "tBSerialNumbers"));
                // A fresh record is written as "[0][------][waybill][]".
                Assert.Equal(new[] { "[0][------][1000000105][]" }, Batch("P04", batch));

                type.SelectedIndex = type.Items.IndexOf("分站到货(包号)");
                batch = Text(form, "tBBatchNumber");
                Assert.True(Get<TextBox>(form, "tBBatchNumbers").Visible);
                // In the bag types the bag number is entered first. Each waybill after it is
                // stored as "waybill|bag" in that type's file.
                Key(form, Capture, "tBBatchNumbers", "8101", Keys.Enter);
                Key(form, Capture, "tBSerialNumbers", "1000000106", Keys.Enter);
                Key(form, Capture, "tBSerialNumbers", "1000000104", Keys.Enter);
                Assert.Equal(new[] { "[0][------][1000000106|8101][]", "[0][------][1000000104|8101][]" }, Batch("P5B", batch));
                // Escape closes the form.
                Key(form, Capture, null, null, Keys.Escape);
                Assert.True(form.IsDisposed);
            });
        }

        [Fact]
        public void J33_CaptureNeedsATypeAndABagThatIsNotZero()
        {
            Run(delegate
            {
                OffLineOperateForm form = Show(new OffLineOperateForm());
                Key(form, Capture, "tBSerialNumbers", "1000000112", Keys.Enter);
                // A scan before any type is chosen is refused with a dialog.
                Assert.Equal(new[] { "请选择操作类型" }, Dialogs);
                ComboBox type = Get<ComboBox>(form, "cbOperateType");
                type.SelectedIndex = type.Items.IndexOf("库房出库(包号)");
                string batch = Text(form, "tBBatchNumber");
                Key(form, Capture, "tBSerialNumbers", "1000000112", Keys.Enter);
                // A waybill entered before any bag number is cleared from the box.
                Assert.Equal("", Text(form, "tBSerialNumbers"));
                Key(form, Capture, "tBBatchNumbers", "0", Keys.Enter);
                Assert.Contains("包号不能为0", Dialogs);
                // After the refused bag "0", no batch file exists for the type.
                Assert.False(File.Exists(BatchFile("P3B", batch)));
                Key(form, Capture, null, null, Keys.Escape);
            });
        }

        [Fact]
        public void J34_AnOfflineBatchIsPagedUploadedFilteredAndSearched()
        {
            Run(delegate
            {
                // The batch name contains ':', which exercises BatchFile's mapping to '@'.
                string batch = DateTime.Now.ToString("yyyy-M-d H:mm:ss");
                // Five records are saved directly into the batch file, bypassing the capture
                // screen.
                foreach (string c in new[] { "1000000107", "1000000108", "1000000109", "1000000110", "1000000111" })
                    Win32Api.SaveOffLineOperateTypeAndSerialNumber("P04", batch, c);
                LoadOffLineDataForm form = Loader();
                ComboBox files = Get<ComboBox>(form, "cbOfflineData");
                // Focusing the combo box fills it with entries shaped "batch,共count".
                Click(form, "cbOfflineData_GotFocus");
                On(form, () => files.SelectedIndex = files.Items.IndexOf(batch + ",共5"));
                // The statistics thread fills the counts and the first page.
                Assert.True(Until(() => !Get<Thread>(form, "thTRDStatistics").IsAlive, 5000));
                // Three rows per page, so five records take two pages.
                Assert.Equal("第1/2页", Text(form, "lbPageNumber"));
                Assert.Equal("合计：5 单", Text(form, "lbAllOrderNumber"));
                Assert.Equal(new[] { "1000000107", "1000000108", "1000000109" }, Rows(form, "lbOrder"));
                Assert.Equal(new[] { "未上传", "未上传", "未上传" }, Rows(form, "bState"));
                Click(form, "btnPageD_Click");
                Assert.Equal(new[] { "1000000110", "1000000111", "" }, Rows(form, "lbOrder"));

                // Uploading everything while the network is gone marks every record failed.
                NetworkGone();
                try
                {
                    Upload(form);
                    // Every line of the file is rewritten with the failed mark "[F]".
                    Assert.True(Batch("P04", batch).All(l => l.StartsWith("[F]")));
                }
                finally { ApplySettings(); }
                Assert.Equal(new[] { "失败", "失败", "" }, Rows(form, "bState"));

                // Back on the first page, the first row is sent by hand with the network restored.
                Click(form, "btnPageU_Click");
                Click(form, "bState1_Click");
                Assert.Contains("是否手动上传？", Dialogs);
                Assert.Equal("成功", Text(form, "bState1"));
                Assert.StartsWith("1000000107理货扫描成功，目的站东城站", Text(form, "lbReturnCode1"));

                // Filter index 2 leaves the four records that are not sent.
                On(form, () => Get<ComboBox>(form, "cbUploadDataState").SelectedIndex = 2);
                Assert.Equal("合计：4 单", Text(form, "lbAllOrderNumber"));
                Upload(form);
                // After the upload, none of the records remain under that filter.
                Assert.Equal("合计：0 单", Text(form, "lbAllOrderNumber"));
                // Each line now reads "[S][code][waybill][reply]", in the order the records were
                // saved.
                string[] lines = Batch("P04", batch);
                Assert.StartsWith("[S][000000][1000000107][1000000107理货扫描成功，目的站东城站", lines[0]);
                Assert.StartsWith("[S][000000][1000000111][1000000111理货扫描成功，目的站西城站", lines[4]);
                // The server answered but refused: the record is sent, with the server's code and reason.
                Assert.Equal("[S][200003][1000000109][1000000109当前状态为已录入，不能理货扫描]", lines[2]);
                Assert.True(Sent("1000000108", "000000") && Sent("1000000109", "200003"));

                // Filter index 0 shows all records again, so the search covers the whole batch.
                On(form, () => Get<ComboBox>(form, "cbUploadDataState").SelectedIndex = 0);
                Key(form, Load, "tBSearchOrder", "1000000109", Keys.Enter);
                Assert.Equal("合计：1 单", Text(form, "lbAllOrderNumber"));
                Assert.Equal(new[] { "1000000109", "", "" }, Rows(form, "lbOrder"));
                Assert.Equal("成功", Text(form, "bState1"));
                Assert.Contains("不能理货扫描", Text(form, "lbReturnCode1"));
                Leave(form);
            });
        }

        [Fact]
        public void J34_NothingIsUploadedWithoutABatchAndAnEmptyBatchIsNotListed()
        {
            Run(delegate
            {
                // Creates an empty batch file whose name carries a suffix, so its entry can be
                // told apart from other batches.
                string batch = DateTime.Now.ToString("yyyy-M-d H:mm:ss") + "空";
                Directory.CreateDirectory(Path.GetDirectoryName(BatchFile("P04", batch)));
                File.WriteAllText(BatchFile("P04", batch), "");
                LoadOffLineDataForm form = Loader();
                Click(form, "pBUploadOfflineData_Click");
                Key(form, Load, "tBSearchOrder", "1000000107", Keys.Enter);
                // Both presses fail without a batch selected, and each shows its own dialog in
                // this order.
                Assert.Equal(new[] { "请选择对应批次的订单！", "请选择脱机数据" }, Dialogs);
                Click(form, "cbOfflineData_GotFocus");
                // A batch file with no records is left out of the list.
                Assert.DoesNotContain(Get<ComboBox>(form, "cbOfflineData").Items.Cast<string>(), s => s.StartsWith(batch));
                Leave(form);
                File.Delete(BatchFile("P04", batch));
            });
        }
    }
}
