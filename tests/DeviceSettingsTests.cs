/*
 * Drives the Bluetooth printer dialog and the system settings form through their event handlers,
 * then checks what they show, what they write to the registry and server log, and which WAV files
 * land in the device folder. Every test runs inside WithSettings, which records six registry
 * switches and sizes first and writes them back at the end, so a test may change them freely.
 * Setting JQ_PRINTER_OFFLINE makes a scan list one printer at the fixed address. The download
 * tests compare the report against the WAV list read from data.xml beside the test assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;
using static CALMEVIA.Tests.Ui;

namespace CALMEVIA.Tests
{
    // Bluetooth printer setup (the BT icon) and the system settings screen (P17).
    public class DeviceSettingsTests
    {
        /// <summary>
        /// Folder the downloaded WAV files are checked in; a file name from data.xml is appended to
        /// it directly, so it keeps its trailing slash.
        /// </summary>
        const string Dir = "/ResidentFlash/CALMEVIA30/";
        /// <summary>
        /// Address of the single printer an offline scan is expected to list; the refusal test
        /// types an address that differs in the last byte to get a pairing failure.
        /// </summary>
        const string Printer = "00:11:22:33:44:55";
        /// <summary>
        /// Registry values saved and restored by WithSettings. Their order matters: J7 takes the
        /// first three as the on/off switches and compares all six by position, e.g. {0, 1, 0, 5,
        /// 3, 10}.
        /// </summary>
        static readonly string[] Names = { "SelectPlaySound", "SelectPrint", "SelectPrintFee", "PrintLength", "PrintWidth", "PrintCharCount" };

        /// <summary>
        /// Each call logs in again and builds a new settings form from the login's user fields, so
        /// reopening it shows what the registry now holds.
        /// </summary>
        static SystemConfigForm OpenConfig()
        {
            Dictionary<string, string> u = Ui.Login("admin", "123456");
            return Show(new SystemConfigForm(u["username"], u["authtoken"], u["realname"], u["branchname"]));
        }

        /// <summary>
        /// Reads one DWord under the application's key and casts it to int, so the key and the
        /// value must already exist.
        /// </summary>
        static int Reg(string name)
        {
            return (int)Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30").GetValue(name);
        }

        // Runs body with the printer out of reach and the user's settings put back afterwards.
        static void WithSettings(bool offline, Action body)
        {
            // Snapshot taken before the body runs; kept[i] belongs to Names[i].
            int[] kept = Names.Select(Reg).ToArray();
            // With offline false the printer stays reachable, which the first part of the refusal
            // test needs.
            if (offline) Environment.SetEnvironmentVariable("JQ_PRINTER_OFFLINE", "1");
            try { Run(body); }
            finally
            {
                // Cleared here as well, because a test body may set the variable itself.
                Environment.SetEnvironmentVariable("JQ_PRINTER_OFFLINE", null);
                // The saved values are written after ApplySettings has run.
                ApplySettings();
                RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
                for (int i = 0; i < Names.Length; i++) key.SetValue(Names[i], kept[i], RegistryValueKind.DWord);
                key.Close();
            }
        }

        /// <summary>
        /// Waits, within Until's 10000 limit, for the connect button to appear, which is taken as
        /// the end of the search; the assertion fails if it never appears.
        /// </summary>
        static void Scan(BTPrinterCfgForm bt)
        {
            Click(bt, "pbScanPrinter_Click");
            Assert.True(Until(() => Get<Control>(bt, "pbConnectPrinter").Visible, 10000));
        }

        static string Status(BTPrinterCfgForm bt) { return Get<Label>(bt, "lbStatus").Text; }

        [Fact]
        public void J6_TheBluetoothIconScansPairsAndConnectsThePrinter()
        {
            // The dialog is answered from the queue while pBBT_Click has it open, so the results
            // are stored in locals and asserted only once the click returns.
            WithSettings(true, delegate
            {
                SystemConfigForm config = OpenConfig();
                string row = null, addr = null, status = null;
                bool connected = false, scanning = false;
                // Answered step by step as the dialog runs: scan, then pick the row and connect once found.
                Answers.Enqueue(f =>
                {
                    BTPrinterCfgForm bt = f as BTPrinterCfgForm;
                    if (bt == null) return false;
                    // The first call only starts the search and returns false so the answer runs
                    // again. Later calls wait until the connect button shows.
                    if (!scanning) { scanning = true; Click(bt, "pbScanPrinter_Click"); return false; }
                    if (!Get<Control>(bt, "pbConnectPrinter").Visible) return false;
                    ListView list = Get<ListView>(bt, "listView1");
                    // Records the item count with the first row's name and address, e.g.
                    // "1:BT-PRINTER 00:11:22:33:44:55" when exactly one printer was found.
                    row = list.Items.Count + ":" + list.Items[0].Text + " " + list.Items[0].SubItems[1].Text;
                    // Selecting the row is expected to copy its address into txtAddr, which is
                    // read next.
                    list.Items[0].Selected = true;
                    addr = Get<TextBox>(bt, "txtAddr").Text;
                    Click(bt, "pbConnectPrinter_Click");
                    status = Status(bt);
                    Call(bt, "BTPrinterCfgForm_KeyDown", null, new KeyEventArgs(Keys.Escape));
                    // Read after Escape has closed the dialog, to show that the connection
                    // outlasts the dialog.
                    connected = bt.bConnected;
                    return true;
                });
                Click(config, "pBBT_Click");
                Assert.Equal("1:BT-PRINTER " + Printer, row);
                Assert.Equal(Printer, addr);
                Assert.Equal("蓝牙打印机连接成功！", status);
                Assert.True(connected);
                // Escape closes the settings form; it must be disposed afterwards.
                Key(config, "SystemConfigForm_KeyDown", null, null, Keys.Escape);
                Assert.True(config.IsDisposed);
            });
        }

        [Fact]
        public void J6_AMissingPinOrAddressOrAnotherDeviceIsRefused()
        {
            WithSettings(false, delegate
            {
                // A printer already in reach: the form says so and does not search.
                BTPrinterCfgForm bt = Show(new BTPrinterCfgForm());
                // The printer is reachable here, so the scan should add no rows even after pumping
                // messages for 2000.
                Click(bt, "pbScanPrinter_Click");
                Pump(2000);
                Assert.Empty(Get<ListView>(bt, "listView1").Items);
                Key(bt, "BTPrinterCfgForm_KeyDown", null, null, Keys.Escape);

                // From here on a scan lists the printer; WithSettings clears the variable again.
                Environment.SetEnvironmentVariable("JQ_PRINTER_OFFLINE", "1");
                bt = Show(new BTPrinterCfgForm());
                Scan(bt);
                Get<ListView>(bt, "listView1").Items[0].Selected = true;
                // An empty PIN and, below, an empty address both give the same prompt, and no
                // pairing is tried.
                Get<TextBox>(bt, "txtPin").Text = "";
                Click(bt, "pbConnectPrinter_Click");
                Assert.Equal("请先输入打印机MAC地址或PIN码！", Status(bt));
                Get<TextBox>(bt, "txtPin").Text = "0000";
                Get<TextBox>(bt, "txtAddr").Text = "";
                Click(bt, "pbConnectPrinter_Click");
                Assert.Equal("请先输入打印机MAC地址或PIN码！", Status(bt));
                // A well-formed address that is not the listed printer is refused as a pairing
                // failure, and the dialog stays unconnected.
                Get<TextBox>(bt, "txtAddr").Text = "00:11:22:33:44:66";
                Click(bt, "pbConnectPrinter_Click");
                Assert.Equal("蓝牙打印机配对失败！", Status(bt));
                Assert.False(bt.bConnected);
                Key(bt, "BTPrinterCfgForm_KeyDown", null, null, Keys.Escape);
                Assert.True(bt.IsDisposed);
            });
        }

        /// <summary>
        /// Reads the comma-separated names under /data/wavs. Empty entries are dropped, so
        /// "a.wav,,b.wav," gives two names.
        /// </summary>
        static string[] ServerWavs()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "data.xml"));
            return doc.SelectSingleNode("/data/wavs").InnerText.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static void DownloadWavs(SystemConfigForm config)
        {
            Click(config, "pBUpdateWavFiles_Click");
            // Waits up to the 30000 limit until a dialog has been recorded and the form's
            // bDowningWavFiles flag is false, i.e. the download has finished and reported.
            Assert.True(Until(() => Dialogs.Count > 0 && !Get<bool>(config, "bDowningWavFiles"), 30000));
        }

        [Fact]
        public void J7_SwitchesAndLabelSizeAreKeptAndTheServersWavFilesAreDownloaded()
        {
            WithSettings(false, delegate
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true);
                // Turns on sound, print and print fee, so each click below switches its value to
                // 0.
                foreach (string n in Names.Take(3)) key.SetValue(n, 1, RegistryValueKind.DWord);
                key.Close();
                string[] wavs = ServerWavs();
                // Removes the c30 files so the download has to fetch them again; File.Exists below
                // then proves a real download.
                foreach (string w in wavs.Where(w => w.StartsWith("c30"))) File.Delete(Dir + w);
                SystemConfigForm config = OpenConfig();
                Assert.True(Get<CheckBox>(config, "chbPlaySound").Checked);
                Click(config, "pbSelectPlaySound_Click");
                Click(config, "pbSelectPrintFee_Click");
                Get<TextBox>(config, "tBL").Text = "5";
                Get<TextBox>(config, "tBW").Text = "3";
                Get<TextBox>(config, "tBC").Text = "10";
                // Log length before the download, so only lines added by it are searched.
                int sent = Ui.Server.Log.Count;
                DownloadWavs(config);
                // The report counts every name in data.xml as a success, e.g. with 12 names it
                // reads 成功12个，失败0个.
                Assert.Equal(new[] { "下载完毕，成功" + wavs.Length + "个，失败0个" }, Dialogs);
                Assert.All(wavs, w => Assert.True(File.Exists(Dir + w), w));
                // The server must have logged an admin selectwavfiles_submit answered with 000000.
                Assert.Contains(Ui.Server.Log.Skip(sent), l => l.Contains(" admin selectwavfiles_submit ") && l.Contains("-> 000000"));
                Assert.False(string.IsNullOrEmpty(Win32Api.hst["0_0_0_P17"] as string));
                // Enter saves and closes: sound and print fee were toggled to 0, print stayed 1,
                // and the sizes typed are 5, 3 and 10.
                Key(config, "SystemConfigForm_KeyDown", null, null, Keys.Enter);
                Assert.True(config.IsDisposed);
                Assert.Equal(new[] { 0, 1, 0, 5, 3, 10 }, Names.Select(Reg).ToArray());

                // Reopening shows the saved values loaded from the registry.
                config = OpenConfig();
                Assert.False(Get<CheckBox>(config, "chbPlaySound").Checked);
                Assert.True(Get<CheckBox>(config, "chbPrint").Checked);
                Assert.Equal("5", Get<TextBox>(config, "tBL").Text);
                Key(config, "SystemConfigForm_KeyDown", null, null, Keys.Escape);
            });
        }

        [Fact]
        public void J7_CancelKeepsTheSwitchesAndOutOfRangeSizesAreCorrected()
        {
            WithSettings(false, delegate
            {
                int sound = Reg("SelectPlaySound");
                SystemConfigForm config = OpenConfig();
                Click(config, "pbSelectPlaySound_Click");
                // Out-of-range or non-numeric sizes are corrected as soon as they are typed: 12
                // becomes 7, "x" becomes 4 and 25 becomes 20, as the next assertion checks before
                // any key is pressed.
                Get<TextBox>(config, "tBL").Text = "12";
                Get<TextBox>(config, "tBW").Text = "x";
                Get<TextBox>(config, "tBC").Text = "25";
                Assert.Equal(new[] { "7", "4", "20" }, new[] { "tBL", "tBW", "tBC" }.Select(t => Get<TextBox>(config, t).Text).ToArray());
                // Escape leaves the sound switch as it was before the click, but the corrected
                // sizes are still written.
                Key(config, "SystemConfigForm_KeyDown", null, null, Keys.Escape);
                Assert.True(config.IsDisposed);
                Assert.Equal(new[] { sound, 7, 4, 20 }, new[] { "SelectPlaySound", "PrintLength", "PrintWidth", "PrintCharCount" }.Select(Reg).ToArray());
            });
        }

        [Fact]
        public void J7_NoServerOrNoWavFilesAreReported()
        {
            WithSettings(false, delegate
            {
                SystemConfigForm config = OpenConfig();
                NetworkGone();
                // With the network gone the file list cannot be fetched, so a single failure
                // message is shown.
                DownloadWavs(config);
                Assert.Equal(new[] { "请求文件列表失败" }, Dialogs);
                ApplySettings();
                // The server answers again, but WAV downloads are pointed at a closed port, so the
                // list is fetched and every file fails: 成功0个 and one failure per name.
                Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30", true).SetValue("DownWavUrlHeader", "http://127.0.0.1:1/dmp");
                // Cleared so the next assertion sees only the second report.
                Dialogs.Clear();
                DownloadWavs(config);
                Assert.Equal(new[] { "下载完毕，成功0个，失败" + ServerWavs().Length + "个" }, Dialogs);
                Key(config, "SystemConfigForm_KeyDown", null, null, Keys.Escape);
            });
        }
    }
}
