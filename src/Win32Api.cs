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
        // Mono draws its combo boxes itself, so the arrow pictures' CB_SHOWDROPDOWN (every message
        // the screens send) opens the list here.
        public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            ((System.Windows.Forms.ComboBox)System.Windows.Forms.Control.FromHandle(hWnd)).DroppedDown = wParam != 0;
            return 1;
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
            RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30");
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
                byte[] byteDialParams = new byte[1462];
                BitConverter.GetBytes(byteDialParams.Length).CopyTo(byteDialParams, 0);
                byte[] byteEntryName = Encoding.Unicode.GetBytes(strEntryName);
                Array.Copy(byteEntryName, 0, byteDialParams, 4, Math.Min(byteEntryName.Length, 40));
                bool bPassword;
                IntPtr hConn;
                if (RasGetEntryDialParams(null, byteDialParams, out bPassword) != 0)
                {
                    return false;
                }
                return RasDial(IntPtr.Zero, null, byteDialParams, 0xFFFFFFFF, IntPtr.Zero, out hConn) == 0;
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
        static object GetRegistryValue(string strName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\CALMEVIA30"))
            {
                return key == null ? null : key.GetValue(strName);
            }
        }

        static int GetRegistryInt(string strName, int iDefault)
        {
            try
            {
                object oValue = GetRegistryValue(strName);
                return oValue == null ? iDefault : Convert.ToInt32(oValue);
            }
            catch (Exception)
            {
                return iDefault;
            }
        }

        static string UrlEncode(string strText)
        {
            return Uri.EscapeDataString(strText ?? "");
        }

        static string AddQuery(string strUrl, string strQuery)
        {
            return strUrl + (strUrl.IndexOf('?') < 0 ? "?" : "&") + strQuery;
        }

        /// <summary>
        /// "&amp;a=b&amp;c=中" -> "&amp;a=b&amp;c=%E4%B8%AD": each item split at its first '=', both sides
        /// percent-encoded as UTF-8, empty items dropped.
        /// </summary>
        static string UrlEncodeForm(string strParam)
        {
            StringBuilder sbForm = new StringBuilder();
            foreach (string strItem in (strParam ?? "").Split('&'))
            {
                int iEqual = strItem.IndexOf('=');
                if (strItem.Length > 0)
                {
                    sbForm.Append('&').Append(iEqual < 0 ? UrlEncode(strItem)
                        : UrlEncode(strItem.Substring(0, iEqual)) + "=" + UrlEncode(strItem.Substring(iEqual + 1)));
                }
            }
            return sbForm.ToString();
        }

        /// <summary>
        /// GET (strBody null) or form POST; the body of a 200 reply, or null on any failure.
        /// </summary>
        static byte[] HttpRequestBytes(string strUrl, string strBody, int iTimeout)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
                request.Timeout = iTimeout;
                request.ReadWriteTimeout = iTimeout;
                if (strBody != null)
                {
                    byte[] byteBody = Encoding.UTF8.GetBytes(strBody);
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                    request.ContentLength = byteBody.Length;
                    using (Stream requestStream = request.GetRequestStream())
                    {
                        requestStream.Write(byteBody, 0, byteBody.Length);
                    }
                }
                MemoryStream replyStream = new MemoryStream();
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream responseStream = response.GetResponseStream())
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        return null;
                    }
                    byte[] byteBuffer = new byte[4096];
                    for (int iRead; (iRead = responseStream.Read(byteBuffer, 0, byteBuffer.Length)) > 0; )
                    {
                        replyStream.Write(byteBuffer, 0, iRead);
                    }
                }
                return replyStream.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string HttpRequestText(string strUrl, string strBody, int iTimeout)
        {
            byte[] byteReply = HttpRequestBytes(strUrl, strBody, iTimeout);
            return byteReply == null ? "" : Encoding.UTF8.GetString(byteReply).TrimStart('\uFEFF');
        }

        static bool HttpDownloadFile(string strUrl, string strFile)
        {
            byte[] byteReply = HttpRequestBytes(strUrl, null, 10000);
            if (byteReply == null)
            {
                return false;
            }
            File.WriteAllBytes(strFile, byteReply);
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
                return HttpRequestText(Convert.ToString(GetRegistryValue("UrlHeader")), "key=" + UrlEncode(strKey) + "&authtoken=" + UrlEncode(strAuthToken)
                    + "&batchno=" + UrlEncode(hst[strKey] as string) + UrlEncodeForm(strParam), iTimeout);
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
        public static string HttpSubmitRequestTime(int iTimeout, bool b1)
        {
            try
            {
                return HttpRequestText(AddQuery(Convert.ToString(GetRegistryValue("UrlHeader")), "requestparam=servertime"), null, iTimeout);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// GET a popup's okUrl/cancelUrl (complete URLs) with the token added.
        /// </summary>
        public static string HttpSubmitRequestURL(string strUrl, string strAuthToken, int iTimeout)
        {
            try
            {
                return HttpRequestText(AddQuery(strUrl, "authtoken=" + UrlEncode(strAuthToken)), null, iTimeout);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// strForm is sent as it is: FormLogin percent-encodes the user name and password itself.
        /// </summary>
        public static string HttpSubmitLoginRequest(string strForm, int iTimeout)
        {
            try
            {
                return HttpRequestText(Convert.ToString(GetRegistryValue("LoginUrlHeader")), strForm, iTimeout);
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
                    string strUrl = Convert.ToString(GetRegistryValue("DownWavUrlHeader")) + strPath;
                    Directory.CreateDirectory(strLocalDir);
                    if (!HttpDownloadFile(AddQuery(strUrl, "authtoken=" + UrlEncode(strAuthToken)), strLocalDir + strName))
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
                return HttpDownloadFile(strUrl, strLocalPath);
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
                using (FileStream fileStream = File.OpenRead(strPath))
                {
                    return BitConverter.ToString(MD5.Create().ComputeHash(fileStream)).Replace("-", "").ToLower();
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
                Encoding gbEncoding = Encoding.GetEncoding(936);      //汉字需要进行转码处理
                int iW = GetRegistryInt("PrintWidth", 4) * 80;
                int iH = GetRegistryInt("PrintLength", 6) * 80;
                int iChars = Math.Max(1, GetRegistryInt("PrintCharCount", 4));
                int iZoom = Math.Max(1, Math.Min(8, iW / (iChars * 24)));
                int iY = 0;
                JQSDK_JPL.page_start_ex(0, 0, iW, iH, 0);
                foreach (string strPara in (strText ?? "").Replace("\r", "").Split('\n'))
                {
                    string strLine = "";
                    foreach (char cChar in strPara)
                    {
                        if (gbEncoding.GetByteCount(strLine + cChar) > iChars * 2)
                        {
                            iY = TextOut(gbEncoding.GetBytes(strLine + "\0"), iY, iW, iH, iZoom);
                            strLine = "";
                        }
                        strLine += cChar;
                    }
                    iY = TextOut(gbEncoding.GetBytes(strLine + "\0"), iY, iW, iH, iZoom);
                }
                if (!string.IsNullOrEmpty(strFee))
                {
                    byte[] byteFee = gbEncoding.GetBytes("应收：" + strFee + "\0");
                    TextOut(byteFee, iY, iW, iH, Math.Max(1, Math.Min(iZoom, iW / ((byteFee.Length - 1) * 12))));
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
        /// One centred line of 24-dot text (12 dots per GB2312 byte) at height iY, if it fits on the
        /// label; returns the next line's iY.
        /// </summary>
        static int TextOut(byte[] byteText, int iY, int iW, int iH, int iZoom)
        {
            if (iY + 24 * iZoom <= iH)
            {
                JQSDK_JPL.page_textout_ex(Math.Max(0, (iW - (byteText.Length - 1) * 12 * iZoom) / 2), iY, byteText, 24,
                    false, false, false, false, iZoom, iZoom, 0);
            }
            return iY + 24 * iZoom + 8;
        }
        #endregion

        #region 本地存储
        // Guards the files below, AsyncIndex and the uploader handle.
        static readonly object oLock = new object();
        // Held while a queued record is sent and its reply stored, by the uploader or by hand, so
        // that a record goes out once and keeps its first reply.
        static readonly object oUploadLock = new object();
        static ManualResetEvent evAsyncStop;
        static DateTime dtLastRecord;

        /// <summary>
        /// Storage root of the logs: SEUIC keeps them on the storage card, all others (as UROVO) in ResidentFlash.
        /// </summary>
        static string GetLogRoot()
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
                    foreach (string strLine in File.ReadAllLines(GetLogRoot() + "CALMEVIA30\\HANDLEDNUM.txt"))
                    {
                        if (strLine.StartsWith(strKey + "="))
                        {
                            return int.Parse(strLine.Substring(strKey.Length + 1));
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
                    string strFile = GetLogRoot() + "CALMEVIA30\\HANDLEDNUM.txt";
                    List<string> listLines = new List<string>();
                    if (File.Exists(strFile))
                    {
                        foreach (string strLine in File.ReadAllLines(strFile))
                        {
                            if (!strLine.StartsWith(strKey + "="))
                            {
                                listLines.Add(strLine);
                            }
                        }
                    }
                    listLines.Add(strKey + "=" + iNum);
                    Directory.CreateDirectory(GetLogRoot() + "CALMEVIA30\\");
                    File.WriteAllLines(strFile, listLines.ToArray());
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
                    string strDir = GetLogRoot() + "CALMEVIA30OFFLINELOG\\";
                    foreach (char cChar in ":/\\*?\"<>|")
                    {
                        strBatchNumber = strBatchNumber.Replace(cChar, cChar == ':' ? '@' : '-');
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
        static string GetAsyncLogPath()
        {
            return GetLogRoot() + "CALMEVIA30ASYNCLOG\\ASYNCLOG.txt";
        }

        static byte[] ReadAsyncLog()
        {
            return File.Exists(GetAsyncLogPath()) ? File.ReadAllBytes(GetAsyncLogPath()) : new byte[0];
        }

        static void AppendAsyncLog(params string[] pstrField)
        {
            for (int i = 0; i < pstrField.Length; i++)
            {
                pstrField[i] = (pstrField[i] ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
            }
            Directory.CreateDirectory(GetLogRoot() + "CALMEVIA30ASYNCLOG\\");
            File.AppendAllText(GetAsyncLogPath(), string.Join("\t", pstrField) + "\r\n", new UTF8Encoding(false));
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
        static List<string[]> LoadAsyncRecords(byte[] byteLog)
        {
            List<string[]> listRecords = new List<string[]>();
            Dictionary<string, string[]> dictRecordByTime = new Dictionary<string, string[]>();
            foreach (string strLine in Encoding.UTF8.GetString(byteLog).Split('\n'))
            {
                string[] pstrField = strLine.TrimEnd('\r').Split('\t');
                if (pstrField[0] == "R" && pstrField.Length == 7 && !dictRecordByTime.ContainsKey(pstrField[1]))
                {
                    dictRecordByTime[pstrField[1]] = new string[] { pstrField[1], pstrField[2], pstrField[3], "未上传", "",
                        pstrField[4], pstrField[5], pstrField[6], "" };
                    listRecords.Add(dictRecordByTime[pstrField[1]]);
                }
                else if (pstrField[0] == "U" && pstrField.Length == 5 && dictRecordByTime.ContainsKey(pstrField[1]))
                {
                    dictRecordByTime[pstrField[1]][3] = pstrField[2];
                    dictRecordByTime[pstrField[1]][4] = pstrField[3];
                    dictRecordByTime[pstrField[1]][8] = pstrField[4];
                }
            }
            return listRecords;
        }

        static string[] FindAsyncRecord(string strTime)
        {
            lock (oLock)
            {
                foreach (string[] pstrRecord in LoadAsyncRecords(ReadAsyncLog()))
                {
                    if (pstrRecord[0] == strTime)
                    {
                        return pstrRecord;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Replays a queued request with the current login's token when there is one.
        /// </summary>
        static string ReplayAsyncRecord(string[] pstrRecord)
        {
            return HttpSubmitRequest(pstrRecord[5], string.IsNullOrEmpty(strGlobalAuthToken) ? pstrRecord[6] : strGlobalAuthToken,
                pstrRecord[7], 10000, true);
        }

        /// <summary>
        /// Any reply with a six-character statuscode counts as uploaded (成功, the server's
        /// errorinfo or code kept as its info), as in the offline upload; anything else is 失败.
        /// Returns the info, or "" for 失败.
        /// </summary>
        static string StoreAsyncResult(string[] pstrRecord, string strReply)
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
                AppendAsyncLog("U", pstrRecord[0], strCode.Length == 6 ? "成功" : "失败", strCode, strInfo);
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
                    DateTime dtRecord = DateTime.Now;
                    dtRecord = dtRecord.AddTicks(-(dtRecord.Ticks % TimeSpan.TicksPerMillisecond));
                    if (dtRecord <= dtLastRecord)
                    {
                        dtRecord = dtLastRecord.AddMilliseconds(1);
                    }
                    dtLastRecord = dtRecord;
                    AppendAsyncLog("R", dtRecord.ToString("yyyyMMddHHmmssfff"), strOrderType, strOrderNumber, strKey, strAuthToken, strParam);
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
                    byte[] byteLog = ReadAsyncLog();
                    int iLen = byteLog.Length;
                    while (iLen > 0 && byteLog[iLen - 1] != '\n')
                    {
                        iLen--;
                    }
                    if (iLen < byteLog.Length)
                    {
                        using (FileStream fileStream = new FileStream(GetAsyncLogPath(), FileMode.Open))
                        {
                            fileStream.SetLength(iLen);
                        }
                    }
                    int iIndex = Math.Min(GetRegistryInt("AsyncIndex", 0), iLen);
                    while (iIndex > 0 && byteLog[iIndex - 1] != '\n')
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
            lock (oUploadLock)
            {
                string[] pstrRecord = null;
                int iNext;
                lock (oLock)
                {
                    byte[] byteLog = ReadAsyncLog();
                    int iIndex = Math.Min(GetRegistryInt("AsyncIndex", 0), byteLog.Length);
                    iNext = Array.IndexOf(byteLog, (byte)'\n', iIndex) + 1;
                    if (iNext == 0)
                    {
                        return false;
                    }
                    string[] pstrField = Encoding.UTF8.GetString(byteLog, iIndex, iNext - iIndex).Split('\t');
                    if (pstrField[0] == "R" && pstrField.Length == 7)
                    {
                        pstrRecord = FindAsyncRecord(pstrField[1]);
                    }
                    if (pstrRecord == null || pstrRecord[3] != "未上传")
                    {
                        SetAsyncIndex(iNext);
                        return true;
                    }
                }
                string strReply = ReplayAsyncRecord(pstrRecord);
                if (strReply.Length == 0 && HttpSubmitRequestTime(5000, true).Length == 0)
                {
                    return false;
                }
                StoreAsyncResult(pstrRecord, strReply);
                lock (oLock)
                {
                    SetAsyncIndex(iNext);
                }
                return true;
            }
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
                    Thread threadUpload = new Thread(new ParameterizedThreadStart(AsyncRequestThread));
                    threadUpload.IsBackground = true;
                    threadUpload.Start(evAsyncStop);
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
            int iNum = 0;
            lock (oLock)
            {
                try
                {
                    foreach (string[] pstrRecord in LoadAsyncRecords(ReadAsyncLog()))
                    {
                        if (pstrRecord[1] == strOrderType)
                        {
                            iNum++;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return iNum;
        }

        public static int GetUploadOrderNumberState(string strOrderType, string[] pstrTime, string[] pstrNumber, string[] pstrState,
            string[] pstrResult, string[] pstrBatchNoKey, string[] pstrAuthToken, string[] pstrRequestURL, string[] pstrErrorInfo)
        {
            int iNum = 0;
            lock (oLock)
            {
                try
                {
                    foreach (string[] pstrRecord in LoadAsyncRecords(ReadAsyncLog()))
                    {
                        if (pstrRecord[1] == strOrderType && iNum < pstrTime.Length)
                        {
                            pstrTime[iNum] = pstrRecord[0];
                            pstrNumber[iNum] = pstrRecord[2];
                            pstrState[iNum] = pstrRecord[3];
                            pstrResult[iNum] = pstrRecord[4];
                            pstrBatchNoKey[iNum] = pstrRecord[5];
                            pstrAuthToken[iNum] = pstrRecord[6];
                            pstrRequestURL[iNum] = pstrRecord[7];
                            pstrErrorInfo[iNum] = pstrRecord[8];
                            iNum++;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return iNum;
        }

        /// <summary>
        /// 手动上传 one record by its time key; stores and returns the outcome ("" = 失败).
        /// </summary>
        public static string UploadAsyncOrder(string strTime)
        {
            try
            {
                lock (oUploadLock)
                {
                    string[] pstrRecord = FindAsyncRecord(strTime);
                    if (pstrRecord == null)
                    {
                        return "";
                    }
                    if (pstrRecord[3] == "成功")
                    {
                        return pstrRecord[8];
                    }
                    return StoreAsyncResult(pstrRecord, ReplayAsyncRecord(pstrRecord));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion
    }
}
