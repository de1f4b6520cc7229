using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using JQSDK_ZH;

namespace CALMEVIA
{
    public enum SipShowType { SIPF_OFF = 0, SIPF_ON = 1 }

    /// <summary>
    /// Shared state, Windows CE system calls, HTTP helpers and the local stores (handled counters,
    /// async upload queue, offline batch files) used by every screen.
    /// </summary>
    public static class Win32Api
    {
        #region 共享状态与常量
        public static bool bSIP = false;
        public static string strDeviceType;
        public static string strCompanyInfo;
        public static string strGlobalAuthToken;
        public static bool bVirtualMachineDebug = false;
        public static ManualResetEvent mQuitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Operation key -> last responsebatchno; HttpSubmitRequest sends it back as batchno.
        /// </summary>
        public static Hashtable hst = Hashtable.Synchronized(new Hashtable());
        // Main-menu tile slots: a 3x3 grid of 75x83 tiles, as laid out in the menu designers.
        public static int[] iButtonX = { 4, 82, 160, 4, 82, 160, 4, 82, 160 };
        public static int[] iButtonY = { 30, 30, 30, 116, 116, 116, 203, 203, 203 };

        public const int SIPF_OFF = 0;
        public const int SIPF_ON = 1;
        public const int CB_SHOWDROPDOWN = 0x014F;
        public const int TRUE = 1;
        public const int FALSE = 0;
        public const int HWND_BROADCAST = 0xFFFF;

        public enum SIPF { SIPF_OFF = 0, SIPF_ON = 1 }
        public enum SipFlag { SHRDINPUTMETHOD = 0, SPINPUTMETHOD = 1 }
        public enum SipNavigation { ExitInputPanel = 0, InputPanel = 1 }
        public static class SocketMsg { public const int CB_SHOWDROPDOWN = 0x014F; }

        [StructLayout(LayoutKind.Sequential)]
        public class SystemTime
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort Whour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        /// <summary>
        /// 大小写状态 (VK_CAPITAL toggle bit)
        /// </summary>
        public static bool CapsLock
        {
            get
            {
                try { return (GetKeyState(0x14) & 1) != 0; }
                catch (Exception) { return false; }
            }
        }
        #endregion

        #region coredll
        [DllImport("coredll.dll")]
        public static extern bool SipShowIM(uint dwFlag);
        [DllImport("coredll.dll", EntryPoint = "SendMessageW")]
        static extern int SendMessageNative(IntPtr hWnd, int msg, int wParam, int lParam);

        // Mono draws its combo boxes itself, so the arrow pictures' CB_SHOWDROPDOWN opens the list here.
        public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            System.Windows.Forms.ComboBox cb = System.Windows.Forms.Control.FromHandle(hWnd) as System.Windows.Forms.ComboBox;
            if (msg == CB_SHOWDROPDOWN && cb != null)
            {
                cb.DroppedDown = wParam != 0;
                return 1;
            }
            return SendMessageNative(hWnd, msg, wParam, lParam);
        }
        [DllImport("coredll.dll", EntryPoint = "PostMessageW")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, int wParam, IntPtr lParam);
        [DllImport("coredll.dll", EntryPoint = "FindWindowW", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("coredll.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("coredll.dll")]
        public static extern bool SetLocalTime(SystemTime st);
        [DllImport("coredll.dll", CharSet = CharSet.Unicode, EntryPoint = "SetSystemPowerState")]
        private static extern uint SetSystemPowerStateNative(string psState, uint StateFlags, uint Options);

        // The device keeps its registry across a reset; Mono writes registry changes out lazily, so they
        // are written before the power state changes.
        public static uint SetSystemPowerState(string psState, uint StateFlags, uint Options)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30");
            if (key != null)
            {
                key.Flush();
                key.Close();
            }
            return SetSystemPowerStateNative(psState, StateFlags, Options);
        }
        [DllImport("coredll.dll")]
        public static extern uint waveOutSetVolume(IntPtr hwo, uint dwVolume);
        [DllImport("coredll.dll")]
        static extern short GetKeyState(int nVirtKey);
        [DllImport("coredll.dll")]
        static extern bool NLedSetDevice(uint nDeviceId, int[] pInput);
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        static extern uint RasGetEntryDialParams(string lpszPhonebook, byte[] lpRasDialParams, out bool lpfPassword);
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        static extern uint RasDial(IntPtr lpRasDialExtensions, string lpszPhonebook, byte[] lpRasDialParams,
            uint dwNotifierType, IntPtr lpvNotifier, out IntPtr lphRasConn);

        /// <summary>
        /// 拨号连接: dials the RAS entry synchronously with its saved credentials.
        /// </summary>
        public static bool GPRSConnectNet(string strEntryName)
        {
            try
            {
                // RASDIALPARAMS: DWORD dwSize, then WCHAR entry[21], phone[129], callback[49],
                // user[257], password[257], domain[16] = 1462 bytes.
                byte[] p = new byte[1462];
                BitConverter.GetBytes(p.Length).CopyTo(p, 0);
                byte[] name = Encoding.Unicode.GetBytes(strEntryName);
                Array.Copy(name, 0, p, 4, Math.Min(name.Length, 40));
                bool bPassword;
                IntPtr hConn;
                if (RasGetEntryDialParams(null, p, out bPassword) != 0)
                {
                    return false;
                }
                return RasDial(IntPtr.Zero, null, p, 0xFFFFFFFF, IntPtr.Zero, out hConn) == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 振动一秒 (vibrator = notification LED 1). Run as a thread; Abort stops it early.
        /// </summary>
        public static void VibrateDevice()
        {
            try
            {
                NLedSetDevice(2, new int[] { 1, 1, 0, 0, 0, 0, 0 });    // NLED_SETTINGS_INFO_ID, on
                Thread.Sleep(1000);
            }
            catch (Exception)
            {
            }
            finally
            {
                try { NLedSetDevice(2, new int[] { 1, 0, 0, 0, 0, 0, 0 }); }
                catch (Exception) { }
            }
        }
        #endregion

        #region HTTP
        static object RegValue(string strName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30"))
            {
                return key == null ? null : key.GetValue(strName);
            }
        }

        static int RegInt(string strName, int iDefault)
        {
            try
            {
                object o = RegValue(strName);
                return o == null ? iDefault : Convert.ToInt32(o);
            }
            catch (Exception)
            {
                return iDefault;
            }
        }

        static string Esc(string s)
        {
            return Uri.EscapeDataString(s ?? "");
        }

        static string AddQuery(string strUrl, string strQuery)
        {
            return strUrl + (strUrl.IndexOf('?') < 0 ? "?" : "&") + strQuery;
        }

        /// <summary>
        /// "&amp;a=b&amp;c=中" -> "&amp;a=b&amp;c=%E4%B8%AD": each item split at its first '=', both sides
        /// percent-encoded as UTF-8, empty items dropped.
        /// </summary>
        static string Form(string strParam)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string s in (strParam ?? "").Split('&'))
            {
                int i = s.IndexOf('=');
                if (s.Length > 0)
                {
                    sb.Append('&').Append(i < 0 ? Esc(s) : Esc(s.Substring(0, i)) + "=" + Esc(s.Substring(i + 1)));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// GET (strBody null) or form POST; the body of a 200 reply, or null on any failure.
        /// </summary>
        static byte[] Request(string strUrl, string strBody, int iTimeout)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
                request.Timeout = iTimeout;
                request.ReadWriteTimeout = iTimeout;
                if (strBody != null)
                {
                    byte[] b = Encoding.UTF8.GetBytes(strBody);
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                    request.ContentLength = b.Length;
                    using (Stream s = request.GetRequestStream())
                    {
                        s.Write(b, 0, b.Length);
                    }
                }
                MemoryStream ms = new MemoryStream();
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream s = response.GetResponseStream())
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        return null;
                    }
                    byte[] buffer = new byte[4096];
                    for (int n; (n = s.Read(buffer, 0, buffer.Length)) > 0; )
                    {
                        ms.Write(buffer, 0, n);
                    }
                }
                return ms.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string Http(string strUrl, string strBody, int iTimeout)
        {
            byte[] b = Request(strUrl, strBody, iTimeout);
            return b == null ? "" : Encoding.UTF8.GetString(b).TrimStart('\uFEFF');
        }

        static bool Fetch(string strUrl, string strFile)
        {
            byte[] b = Request(strUrl, null, 10000);
            if (b == null)
            {
                return false;
            }
            File.WriteAllBytes(strFile, b);
            return true;
        }

        /// <summary>
        /// POST to UrlHeader: key, authtoken, batchno (hst[key]) and the items of strParam.
        /// The reply text, or "" on any failure. b1/b2 are always true at every call site.
        /// </summary>
        public static string HttpSubmitRequest(string strKey, string strAuthToken, string strParam, int iTimeout, bool b1)
        {
            try
            {
                return Http(Convert.ToString(RegValue("UrlHeader")), "key=" + Esc(strKey) + "&authtoken=" + Esc(strAuthToken)
                    + "&batchno=" + Esc(hst[strKey] as string) + Form(strParam), iTimeout);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string HttpSubmitRequest(string strKey, string strAuthToken, string strParam, int iTimeout, bool b1, bool b2)
        {
            return HttpSubmitRequest(strKey, strAuthToken, strParam, iTimeout, b1);
        }

        /// <summary>
        /// Server time (also the network probe); needs no token.
        /// </summary>
        public static string HttpSubmitRequestTime(int iTimeout, bool b)
        {
            try
            {
                return Http(AddQuery(Convert.ToString(RegValue("UrlHeader")), "requestparam=servertime"), null, iTimeout);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// GET a popup's okUrl/cancelUrl with the token added; a relative url is taken against UrlHeader.
        /// </summary>
        public static string HttpSubmitRequestURL(string strUrl, string strAuthToken, int iTimeout)
        {
            try
            {
                if (!strUrl.StartsWith("http"))
                {
                    strUrl = new Uri(new Uri(Convert.ToString(RegValue("UrlHeader"))), strUrl).AbsoluteUri;
                }
                return Http(AddQuery(strUrl, "authtoken=" + Esc(strAuthToken)), null, iTimeout);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string HttpSubmitLoginRequest(string strForm, int iTimeout)
        {
            try
            {
                return Http(Convert.ToString(RegValue("LoginUrlHeader")), Form(strForm).TrimStart('&'), iTimeout);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Fetches a voice file into strLocalDir and returns its bare name in strLocalName.
        /// Without bForce a file already there is reused.
        /// </summary>
        public static bool DownloadWavFile(string strPath, string strLocalDir, string strAuthToken, ref string strLocalName, bool bForce)
        {
            try
            {
                string strName = strPath.Split('?')[0];
                strName = strName.Substring(strName.LastIndexOf('/') + 1);
                if (strName.Length == 0)
                {
                    return false;
                }
                if (bForce || !File.Exists(strLocalDir + strName))
                {
                    string strUrl = strPath.StartsWith("http") ? strPath
                        : Convert.ToString(RegValue("DownWavUrlHeader")) + (strPath.StartsWith("/") ? "" : "/") + strPath;
                    Directory.CreateDirectory(strLocalDir);
                    if (!Fetch(AddQuery(strUrl, "authtoken=" + Esc(strAuthToken)), strLocalDir + strName))
                    {
                        return false;
                    }
                }
                strLocalName = strName;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool DownloadURLToFile(string strUrl, string strLocalPath)
        {
            try
            {
                return Fetch(strUrl, strLocalPath);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string GetMD5HashFromFile(string strPath)
        {
            try
            {
                using (FileStream fs = File.OpenRead(strPath))
                {
                    return BitConverter.ToString(MD5.Create().ComputeHash(fs)).Replace("-", "").ToLower();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion

        #region 打印
        /// <summary>
        /// Prints one label: PrintWidth x PrintLength cm (8 dots/mm), PrintCharCount Chinese
        /// characters per line, scaled to fill the width; the fee, when given, on one last line.
        /// </summary>
        public static void PrintInfomation(string strText, string strFee)
        {
            try
            {
                Encoding gb = Encoding.GetEncoding(936);      //汉字需要进行转码处理
                int iW = RegInt("PrintWidth", 4) * 80;
                int iH = RegInt("PrintLength", 6) * 80;
                int iChars = Math.Max(1, RegInt("PrintCharCount", 4));
                int iZoom = Math.Max(1, Math.Min(8, iW / (iChars * 24)));
                int y = 0;
                JQSDK_JPL.page_start_ex(0, 0, iW, iH, 0);
                foreach (string strPara in (strText ?? "").Replace("\r", "").Split('\n'))
                {
                    string strLine = "";
                    foreach (char c in strPara)
                    {
                        if (gb.GetByteCount(strLine + c) > iChars * 2)
                        {
                            y = TextOut(gb.GetBytes(strLine + "\0"), y, iW, iH, iZoom);
                            strLine = "";
                        }
                        strLine += c;
                    }
                    y = TextOut(gb.GetBytes(strLine + "\0"), y, iW, iH, iZoom);
                }
                if (!string.IsNullOrEmpty(strFee))
                {
                    byte[] b = gb.GetBytes("应收：" + strFee + "\0");
                    TextOut(b, y, iW, iH, Math.Max(1, Math.Min(iZoom, iW / ((b.Length - 1) * 12))));
                }
                JQSDK_JPL.page_end();
                JQSDK_JPL.page_print();
                JQSDK_JPL.page_feed();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// One centred line of 24-dot text (12 dots per GB2312 byte) at height y, if it fits on the
        /// label; returns the next line's y.
        /// </summary>
        static int TextOut(byte[] b, int y, int iW, int iH, int iZoom)
        {
            if (y + 24 * iZoom <= iH)
            {
                JQSDK_JPL.page_textout_ex(Math.Max(0, (iW - (b.Length - 1) * 12 * iZoom) / 2), y, b, 24,
                    false, false, false, false, iZoom, iZoom, 0);
            }
            return y + 24 * iZoom + 8;
        }
        #endregion

        #region 本地存储
        // Guards the files below, AsyncIndex and the uploader handle.
        static readonly object oLock = new object();
        static ManualResetEvent evAsyncStop;
        static DateTime dtLastRecord;

        /// <summary>
        /// Storage root of the logs: SEUIC keeps them on the storage card, all others (as UROVO) in ResidentFlash.
        /// </summary>
        static string Root()
        {
            return strDeviceType == "SEUIC" ? "\\Storage Card\\" : "\\ResidentFlash\\";
        }

        /// <summary>
        /// 已操作数目: lines "key=value" in CALMEVIA30\HANDLEDNUM.txt, so they survive a restart.
        /// </summary>
        public static int GetHandledSerialNum(string strKey)
        {
            lock (oLock)
            {
                try
                {
                    foreach (string s in File.ReadAllLines(Root() + "CALMEVIA30\\HANDLEDNUM.txt"))
                    {
                        if (s.StartsWith(strKey + "="))
                        {
                            return int.Parse(s.Substring(strKey.Length + 1));
                        }
                    }
                }
                catch (Exception)
                {
                }
                return 0;
            }
        }

        public static void SetHandledSerialNum(string strKey, int iNum)
        {
            lock (oLock)
            {
                try
                {
                    string strFile = Root() + "CALMEVIA30\\HANDLEDNUM.txt";
                    List<string> lines = new List<string>();
                    if (File.Exists(strFile))
                    {
                        foreach (string s in File.ReadAllLines(strFile))
                        {
                            if (!s.StartsWith(strKey + "="))
                            {
                                lines.Add(s);
                            }
                        }
                    }
                    lines.Add(strKey + "=" + iNum);
                    Directory.CreateDirectory(Root() + "CALMEVIA30\\");
                    File.WriteAllLines(strFile, lines.ToArray());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 脱机数据: appends "[0][------][serial][]" CRLF (UTF-16LE, no BOM) to
        /// CALMEVIA30OFFLINELOG\&lt;type&gt;_&lt;batch&gt;.txt, ':' in the batch written as '@'.
        /// LoadOffLineDataForm rewrites the flag (char 1), the code (chars 4-9) and inserts the
        /// error text after "][" that follows the serial.
        /// </summary>
        public static void SaveOffLineOperateTypeAndSerialNumber(string strOperateType, string strBatchNumber, string strSerial)
        {
            lock (oLock)
            {
                try
                {
                    string strDir = Root() + "CALMEVIA30OFFLINELOG\\";
                    foreach (char c in ":/\\*?\"<>|")
                    {
                        strBatchNumber = strBatchNumber.Replace(c, c == ':' ? '@' : '-');
                    }
                    Directory.CreateDirectory(strDir);
                    File.AppendAllText(strDir + strOperateType + "_" + strBatchNumber + ".txt",
                        "[0][------][" + strSerial + "][]\r\n", new UnicodeEncoding(false, false));
                }
                catch (Exception)
                {
                }
            }
        }

        // 异步数据: ASYNCLOG.txt, UTF-8, append-only, tab-separated lines ending CRLF:
        //   R <time> <type> <number> <key> <token> <param>   a queued request (未上传)
        //   U <time> <state> <statuscode> <errorinfo>         its outcome; the last one counts
        // AsyncIndex = byte offset of the first line the uploader has not handled yet.
        static string AsyncLog()
        {
            return Root() + "CALMEVIA30ASYNCLOG\\ASYNCLOG.txt";
        }

        static byte[] ReadAsyncLog()
        {
            return File.Exists(AsyncLog()) ? File.ReadAllBytes(AsyncLog()) : new byte[0];
        }

        static void AppendAsyncLog(params string[] fields)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i] = (fields[i] ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
            }
            Directory.CreateDirectory(Root() + "CALMEVIA30ASYNCLOG\\");
            File.AppendAllText(AsyncLog(), string.Join("\t", fields) + "\r\n", new UTF8Encoding(false));
        }

        static void SetAsyncIndex(int iIndex)
        {
            // Not closed: under Mono closing a writable handle voids every other writable handle to
            // the key, such as the one SystemConfigForm keeps open while this thread uploads.
            Registry.LocalMachine.CreateSubKey("Software\\CALMEVIA30").SetValue("AsyncIndex", iIndex, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Records in queue order: 0 time, 1 type, 2 number, 3 state, 4 statuscode, 5 key,
        /// 6 token, 7 param, 8 errorinfo.
        /// </summary>
        static List<string[]> LoadAsyncRecords(byte[] b)
        {
            List<string[]> list = new List<string[]>();
            Dictionary<string, string[]> byTime = new Dictionary<string, string[]>();
            foreach (string strLine in Encoding.UTF8.GetString(b).Split('\n'))
            {
                string[] p = strLine.TrimEnd('\r').Split('\t');
                if (p[0] == "R" && p.Length == 7 && !byTime.ContainsKey(p[1]))
                {
                    byTime[p[1]] = new string[] { p[1], p[2], p[3], "未上传", "", p[4], p[5], p[6], "" };
                    list.Add(byTime[p[1]]);
                }
                else if (p[0] == "U" && p.Length == 5 && byTime.ContainsKey(p[1]))
                {
                    byTime[p[1]][3] = p[2];
                    byTime[p[1]][4] = p[3];
                    byTime[p[1]][8] = p[4];
                }
            }
            return list;
        }

        static string[] FindAsyncRecord(string strTime)
        {
            lock (oLock)
            {
                foreach (string[] r in LoadAsyncRecords(ReadAsyncLog()))
                {
                    if (r[0] == strTime)
                    {
                        return r;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Replays a queued request with the current login's token when there is one.
        /// </summary>
        static string ReplayAsyncRecord(string[] r)
        {
            return HttpSubmitRequest(r[5], string.IsNullOrEmpty(strGlobalAuthToken) ? r[6] : strGlobalAuthToken, r[7], 10000, true);
        }

        /// <summary>
        /// Any reply with a six-character statuscode counts as uploaded (成功, the server's
        /// errorinfo or code kept as its info), as in the offline upload; anything else is 失败.
        /// Returns the info, or "" for 失败.
        /// </summary>
        static string StoreAsyncResult(string[] r, string strReply)
        {
            string strCode = "";
            string strInfo = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strReply);
                foreach (XmlNode xn in xmlDoc.GetElementsByTagName("statuscode"))
                {
                    strCode = xn.InnerText;
                }
                foreach (XmlNode xn in xmlDoc.GetElementsByTagName("errorinfo"))
                {
                    strInfo = xn.InnerText;
                }
            }
            catch (Exception)
            {
            }
            if (strCode.Length == 6 && strInfo.Length == 0)
            {
                strInfo = strCode;
            }
            lock (oLock)
            {
                AppendAsyncLog("U", r[0], strCode.Length == 6 ? "成功" : "失败", strCode, strInfo);
            }
            return strCode.Length == 6 ? strInfo : "";
        }

        public static string SaveAsyncOperateTypeAndSerialNumber(string strOrderType, string strOrderNumber, string strKey, string strAuthToken, string strParam)
        {
            lock (oLock)
            {
                try
                {
                    // The time is the record's key, so it is kept unique to the millisecond.
                    DateTime dt = DateTime.Now;
                    dt = dt.AddTicks(-(dt.Ticks % TimeSpan.TicksPerMillisecond));
                    if (dt <= dtLastRecord)
                    {
                        dt = dtLastRecord.AddMilliseconds(1);
                    }
                    dtLastRecord = dt;
                    AppendAsyncLog("R", dt.ToString("yyyyMMddHHmmssfff"), strOrderType, strOrderNumber, strKey, strAuthToken, strParam);
                    return "";
                }
                catch (Exception ex)
                {
                    return "保存异步数据失败：" + ex.Message;
                }
            }
        }

        /// <summary>
        /// Start-up repair: drops a half-written last line and moves AsyncIndex back onto a line start.
        /// </summary>
        public static void CheckAsyncDataRecord()
        {
            lock (oLock)
            {
                try
                {
                    byte[] b = ReadAsyncLog();
                    int iLen = b.Length;
                    while (iLen > 0 && b[iLen - 1] != '\n')
                    {
                        iLen--;
                    }
                    if (iLen < b.Length)
                    {
                        using (FileStream fs = new FileStream(AsyncLog(), FileMode.Open))
                        {
                            fs.SetLength(iLen);
                        }
                    }
                    int iIndex = Math.Min(RegInt("AsyncIndex", 0), iLen);
                    while (iIndex > 0 && b[iIndex - 1] != '\n')
                    {
                        iIndex--;
                    }
                    SetAsyncIndex(iIndex);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Handles the line at AsyncIndex. False when there is nothing to do or the network is down
        /// (no reply and no answer to the time probe); the record then stays 未上传 for the next try.
        /// </summary>
        static bool AsyncUploadStep()
        {
            string[] r = null;
            int iNext;
            lock (oLock)
            {
                byte[] b = ReadAsyncLog();
                int iIndex = Math.Min(RegInt("AsyncIndex", 0), b.Length);
                iNext = Array.IndexOf(b, (byte)'\n', iIndex) + 1;
                if (iNext == 0)
                {
                    return false;
                }
                string[] p = Encoding.UTF8.GetString(b, iIndex, iNext - iIndex).Split('\t');
                if (p[0] == "R" && p.Length == 7)
                {
                    r = FindAsyncRecord(p[1]);
                }
                if (r == null || r[3] != "未上传")
                {
                    SetAsyncIndex(iNext);
                    return true;
                }
            }
            string strReply = ReplayAsyncRecord(r);
            if (strReply.Length == 0 && HttpSubmitRequestTime(5000, true).Length == 0)
            {
                return false;
            }
            StoreAsyncResult(r, strReply);
            lock (oLock)
            {
                SetAsyncIndex(iNext);
            }
            return true;
        }

        static void AsyncRequestThread(object oStop)
        {
            WaitHandle evStop = (WaitHandle)oStop;
            int iWait = 1000;
            while (!evStop.WaitOne(iWait, false))
            {
                try
                {
                    iWait = AsyncUploadStep() ? 0 : 5000;
                }
                catch (Exception)
                {
                    iWait = 5000;
                }
            }
        }

        /// <summary>
        /// Starts the background uploader once; a second login finds it running.
        /// </summary>
        public static void StartAsyncRequestThread()
        {
            lock (oLock)
            {
                if (evAsyncStop == null)
                {
                    evAsyncStop = new ManualResetEvent(false);
                    Thread th = new Thread(new ParameterizedThreadStart(AsyncRequestThread));
                    th.IsBackground = true;
                    th.Start(evAsyncStop);
                }
            }
        }

        public static void StopAsyncRequestThread()
        {
            lock (oLock)
            {
                if (evAsyncStop != null)
                {
                    evAsyncStop.Set();
                    evAsyncStop = null;
                }
            }
        }

        public static int GetUploadOrderNumberByType(string strOrderType)
        {
            int n = 0;
            lock (oLock)
            {
                try
                {
                    foreach (string[] r in LoadAsyncRecords(ReadAsyncLog()))
                    {
                        if (r[1] == strOrderType)
                        {
                            n++;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return n;
        }

        public static int GetUploadOrderNumberState(string strOrderType, string[] pstrTime, string[] pstrNumber, string[] pstrState,
            string[] pstrResult, string[] pstrBatchNoKey, string[] pstrAuthToken, string[] pstrRequestURL, string[] pstrErrorInfo)
        {
            int n = 0;
            lock (oLock)
            {
                try
                {
                    foreach (string[] r in LoadAsyncRecords(ReadAsyncLog()))
                    {
                        if (r[1] == strOrderType && n < pstrTime.Length)
                        {
                            pstrTime[n] = r[0];
                            pstrNumber[n] = r[2];
                            pstrState[n] = r[3];
                            pstrResult[n] = r[4];
                            pstrBatchNoKey[n] = r[5];
                            pstrAuthToken[n] = r[6];
                            pstrRequestURL[n] = r[7];
                            pstrErrorInfo[n] = r[8];
                            n++;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return n;
        }

        /// <summary>
        /// 手动上传 one record by its time key; stores and returns the outcome ("" = 失败).
        /// </summary>
        public static string UploadAsyncOrder(string strTime)
        {
            try
            {
                string[] r = FindAsyncRecord(strTime);
                if (r == null)
                {
                    return "";
                }
                if (r[3] == "成功")
                {
                    return r[8];
                }
                return StoreAsyncResult(r, ReplayAsyncRecord(r));
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion
    }
}
