/*
 * Lists the offline log files of one operate type, loads a chosen file into parallel arrays of
 * records (state letter, six-character code, order, error text), shows them three rows per page
 * under a state filter or an order search, and sends records through Win32Api.HttpSubmitRequest.
 * Loading and bulk upload run on background threads and reach controls through the safe* setters,
 * which marshal with Invoke. Upload results are written back into the UTF-16 log at character
 * addresses, and RefrashData then re-reads the file, because a successful reply inserts text and
 * moves later records. A background thread waiting on Win32Api.mQuitEvent closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Xml;

namespace CALMEVIA
{
    public partial class LoadOffLineDataForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// 组合框下拉消息
        /// </summary>
        private const int CB_SHOWDROPDOWN = 0x014F;

        /// <summary>
        /// Delegate type for the Invoke call below. The lambda built from it captures the label
        /// chosen by the switch, so only the text travels as the Invoke argument.
        /// </summary>
        private delegate void _SafeSetOrderTextCall(string strText);
        /// <summary>
        /// Sets the order label of display row 1, 2 or 3 from any thread. Every caller passes a row
        /// from 1 to 3. Any other value leaves lbOrder null, and the InvokeRequired check then
        /// throws NullReferenceException. Callers pass either an order string from the record
        /// arrays or an empty string to clear the row.
        /// </summary>
        private void safeSetOrderText(int iOrderIndex, string strText)
        {
            Label lbOrder = null;
            switch (iOrderIndex)
            {
                case 1: lbOrder = lbOrder1; break;
                case 2: lbOrder = lbOrder2; break;
                case 3: lbOrder = lbOrder3; break;
            }

            // For the operate types P3B and P5B, an order is stored as two parts joined by '|'.
            // Only the part before the first '|' is displayed, while the upload code sends the
            // part after it as baleno. Example: A12|7 is shown as A12. Text without '|' is shown
            // unchanged, and that includes the empty string used to clear rows.
            if (strOperateType == "P3B" || strOperateType == "P5B")
            {
                string strTemp = "";
                int iTemp = -1;
                iTemp = strText.IndexOf("|");
                if (iTemp != -1)
                {
                    strTemp = strText.Substring(0, iTemp);
                    string strTemp1 = strText.Substring(iTemp + 1, strText.Length - iTemp - 1);
                    strText = strTemp;
                }
            }
            // InvokeRequired is true when this is called from the loader or upload thread. Invoke
            // is synchronous, so the worker waits until the UI thread has applied the text. Row
            // updates therefore appear in the order the worker issues them.
            if (lbOrder.InvokeRequired)
            {
                _SafeSetOrderTextCall d = new _SafeSetOrderTextCall(
                                         (strtext) =>
                                         { lbOrder.Text = strtext; }
                                                                   );
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                lbOrder.Text = strText;
            }
        }

        /// <summary>
        /// Delegate for the cross-thread path of safeSetStateText. Its lambda repeats the
        /// text-and-colour mapping of the direct path.
        /// </summary>
        private delegate void _SafeSetStateTextCall(string strText);
        /// <summary>
        /// Sets and colours the state button of row 1, 2 or 3. It accepts both the one-letter codes
        /// stored in the log and the Chinese words already shown on screen. S and 成功 (success)
        /// become green 成功, F and 失败 (failure) become red 失败, 0 and 未上传 (not uploaded) become black
        /// 未上传, and 正在上传 (uploading) turns blue. Any other text, such as the empty string used to
        /// clear a row, is shown as given and keeps the previous colour. ManualHttpRequest reads
        /// these words back from the button, so they must stay in step with its checks.
        /// </summary>
        private void safeSetStateText(int iStateIndex, string strText)
        {
            Button bState = null;
            switch (iStateIndex)
            {
                case 1: bState = bState1; break;
                case 2: bState = bState2; break;
                case 3: bState = bState3; break;
            }

            if (bState.InvokeRequired)
            {
                _SafeSetStateTextCall d = new _SafeSetStateTextCall(
                                         (strtext) =>
                                         {
                                             bState.Text = strtext;
                                             // The switch runs after the raw text has been
                                             // assigned, so a one-letter code is replaced by its
                                             // word within the same UI call. This mapping and the
                                             // one on the direct path below must be kept
                                             // identical.
                                             switch (strtext)
                                             {
                                                 case "S":
                                                     {
                                                         bState.Text = "成功";
                                                         bState.ForeColor = Color.Green;
                                                         break;
                                                     }
                                                 case "成功":
                                                     {
                                                         bState.ForeColor = Color.Green;
                                                         break;
                                                     }
                                                 case "F":
                                                     {
                                                         bState.Text = "失败";
                                                         bState.ForeColor = Color.Red;
                                                         break;
                                                     }
                                                 case "失败":
                                                     {
                                                         bState.ForeColor = Color.Red;
                                                         break;
                                                     }
                                                 // The log holds 0 for a record that has never been
                                                 // sent. It is shown as 未上传 in black.
                                                 case "0":
                                                     {
                                                         bState.Text = "未上传";
                                                         bState.ForeColor = Color.Black;
                                                         break;
                                                     }
                                                 case "未上传":
                                                     {
                                                         bState.ForeColor = Color.Black;
                                                         break;
                                                     }
                                                 // The upload paths set 正在上传 just before each request
                                                 // and replace it with 成功 or 失败 once the reply is
                                                 // handled.
                                                 case "正在上传":
                                                     {
                                                         bState.ForeColor = Color.Blue;
                                                         break;
                                                     }
                                             }
                                         }
                                                                   );
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                // Direct path when the caller is already on the UI thread, for example the button
                // handlers and ManualHttpRequest. It applies the same mapping as the lambda above.
                bState.Text = strText;
                switch (strText)
                {
                    case "S":
                        {
                            bState.Text = "成功";
                            bState.ForeColor = Color.Green;
                            break;
                        }
                    case "成功":
                        {
                            bState.ForeColor = Color.Green;
                            break;
                        }
                    case "F":
                        {
                            bState.Text = "失败";
                            bState.ForeColor = Color.Red;
                            break;
                        }
                    case "失败":
                        {
                            bState.ForeColor = Color.Red;
                            break;
                        }
                    case "0":
                        {
                            bState.Text = "未上传";
                            bState.ForeColor = Color.Black;
                            break;
                        }
                    case "未上传":
                        {
                            bState.ForeColor = Color.Black;
                            break;
                        }
                    case "正在上传":
                        {
                            bState.ForeColor = Color.Blue;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Delegate for the cross-thread path of safeSetReturnCodeText.
        /// </summary>
        private delegate void _SafeSetReturnCodeTextCall(string strText);
        /// <summary>
        /// Sets the wide label under row 1, 2 or 3. Despite the name, callers pass the record's
        /// error text or the errorinfo of a fresh reply, not the six-character code.
        /// HttpStatisticsThread also writes its loading notice, or an exception message, into row
        /// 1. The row clearing in RefrashData replaces the notice when loading succeeds.
        /// </summary>
        private void safeSetReturnCodeText(int iReturnCodeIndex, string strText)
        {
            Label bReturnCode = null;
            switch (iReturnCodeIndex)
            {
                case 1: bReturnCode = lbReturnCode1; break;
                case 2: bReturnCode = lbReturnCode2; break;
                case 3: bReturnCode = lbReturnCode3; break;
            }

            if (bReturnCode.InvokeRequired)
            {
                _SafeSetReturnCodeTextCall d = new _SafeSetReturnCodeTextCall(
                                         (strtext) =>
                                         { bReturnCode.Text = strtext; }
                                                                   );
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                bReturnCode.Text = strText;
            }
        }

        /// <summary>
        /// Delegate for the cross-thread path of safeSetTimeText.
        /// </summary>
        private delegate void _SafeSetTimeTextCall(string strText);
        /// <summary>
        /// Sets the text box of row 1, 2 or 3. InitializeComponent creates these boxes with Visible
        /// false. Callers write either an empty string or a record's character address in the log.
        /// Only the first-page draws fill the box; TurnToPage and the page buttons clear it.
        /// </summary>
        private void safeSetTimeText(int iOrderIndex, string strText)
        {
            TextBox tbTime = null;
            switch (iOrderIndex)
            {
                case 1: tbTime = tbTime1; break;
                case 2: tbTime = tbTime2; break;
                case 3: tbTime = tbTime3; break;
            }

            if (tbTime.InvokeRequired)
            {
                _SafeSetTimeTextCall d = new _SafeSetTimeTextCall(
                                         (strtext) =>
                                         { tbTime.Text = strtext; }
                                                                   );
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                tbTime.Text = strText;
            }
        }

        /// <summary>
        /// Delegate for the cross-thread path of safeSetAllOrderNumberText.
        /// </summary>
        private delegate void _SafeSetAllOrderNumberTextCall(string strText);
        /// <summary>
        /// Shows the total line. Every caller builds it as 合计： (total), a count and 单 (orders),
        /// with the count taken from the list of the current view.
        /// </summary>
        private void safeSetAllOrderNumberText(string strText)
        {
            if (this.lbAllOrderNumber.InvokeRequired)
            {
                _SafeSetAllOrderNumberTextCall d = new _SafeSetAllOrderNumberTextCall(
                                         (strtext) =>
                                         { lbAllOrderNumber.Text = strtext; }
                                                                   );
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbAllOrderNumber.Text = strText;
            }
        }

        /// <summary>
        /// Delegate for the cross-thread path of safeSetPageNumberText.
        /// </summary>
        private delegate void _SafeSetPageNumberTextCall(string strText);
        /// <summary>
        /// Shows the page indicator. Callers pass 第n/m页 (page n of m), 第0/0页 after a search with no
        /// match, or an empty string when the current view is empty.
        /// </summary>
        private void safeSetPageNumberText(string strText)
        {
            if (this.lbPageNumber.InvokeRequired)
            {
                _SafeSetPageNumberTextCall d = new _SafeSetPageNumberTextCall(
                                         (strtext) =>
                                         { this.lbPageNumber.Text = strtext; }
                                                                   );
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                this.lbPageNumber.Text = strText;
            }
        }

        /// <summary>
        /// Delegate for enabling the previous-page button from a worker thread.
        /// </summary>
        private delegate void _SafeSetPageUEnableCall(bool bEnable);
        /// <summary>
        /// Enables or disables btnPageU (previous page) from any thread. btnPageU_Click does not
        /// check the lower bound itself, so this must be false whenever iCurrentPage is 1.
        /// </summary>
        private void safeSetPageUEnable(bool bEnable)
        {
            if (this.btnPageU.InvokeRequired)
            {
                _SafeSetPageUEnableCall d = new _SafeSetPageUEnableCall(
                                         (benable) =>
                                         { this.btnPageU.Enabled = benable; }
                                                                   );
                this.Invoke(d, new object[] { bEnable });
            }
            else
            {
                this.btnPageU.Enabled = bEnable;
            }
        }

        /// <summary>
        /// Delegate for enabling the next-page button from a worker thread.
        /// </summary>
        private delegate void _SafeSetPageDEnableCall(bool bEnable);
        /// <summary>
        /// Enables or disables btnPageD (next page) from any thread. It must be false on the last
        /// page, because btnPageD_Click does not compare against iAllPage.
        /// </summary>
        private void safeSetPageDEnable(bool bEnable)
        {
            if (this.btnPageD.InvokeRequired)
            {
                _SafeSetPageDEnableCall d = new _SafeSetPageDEnableCall(
                                         (benable) =>
                                         { this.btnPageD.Enabled = benable; }
                                                                   );
                this.Invoke(d, new object[] { bEnable });
            }
            else
            {
                this.btnPageD.Enabled = bEnable;
            }
        }

        /// <summary>
        /// Argument-free delegate used to close the form from the quit thread.
        /// </summary>
        private delegate void _SafeQuitCall();
        /// <summary>
        /// Closes the form on the UI thread. QuitThread is its only caller, once
        /// Win32Api.mQuitEvent is set.
        /// </summary>
        private void safeQuit()
        {
            if (this.InvokeRequired)
            {
                _SafeQuitCall d = new _SafeQuitCall(
                                         () =>
                                         { this.Close(); }
                                                                   );
                this.Invoke(d, new object[] { });
            }
            else
            {
                this.Close();
            }
        }
        /// <summary>
        /// 线程
        /// </summary>
        private Thread thTRDQuit = null;

        /// <summary>
        /// 操作类型
        /// </summary>
        private string strOperateType = "";

        /// <summary>
        /// 操作员卡号
        /// </summary>
        private string strUserName = "";

        /// <summary>
        /// 操作员密码
        /// </summary>
        private string strAuthToken = "";

        /// <summary>
        /// 操作员名称
        /// </summary>
        private string strRealName = "";

        /// <summary>
        /// 操作网点名称
        /// </summary>
        private string strBranchName = "";

        /// <summary>
        /// 批次号关键字
        /// </summary>
        private string strBatchNoKey = "";

        /// <summary>
        /// 表单参数
        /// </summary>
        private string strParam = "";

        /// <summary>
        /// 脱机列表是否准备就绪
        /// </summary>
        private bool bOfflineListReady = false;

        /// <summary>
        /// 脱机日志文件列表
        /// </summary>
        private string[] pstrOfflineDataFile = null;

        /// <summary>
        /// 总文件个数
        /// </summary>
        private int iFileNum = 0;

        /// <summary>
        /// 脱机数据索引列表
        /// </summary>
        private int[] piOfflineDataIndex = null;

        /// <summary>
        /// 脱机数据地址列表
        /// </summary>
        private int[] piOfflineDataAddress = null;

        /// <summary>
        /// 脱机数据列表
        /// </summary>
        private string[] pstrOfflineData = null;

        /// <summary>
        /// 订单号列表
        /// </summary>
        private string[] pstrOfflineDataOrder = null;

        /// <summary>
        /// 订单状态列表
        /// </summary>
        private string[] pstrOfflineDataState = null;

        /// <summary>
        /// 回复码列表
        /// </summary>
        private string[] pstrOfflineDataReturnCode = null;

        /// <summary>
        /// 异常信息列表
        /// </summary>
        private string[] pstrOfflineDataErrorInfo = null;

        /// <summary>
        /// 成功上传的脱机数据方式列表
        /// </summary>
        private string[] pstrSuccessOfflineDataTime = null;

        /// <summary>
        /// 成功上传的脱机订单号列表
        /// </summary>
        private string[] pstrSuccessOfflineDataOrder = null;

        /// <summary>
        /// 成功上传的脱机订单状态列表
        /// </summary>
        private string[] pstrSuccessOfflineDataState = null;

        /// <summary>
        /// 成功上传的脱机回复码列表
        /// </summary>
        private string[] pstrSuccessOfflineDataReturnCode = null;

        /// <summary>
        /// 成功上传的脱机异常信息列表
        /// </summary>
        private string[] pstrSuccessOfflineDataErrorInfo = null;

        /// <summary>
        /// 上传失败的脱机数据索引列表
        /// </summary>
        private int[] piFailOfflineDataIndex = null;

        /// <summary>
        /// 上传失败的脱机数据方式列表
        /// </summary>
        private int[] piFailOfflineDataAddress = null;

        /// <summary>
        /// 上传失败的脱机数据方式列表
        /// </summary>
        private string[] pstrFailOfflineDataTime = null;

        /// <summary>
        /// 上传失败的脱机订单号列表
        /// </summary>
        private string[] pstrFailOfflineDataOrder = null;

        /// <summary>
        /// 上传失败的脱机订单状态列表
        /// </summary>
        private string[] pstrFailOfflineDataState = null;

        /// <summary>
        /// 上传失败的脱机回复码列表
        /// </summary>
        private string[] pstrFailOfflineDataReturnCode = null;

        /// <summary>
        /// 上传失败的脱机异常信息列表
        /// </summary>
        private string[] pstrFailOfflineDataErrorInfo = null;

        /// <summary>
        /// 尚未上传的脱机数据索引列表
        /// </summary>
        private int[] piNoRequestOfflineDataIndex = null;

        /// <summary>
        /// 尚未上传的脱机数据方式列表
        /// </summary>
        private int[] piNoRequestOfflineDataAddress = null;

        /// <summary>
        /// 尚未上传的脱机数据方式列表
        /// </summary>
        private string[] pstrNoRequestOfflineDataTime = null;

        /// <summary>
        /// 尚未上传的脱机订单号列表
        /// </summary>
        private string[] pstrNoRequestOfflineDataOrder = null;

        /// <summary>
        /// 尚未上传的脱机订单状态列表
        /// </summary>
        private string[] pstrNoRequestOfflineDataState = null;

        /// <summary>
        /// 尚未上传的脱机回复码列表
        /// </summary>
        private string[] pstrNoRequestOfflineDataReturnCode = null;

        /// <summary>
        /// 尚未上传的脱机异常信息列表
        /// </summary>
        private string[] pstrNoRequestOfflineDataErrorInfo = null;

        /// <summary>
        /// 脱机数据条数
        /// </summary>
        private int iDataNum;

        /// <summary>
        /// 上传成功条数
        /// </summary>
        private int iSuccessNumber;

        /// <summary>
        /// 上传失败条数
        /// </summary>
        private int iFailNumber;

        /// <summary>
        /// 尚未上传条数
        /// </summary>
        private int iNoRequestNumber;

        /// <summary>
        /// 是否处于查询状态
        /// </summary>
        private bool bSearching;

        /// <summary>
        /// 查询结果条数
        /// </summary>
        private int iSearchNumber;
        /// <summary>
        /// Number of search matches in state 0. The three per-state search counts are kept apart
        /// from iSearchNumber, so a matching record with any other state letter adds only to
        /// iSearchNumber. Each count bounds its own search list and gives that filter's page count
        /// during a search.
        /// </summary>
        private int iSearchNoRequestNumber;
        /// <summary>
        /// Number of search matches in state S. It bounds the pstrSearchSuccess lists and sets the
        /// page count of filter 1 while a search is active.
        /// </summary>
        private int iSearchSuccessNumber;
        /// <summary>
        /// Number of search matches in state F. It bounds piSearchFailOfflineDataIndex and its
        /// parallel lists, and the upload thread stops its fail loop against it.
        /// </summary>
        private int iSearchFailNumber;

        /// <summary>
        /// 查询结果列表
        /// </summary>
        private int[] piSearchOfflineDataIndex;
        /// <summary>
        /// Character address in the log of each search match, parallel to piSearchOfflineDataIndex.
        /// Entry k of every pstrSearchOfflineData* list describes the same record as entry k here.
        /// </summary>
        private int[] piSearchOfflineDataAddress;
        private string[] pstrSearchOfflineData;
        /// <summary>
        /// Order text of each search match, including any '|' part for P3B and P5B.
        /// </summary>
        private string[] pstrSearchOfflineDataOrder;
        /// <summary>
        /// State letter (0, S or F) of each search match at the time the lists were built. The
        /// upload thread reads pstrOfflineDataState through the master index instead, because the
        /// master list is the one it updates before each reload.
        /// </summary>
        private string[] pstrSearchOfflineDataState;
        /// <summary>
        /// Six-character code field of each search match, read from characters 4 to 9 of the
        /// record.
        /// </summary>
        private string[] pstrSearchOfflineDataReturnCode;
        /// <summary>
        /// Error text of each search match. This is what the rows show in their wide label.
        /// </summary>
        private string[] pstrSearchOfflineDataErrorInfo;

        /// <summary>
        /// 查询结果中上传成功的列表
        /// </summary>
        private string[] pstrSearchSuccessOfflineDataTime;
        /// <summary>
        /// Order, state and error text of the search matches in state S. The success lists keep no
        /// master index or address, so rows drawn from them leave iIndex at 0.
        /// </summary>
        private string[] pstrSearchSuccessOfflineDataOrder;
        private string[] pstrSearchSuccessOfflineDataState;
        private string[] pstrSearchSuccessOfflineDataReturnCode;
        private string[] pstrSearchSuccessOfflineDataErrorInfo;

        /// <summary>
        /// 查询结果中上传失败的列表
        /// </summary>
        private int[] piSearchFailOfflineDataIndex;
        /// <summary>
        /// Master index of each search match in state F, parallel to the other pstrSearchFail
        /// lists. The upload thread and the row buttons reach the record through this index.
        /// </summary>
        private int[] piSearchFailOfflineDataAddress;
        /// <summary>
        /// Character address of each failed search match, shown in the hidden time box on
        /// first-page draws.
        /// </summary>
        private string[] pstrSearchFailOfflineDataTime;
        private string[] pstrSearchFailOfflineDataOrder;
        private string[] pstrSearchFailOfflineDataState;
        private string[] pstrSearchFailOfflineDataReturnCode;
        private string[] pstrSearchFailOfflineDataErrorInfo;

        /// <summary>
        /// 查询结果中尚未上传的列表
        /// </summary>
        private int[] piSearchNoRequestOfflineDataIndex;
        /// <summary>
        /// Master index of each search match still in state 0. In filter 3 during a search, the
        /// upload thread sends the records listed here.
        /// </summary>
        private int[] piSearchNoRequestOfflineDataAddress;
        /// <summary>
        /// Character address of each not-uploaded search match.
        /// </summary>
        private string[] pstrSearchNoRequestOfflineDataTime;
        private string[] pstrSearchNoRequestOfflineDataOrder;
        private string[] pstrSearchNoRequestOfflineDataState;
        private string[] pstrSearchNoRequestOfflineDataReturnCode;
        private string[] pstrSearchNoRequestOfflineDataErrorInfo;

        /// <summary>
        /// 上传线程
        /// </summary>
        private Thread thTRDRequest;

        /// <summary>
        /// 统计线程
        /// </summary>
        private Thread thTRDStatistics;

        /// <summary>
        /// 选中的脱机文件索引
        /// </summary>
        private int iSelectedFileIndex;

        /// <summary>
        /// 选中的上传状态索引
        /// </summary>
        private int iSelectedStateIndex;

        /// <summary>
        /// 当前页
        /// </summary>
        private int iCurrentPage;

        /// <summary>
        /// 总页数
        /// </summary>
        private int iAllPage;

        /// <summary>
        /// 当前页各行对应的数据索引
        /// </summary>
        private int[] iIndex;

        /// <summary>
        /// 是否正在上传
        /// </summary>
        private bool bRequesting;

        /// <summary>
        /// 脱机数据目录
        /// </summary>
        private string strOffLineDataDir;

        /// <summary>
        /// 查询的订单号
        /// </summary>
        private string strSearchOrderNumber = "";

        /// <summary>
        /// Designer container, disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Keeps the session values passed by the caller. strUrlHeader is stored as strParam, the
        /// prefix to which each order (and, for P3B and P5B, the baleno part) is appended to form
        /// the request text. strBatchNoK and strAToken are passed unchanged to every
        /// Win32Api.HttpSubmitRequest call. strOType decides which log files are listed and whether
        /// orders are split at '|'.
        /// </summary>
        public LoadOffLineDataForm(string strOType, string strUName, string strAToken,
            string strRName, string strBName, string strFormTitle,string strBatchNoK,string strUrlHeader)
        {
            InitializeComponent();
            strOperateType = strOType;
            strUserName = strUName;
            strAuthToken = strAToken;
            strRealName = strRName;
            strBranchName = strBName;
            strBatchNoKey = strBatchNoK;
            strParam = strUrlHeader;
            // The title gets four leading spaces. The footer label joins Win32Api.strCompanyInfo,
            // the branch name and the operator name with single spaces.
            lBLoadOffLineDataTitle.Text = "    " + strFormTitle;
            this.lbNameAndBranch.Text = Win32Api.strCompanyInfo + " " + strBName + " " + strRName;
            // The log folder depends on Win32Api.strDeviceType. One listed device type uses a
            // folder on the storage card, while the other listed value and every unlisted value
            // share the other folder. The path keeps its trailing backslash because file names are
            // appended to it directly.
            switch (Win32Api.strDeviceType)
            {
                case "UROVO": strOffLineDataDir = "\\ResidentFlash\\CALMEVIA30OFFLINELOG\\"; break;
                case "SEUIC": strOffLineDataDir = "\\Storage Card\\CALMEVIA30OFFLINELOG\\"; break;

                default:
                    {
                        strOffLineDataDir = "\\ResidentFlash\\CALMEVIA30OFFLINELOG\\";
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs once when the form loads. It sets the picture resources, allocates the three-entry
        /// iIndex, selects the first item of both combo boxes and starts the quit thread.
        /// </summary>
        private void LoadOffLineDataForm_Load(object sender, EventArgs e)
        {
            this.pBLoadOffLineDataForm.Image = CALMEVIA.Properties.Resources.calmevia_bg_load_off_line_data;//背景图片
            pBUploadOfflineData.Image = CALMEVIA.Properties.Resources.calmevia_upload_data;
            pbOfflineDataDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            pbUploadDataDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;//上传记录
            pBSearchOrder.Image = CALMEVIA.Properties.Resources.calmevia_bg_check_upload_data_search;//上传记录
            pBAllOrder.Image = CALMEVIA.Properties.Resources.calmevia_bg_check_upload_data_all;//上传记录
            tBSearchOrder.Focus();
            // iIndex must exist before the SelectedIndex assignments below. Setting
            // cbUploadDataState fires its SelectedIndexChanged handler, which writes iIndex while
            // it clears the rows.
            iIndex = new int[3];
            // Changing the selection to 0 runs cbUploadDataState_SelectedIndexChanged. With no
            // file loaded iDataNum is 0, so the handler shows 合计：0 单 and empty rows.
            this.cbUploadDataState.SelectedIndex = 0;
            // Index 0 of cbOfflineData is the placeholder item, so its handler only hides the
            // search and show-all pictures.
            this.cbOfflineData.SelectedIndex = 0;
            pBUploadOfflineData.Focus();
            // As a background thread, the quit thread does not keep the process alive while it
            // waits in WaitOne.
            thTRDQuit = new Thread(new ThreadStart(this.QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }

        /// <summary>
        /// Blocks on Win32Api.mQuitEvent and closes the form once any part of the program signals
        /// it. Escape aborts this thread before closing the form, so the wait does not outlive the
        /// form.
        /// </summary>
        private void QuitThread()
        {
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so these keys reach the form even while the
        /// search box has focus. Enter runs an order search, Escape closes the form, and F11 and
        /// F12 both toggle the soft input panel.
        /// </summary>
        private void LoadOffLineDataForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Enter repeats the steps of pBSearchOrder_Click. A change to the search must be
                // made in both places and kept in line with the match test in RefrashData.
                case Keys.Enter:
                    {
                        tBSearchOrder.Focus();
                        // An empty box only clears strSearchOrderNumber. bSearching and the rows
                        // on screen stay as they were until the next search or show-all.
                        if (tBSearchOrder.Text == "")
                        {
                            strSearchOrderNumber = "";
                            break;
                        }
                        // Item 0 is the placeholder. With no file loaded there are no record
                        // arrays to search, so the operator is asked to choose a file first.
                        if (this.cbOfflineData.SelectedIndex == 0)
                        {
                            MessageErrorInfoForm mform = new MessageErrorInfoForm("请选择脱机数据", "",
                                "确定", "");
                            mform.Location = new Point(20, 89);
                            mform.ShowDialog();
                            break;
                        }
                        // The search text is kept in strSearchOrderNumber so that RefrashData can
                        // rebuild the search lists after each upload or reload.
                        strSearchOrderNumber = tBSearchOrder.Text;
                        iSearchNumber = 0;
                        iSearchNoRequestNumber = 0;
                        iSearchSuccessNumber = 0;
                        iSearchFailNumber = 0;
                        // If the filter was not already 0, this fires
                        // cbUploadDataState_SelectedIndexChanged, which redraws from the lists
                        // that exist before this search. The code below then overwrites that
                        // display.
                        this.cbUploadDataState.SelectedIndex = 0;
                        // The first pass only counts, so the arrays below can be allocated at
                        // their exact sizes. A record matches when its order equals the text, or
                        // starts with the text followed by '|'. Example: the text A12 matches A12
                        // and A12|7, but not A123 or B|A12.
                        for (int i = 0; i < iDataNum; i++)
                        {
                            if (pstrOfflineDataOrder[i] == tBSearchOrder.Text || pstrOfflineDataOrder[i].IndexOf(tBSearchOrder.Text + "|") == 0)
                            {
                                iSearchNumber++;
                                // Only the letters 0, S and F are counted by state. A record with
                                // another letter still counts in iSearchNumber.
                                switch (pstrOfflineDataState[i])
                                {
                                    case "0": { iSearchNoRequestNumber++; break; }
                                    case "S": { iSearchSuccessNumber++; break; }
                                    case "F": { iSearchFailNumber++; break; }
                                }
                            }
                        }
                        if (iSearchNumber > 0)
                        {
                            // From here on, paging, filtering and uploads read the search lists
                            // instead of the full lists.
                            bSearching = true;

                            // These arrays are allocated at exactly iSearchNumber entries. The
                            // next RefrashData replaces them with arrays sized for the whole file
                            // and tracks the used part with the counters.
                            pstrSearchOfflineData = new string[iSearchNumber];
                            pstrSearchOfflineDataState = new string[iSearchNumber];
                            pstrSearchOfflineDataReturnCode = new string[iSearchNumber];
                            pstrSearchOfflineDataOrder = new string[iSearchNumber];
                            pstrSearchOfflineDataErrorInfo = new string[iSearchNumber];
                            piSearchOfflineDataAddress = new int[iSearchNumber];
                            piSearchOfflineDataIndex = new int[iSearchNumber];

                            // The second pass copies the matches in file order. j counts the
                            // entries written, and it ends at iSearchNumber because the match test
                            // is the same as in the first pass.
                            for (int i = 0, j = 0; i < iDataNum; i++)
                            {
                                if (pstrOfflineDataOrder[i] == tBSearchOrder.Text || pstrOfflineDataOrder[i].IndexOf(tBSearchOrder.Text + "|") == 0)
                                {
                                    piSearchOfflineDataIndex[j] = piOfflineDataIndex[i];
                                    piSearchOfflineDataAddress[j] = piOfflineDataAddress[i];
                                    pstrSearchOfflineDataOrder[j] = pstrOfflineDataOrder[i];
                                    pstrSearchOfflineDataState[j] = pstrOfflineDataState[i];
                                    pstrSearchOfflineDataReturnCode[j] = pstrOfflineDataReturnCode[i];
                                    pstrSearchOfflineDataErrorInfo[j] = pstrOfflineDataErrorInfo[i];
                                    j++;
                                }
                            }

                            // Per-state lists are sized from the first-pass counts. The success
                            // group gets no index or address array.
                            pstrSearchSuccessOfflineDataTime = new string[iSearchSuccessNumber];
                            pstrSearchSuccessOfflineDataOrder = new string[iSearchSuccessNumber];
                            pstrSearchSuccessOfflineDataState = new string[iSearchSuccessNumber];
                            pstrSearchSuccessOfflineDataReturnCode = new string[iSearchSuccessNumber];
                            pstrSearchSuccessOfflineDataErrorInfo = new string[iSearchSuccessNumber];

                            piSearchFailOfflineDataIndex = new int[iSearchFailNumber];
                            piSearchFailOfflineDataAddress = new int[iSearchFailNumber];
                            pstrSearchFailOfflineDataTime = new string[iSearchFailNumber];
                            pstrSearchFailOfflineDataOrder = new string[iSearchFailNumber];
                            pstrSearchFailOfflineDataState = new string[iSearchFailNumber];
                            pstrSearchFailOfflineDataReturnCode = new string[iSearchFailNumber];
                            pstrSearchFailOfflineDataErrorInfo = new string[iSearchFailNumber];

                            piSearchNoRequestOfflineDataIndex = new int[iSearchNoRequestNumber];
                            piSearchNoRequestOfflineDataAddress = new int[iSearchNoRequestNumber];
                            pstrSearchNoRequestOfflineDataTime = new string[iSearchNoRequestNumber];
                            pstrSearchNoRequestOfflineDataOrder = new string[iSearchNoRequestNumber];
                            pstrSearchNoRequestOfflineDataState = new string[iSearchNoRequestNumber];
                            pstrSearchNoRequestOfflineDataReturnCode = new string[iSearchNoRequestNumber];
                            pstrSearchNoRequestOfflineDataErrorInfo = new string[iSearchNoRequestNumber];

                            // Splits the matches by state. j, k and m are the next write positions
                            // in the not-uploaded, success and failure lists. A state other than
                            // 0, S or F is not copied into any of them.
                            for (int i = 0, j = 0, k = 0, m = 0; i < iSearchNumber; i++)
                            {
                                switch (pstrSearchOfflineDataState[i])
                                {
                                    case "0":
                                        {
                                            piSearchNoRequestOfflineDataIndex[j] = piSearchOfflineDataIndex[i];
                                            piSearchNoRequestOfflineDataAddress[j] = piSearchOfflineDataAddress[i];
                                            pstrSearchNoRequestOfflineDataOrder[j] = pstrSearchOfflineDataOrder[i];
                                            pstrSearchNoRequestOfflineDataState[j] = pstrSearchOfflineDataState[i];
                                            pstrSearchNoRequestOfflineDataReturnCode[j] = pstrSearchOfflineDataReturnCode[i];
                                            pstrSearchNoRequestOfflineDataErrorInfo[j] = pstrSearchOfflineDataErrorInfo[i];
                                            j++;
                                            break;
                                        }
                                    case "S":
                                        {
                                            pstrSearchSuccessOfflineDataOrder[k] = pstrSearchOfflineDataOrder[i];
                                            pstrSearchSuccessOfflineDataState[k] = pstrSearchOfflineDataState[i];
                                            pstrSearchSuccessOfflineDataReturnCode[k] = pstrSearchOfflineDataReturnCode[i];
                                            pstrSearchSuccessOfflineDataErrorInfo[k] = pstrSearchOfflineDataErrorInfo[i];
                                            k++;
                                            break;
                                        }
                                    case "F":
                                        {
                                            piSearchFailOfflineDataIndex[m] = piSearchOfflineDataIndex[i];
                                            piSearchFailOfflineDataAddress[m] = piSearchOfflineDataAddress[i];
                                            pstrSearchFailOfflineDataOrder[m] = pstrSearchOfflineDataOrder[i];
                                            pstrSearchFailOfflineDataState[m] = pstrSearchOfflineDataState[i];
                                            pstrSearchFailOfflineDataReturnCode[m] = pstrSearchOfflineDataReturnCode[i];
                                            pstrSearchFailOfflineDataErrorInfo[m] = pstrSearchOfflineDataErrorInfo[i];
                                            m++;
                                            break;
                                        }
                                }
                            }

                            // The total counts every match, which agrees with filter 0 selected
                            // above.
                            safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单");


                            // Pages hold three rows, so the page count is rounded up. Example: 7
                            // matches give 7 / 3 + 1 = 3 pages, and 6 matches give 6 / 3 = 2.
                            iCurrentPage = 1;
                            if (iSearchNumber % 3 == 0)
                            {
                                iAllPage = iSearchNumber / 3;
                            }
                            else
                            {
                                iAllPage = iSearchNumber / 3 + 1;
                            }

                            // Both buttons start disabled. Only btnPageD is enabled when there is
                            // a second page, because the display starts on page 1.
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);

                            if (iAllPage > 1)
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(true);
                            }
                            safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");

                            // All three rows and their iIndex entries are cleared before drawing,
                            // so rows past the last match stay empty.
                            for (int i = 0; i < 3; i++)
                            {
                                iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }

                            //显示当前数据
                            for (int i = 0; i < iSearchNumber; i++)
                            {
                                // Only the first three matches are drawn. Each row stores its
                                // master index in iIndex for ManualHttpRequest and writes its
                                // character address to the hidden time box.
                                if (i >= 3) { break; }
                                iIndex[i] = piSearchOfflineDataIndex[i];
                                safeSetTimeText(i + 1, piSearchOfflineDataAddress[i].ToString());
                                safeSetOrderText(i + 1, pstrSearchOfflineDataOrder[i]);
                                safeSetStateText(i + 1, pstrSearchOfflineDataState[i]);
                                safeSetReturnCodeText(i + 1, pstrSearchOfflineDataErrorInfo[i]);

                            }
                            return;
                        }
                        else
                        {
                            // No match: the total is 0 and the page text is 第0/0页. bSearching is
                            // left unchanged, so paging and filtering keep using whichever lists
                            // were active before.
                            safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单");
                            safeSetPageNumberText("第0/0页");
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            for (int i = 0; i < 3; i++)
                            {
                                iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            return;
                        }
                    }
                // Escape closes the form unless an upload thread is running.
                case Keys.Escape:
                    {
                        //你按下escape键了
                        if (bRequesting)
                        {
                            MessageErrorInfoForm mform = new MessageErrorInfoForm("正在上传脱机数据，请稍候",
                                "", "确定", "");
                            mform.Location = new Point(20, 89);
                            mform.ShowDialog();
                            break;
                        }

                        // The quit thread is aborted first, so a later signal on
                        // Win32Api.mQuitEvent cannot call safeQuit on a closed form.
                        thTRDQuit.Abort();
                        this.Close();
                        break;
                    }
                // Each press flips the soft input panel through Win32Api.SipShowIM and records the
                // new state in the shared flag Win32Api.bSIP, so the next press knows which way to
                // switch.
                case Keys.F11:
                    {
                        if (!Win32Api.bSIP)
                        {
                            Win32Api.SipShowIM(Win32Api.SIPF_ON);
                            Win32Api.bSIP = true;
                        }
                        else
                        {
                            Win32Api.SipShowIM(Win32Api.SIPF_OFF);
                            Win32Api.bSIP = false;
                        }
                        break;
                    }
                // Same toggle as F11.
                case Keys.F12:
                    {
                        if (!Win32Api.bSIP)
                        {
                            Win32Api.SipShowIM(Win32Api.SIPF_ON);
                            Win32Api.bSIP = true;
                        }
                        else
                        {
                            Win32Api.SipShowIM(Win32Api.SIPF_OFF);
                            Win32Api.bSIP = false;
                        }
                        break;
                    }
            }
        }

        #region "获取脱机日志文件信息"
        /// <summary>
        /// 获取脱机日志文件信息
        /// </summary>
        private bool GetOfflineList()
        {
            // This builds the file list once. It adds a combo item and an array slot for each log
            // whose name starts with the operate type and "_" and that holds at least one
            // CRLF-terminated line.
            // FileInfo.FullName is absolute, so the folder is compared in the same form.
            string strDataDir = Path.GetFullPath(strOffLineDataDir);
            // For each matching file below, strDate receives the file name without its last four
            // characters, and strTime receives that name without its first four.
            string strDate = "";
            string strTime = "";

            // Stays true unless an exception is caught. When it is false, cbOfflineData_GotFocus
            // and pbOfflineDataDown_Click leave bOfflineListReady false and scan again on the next
            // focus or click.
            bool bFunResult = true;

            try
            {
                if (!Directory.Exists(strDataDir))
                {
                    // A missing folder is created and left empty. The method still returns true,
                    // so bOfflineListReady becomes true and this form does not scan the folder
                    // again.
                    Directory.CreateDirectory(strDataDir);
                }
                else
                {
                    iFileNum = 0;
                    // Removes every item after the placeholder at index 0. Combo index k (k >= 1)
                    // then maps to pstrOfflineDataFile[k - 1], the rule used by
                    // HttpSubmitRequestThread, ManualHttpRequest and RefrashData.
                    while (cbOfflineData.Items.Count > 1)
                    {
                        cbOfflineData.Items.RemoveAt(cbOfflineData.Items.Count - 1);
                    }
                    // The first pass over the folder only counts matching files, so
                    // pstrOfflineDataFile can be allocated before the second pass fills it.
                    string[] strDirs = Directory.GetFiles(strDataDir);
                    foreach (string strDir in strDirs)
                    {
                        FileInfo dir = new FileInfo(strDir);
                        if (dir.FullName.Contains(strDataDir + strOperateType + "_"))
                        {
                            // iFileNum is a field and is reset above, so a second call starts
                            // the count again.
                            iFileNum++;
                        }
                    }
                    if (iFileNum > 0)
                    {
                        // The array is sized by the number of matching files, but a slot is filled
                        // only when its file has at least one line. Skipped files leave null slots
                        // at the end. Combo items and slots advance together through iNum, so the
                        // index mapping still holds.
                        pstrOfflineDataFile = new string[iFileNum];
                        int iNum = 0;
                        foreach (string strDir in Directory.GetFiles(strDataDir))
                        {
                            FileInfo dir = new FileInfo(strDir);
                            if (dir.FullName.Contains(strDataDir + strOperateType + "_"))
                            {
                                strDate = dir.FullName.Remove(0, strDataDir.Length);
                                strDate = strDate.Substring(0, strDate.Length - 4);
                                strTime = dir.FullName.Remove(0, strDataDir.Length + 4);
                                strTime = strTime.Substring(0, strTime.Length - 4);
                                int iLineNum = 0;

                                string strLine = "";
                                // The whole file is read and decoded as UTF-16 little-endian, the
                                // encoding that the upload code also writes.
                                FileStream fs = new FileStream(dir.FullName, FileMode.Open);
                                fs.Seek(0, SeekOrigin.Begin);
                                // Both arrays are sized by the byte length. The decoder fills only
                                // the first half of charTemp, and the rest stays '\0', which never
                                // matches the line test.
                                byte[] byteTemp = new byte[dir.Length];
                                char[] charTemp = new char[dir.Length];
                                fs.Read(byteTemp, 0, (int)dir.Length);
                                Decoder dd = Encoding.Unicode.GetDecoder();
                                dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                fs.Close();
                                // Counts CRLF pairs, with i stepping over the '\n' after each
                                // match. Text after the last CRLF is not counted as a line.
                                // Example: a\r\nb\r\nc counts 2.
                                for (int i = 0; i < dir.Length; i++)
                                {
                                    if (charTemp[i] == '\r' && charTemp[i + 1] == '\n')
                                    {
                                        iLineNum++;
                                        strLine = "";
                                        i += 1;
                                    }
                                    else
                                    {
                                        strLine = strLine + charTemp[i];
                                    }
                                }
                                strLine = "";
                                // A file with no CRLF gets neither a combo item nor a filled slot,
                                // so it cannot be selected.
                                if (iLineNum > 0)
                                {
                                    // The item text is strTime, a comma, 共 (total) and the line
                                    // count, with every '@' shown as ':'. Example: strTime A@B and
                                    // 5 lines give A:B,共5.
                                    strLine = strTime + "," + "共" + iLineNum.ToString();
                                    strLine = strLine.Replace("@", ":");
                                    cbOfflineData.Items.Add(strLine);
                                    // The stored name is strDate with .txt appended, which equals
                                    // the original name when the file has a .txt extension. It is
                                    // later joined to strOffLineDataDir.
                                    pstrOfflineDataFile[iNum++] = strDate + ".txt";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the scan. Items already added stay in the combo box, and
                // false is returned.
                bFunResult = false;
            }
            return bFunResult;
        }
        #endregion

        /// <summary>
        /// Builds the file list the first time the combo box gets focus. After a successful scan,
        /// later focus events do nothing.
        /// </summary>
        private void cbOfflineData_GotFocus(object sender, EventArgs e)
        {
            if (!bOfflineListReady)
            {
                if (GetOfflineList())
                {
                    bOfflineListReady = true;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread whenever the file selection changes, including the selection made
        /// in the Load handler.
        /// </summary>
        private void cbOfflineData_SelectedIndexChanged(object sender, EventArgs e)
        {
            // iDataNum is cleared first. Until the loader thread finishes, a search started from
            // the UI thread then finds no records instead of reading the previous file's arrays.
            iDataNum = 0;
            tBSearchOrder.Focus();
            if (this.cbOfflineData.SelectedIndex == 0)
            {
                this.pBAllOrder.Visible = false;
                this.pBSearchOrder.Visible = false;
            }
            else
            {
                // The combo index is stored. Code that opens the file subtracts 1 to skip the
                // placeholder.
                iSelectedFileIndex = this.cbOfflineData.SelectedIndex;
                // Resets the filter to all records. If the filter was not 0, this fires its
                // handler, which redraws from the current lists before the new file is read.
                this.cbUploadDataState.SelectedIndex = 0;
                // Loading runs on a background thread so the UI stays responsive. A new thread is
                // started for each selection.
                thTRDStatistics = new Thread(new ThreadStart(this.HttpStatisticsThread));
                thTRDStatistics.IsBackground = true;
                thTRDStatistics.Start();
                // The search and show-all pictures are visible only while a file is selected.
                this.pBAllOrder.Visible = true;
                this.pBSearchOrder.Visible = true;

            }
        }

        /// <summary>
        /// Loads the chosen file on a worker thread and shows page 1 of it in the current filter.
        /// A search made on the previous file is dropped. A read or parse error is shown in row 1.
        /// </summary>
        private void HttpStatisticsThread()
        {
            // Row 1's wide label shows a loading notice until RefrashData clears and redraws the
            // rows.
            safeSetReturnCodeText(1, "    正在加载脱机数据，请稍候......");
            // bSearching and iCurrentPage are reset before RefrashData, so it draws page 1 of the
            // full list for the current filter.
            bSearching = false;
            iCurrentPage = 1;
            try
            {
                RefrashData();
            }
            catch (Exception ex)
            {
                // Nothing is shown once the form is closed; the thread then just ends.
                try { safeSetReturnCodeText(1, ex.Message); } catch (Exception) { }
            }
        }

        /// <summary>
        /// The arrow picture builds the file list if it is not ready. It then opens the drop-down
        /// by sending CB_SHOWDROPDOWN with wParam 1 to the combo box through Win32Api.SendMessage.
        /// </summary>
        private void pbOfflineDataDown_Click(object sender, EventArgs e)
        {
            tBSearchOrder.Focus();
            if (!bOfflineListReady)
            {
                if (GetOfflineList())
                {
                    bOfflineListReady = true;
                }
            }
            Win32Api.SendMessage(this.cbOfflineData.Handle, CB_SHOWDROPDOWN, 1, 0);
        }

        /// <summary>
        /// Starts the bulk upload of the selected file on a background thread.
        /// </summary>
        private void pBUploadOfflineData_Click(object sender, EventArgs e)
        {
            tBSearchOrder.Focus();
            // Index 0 is the placeholder, and without a file there is nothing to send. The dialog
            // says 请选择对应批次的订单 (choose the orders of the matching batch).
            if (this.cbOfflineData.SelectedIndex == 0)
            {
                MessageErrorInfoForm mform = new MessageErrorInfoForm("请选择对应批次的订单！", "", "确定", "");
                mform.Location = new Point(20, 89);
                mform.ShowDialog();
                return;
            }
            // A second press while an upload is running is ignored without a message.
            if (bRequesting)
            {
                return;
            }
            // Set before the thread starts, so a quick second press finds it. It blocks a second
            // upload, manual row uploads and Escape while the thread runs; both the thread's normal
            // and error exit clear it.
            bRequesting = true;
            thTRDRequest = new Thread(new ThreadStart(this.HttpSubmitRequestThread));
            thTRDRequest.IsBackground = true;
            thTRDRequest.Start();

        }

        private void pBCheckOfflineData_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sends every record of the current view that still needs sending, page by page, and
        /// writes each result back to the log. Which records are sent depends on bSearching and
        /// iSelectedStateIndex. Filter 0 sends rows in state 0 or F, filter 2 sends rows in F,
        /// filter 3 sends rows in 0, and filter 1 (success) sends nothing. RefrashData reloads the
        /// arrays after every send in filters 0 and 3, and after successes in filter 2. Every exit
        /// restores the page buttons and clears bRequesting.
        /// </summary>
        private void HttpSubmitRequestThread()
        {          
            string strOfflineDataFile = "";
            // fs is declared outside the try, so the catch can close a stream that a failed write
            // left open.
            FileStream fs = null;
            FileInfo dir = null;
            Decoder dd = null;
            // The file name is read once, before the loop. The combo index minus 1 gives the slot
            // in pstrOfflineDataFile, and every write below targets strOffLineDataDir plus this
            // name.
            strOfflineDataFile = pstrOfflineDataFile[iSelectedFileIndex - 1];

            try
            {
                // Both page buttons stay disabled for the whole run. RefrashData also leaves them
                // alone while bRequesting is true.
                safeSetPageDEnable(false);
                safeSetPageUEnable(false);
                // The loop bound is read from iAllPage on every pass. RefrashData can lower it
                // when sent records leave a filtered list.
                for (int i = 1; i <= this.iAllPage; i++)
                {
                    // TurnToPage draws page i and sets iCurrentPage. Row j of the page is list
                    // item j + (iCurrentPage - 1) * 3. Example: row 1 on page 2 is item 4.
                    TurnToPage(i);
                    string strResult = "";
                    byte[] b = null;
                    // During a search the run is limited to the search lists; otherwise it uses
                    // the full lists. Filter 1 has no case in either switch.
                    if (bSearching)
                    {
                        switch (iSelectedStateIndex)
                        {
                            case 0:
                                {
                                    // Filter 0 during a search: every match on the page whose
                                    // master state is 0 or F is sent. The state is read from
                                    // pstrOfflineDataState through the match's master index,
                                    // because the master list is the one this thread updates.
                                    if (iSearchNumber > 0)
                                    {
                                        // In this filter a record keeps its position after
                                        // RefrashData. The match list is in file order and holds
                                        // the record whatever its state, so j simply advances.
                                        for (int j = 0; j < 3 && (j + (iCurrentPage - 1) * 3) < iSearchNumber; j++)
                                        {
                                            if (pstrOfflineDataState[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] == "0" ||
                                                pstrOfflineDataState[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] == "F")
                                            {
                                                // The row turns blue with 正在上传 before the request.
                                                // HttpSubmitRequest then returns the reply as a
                                                // string, and an empty string counts as no reply.
                                                safeSetStateText(j + 1, "正在上传");
                                                strResult = "";
                                                // For P3B and P5B the order is split at its first
                                                // '|'. The part before it is appended to strParam,
                                                // and the part after it follows &baleno=. Example:
                                                // A12|7 becomes strParam + A12&baleno=7. An order
                                                // with no '|' makes IndexOf return -1, Substring
                                                // then throws, and the outer catch ends the run.
                                                if (strOperateType == "P3B" || strOperateType == "P5B")
                                                {
                                                    string strTemp = "";
                                                    string strTemp1 = "";
                                                    int iTemp = pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].IndexOf("|");
                                                    strTemp = pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Substring(0, iTemp);
                                                    strTemp1 = pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Substring(iTemp + 1,
                                                        pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length - iTemp - 1);

                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + strTemp + "&baleno=" + strTemp1, 10000, true);
                                                }
                                                else
                                                {
                                                    // Other operate types append the whole order to
                                                    // strParam.
                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]], 10000, true);

                                                }
                                                // An empty reply counts as a failure: the row shows
                                                // 失败 and the state character is overwritten with F.
                                                // The byte offset is (address + 1) * 2, because the
                                                // state is the second character of the record and
                                                // each UTF-16 character takes two bytes. Example:
                                                // address 40 gives byte 82.
                                                if (strResult.Length == 0)
                                                {
                                                    safeSetStateText(j + 1, "失败");
                                                    fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                    fs.Seek((piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                    // UnicodeEncoding.GetBytes writes no byte-order
                                                    // mark, so F becomes exactly two bytes and replaces
                                                    // only the old state character.
                                                    b = new UnicodeEncoding().GetBytes("F");
                                                    fs.Write(b, 0, b.Length);
                                                    fs.Flush();
                                                    fs.Close();
                                                    // The in-memory state is updated as well, although
                                                    // RefrashData below re-reads it from the file.
                                                    pstrOfflineDataState[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "F";
                                                }
                                                else
                                                {
                                                    // A non-empty reply is parsed as XML. The status and
                                                    // error text stay empty when their elements are
                                                    // missing.
                                                    string strTmpStatus = "";
                                                    string strTmpReturn = "";
                                                    try
                                                    {
                                                        XmlDocument xmlDoc = new XmlDocument();
                                                        // With XmlResolver set to null, LoadXml does not
                                                        // fetch external DTDs or entities named in the
                                                        // reply.
                                                        xmlDoc.XmlResolver = null;
                                                        xmlDoc.LoadXml(strResult);
                                                        // If the reply holds several statuscode or errorinfo
                                                        // elements, the last one wins, because each loop
                                                        // overwrites the value.
                                                        XmlNodeList nodeLst = xmlDoc.GetElementsByTagName("statuscode");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpStatus = nodeXML.InnerText;
                                                        }
                                                        nodeLst = xmlDoc.GetElementsByTagName("errorinfo");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpReturn = nodeXML.InnerText;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        strTmpStatus = "";
                                                        if (ex.Message != "ThreadAbortException")
                                                        {
                                                            MessageErrorInfoForm mform = new MessageErrorInfoForm(
                                                                ex.Message.ToString(), 
                                                                ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                                            mform.Location = new Point(20, 89);
                                                            mform.ShowDialog();
                                                        }
                                                    }
                                                    // A status of exactly six characters counts as
                                                    // success. It fits the six-character code field at
                                                    // characters 4 to 9 of the record, so it can be
                                                    // written in place. Any other length, including
                                                    // empty, counts as a failure.
                                                    if (strTmpStatus.Length == 6)
                                                    {
                                                        safeSetStateText(j + 1, "成功");
                                                        safeSetReturnCodeText(j + 1, strTmpReturn);
                                                        // S goes to byte (address + 1) * 2 and the status
                                                        // goes to byte (address + 4) * 2. Example: address
                                                        // 40 puts S at byte 82 and the six characters at
                                                        // bytes 88 to 99. Neither write changes the file
                                                        // length.
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes("S");
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Seek((piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 4) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpStatus);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        pstrOfflineDataState[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "S";
                                                        pstrOfflineDataReturnCode[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = strTmpReturn;
                                                        // Next the errorinfo text is inserted into the
                                                        // record. The first (address + 14 + order length)
                                                        // characters run through the "][" that opens the
                                                        // error field. Example: address 40 and order A12
                                                        // give 57 characters, so 114 bytes are copied.
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byte[] byteTemp = new byte[(piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        char[] charTemp = new char[(piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        fs.Read(byteTemp, 0, (piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2);
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        // TEMP.txt in the same folder is created, or
                                                        // truncated if it exists. It receives that prefix
                                                        // followed by the errorinfo bytes.
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Create);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Seek(byteTemp.Length, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpReturn);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;
                                                        // The rest of the original file, from the same byte
                                                        // offset to its end, is appended after the inserted
                                                        // text. Any error text already in the record, its
                                                        // closing ']' and every later record follow it, so
                                                        // each later address grows by the errorinfo length.
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byteTemp = new byte[dir.Length - (piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        charTemp = new char[dir.Length - (piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        fs.Read(byteTemp, 0, (int)(dir.Length - (piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2));
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.End);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        // The original file is deleted and TEMP.txt is
                                                        // renamed to its name. The final Delete targets a
                                                        // name that no longer exists after the move, which
                                                        // File.Delete accepts without throwing.
                                                        File.Delete(strOffLineDataDir + strOfflineDataFile);
                                                        File.Move(strOffLineDataDir + @"TEMP.txt", strOffLineDataDir + strOfflineDataFile);
                                                        File.Delete(strOffLineDataDir + @"TEMP.txt");
                                                    }
                                                    else
                                                    {
                                                        // A reply without a six-character status writes F to
                                                        // the state character, as for an empty reply.
                                                        safeSetStateText(j + 1, "失败");
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes("F");
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        pstrOfflineDataState[piSearchOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "F";
                                                    }
                                                }
                                                // In filter 0 the file and arrays are reloaded after
                                                // every sent record, whatever the result, so the
                                                // addresses are current for the next write.
                                                RefrashData();
                                            }
                                        }
                                    }
                                    break;
                                }
                            // Filter 2 during a search: only matches still in state F are sent. A
                            // success changes the record to S, and RefrashData rebuilds
                            // piSearchFailOfflineDataIndex without it, so the next failed match
                            // moves into the same slot.
                            case 2:
                                {
                                    if (iSearchFailNumber > 0)
                                    {
                                        int j = 0;
                                        // j advances only when the record stays in the fail list,
                                        // that is, after an empty reply or a status of the wrong
                                        // length. Example: failed records fill slots 0 to 2 and
                                        // the first one now succeeds. After the reload, slot 0
                                        // holds the record that was in slot 1.
                                        while (j < 3 && (j + (iCurrentPage - 1) * 3) < iSearchFailNumber)
                                        {
                                            if (pstrOfflineDataState[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] == "F")
                                            {
                                                safeSetStateText(j + 1, "正在上传");
                                                strResult = "";
                                                if (strOperateType == "P3B" || strOperateType == "P5B")
                                                {
                                                    string strTemp = "";
                                                    string strTemp1 = "";
                                                    int iTemp = pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].IndexOf("|");
                                                    strTemp = pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Substring(0, iTemp);
                                                    strTemp1 = pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Substring(iTemp + 1,
                                                        pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length - iTemp - 1);

                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + strTemp + "&baleno=" + strTemp1, 10000, true);
                                                }
                                                else
                                                {
                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]], 10000, true);

                                                }
                                                // An empty reply leaves the file untouched, because
                                                // the record is already F, and the loop moves to the
                                                // next slot.
                                                if (strResult.Length == 0)
                                                {
                                                    safeSetStateText(j + 1, "失败");
                                                    j++;
                                                }
                                                else
                                                {
                                                    string strTmpStatus = "";
                                                    string strTmpReturn = "";
                                                    try
                                                    {
                                                        XmlDocument xmlDoc = new XmlDocument();
                                                        xmlDoc.XmlResolver = null;
                                                        xmlDoc.LoadXml(strResult);
                                                        XmlNodeList nodeLst = xmlDoc.GetElementsByTagName("statuscode");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpStatus = nodeXML.InnerText;
                                                        }
                                                        nodeLst = xmlDoc.GetElementsByTagName("errorinfo");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpReturn = nodeXML.InnerText;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        strTmpStatus = "";
                                                        if (ex.Message != "ThreadAbortException")
                                                        {
                                                            MessageErrorInfoForm mform = new MessageErrorInfoForm(
                                                                ex.Message.ToString(),
                                                                ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                                            mform.Location = new Point(20, 89);
                                                            mform.ShowDialog();
                                                        }
                                                    }
                                                    // The success writes and the insertion through
                                                    // TEMP.txt are the same as in filter 0. The
                                                    // addresses are resolved through
                                                    // piSearchFailOfflineDataIndex.
                                                    if (strTmpStatus.Length == 6)
                                                    {
                                                        safeSetStateText(j + 1, "成功");
                                                        safeSetReturnCodeText(j + 1, strTmpReturn);
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes("S");
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Seek((piOfflineDataAddress[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 4) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpStatus);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        pstrOfflineDataState[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "S";
                                                        pstrOfflineDataReturnCode[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = strTmpReturn;

                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byte[] byteTemp = new byte[(piOfflineDataAddress[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        char[] charTemp = new char[(piOfflineDataAddress[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        fs.Read(byteTemp, 0, (piOfflineDataAddress[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2);
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Create);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Seek(byteTemp.Length, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpReturn);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byteTemp = new byte[dir.Length - (piOfflineDataAddress[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        charTemp = new char[dir.Length - (piOfflineDataAddress[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        fs.Read(byteTemp, 0, (int)(dir.Length - (piOfflineDataAddress[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2));
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.End);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        File.Delete(strOffLineDataDir + strOfflineDataFile);
                                                        File.Move(strOffLineDataDir + @"TEMP.txt", strOffLineDataDir + strOfflineDataFile);
                                                        File.Delete(strOffLineDataDir + @"TEMP.txt");
                                                        // In this filter RefrashData runs only after a
                                                        // success, because only a success changes the file
                                                        // and the fail list.
                                                        RefrashData();
                                                    }
                                                    else
                                                    {
                                                        // A failed re-send leaves the record F and the file
                                                        // unchanged, so the slot is passed over.
                                                        safeSetStateText(j + 1, "失败");
                                                        j++;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    break;
                                }
                            // Filter 3 during a search: matches in state 0 are sent. Every result,
                            // success or failure, takes the record out of state 0. RefrashData at
                            // the end of each pass then drops it from
                            // piSearchNoRequestOfflineDataIndex, so j never advances and each pass
                            // sends whichever record now occupies the slot.
                            case 3:
                                {
                                    if (iSearchNoRequestNumber > 0)
                                    {
                                        int j = 0;
                                        // On page 1 the loop keeps going until no match in state 0
                                        // is left, because the count falls by one after every
                                        // send.
                                        while (j < 3 && (j + (iCurrentPage - 1) * 3) < iSearchNoRequestNumber)
                                        {
                                            if (pstrOfflineDataState[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] == "0")
                                            {
                                                safeSetStateText(j + 1, "正在上传");
                                                strResult = "";
                                                if (strOperateType == "P3B" || strOperateType == "P5B")
                                                {
                                                    string strTemp = "";
                                                    string strTemp1 = "";
                                                    int iTemp = pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].IndexOf("|");
                                                    strTemp = pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Substring(0, iTemp);
                                                    strTemp1 = pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Substring(iTemp + 1,
                                                        pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length - iTemp - 1);

                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + strTemp + "&baleno=" + strTemp1, 10000, true);
                                                }
                                                else
                                                {
                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]], 10000, true);

                                                }

                                                // Unlike filter 2, an empty reply here writes F, and
                                                // that is what removes the record from the
                                                // not-uploaded list.
                                                if (strResult.Length == 0)
                                                {
                                                    safeSetStateText(j + 1, "失败");
                                                    fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                    fs.Seek((piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                    b = new UnicodeEncoding().GetBytes("F");
                                                    fs.Write(b, 0, b.Length);
                                                    fs.Flush();
                                                    fs.Close();
                                                    pstrOfflineDataState[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "F";
                                                }
                                                else
                                                {
                                                    string strTmpStatus = "";
                                                    string strTmpReturn = "";
                                                    try
                                                    {
                                                        XmlDocument xmlDoc = new XmlDocument();
                                                        xmlDoc.XmlResolver = null;
                                                        xmlDoc.LoadXml(strResult);
                                                        XmlNodeList nodeLst = xmlDoc.GetElementsByTagName("statuscode");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpStatus = nodeXML.InnerText;
                                                        }
                                                        nodeLst = xmlDoc.GetElementsByTagName("errorinfo");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpReturn = nodeXML.InnerText;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        strTmpStatus = "";
                                                        if (ex.Message != "ThreadAbortException")
                                                        {
                                                            MessageErrorInfoForm mform = new MessageErrorInfoForm(
                                                                ex.Message.ToString(),
                                                                ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                                            mform.Location = new Point(20, 89);
                                                            mform.ShowDialog();
                                                        }
                                                    }
                                                    if (strTmpStatus.Length == 6)
                                                    {
                                                        safeSetStateText(j + 1, "成功");
                                                        safeSetReturnCodeText(j + 1, strTmpReturn);
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes("S");
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Seek((piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 4) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpStatus);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        pstrOfflineDataState[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "S";
                                                        pstrOfflineDataReturnCode[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = strTmpReturn;

                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byte[] byteTemp = new byte[(piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        char[] charTemp = new char[(piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        fs.Read(byteTemp, 0, (piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2);
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Create);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Seek(byteTemp.Length, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpReturn);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byteTemp = new byte[dir.Length - (piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        charTemp = new char[dir.Length - (piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        fs.Read(byteTemp, 0, (int)(dir.Length - (piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2));
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.End);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        File.Delete(strOffLineDataDir + strOfflineDataFile);
                                                        File.Move(strOffLineDataDir + @"TEMP.txt", strOffLineDataDir + strOfflineDataFile);
                                                        File.Delete(strOffLineDataDir + @"TEMP.txt");
                                                    }
                                                    else
                                                    {
                                                        safeSetStateText(j + 1, "失败");
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes("F");
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        pstrOfflineDataState[piSearchNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "F";
                                                    }
                                                }
                                                // Reloading after every result is what lets the
                                                // while loop above make progress without advancing
                                                // j.
                                                RefrashData();
                                            }

                                        }

                                    }
                                    break;
                                }

                        }
                    }
                    else
                    {
                        // Without a search, the same filters run over the full lists that
                        // RefrashData builds.
                        switch (iSelectedStateIndex)
                        {
                            case 0:
                                {
                                    // Filter 0 over the whole file. The list position is itself
                                    // the master index, because RefrashData stores
                                    // piOfflineDataIndex[i] = i.
                                    if (iDataNum > 0)
                                    {
                                        for (int j = 0; j < 3 && (j + (iCurrentPage - 1) * 3) < iDataNum; j++)
                                        {
                                            // Records in state 0 or F are sent; rows already in S
                                            // are skipped and keep their text.
                                            if (pstrOfflineDataState[j + (iCurrentPage - 1) * 3] == "0" || pstrOfflineDataState[j + (iCurrentPage - 1) * 3] == "F")
                                            {
                                                safeSetStateText(j + 1, "正在上传");
                                                strResult = "";
                                                if (strOperateType == "P3B" || strOperateType == "P5B")
                                                {
                                                    string strTemp = "";
                                                    string strTemp1 = "";
                                                    int iTemp = pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].IndexOf("|");
                                                    strTemp = pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].Substring(0, iTemp);
                                                    strTemp1 = pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].Substring(iTemp + 1,
                                                        pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].Length - iTemp - 1);

                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + strTemp + "&baleno=" + strTemp1, 10000, true);
                                                }
                                                else
                                                {
                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3], 10000, true);

                                                }

                                                // The empty-reply handling is the same as in the
                                                // search branch, but the record is addressed by
                                                // position instead of through an index list.
                                                if (strResult.Length == 0)
                                                {
                                                    safeSetStateText(j + 1, "失败");
                                                    fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                    fs.Seek((piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 1) * 2, SeekOrigin.Begin);
                                                    b = new UnicodeEncoding().GetBytes("F");
                                                    fs.Write(b, 0, b.Length);
                                                    fs.Flush();
                                                    fs.Close();
                                                    pstrOfflineDataState[j + (iCurrentPage - 1) * 3] = "F";
                                                }
                                                else
                                                {
                                                    string strTmpStatus = "";
                                                    string strTmpReturn = "";
                                                    try
                                                    {
                                                        XmlDocument xmlDoc = new XmlDocument();
                                                        xmlDoc.XmlResolver = null;
                                                        xmlDoc.LoadXml(strResult);
                                                        XmlNodeList nodeLst = xmlDoc.GetElementsByTagName("statuscode");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpStatus = nodeXML.InnerText;
                                                        }
                                                        nodeLst = xmlDoc.GetElementsByTagName("errorinfo");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpReturn = nodeXML.InnerText;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        strTmpStatus = "";
                                                        if (ex.Message != "ThreadAbortException")
                                                        {
                                                            MessageErrorInfoForm mform = new MessageErrorInfoForm(
                                                                ex.Message.ToString(),
                                                                ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                                            mform.Location = new Point(20, 89);
                                                            mform.ShowDialog();
                                                        }
                                                    }
                                                    // The success writes and the insertion are the same
                                                    // as in the search branch. Example of the record
                                                    // layout: in [S][CODE01][A12][ok], the state is at
                                                    // character 1, the code at 4 to 9, the order at 12
                                                    // to 14 and the error text starts at 17, which is 14
                                                    // plus the order length.
                                                    if (strTmpStatus.Length == 6)
                                                    {
                                                        safeSetStateText(j + 1, "成功");
                                                        safeSetReturnCodeText(j + 1, strTmpReturn);
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 1) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes("S");
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Seek((piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 4) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpStatus);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        pstrOfflineDataState[j + (iCurrentPage - 1) * 3] = "S";
                                                        pstrOfflineDataReturnCode[j + (iCurrentPage - 1) * 3] = strTmpReturn;

                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byte[] byteTemp = new byte[(piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 14 + pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].Length) * 2];
                                                        char[] charTemp = new char[(piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 14 + pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].Length) * 2];
                                                        fs.Read(byteTemp, 0, (piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 14 + pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].Length) * 2);
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Create);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Seek(byteTemp.Length, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpReturn);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 14 + pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].Length) * 2, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byteTemp = new byte[dir.Length - (piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 14 + pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].Length) * 2];
                                                        charTemp = new char[dir.Length - (piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 14 + pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].Length) * 2];
                                                        fs.Read(byteTemp, 0, (int)(dir.Length - (piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 14 + pstrOfflineDataOrder[j + (iCurrentPage - 1) * 3].Length) * 2));
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.End);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        File.Delete(strOffLineDataDir + strOfflineDataFile);
                                                        File.Move(strOffLineDataDir + @"TEMP.txt", strOffLineDataDir + strOfflineDataFile);
                                                        File.Delete(strOffLineDataDir + @"TEMP.txt");
                                                    }
                                                    else
                                                    {
                                                        safeSetStateText(j + 1, "失败");
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[j + (iCurrentPage - 1) * 3] + 1) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes("F");
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        pstrOfflineDataState[j + (iCurrentPage - 1) * 3] = "F";
                                                    }
                                                }
                                                // Each send changes the file, so the reload keeps
                                                // piOfflineDataAddress correct for the next record
                                                // on the page.
                                                RefrashData();
                                            }
                                        }
                                    }
                                    break;
                                }
                            // Filter 2 over the whole file. It walks piFailOfflineDataIndex with
                            // the same slot rule as the search fail branch: j advances only on
                            // failure.
                            case 2:
                                {
                                    if (iFailNumber > 0)
                                    {
                                        int j = 0;
                                        while (j < 3 && (j + (iCurrentPage - 1) * 3) < iFailNumber)
                                        {
                                            // Rows are resolved through piFailOfflineDataIndex, so
                                            // the file address comes from piOfflineDataAddress of
                                            // the master record.
                                            if (pstrOfflineDataState[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] == "F")
                                            {
                                                safeSetStateText(j + 1, "正在上传");
                                                strResult = "";
                                                if (strOperateType == "P3B" || strOperateType == "P5B")
                                                {
                                                    string strTemp = "";
                                                    string strTemp1 = "";
                                                    int iTemp = pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].IndexOf("|");
                                                    strTemp = pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Substring(0, iTemp);
                                                    strTemp1 = pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Substring(iTemp + 1,
                                                        pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length - iTemp - 1);

                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + strTemp + "&baleno=" + strTemp1, 10000, true);
                                                }
                                                else
                                                {
                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]], 10000, true);

                                                }

                                                if (strResult.Length == 0)
                                                {
                                                    safeSetStateText(j + 1, "失败");
                                                    j++;
                                                }
                                                else
                                                {
                                                    string strTmpStatus = "";
                                                    string strTmpReturn = "";
                                                    try
                                                    {
                                                        XmlDocument xmlDoc = new XmlDocument();
                                                        xmlDoc.XmlResolver = null;
                                                        xmlDoc.LoadXml(strResult);
                                                        XmlNodeList nodeLst = xmlDoc.GetElementsByTagName("statuscode");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpStatus = nodeXML.InnerText;
                                                        }
                                                        nodeLst = xmlDoc.GetElementsByTagName("errorinfo");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpReturn = nodeXML.InnerText;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        strTmpStatus = "";
                                                        if (ex.Message != "ThreadAbortException")
                                                        {
                                                            MessageErrorInfoForm mform = new MessageErrorInfoForm(
                                                                ex.Message.ToString(),
                                                                ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                                            mform.Location = new Point(20, 89);
                                                            mform.ShowDialog();
                                                        }
                                                    }
                                                    if (strTmpStatus.Length == 6)
                                                    {
                                                        safeSetStateText(j + 1, "成功");
                                                        safeSetReturnCodeText(j + 1, strTmpReturn);
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes("S");
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Seek((piOfflineDataAddress[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 4) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpStatus);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        pstrOfflineDataState[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "S";
                                                        pstrOfflineDataReturnCode[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = strTmpReturn;

                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byte[] byteTemp = new byte[(piOfflineDataAddress[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        char[] charTemp = new char[(piOfflineDataAddress[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        fs.Read(byteTemp, 0, (piOfflineDataAddress[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2);
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Create);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Seek(byteTemp.Length, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpReturn);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byteTemp = new byte[dir.Length - (piOfflineDataAddress[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        charTemp = new char[dir.Length - (piOfflineDataAddress[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        fs.Read(byteTemp, 0, (int)(dir.Length - (piOfflineDataAddress[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piFailOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2));
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.End);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        File.Delete(strOffLineDataDir + strOfflineDataFile);
                                                        File.Move(strOffLineDataDir + @"TEMP.txt", strOffLineDataDir + strOfflineDataFile);
                                                        File.Delete(strOffLineDataDir + @"TEMP.txt");
                                                        // The reload happens only after a success, when the
                                                        // record has left the fail list.
                                                        RefrashData();
                                                    }
                                                    else
                                                    {
                                                        safeSetStateText(j + 1, "失败");
                                                        j++;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    break;
                                }
                            // Filter 3 over the whole file. As in the search branch, every result
                            // removes the record from piNoRequestOfflineDataIndex, so j stays
                            // where it is and RefrashData supplies the next record.
                            case 3:
                                {
                                    if (iNoRequestNumber > 0)
                                    {
                                        int j = 0;
                                        while (j < 3 && (j + (iCurrentPage - 1) * 3) < iNoRequestNumber)
                                        {

                                            if (pstrOfflineDataState[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] == "0")
                                            {
                                                safeSetStateText(j + 1, "正在上传");
                                                strResult = "";
                                                if (strOperateType == "P3B" || strOperateType == "P5B")
                                                {
                                                    string strTemp = "";
                                                    string strTemp1 = "";
                                                    int iTemp = pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].IndexOf("|");
                                                    strTemp = pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Substring(0, iTemp);
                                                    strTemp1 = pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Substring(iTemp + 1,
                                                        pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length - iTemp - 1);

                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + strTemp + "&baleno=" + strTemp1, 10000, true);
                                                }
                                                else
                                                {
                                                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                                                         this.strParam + pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]], 10000, true);

                                                }

                                                // An empty reply writes F, which moves the record
                                                // out of the not-uploaded list at the next reload.
                                                if (strResult.Length == 0)
                                                {
                                                    safeSetStateText(j + 1, "失败");
                                                    fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                    fs.Seek((piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                    b = new UnicodeEncoding().GetBytes("F");
                                                    fs.Write(b, 0, b.Length);
                                                    fs.Flush();
                                                    fs.Close();
                                                    pstrOfflineDataState[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "F";
                                                }
                                                else
                                                {
                                                    string strTmpStatus = "";
                                                    string strTmpReturn = "";
                                                    try
                                                    {
                                                        XmlDocument xmlDoc = new XmlDocument();
                                                        xmlDoc.XmlResolver = null;
                                                        xmlDoc.LoadXml(strResult);
                                                        XmlNodeList nodeLst = xmlDoc.GetElementsByTagName("statuscode");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpStatus = nodeXML.InnerText;
                                                        }
                                                        nodeLst = xmlDoc.GetElementsByTagName("errorinfo");
                                                        foreach (XmlNode nodeXML in nodeLst)
                                                        {
                                                            strTmpReturn = nodeXML.InnerText;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        strTmpStatus = "";
                                                        if (ex.Message != "ThreadAbortException")
                                                        {
                                                            MessageErrorInfoForm mform = new MessageErrorInfoForm(
                                                                ex.Message.ToString(),
                                                                ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                                                            mform.Location = new Point(20, 89);
                                                            mform.ShowDialog();
                                                        }
                                                    }
                                                    if (strTmpStatus.Length == 6)
                                                    {
                                                        safeSetStateText(j + 1, "成功");
                                                        safeSetReturnCodeText(j + 1, strTmpReturn);
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes("S");
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Seek((piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 4) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpStatus);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        pstrOfflineDataState[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "S";
                                                        pstrOfflineDataReturnCode[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = strTmpReturn;

                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byte[] byteTemp = new byte[(piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        char[] charTemp = new char[(piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        fs.Read(byteTemp, 0, (piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2);
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Create);
                                                        fs.Seek(0, SeekOrigin.Begin);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Seek(byteTemp.Length, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes(strTmpReturn);
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2, SeekOrigin.Begin);
                                                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                                                        byteTemp = new byte[dir.Length - (piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        charTemp = new char[dir.Length - (piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2];
                                                        fs.Read(byteTemp, 0, (int)(dir.Length - (piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 14 + pstrOfflineDataOrder[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]].Length) * 2));
                                                        dd = Encoding.Unicode.GetDecoder();
                                                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                                                        fs.Close();
                                                        fs = null;
                                                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Open);
                                                        fs.Seek(0, SeekOrigin.End);
                                                        fs.Write(byteTemp, 0, byteTemp.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        fs = null;

                                                        File.Delete(strOffLineDataDir + strOfflineDataFile);
                                                        File.Move(strOffLineDataDir + @"TEMP.txt", strOffLineDataDir + strOfflineDataFile);
                                                        File.Delete(strOffLineDataDir + @"TEMP.txt");
                                                    }
                                                    else
                                                    {
                                                        safeSetStateText(j + 1, "失败");
                                                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                                                        fs.Seek((piOfflineDataAddress[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] + 1) * 2, SeekOrigin.Begin);
                                                        b = new UnicodeEncoding().GetBytes("F");
                                                        fs.Write(b, 0, b.Length);
                                                        fs.Flush();
                                                        fs.Close();
                                                        pstrOfflineDataState[piNoRequestOfflineDataIndex[j + (iCurrentPage - 1) * 3]] = "F";
                                                    }
                                                }
                                                // The reload after either result is needed both for
                                                // the new addresses and for the loop to see the
                                                // shrunken list.
                                                RefrashData();
                                            }
                                        }
                                    }
                                    break;
                                }
                        }
                    }

                }
                // After the last page the buttons are set from the final position: next is
                // disabled on the last page, and previous is disabled on page 1.
                if (iCurrentPage == iAllPage)
                {
                    safeSetPageDEnable(false);
                }
                else
                {
                    safeSetPageDEnable(true);
                }

                if (iCurrentPage == 1)
                {
                    safeSetPageUEnable(false);
                }
                else
                {
                    safeSetPageUEnable(true);
                }
                // Cleared only after the buttons are restored. The upload button, manual row sends
                // and Escape work again from here.
                bRequesting = false;
            }
            catch (Exception ex)
            {
                // Any exception ends the whole run. An open stream is closed first so its handle
                // is released. Some paths close fs without clearing it, and Close on an already
                // closed stream does nothing.
                if (fs != null)
                {
                    fs.Close();
                }
                if (ex.Message != "ThreadAbortException")
                {
                    MessageErrorInfoForm mform = new MessageErrorInfoForm(
                        ex.Message.ToString(), ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                    mform.Location = new Point(20, 89);
                    mform.ShowDialog();
                }
                // The same button restoration as the normal path, from whichever page the run
                // stopped on.
                if (iCurrentPage == iAllPage)
                {
                    safeSetPageDEnable(false);
                }
                else
                {
                    safeSetPageDEnable(true);
                }

                if (iCurrentPage == 1)
                {
                    safeSetPageUEnable(false);
                }
                else
                {
                    safeSetPageUEnable(true);
                }
                bRequesting = false;
            }
        }

        /// <summary>
        /// The arrow picture opens the state filter drop-down with CB_SHOWDROPDOWN.
        /// </summary>
        private void pbUploadDataDown_Click(object sender, EventArgs e)
        {
            tBSearchOrder.Focus();
            Win32Api.SendMessage(this.cbUploadDataState.Handle, CB_SHOWDROPDOWN, 1, 0);

        }

        /// <summary>
        /// Applies the filter chosen in cbUploadDataState. InitializeComponent orders its items as
        /// 0 all records, 1 成功, 2 失败 and 3 未上传. The handler stores the index in
        /// iSelectedStateIndex, which TurnToPage, RefrashData and the upload thread read. It then
        /// shows the matching total, computes the page count and draws page 1.
        /// </summary>
        private void cbUploadDataState_SelectedIndexChanged(object sender, EventArgs e)
        {
            tBSearchOrder.Focus();
            // During a search the four search lists and their counts are used; otherwise the full
            // lists are used.
            if (bSearching)
            {
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    case 0:
                        {
                            iSelectedStateIndex = 0;
                            safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单");
                            if (iSearchNumber > 0)
                            {
                                iCurrentPage = 1;
                                // The page count rounds up as elsewhere. Example: 4 records give 4
                                // / 3 + 1 = 2 pages.
                                if (iSearchNumber % 3 == 0)
                                {
                                    iAllPage = iSearchNumber / 3;
                                }
                                else
                                {
                                    iAllPage = iSearchNumber / 3 + 1;
                                }



                                // Page 1 is shown, so previous is disabled, and next is enabled
                                // only when there is a second page.
                                if (iAllPage > 1)
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(true);
                                }
                                else
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(false);
                                }
                                safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }

                                //显示当前数据
                                for (int i = 0; i < iSearchNumber; i++)
                                {
                                    if (i >= 3) { break; }
                                    // Rows drawn from the search list record each match's master
                                    // index for ManualHttpRequest.
                                    iIndex[i] = piSearchOfflineDataIndex[i];
                                    safeSetTimeText(i + 1, piSearchOfflineDataAddress[i].ToString());
                                    safeSetOrderText(i + 1, pstrSearchOfflineDataOrder[i]);
                                    safeSetStateText(i + 1, pstrSearchOfflineDataState[i]);
                                    safeSetReturnCodeText(i + 1, pstrSearchOfflineDataErrorInfo[i]);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                                // An empty list blanks the page text, unlike the 第0/0页 shown by a
                                // search with no match.
                                safeSetPageNumberText("");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                            }
                            break;
                        }
                    case 1:
                        {
                            iSelectedStateIndex = 1;
                            safeSetAllOrderNumberText("合计：" + iSearchSuccessNumber.ToString() + " 单");
                            if (iSearchSuccessNumber > 0)
                            {
                                iCurrentPage = 1;
                                if (iSearchSuccessNumber % 3 == 0)
                                {
                                    iAllPage = iSearchSuccessNumber / 3;
                                }
                                else
                                {
                                    iAllPage = iSearchSuccessNumber / 3 + 1;
                                }

                                if (iAllPage > 1)
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(true);
                                }
                                else
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(false);
                                }
                                safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                                // Success rows set no iIndex and no time text. ManualHttpRequest
                                // returns early on rows showing 成功, so the 0 left in iIndex is
                                // never used.
                                for (int i = 0; i < iSearchSuccessNumber; i++)
                                {
                                    if (i >= 3) { break; }
                                    safeSetOrderText(i + 1, pstrSearchSuccessOfflineDataOrder[i]);
                                    safeSetStateText(i + 1, pstrSearchSuccessOfflineDataState[i]);
                                    safeSetReturnCodeText(i + 1, pstrSearchSuccessOfflineDataErrorInfo[i]);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                                safeSetPageNumberText("");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                            }
                            break;
                        }
                    case 2:
                        {
                            iSelectedStateIndex = 2;
                            safeSetAllOrderNumberText("合计：" + iSearchFailNumber.ToString() + " 单");
                            if (iSearchFailNumber > 0)
                            {
                                iCurrentPage = 1;
                                if (iSearchFailNumber % 3 == 0)
                                {
                                    iAllPage = iSearchFailNumber / 3;
                                }
                                else
                                {
                                    iAllPage = iSearchFailNumber / 3 + 1;
                                }

                                if (iAllPage > 1)
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(true);
                                }
                                else
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(false);
                                }
                                safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                                for (int i = 0; i < iSearchFailNumber; i++)
                                {
                                    if (i >= 3) { break; }
                                    // Failure rows keep their master index, so a row button can
                                    // re-send that record.
                                    iIndex[i] = piSearchFailOfflineDataIndex[i];
                                    safeSetTimeText(i + 1, piSearchFailOfflineDataAddress[i].ToString());
                                    safeSetOrderText(i + 1, pstrSearchFailOfflineDataOrder[i]);
                                    safeSetStateText(i + 1, pstrSearchFailOfflineDataState[i]);
                                    safeSetReturnCodeText(i + 1, pstrSearchFailOfflineDataErrorInfo[i]);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                                safeSetPageNumberText("");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                            }
                            break;
                        }
                    case 3:
                        {
                            iSelectedStateIndex = 3;
                            safeSetAllOrderNumberText("合计：" + iSearchNoRequestNumber.ToString() + " 单");
                            if (iSearchNoRequestNumber > 0)
                            {
                                iCurrentPage = 1;
                                if (iSearchNoRequestNumber % 3 == 0)
                                {
                                    iAllPage = iSearchNoRequestNumber / 3;
                                }
                                else
                                {
                                    iAllPage = iSearchNoRequestNumber / 3 + 1;
                                }

                                if (iAllPage > 1)
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(true);
                                }
                                else
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(false);
                                }
                                safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                                for (int i = 0; i < iSearchNoRequestNumber; i++)
                                {
                                    if (i >= 3) { break; }
                                    // Not-uploaded rows keep their master index for manual
                                    // sending.
                                    iIndex[i] = piSearchNoRequestOfflineDataIndex[i];
                                    safeSetTimeText(i + 1, piSearchNoRequestOfflineDataAddress[i].ToString());
                                    safeSetOrderText(i + 1, pstrSearchNoRequestOfflineDataOrder[i]);
                                    safeSetStateText(i + 1, pstrSearchNoRequestOfflineDataState[i]);
                                    safeSetReturnCodeText(i + 1, pstrSearchNoRequestOfflineDataErrorInfo[i]);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                                safeSetPageNumberText("");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                            }
                            break;
                        }
                }
            }
            else
            {
                // The same four filters, drawn from the full lists built by RefrashData.
                switch (this.cbUploadDataState.SelectedIndex)
                {

                    case 0:
                        {
                            iSelectedStateIndex = 0;
                            // The total for filter 0 is the whole record count of the file.
                            safeSetAllOrderNumberText("合计：" + iDataNum.ToString() + " 单");
                            if (iDataNum > 0)
                            {

                                iCurrentPage = 1;
                                if (iDataNum % 3 == 0)
                                {
                                    iAllPage = iDataNum / 3;
                                }
                                else
                                {
                                    iAllPage = iDataNum / 3 + 1;
                                }

                                if (iAllPage > 1)
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(true);
                                }
                                else
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(false);
                                }
                                safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }

                                //显示当前数据
                                for (int i = 0; i < iDataNum; i++)
                                {
                                    if (i >= 3) { break; }
                                    // In the full list the master index equals the position.
                                    iIndex[i] = i;
                                    safeSetTimeText(i + 1, piOfflineDataAddress[i].ToString());
                                    safeSetOrderText(i + 1, pstrOfflineDataOrder[i]);
                                    safeSetStateText(i + 1, pstrOfflineDataState[i]);
                                    safeSetReturnCodeText(i + 1, pstrOfflineDataErrorInfo[i]);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                                safeSetPageNumberText("");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                            }

                            break;
                        }
                    case 1:
                        {
                            iSelectedStateIndex = 1;
                            safeSetAllOrderNumberText("合计：" + iSuccessNumber.ToString() + " 单");
                            if (iSuccessNumber > 0)
                            {
                                iCurrentPage = 1;
                                if (iSuccessNumber % 3 == 0)
                                {
                                    iAllPage = iSuccessNumber / 3;
                                }
                                else
                                {
                                    iAllPage = iSuccessNumber / 3 + 1;
                                }

                                if (iAllPage > 1)
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(true);
                                }
                                else
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(false);
                                }
                                safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                                // Success rows again leave iIndex at 0, and their buttons only
                                // show the state.
                                for (int i = 0; i < iSuccessNumber; i++)
                                {
                                    if (i >= 3) { break; }
                                    safeSetOrderText(i + 1, pstrSuccessOfflineDataOrder[i]);
                                    safeSetStateText(i + 1, pstrSuccessOfflineDataState[i]);
                                    safeSetReturnCodeText(i + 1, pstrSuccessOfflineDataErrorInfo[i]);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                                safeSetPageNumberText("");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                            }
                            break;
                        }
                    case 2:
                        {
                            iSelectedStateIndex = 2;
                            safeSetAllOrderNumberText("合计：" + iFailNumber.ToString() + " 单");
                            if (iFailNumber > 0)
                            {
                                iCurrentPage = 1;
                                if (iFailNumber % 3 == 0)
                                {
                                    iAllPage = iFailNumber / 3;
                                }
                                else
                                {
                                    iAllPage = iFailNumber / 3 + 1;
                                }

                                if (iAllPage > 1)
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(true);
                                }
                                else
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(false);
                                }
                                safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                                for (int i = 0; i < iFailNumber; i++)
                                {
                                    if (i >= 3) { break; }
                                    // Failure rows of the full list point back to their master
                                    // record.
                                    iIndex[i] = piFailOfflineDataIndex[i];
                                    safeSetTimeText(i + 1, piFailOfflineDataAddress[i].ToString());
                                    safeSetOrderText(i + 1, pstrFailOfflineDataOrder[i]);
                                    safeSetStateText(i + 1, pstrFailOfflineDataState[i]);
                                    safeSetReturnCodeText(i + 1, pstrFailOfflineDataErrorInfo[i]);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                                safeSetPageNumberText("");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                            }
                            break;
                        }
                    case 3:
                        {
                            iSelectedStateIndex = 3;
                            safeSetAllOrderNumberText("合计：" + iNoRequestNumber.ToString() + " 单");
                            if (iNoRequestNumber > 0)
                            {
                                iCurrentPage = 1;
                                if (iNoRequestNumber % 3 == 0)
                                {
                                    iAllPage = iNoRequestNumber / 3;
                                }
                                else
                                {
                                    iAllPage = iNoRequestNumber / 3 + 1;
                                }

                                if (iAllPage > 1)
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(true);
                                }
                                else
                                {
                                    safeSetPageUEnable(false);
                                    safeSetPageDEnable(false);
                                }
                                safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                                for (int i = 0; i < iNoRequestNumber; i++)
                                {
                                    if (i >= 3) { break; }
                                    // Not-uploaded rows of the full list point back to their
                                    // master record.
                                    iIndex[i] = piNoRequestOfflineDataIndex[i];
                                    safeSetTimeText(i + 1, piNoRequestOfflineDataAddress[i].ToString());
                                    safeSetOrderText(i + 1, pstrNoRequestOfflineDataOrder[i]);
                                    safeSetStateText(i + 1, pstrNoRequestOfflineDataState[i]);
                                    safeSetReturnCodeText(i + 1, pstrNoRequestOfflineDataErrorInfo[i]);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                                safeSetPageNumberText("");
                                for (int i = 0; i < 3; i++)
                                {
                                    iIndex[i] = 0;
                                    safeSetTimeText(i + 1, "");
                                    safeSetOrderText(i + 1, "");
                                    safeSetStateText(i + 1, "");
                                    safeSetReturnCodeText(i + 1, "");
                                }
                            }
                            break;
                        }
                }
            }

        }

        private void cbUploadDataState_GotFocus(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Goes back one page. It does not check the lower bound and relies on btnPageU being
        /// disabled on page 1.
        /// </summary>
        private void btnPageU_Click(object sender, EventArgs e)
        {
            tBSearchOrder.Focus();
            iCurrentPage--;

            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");
            // Moving back always leaves a later page, so next is enabled.
            safeSetPageDEnable(true);
            if (iCurrentPage == 1)
            {
                safeSetPageUEnable(false);
            }
            for (int i = 0; i < 3; i++)
            {
                iIndex[i] = 0;
                safeSetTimeText(i + 1, "");
                safeSetOrderText(i + 1, "");
                safeSetStateText(i + 1, "");
                safeSetReturnCodeText(i + 1, "");
            }
            // The list is chosen from cbUploadDataState.SelectedIndex here, while TurnToPage uses
            // iSelectedStateIndex. The filter handler sets both to the same value.
            if (bSearching)
            {
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    // Each case draws up to three items, starting at (iCurrentPage - 1) * 3 and
                    // stopping at the list count. Example: page 3 of 7 items draws only item 6.
                    // The time box is not refilled on these pages.
                    case 0: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchNumber; i++) { iIndex[i] = piSearchOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrSearchOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 1: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchSuccessNumber; i++) { safeSetOrderText(i + 1, pstrSearchSuccessOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchSuccessOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchSuccessOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 2: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchFailNumber; i++) { iIndex[i] = piSearchFailOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrSearchFailOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchFailOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchFailOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 3: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchNoRequestNumber; i++) { iIndex[i] = piSearchNoRequestOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrSearchNoRequestOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchNoRequestOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchNoRequestOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                }
            }
            else
            {
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    // Full-list version. Filter 0 reads piOfflineDataIndex, whose entry equals its
                    // position.
                    case 0: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iDataNum; i++) { iIndex[i] = piOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 1: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSuccessNumber; i++) { safeSetOrderText(i + 1, pstrSuccessOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSuccessOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSuccessOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 2: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iFailNumber; i++) { iIndex[i] = piFailOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrFailOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrFailOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrFailOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 3: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iNoRequestNumber; i++) { iIndex[i] = piNoRequestOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrNoRequestOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrNoRequestOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrNoRequestOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                }
            }
        }

        /// <summary>
        /// Goes forward one page. The upper bound is not checked; it relies on btnPageD being
        /// disabled on the last page.
        /// </summary>
        private void btnPageD_Click(object sender, EventArgs e)
        {
            tBSearchOrder.Focus();
            iCurrentPage++;
            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");
            // Any page after the first has a previous page, so that button is enabled.
            safeSetPageUEnable(true);
            if (iCurrentPage == iAllPage)
            {
                safeSetPageDEnable(false);
            }
            for (int i = 0; i < 3; i++)
            {
                iIndex[i] = 0;
                safeSetTimeText(i + 1, "");
                safeSetOrderText(i + 1, "");
                safeSetStateText(i + 1, "");
                safeSetReturnCodeText(i + 1, "");
            }
            // The new page is drawn from the same lists as in btnPageU_Click.
            if (bSearching)
            {
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    case 0: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchNumber; i++) { iIndex[i] = piSearchOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrSearchOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 1: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchSuccessNumber; i++) { safeSetOrderText(i + 1, pstrSearchSuccessOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchSuccessOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchSuccessOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 2: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchFailNumber; i++) { iIndex[i] = piSearchFailOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrSearchFailOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchFailOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchFailOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 3: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchNoRequestNumber; i++) { iIndex[i] = piSearchNoRequestOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrSearchNoRequestOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchNoRequestOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchNoRequestOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                }
            }
            else
            {

                switch (this.cbUploadDataState.SelectedIndex)
                {
                    case 0: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iDataNum; i++) { iIndex[i] = piOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 1: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSuccessNumber; i++) { safeSetOrderText(i + 1, pstrSuccessOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSuccessOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSuccessOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 2: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iFailNumber; i++) { iIndex[i] = piFailOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrFailOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrFailOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrFailOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 3: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iNoRequestNumber; i++) { iIndex[i] = piNoRequestOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrNoRequestOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrNoRequestOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrNoRequestOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                }
            }
        }

        #region 刷新数据源的当前页面
        /// <summary>
        /// Re-reads the selected log, because a successful upload splices text into it and moves
        /// every later record. All lists, and the search lists for strSearchOrderNumber, are
        /// rebuilt, then the current page of the current filter is redrawn, kept where it can be.
        /// Controls are only touched through the safe setters, so the upload thread may call it.
        /// </summary>
        private void RefrashData()
        {
            // Reads the whole selected log at once. Exceptions are not caught here.
            // HttpStatisticsThread shows them in row 1, the upload thread's outer catch handles
            // them during an upload, and ManualHttpRequest and pBAllOrder_Click let them rise from
            // the UI event.
            FileStream fs = new FileStream(strOffLineDataDir + pstrOfflineDataFile[iSelectedFileIndex - 1], FileMode.Open);
            byte[] byteTemp = new byte[fs.Length];
            char[] charTemp = new char[fs.Length / 2];
            fs.Read(byteTemp, 0, byteTemp.Length);
            fs.Close();
            Encoding.Unicode.GetDecoder().GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
            // Each CRLF-terminated record is "[state][code6][order][errorinfo]", the layout the
            // upload writes assume: flag at address + 1, code at address + 4, error text at
            // address + 14 + order length. Addresses count characters from the file start, so a
            // leading byte-order mark is skipped but still counted.
            int iAddress = (charTemp.Length > 0 && charTemp[0] == '\uFEFF') ? 1 : 0;
            // Splitting on CRLF leaves an empty last element when the file ends with CRLF, and
            // iNum drops that element. Example: r1\r\nr2\r\n splits into r1, r2 and an empty
            // string, giving 2 records. Text after the last CRLF, if any, is not loaded.
            string[] pstrLine = new string(charTemp, iAddress, charTemp.Length - iAddress).Split(new string[] { "\r\n" }, StringSplitOptions.None);
            int iNum = pstrLine.Length - 1;
            // Every list is sized for all records; the counters say how much of each is used.
            piOfflineDataIndex = new int[iNum]; piOfflineDataAddress = new int[iNum]; pstrOfflineData = new string[iNum]; pstrOfflineDataOrder = new string[iNum]; pstrOfflineDataState = new string[iNum]; pstrOfflineDataReturnCode = new string[iNum]; pstrOfflineDataErrorInfo = new string[iNum];
            pstrSuccessOfflineDataOrder = new string[iNum]; pstrSuccessOfflineDataState = new string[iNum]; pstrSuccessOfflineDataErrorInfo = new string[iNum];
            piFailOfflineDataIndex = new int[iNum]; piFailOfflineDataAddress = new int[iNum]; pstrFailOfflineDataOrder = new string[iNum]; pstrFailOfflineDataState = new string[iNum]; pstrFailOfflineDataErrorInfo = new string[iNum];
            piNoRequestOfflineDataIndex = new int[iNum]; piNoRequestOfflineDataAddress = new int[iNum]; pstrNoRequestOfflineDataOrder = new string[iNum]; pstrNoRequestOfflineDataState = new string[iNum]; pstrNoRequestOfflineDataErrorInfo = new string[iNum];
            piSearchOfflineDataIndex = new int[iNum]; piSearchOfflineDataAddress = new int[iNum]; pstrSearchOfflineDataOrder = new string[iNum]; pstrSearchOfflineDataState = new string[iNum]; pstrSearchOfflineDataReturnCode = new string[iNum]; pstrSearchOfflineDataErrorInfo = new string[iNum];
            pstrSearchSuccessOfflineDataOrder = new string[iNum]; pstrSearchSuccessOfflineDataState = new string[iNum]; pstrSearchSuccessOfflineDataErrorInfo = new string[iNum];
            piSearchFailOfflineDataIndex = new int[iNum]; piSearchFailOfflineDataAddress = new int[iNum]; pstrSearchFailOfflineDataOrder = new string[iNum]; pstrSearchFailOfflineDataState = new string[iNum]; pstrSearchFailOfflineDataErrorInfo = new string[iNum];
            piSearchNoRequestOfflineDataIndex = new int[iNum]; piSearchNoRequestOfflineDataAddress = new int[iNum]; pstrSearchNoRequestOfflineDataOrder = new string[iNum]; pstrSearchNoRequestOfflineDataState = new string[iNum]; pstrSearchNoRequestOfflineDataErrorInfo = new string[iNum];
            // All counters start at zero. Each list below is filled from index 0 up to its
            // counter.
            iSuccessNumber = 0; iFailNumber = 0; iNoRequestNumber = 0;
            iSearchNumber = 0; iSearchSuccessNumber = 0; iSearchFailNumber = 0; iSearchNoRequestNumber = 0;
            // iAddress advances by the record length plus 2 for the CRLF. Example: with a
            // byte-order mark the first record starts at address 1, and if it is 20 characters
            // long the next one starts at 23.
            for (int i = 0; i < iNum; iAddress += pstrLine[i].Length + 2, i++)
            {
                // The error text ends the record, so the last "][" closes the order. An order that
                // holds "][" is still cut right while its error text is empty.
                int iTemp = pstrLine[i].LastIndexOf("][");
                // Master index and address of record i. The per-state and search lists refer back
                // to records through these values.
                piOfflineDataIndex[i] = i;
                piOfflineDataAddress[i] = iAddress;
                pstrOfflineData[i] = pstrLine[i];
                // Example: in [S][CODE01][A12][ok] the last "][" is at 15, so the order is
                // characters 12 to 14 (A12) and the error text is ok, without the final ']'. If
                // the last "][" lies before character 12, the length is negative and Substring
                // throws, which ends the reload.
                pstrOfflineDataState[i] = pstrLine[i].Substring(1, 1);
                pstrOfflineDataReturnCode[i] = pstrLine[i].Substring(4, 6);
                pstrOfflineDataOrder[i] = pstrLine[i].Substring(12, iTemp - 12);
                pstrOfflineDataErrorInfo[i] = pstrLine[i].Substring(iTemp + 2, pstrLine[i].Length - iTemp - 3);
                // Same match rule as the search button: the order itself, or the order and "|".
                bool bMatch = pstrOfflineDataOrder[i] == strSearchOrderNumber || pstrOfflineDataOrder[i].IndexOf(strSearchOrderNumber + "|") == 0;
                // Matches are added to the search lists in file order, together with their
                // address, so the search lists agree with the file after every reload.
                if (bMatch) { piSearchOfflineDataIndex[iSearchNumber] = i; piSearchOfflineDataAddress[iSearchNumber] = iAddress; pstrSearchOfflineDataOrder[iSearchNumber] = pstrOfflineDataOrder[i]; pstrSearchOfflineDataState[iSearchNumber] = pstrOfflineDataState[i]; pstrSearchOfflineDataReturnCode[iSearchNumber] = pstrOfflineDataReturnCode[i]; pstrSearchOfflineDataErrorInfo[iSearchNumber++] = pstrOfflineDataErrorInfo[i]; }
                // Each record also goes into exactly one per-state list. A letter other than 0, S
                // or F appears only in the full and search lists.
                switch (pstrOfflineDataState[i])
                {
                    case "0":
                        {
                            piNoRequestOfflineDataIndex[iNoRequestNumber] = i; piNoRequestOfflineDataAddress[iNoRequestNumber] = iAddress; pstrNoRequestOfflineDataOrder[iNoRequestNumber] = pstrOfflineDataOrder[i]; pstrNoRequestOfflineDataState[iNoRequestNumber] = "0"; pstrNoRequestOfflineDataErrorInfo[iNoRequestNumber++] = pstrOfflineDataErrorInfo[i];
                            if (bMatch) { piSearchNoRequestOfflineDataIndex[iSearchNoRequestNumber] = i; piSearchNoRequestOfflineDataAddress[iSearchNoRequestNumber] = iAddress; pstrSearchNoRequestOfflineDataOrder[iSearchNoRequestNumber] = pstrOfflineDataOrder[i]; pstrSearchNoRequestOfflineDataState[iSearchNoRequestNumber] = "0"; pstrSearchNoRequestOfflineDataErrorInfo[iSearchNoRequestNumber++] = pstrOfflineDataErrorInfo[i]; }
                            break;
                        }
                    // As elsewhere, the success lists keep no index or address.
                    case "S":
                        {
                            pstrSuccessOfflineDataOrder[iSuccessNumber] = pstrOfflineDataOrder[i]; pstrSuccessOfflineDataState[iSuccessNumber] = "S"; pstrSuccessOfflineDataErrorInfo[iSuccessNumber++] = pstrOfflineDataErrorInfo[i];
                            if (bMatch) { pstrSearchSuccessOfflineDataOrder[iSearchSuccessNumber] = pstrOfflineDataOrder[i]; pstrSearchSuccessOfflineDataState[iSearchSuccessNumber] = "S"; pstrSearchSuccessOfflineDataErrorInfo[iSearchSuccessNumber++] = pstrOfflineDataErrorInfo[i]; }
                            break;
                        }
                    case "F":
                        {
                            piFailOfflineDataIndex[iFailNumber] = i; piFailOfflineDataAddress[iFailNumber] = iAddress; pstrFailOfflineDataOrder[iFailNumber] = pstrOfflineDataOrder[i]; pstrFailOfflineDataState[iFailNumber] = "F"; pstrFailOfflineDataErrorInfo[iFailNumber++] = pstrOfflineDataErrorInfo[i];
                            if (bMatch) { piSearchFailOfflineDataIndex[iSearchFailNumber] = i; piSearchFailOfflineDataAddress[iSearchFailNumber] = iAddress; pstrSearchFailOfflineDataOrder[iSearchFailNumber] = pstrOfflineDataOrder[i]; pstrSearchFailOfflineDataState[iSearchFailNumber] = "F"; pstrSearchFailOfflineDataErrorInfo[iSearchFailNumber++] = pstrOfflineDataErrorInfo[i]; }
                            break;
                        }
                }
            }
            // iDataNum is set after every list has been filled.
            iDataNum = iNum;

            // The counts are ordered like the filter items (all, success, failure, not uploaded),
            // so iSelectedStateIndex picks the count of the current view. Example: filter 2
            // without a search picks iFailNumber.
            int[] piNumber = bSearching ? new int[] { iSearchNumber, iSearchSuccessNumber, iSearchFailNumber, iSearchNoRequestNumber } : new int[] { iDataNum, iSuccessNumber, iFailNumber, iNoRequestNumber };
            safeSetAllOrderNumberText("合计：" + piNumber[iSelectedStateIndex].ToString() + " 单");
            if (piNumber[iSelectedStateIndex] > 0)
            {
                // Pages are rounded up, three rows each. The page buttons are left alone during an
                // upload, which disables them until it ends.
                iAllPage = (piNumber[iSelectedStateIndex] + 2) / 3;
                // If sends shrink the list, the current page moves back to the new last page.
                // Example: 4 failures on page 2, one succeeds, 3 remain, (3 + 2) / 3 = 1 page, so
                // the page becomes 1.
                if (iCurrentPage > iAllPage)
                {
                    iCurrentPage = iAllPage;
                }
                if (!bRequesting)
                {
                    safeSetPageUEnable(iCurrentPage > 1);
                    safeSetPageDEnable(iCurrentPage < iAllPage);
                }
                // TurnToPage draws the page and writes the page text.
                TurnToPage(iCurrentPage);
            }
            else
            {
                // An empty view clears the rows and buttons but leaves iAllPage and iCurrentPage
                // as they were.
                safeSetPageUEnable(false);
                safeSetPageDEnable(false);
                safeSetPageNumberText("");
                for (int i = 0; i < 3; i++) { iIndex[i] = 0; safeSetTimeText(i + 1, ""); safeSetOrderText(i + 1, ""); safeSetStateText(i + 1, ""); safeSetReturnCodeText(i + 1, ""); }
            }
        }
        #endregion

        /// <summary>
        /// Draws page iPageIndex of the current view and makes it current. A page outside 1 to
        /// iAllPage returns false and leaves the display unchanged. Only the order, state and error
        /// text are drawn; the hidden time boxes are cleared.
        /// </summary>
        private bool TurnToPage(int iPageIndex)
        {
            if (iPageIndex > this.iAllPage || iPageIndex <= 0)
            {
                return false;
            }
            iCurrentPage = iPageIndex;
            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");
            for (int i = 0; i < 3; i++)
            {
                iIndex[i] = 0;
                safeSetTimeText(i + 1, "");
                safeSetOrderText(i + 1, "");
                safeSetStateText(i + 1, "");
                safeSetReturnCodeText(i + 1, "");
            }
            // The view is chosen from bSearching and iSelectedStateIndex, the same pair that the
            // upload thread uses.
            if (bSearching)
            {
                switch (iSelectedStateIndex)
                {
                    // Search cases. Rows from the fail and not-uploaded lists store their master
                    // index; success rows do not.
                    case 0: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchNumber; i++) { iIndex[i] = piSearchOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrSearchOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 1: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchSuccessNumber; i++) { safeSetOrderText(i + 1, pstrSearchSuccessOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchSuccessOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchSuccessOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 2: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchFailNumber; i++) { iIndex[i] = piSearchFailOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrSearchFailOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchFailOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchFailOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 3: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSearchNoRequestNumber; i++) { iIndex[i] = piSearchNoRequestOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrSearchNoRequestOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSearchNoRequestOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSearchNoRequestOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                }
            }
            else
            {
                switch (iSelectedStateIndex)
                {
                    // Full-list cases, sliced the same way into three items per page.
                    case 0: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iDataNum; i++) { iIndex[i] = piOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 1: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iSuccessNumber; i++) { safeSetOrderText(i + 1, pstrSuccessOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrSuccessOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrSuccessOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 2: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iFailNumber; i++) { iIndex[i] = piFailOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrFailOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrFailOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrFailOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                    case 3: { for (int i = 0; i < 3 && (i + (iCurrentPage - 1) * 3) < iNoRequestNumber; i++) { iIndex[i] = piNoRequestOfflineDataIndex[i + (iCurrentPage - 1) * 3]; safeSetOrderText(i + 1, pstrNoRequestOfflineDataOrder[i + (iCurrentPage - 1) * 3]); safeSetStateText(i + 1, pstrNoRequestOfflineDataState[i + (iCurrentPage - 1) * 3]); safeSetReturnCodeText(i + 1, pstrNoRequestOfflineDataErrorInfo[i + (iCurrentPage - 1) * 3]); } break; }
                }
            }
            return true;
        }

        /// <summary>
        /// Row 1's state button offers a manual send of the record on that row.
        /// </summary>
        private void bState1_Click(object sender, EventArgs e)
        {
            ManualHttpRequest(1);
        }

        /// <summary>
        /// Row 2's state button; same as row 1.
        /// </summary>
        private void bState2_Click(object sender, EventArgs e)
        {
            ManualHttpRequest(2);
        }

        /// <summary>
        /// Row 3's state button; same as row 1.
        /// </summary>
        private void bState3_Click(object sender, EventArgs e)
        {
            ManualHttpRequest(3);
        }

        /// <summary>
        /// Sends the record on one row after the operator confirms. It runs on the UI thread, so
        /// the form does not respond until the reply arrives and the file has been rewritten. The
        /// row's master index comes from iIndex, which the drawing code fills.
        /// </summary>
        private void ManualHttpRequest(int iStateIndex)
        {
            Button bTmpState = null;
            tBSearchOrder.Focus();
            // Nothing happens while the bulk upload thread is running.
            if (bRequesting)
            {
                return;
            }
            switch (iStateIndex)
            {
                case 1: bTmpState = bState1; break;
                case 2: bTmpState = bState2; break;
                case 3: bTmpState = bState3; break;
            }
            // Only rows showing 失败 or 未上传 can be sent by hand; rows showing 成功, nothing or 正在上传
            // return at once. This also keeps success rows, whose iIndex entry is 0, from being
            // used.
            if (bTmpState.Text == "成功" || bTmpState.Text == "" || bTmpState.Text == "正在上传")
            {
                return;
            }
            // Asks 是否手动上传 (upload manually?) with confirm and cancel buttons. bOK tells which one
            // was pressed.
            MessageErrorInfoForm mform = new MessageErrorInfoForm("是否手动上传？", "",
                "确定", "取消");
            mform.Location = new Point(20, 89);
            mform.ShowDialog();
            if (mform.bOK)
            {
                string strOfflineDataFile = "";
                FileStream fs = null;
                FileInfo dir = null;
                Decoder dd = null;
                XmlDocument xmlDoc = null;
                XmlNodeList nodeLst = null;

                // The combo index minus 1 selects the log file, as in the bulk upload.
                strOfflineDataFile = pstrOfflineDataFile[iSelectedFileIndex - 1];
                safeSetStateText(iStateIndex, "正在上传");
                string strResult = "";
                if (strOperateType == "P3B" || strOperateType == "P5B")
                {
                    string strTemp = "";
                    string strTemp1 = "";
                    // The P3B and P5B split is the same as in the bulk upload: the text before the
                    // first '|' follows strParam, and the text after it follows &baleno=.
                    int iTemp = pstrOfflineDataOrder[iIndex[iStateIndex - 1]].IndexOf("|");
                    strTemp = pstrOfflineDataOrder[iIndex[iStateIndex - 1]].Substring(0, iTemp);
                    strTemp1 = pstrOfflineDataOrder[iIndex[iStateIndex - 1]].Substring(iTemp + 1,
                        pstrOfflineDataOrder[iIndex[iStateIndex - 1]].Length - iTemp - 1);

                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                         this.strParam + strTemp + "&baleno=" + strTemp1, 10000, true);
                }
                else
                {
                    strResult = Win32Api.HttpSubmitRequest(strBatchNoKey, strAuthToken,
                         this.strParam + pstrOfflineDataOrder[iIndex[iStateIndex - 1]], 10000, true);

                }
                byte[] b = null;
                // Result handling mirrors the bulk upload. An empty reply or a status that is not
                // six characters writes F. A six-character status writes S and the status, and the
                // errorinfo is inserted.
                if (strResult.Length == 0)
                {
                    safeSetStateText(iStateIndex, "失败");
                    fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                    fs.Seek((piOfflineDataAddress[iIndex[iStateIndex - 1]] + 1) * 2, SeekOrigin.Begin);
                    b = new UnicodeEncoding().GetBytes("F");
                    fs.Write(b, 0, b.Length);
                    fs.Flush();
                    fs.Close();
                    pstrOfflineDataState[iIndex[iStateIndex - 1]] = "F";
                }
                else
                {
                    string strTmpStatus = "";
                    string strTmpReturn = "";
                    try
                    {
                        xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.LoadXml(strResult);
                        nodeLst = xmlDoc.GetElementsByTagName("statuscode");
                        foreach (XmlNode nodeXML in nodeLst)
                        {
                            strTmpStatus = nodeXML.InnerText;
                        }
                        nodeLst = xmlDoc.GetElementsByTagName("errorinfo");
                        foreach (XmlNode nodeXML in nodeLst)
                        {
                            strTmpReturn = nodeXML.InnerText;
                        }
                    }
                    catch (Exception ex)
                    {
                        strTmpStatus = "";
                        if (ex.Message != "ThreadAbortException")
                        {
                            mform = new MessageErrorInfoForm(
                                ex.Message.ToString(),
                                ex.Message + "\r\n" + ex.StackTrace + "\r\n", "确定", "");
                            mform.Location = new Point(20, 89);
                            mform.ShowDialog();
                        }
                    }
                    if (strTmpStatus.Length == 6)
                    {
                        safeSetStateText(iStateIndex, "成功");
                        safeSetReturnCodeText(iStateIndex, strTmpReturn);
                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                        fs.Seek((piOfflineDataAddress[iIndex[iStateIndex - 1]] + 1) * 2, SeekOrigin.Begin);
                        b = new UnicodeEncoding().GetBytes("S");
                        fs.Write(b, 0, b.Length);
                        fs.Flush();
                        fs.Seek((piOfflineDataAddress[iIndex[iStateIndex - 1]] + 4) * 2, SeekOrigin.Begin);
                        b = new UnicodeEncoding().GetBytes(strTmpStatus);
                        fs.Write(b, 0, b.Length);
                        fs.Flush();
                        fs.Close();
                        pstrOfflineDataState[iIndex[iStateIndex - 1]] = "S";
                        pstrOfflineDataReturnCode[iIndex[iStateIndex - 1]] = strTmpReturn;

                        // The insertion through TEMP.txt moves every later record, so the
                        // RefrashData call after this block must run before any other write to the
                        // log.
                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                        fs.Seek(0, SeekOrigin.Begin);
                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                        byte[] byteTemp = new byte[(piOfflineDataAddress[iIndex[iStateIndex - 1]] + 14 + pstrOfflineDataOrder[iIndex[iStateIndex - 1]].Length) * 2];
                        char[] charTemp = new char[(piOfflineDataAddress[iIndex[iStateIndex - 1]] + 14 + pstrOfflineDataOrder[iIndex[iStateIndex - 1]].Length) * 2];
                        fs.Read(byteTemp, 0, (piOfflineDataAddress[iIndex[iStateIndex - 1]] + 14 + pstrOfflineDataOrder[iIndex[iStateIndex - 1]].Length) * 2);
                        dd = Encoding.Unicode.GetDecoder();
                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                        fs.Close();
                        fs = null;
                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Create);
                        fs.Seek(0, SeekOrigin.Begin);
                        fs.Write(byteTemp, 0, byteTemp.Length);
                        fs.Seek(byteTemp.Length, SeekOrigin.Begin);
                        b = new UnicodeEncoding().GetBytes(strTmpReturn);
                        fs.Write(b, 0, b.Length);
                        fs.Flush();
                        fs.Close();
                        fs = null;

                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                        fs.Seek((piOfflineDataAddress[iIndex[iStateIndex - 1]] + 14 + pstrOfflineDataOrder[iIndex[iStateIndex - 1]].Length) * 2, SeekOrigin.Begin);
                        dir = new FileInfo(strOffLineDataDir + strOfflineDataFile);
                        byteTemp = new byte[dir.Length - (piOfflineDataAddress[iIndex[iStateIndex - 1]] + 14 + pstrOfflineDataOrder[iIndex[iStateIndex - 1]].Length) * 2];
                        charTemp = new char[dir.Length - (piOfflineDataAddress[iIndex[iStateIndex - 1]] + 14 + pstrOfflineDataOrder[iIndex[iStateIndex - 1]].Length) * 2];
                        fs.Read(byteTemp, 0, (int)(dir.Length - (piOfflineDataAddress[iIndex[iStateIndex - 1]] + 14 + pstrOfflineDataOrder[iIndex[iStateIndex - 1]].Length) * 2));
                        dd = Encoding.Unicode.GetDecoder();
                        dd.GetChars(byteTemp, 0, byteTemp.Length, charTemp, 0);
                        fs.Close();
                        fs = null;
                        fs = new FileStream(strOffLineDataDir + @"TEMP.txt", FileMode.Open);
                        fs.Seek(0, SeekOrigin.End);
                        fs.Write(byteTemp, 0, byteTemp.Length);
                        fs.Flush();
                        fs.Close();
                        fs = null;

                        File.Delete(strOffLineDataDir + strOfflineDataFile);
                        File.Move(strOffLineDataDir + @"TEMP.txt", strOffLineDataDir + strOfflineDataFile);
                        File.Delete(strOffLineDataDir + @"TEMP.txt");
                    }
                    else
                    {
                        safeSetStateText(iStateIndex, "失败");
                        fs = new FileStream(strOffLineDataDir + strOfflineDataFile, FileMode.Open);
                        fs.Seek((piOfflineDataAddress[iIndex[iStateIndex - 1]] + 1) * 2, SeekOrigin.Begin);
                        b = new UnicodeEncoding().GetBytes("F");
                        fs.Write(b, 0, b.Length);
                        fs.Flush();
                        fs.Close();
                        pstrOfflineDataState[iIndex[iStateIndex - 1]] = "F";
                    }
                }

                // Reloads after either result. The current page is kept where possible, so the row
                // shows the state read back from the file.
                RefrashData();
            }
        }

        #region "订单记录查询"
        /// <summary>
        /// Search button: the same steps as the Enter key in LoadOffLineDataForm_KeyDown.
        /// </summary>
        private void pBSearchOrder_Click(object sender, EventArgs e)
        {
            tBSearchOrder.Focus();
            if (tBSearchOrder.Text == "")
            {
                strSearchOrderNumber = "";
                return;
            }
            if (this.cbOfflineData.SelectedIndex == 0)
            {
                MessageErrorInfoForm mform = new MessageErrorInfoForm("请选择脱机数据", "",
                    "确定", "");
                mform.Location = new Point(20, 89);
                mform.ShowDialog();
                return;
            }
            strSearchOrderNumber = tBSearchOrder.Text;
            iSearchNumber = 0;
            iSearchNoRequestNumber = 0;
            iSearchSuccessNumber = 0;
            iSearchFailNumber = 0;
            this.cbUploadDataState.SelectedIndex = 0;
            for (int i = 0; i < iDataNum; i++)
            {
                // The match test here, in the Enter handler and in RefrashData must stay the same.
                // Otherwise the lists rebuilt after an upload would differ from the ones built
                // now.
                if (pstrOfflineDataOrder[i] == tBSearchOrder.Text || pstrOfflineDataOrder[i].IndexOf(tBSearchOrder.Text + "|") == 0)
                {
                    iSearchNumber++;
                    switch (pstrOfflineDataState[i])
                    {
                        case "0": { iSearchNoRequestNumber++; break; }
                        case "S": { iSearchSuccessNumber++; break; }
                        case "F": { iSearchFailNumber++; break; }
                    }
                }
            }
            if (iSearchNumber > 0)
            {
                bSearching = true;

                // These exact-size arrays are used only until the next RefrashData, which resizes
                // every search list to the record count.
                pstrSearchOfflineData = new string[iSearchNumber];
                pstrSearchOfflineDataState = new string[iSearchNumber];
                pstrSearchOfflineDataReturnCode = new string[iSearchNumber];
                pstrSearchOfflineDataOrder = new string[iSearchNumber];
                pstrSearchOfflineDataErrorInfo = new string[iSearchNumber];
                piSearchOfflineDataAddress = new int[iSearchNumber];
                piSearchOfflineDataIndex = new int[iSearchNumber];

                for (int i = 0, j = 0; i < iDataNum; i++)
                {
                    if (pstrOfflineDataOrder[i] == tBSearchOrder.Text || pstrOfflineDataOrder[i].IndexOf(tBSearchOrder.Text + "|") == 0)
                    {
                        piSearchOfflineDataIndex[j] = piOfflineDataIndex[i];
                        piSearchOfflineDataAddress[j] = piOfflineDataAddress[i];
                        pstrSearchOfflineDataOrder[j] = pstrOfflineDataOrder[i];
                        pstrSearchOfflineDataState[j] = pstrOfflineDataState[i];
                        pstrSearchOfflineDataReturnCode[j] = pstrOfflineDataReturnCode[i];
                        pstrSearchOfflineDataErrorInfo[j] = pstrOfflineDataErrorInfo[i];
                        j++;
                    }
                }

                pstrSearchSuccessOfflineDataTime = new string[iSearchSuccessNumber];
                pstrSearchSuccessOfflineDataOrder = new string[iSearchSuccessNumber];
                pstrSearchSuccessOfflineDataState = new string[iSearchSuccessNumber];
                pstrSearchSuccessOfflineDataReturnCode = new string[iSearchSuccessNumber];
                pstrSearchSuccessOfflineDataErrorInfo = new string[iSearchSuccessNumber];

                piSearchFailOfflineDataIndex = new int[iSearchFailNumber];
                piSearchFailOfflineDataAddress = new int[iSearchFailNumber];
                pstrSearchFailOfflineDataTime = new string[iSearchFailNumber];
                pstrSearchFailOfflineDataOrder = new string[iSearchFailNumber];
                pstrSearchFailOfflineDataState = new string[iSearchFailNumber];
                pstrSearchFailOfflineDataReturnCode = new string[iSearchFailNumber];
                pstrSearchFailOfflineDataErrorInfo = new string[iSearchFailNumber];

                piSearchNoRequestOfflineDataIndex = new int[iSearchNoRequestNumber];
                piSearchNoRequestOfflineDataAddress = new int[iSearchNoRequestNumber];
                pstrSearchNoRequestOfflineDataTime = new string[iSearchNoRequestNumber];
                pstrSearchNoRequestOfflineDataOrder = new string[iSearchNoRequestNumber];
                pstrSearchNoRequestOfflineDataState = new string[iSearchNoRequestNumber];
                pstrSearchNoRequestOfflineDataReturnCode = new string[iSearchNoRequestNumber];
                pstrSearchNoRequestOfflineDataErrorInfo = new string[iSearchNoRequestNumber];

                // Dispatches by state like RefrashData, but copies from the search lists instead
                // of the master lists.
                for (int i = 0, j = 0, k = 0, m = 0; i < iSearchNumber; i++)
                {
                    switch (pstrSearchOfflineDataState[i])
                    {
                        case "0":
                            {
                                piSearchNoRequestOfflineDataIndex[j] = piSearchOfflineDataIndex[i];
                                piSearchNoRequestOfflineDataAddress[j] = piSearchOfflineDataAddress[i];
                                pstrSearchNoRequestOfflineDataOrder[j] = pstrSearchOfflineDataOrder[i];
                                pstrSearchNoRequestOfflineDataState[j] = pstrSearchOfflineDataState[i];
                                pstrSearchNoRequestOfflineDataReturnCode[j] = pstrSearchOfflineDataReturnCode[i];
                                pstrSearchNoRequestOfflineDataErrorInfo[j] = pstrSearchOfflineDataErrorInfo[i];
                                j++;
                                break;
                            }
                        case "S":
                            {
                                pstrSearchSuccessOfflineDataOrder[k] = pstrSearchOfflineDataOrder[i];
                                pstrSearchSuccessOfflineDataState[k] = pstrSearchOfflineDataState[i];
                                pstrSearchSuccessOfflineDataReturnCode[k] = pstrSearchOfflineDataReturnCode[i];
                                pstrSearchSuccessOfflineDataErrorInfo[k] = pstrSearchOfflineDataErrorInfo[i];
                                k++;
                                break;
                            }
                        case "F":
                            {
                                piSearchFailOfflineDataIndex[m] = piSearchOfflineDataIndex[i];
                                piSearchFailOfflineDataAddress[m] = piSearchOfflineDataAddress[i];
                                pstrSearchFailOfflineDataOrder[m] = pstrSearchOfflineDataOrder[i];
                                pstrSearchFailOfflineDataState[m] = pstrSearchOfflineDataState[i];
                                pstrSearchFailOfflineDataReturnCode[m] = pstrSearchOfflineDataReturnCode[i];
                                pstrSearchFailOfflineDataErrorInfo[m] = pstrSearchOfflineDataErrorInfo[i];
                                m++;
                                break;
                            }
                    }
                }

                safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单");


                // Three rows per page, rounded up. Example: 5 matches give 5 / 3 + 1 = 2 pages.
                iCurrentPage = 1;
                if (iSearchNumber % 3 == 0)
                {
                    iAllPage = iSearchNumber / 3;
                }
                else
                {
                    iAllPage = iSearchNumber / 3 + 1;
                }

                safeSetPageUEnable(false);
                safeSetPageDEnable(false);

                if (iAllPage > 1)
                {
                    safeSetPageUEnable(false);
                    safeSetPageDEnable(true);
                }
                safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");

                for (int i = 0; i < 3; i++)
                {
                    iIndex[i] = 0;
                    safeSetTimeText(i + 1, "");
                    safeSetOrderText(i + 1, "");
                    safeSetStateText(i + 1, "");
                    safeSetReturnCodeText(i + 1, "");
                }

                //显示当前数据
                for (int i = 0; i < iSearchNumber; i++)
                {
                    // The hidden time box of each row gets the record's character address; later
                    // page turns leave it empty.
                    if (i >= 3) { break; }
                    iIndex[i] = piSearchOfflineDataIndex[i];
                    safeSetTimeText(i + 1, piSearchOfflineDataAddress[i].ToString());
                    safeSetOrderText(i + 1, pstrSearchOfflineDataOrder[i]);
                    safeSetStateText(i + 1, pstrSearchOfflineDataState[i]);
                    safeSetReturnCodeText(i + 1, pstrSearchOfflineDataErrorInfo[i]);

                }
                return;
            }
            else
            {
                safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单");
                // 第0/0页 marks a search without results, while bSearching keeps its previous value.
                safeSetPageNumberText("第0/0页");
                safeSetPageUEnable(false);
                safeSetPageDEnable(false);
                for (int i = 0; i < 3; i++)
                {
                    iIndex[i] = 0;
                    safeSetTimeText(i + 1, "");
                    safeSetOrderText(i + 1, "");
                    safeSetStateText(i + 1, "");
                    safeSetReturnCodeText(i + 1, "");
                }
                return;
            }
        }

        /// <summary>
        /// Show-all button. It drops the search, goes back to page 1 and filter 0, and reloads the
        /// file.
        /// </summary>
        private void pBAllOrder_Click(object sender, EventArgs e)
        {
            if (this.cbOfflineData.SelectedIndex == 0)
            {
                MessageErrorInfoForm mform = new MessageErrorInfoForm("请选择脱机数据", "",
                    "确定", "");
                mform.Location = new Point(20, 89);
                mform.ShowDialog();
                return;
            }
            // The text and strSearchOrderNumber are cleared before the reload, so RefrashData no
            // longer builds search lists for the old text.
            tBSearchOrder.Text = "";
            strSearchOrderNumber = "";
            bSearching = false;

            iCurrentPage = 1;
            tBSearchOrder.Focus();
            // The filter reset fires its handler while bSearching is already false, so it draws
            // the full lists. RefrashData then redraws them from the file.
            this.cbUploadDataState.SelectedIndex = 0;
            RefrashData();
        }
        #endregion

        /// <summary>
        /// Disposes the designer container, if set, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every control on the 240 by 320 client area and wires their events.
        /// cbOfflineData starts with the placeholder 请选择脱机数据 (select offline data) at index 0,
        /// which the rest of the class treats as no file selected. cbUploadDataState gets its four
        /// filter items in the order the handlers index them. Both page buttons start disabled, the
        /// time boxes are hidden, and KeyPreview routes key presses to LoadOffLineDataForm_KeyDown.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lBLoadOffLineDataTitle = new System.Windows.Forms.Label();
            this.lbNameAndBranch = new System.Windows.Forms.Label();
            this.cbOfflineData = new System.Windows.Forms.ComboBox();
            this.btnPageD = new System.Windows.Forms.Button();
            this.btnPageU = new System.Windows.Forms.Button();
            this.lbPageNumber = new System.Windows.Forms.Label();
            this.lbAllOrderNumber = new System.Windows.Forms.Label();
            this.tbTime3 = new System.Windows.Forms.TextBox();
            this.tbTime2 = new System.Windows.Forms.TextBox();
            this.tbTime1 = new System.Windows.Forms.TextBox();
            this.bState3 = new System.Windows.Forms.Button();
            this.bState2 = new System.Windows.Forms.Button();
            this.bState1 = new System.Windows.Forms.Button();
            this.lbReturnCode3 = new System.Windows.Forms.Label();
            this.lbReturnCode2 = new System.Windows.Forms.Label();
            this.lbReturnCode1 = new System.Windows.Forms.Label();
            this.lbOrder3 = new System.Windows.Forms.Label();
            this.lbOrder2 = new System.Windows.Forms.Label();
            this.lbOrder1 = new System.Windows.Forms.Label();
            this.pbOfflineDataDown = new System.Windows.Forms.PictureBox();
            this.pBUploadOfflineData = new System.Windows.Forms.PictureBox();
            this.pBLoadOffLineDataForm = new System.Windows.Forms.PictureBox();
            this.pbUploadDataDown = new System.Windows.Forms.PictureBox();
            this.cbUploadDataState = new System.Windows.Forms.ComboBox();
            this.tBSearchOrder = new System.Windows.Forms.TextBox();
            this.pBSearchOrder = new System.Windows.Forms.PictureBox();
            this.pBAllOrder = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lBLoadOffLineDataTitle
            // 
            this.lBLoadOffLineDataTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.lBLoadOffLineDataTitle.Font = new System.Drawing.Font("NSimSun", 10F, System.Drawing.FontStyle.Bold);
            this.lBLoadOffLineDataTitle.ForeColor = System.Drawing.Color.White;
            this.lBLoadOffLineDataTitle.Location = new System.Drawing.Point(61, 6);
            this.lBLoadOffLineDataTitle.Name = "lBLoadOffLineDataTitle";
            this.lBLoadOffLineDataTitle.Size = new System.Drawing.Size(179, 18);
            this.lBLoadOffLineDataTitle.Text = "    上传脱机数据";
            // 
            // lbNameAndBranch
            // 
            this.lbNameAndBranch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(126)))), ((int)(((byte)(210)))));
            this.lbNameAndBranch.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbNameAndBranch.ForeColor = System.Drawing.Color.White;
            this.lbNameAndBranch.Location = new System.Drawing.Point(0, 300);
            this.lbNameAndBranch.Name = "lbNameAndBranch";
            this.lbNameAndBranch.Size = new System.Drawing.Size(240, 20);
            this.lbNameAndBranch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // cbOfflineData
            // 
            this.cbOfflineData.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.cbOfflineData.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbOfflineData.Items.Add("请选择脱机数据");
            this.cbOfflineData.Location = new System.Drawing.Point(8, 34);
            this.cbOfflineData.Name = "cbOfflineData";
            this.cbOfflineData.Size = new System.Drawing.Size(224, 26);
            this.cbOfflineData.TabIndex = 7;
            this.cbOfflineData.SelectedIndexChanged += new System.EventHandler(this.cbOfflineData_SelectedIndexChanged);
            this.cbOfflineData.GotFocus += new System.EventHandler(this.cbOfflineData_GotFocus);
            // 
            // btnPageD
            // 
            this.btnPageD.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(126)))), ((int)(((byte)(210)))));
            this.btnPageD.Enabled = false;
            this.btnPageD.Location = new System.Drawing.Point(160, 294);
            this.btnPageD.Name = "btnPageD";
            this.btnPageD.Size = new System.Drawing.Size(80, 26);
            this.btnPageD.TabIndex = 79;
            this.btnPageD.Text = "下一页";
            this.btnPageD.Click += new System.EventHandler(this.btnPageD_Click);
            // 
            // btnPageU
            // 
            this.btnPageU.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(126)))), ((int)(((byte)(210)))));
            this.btnPageU.Enabled = false;
            this.btnPageU.Location = new System.Drawing.Point(0, 294);
            this.btnPageU.Name = "btnPageU";
            this.btnPageU.Size = new System.Drawing.Size(80, 26);
            this.btnPageU.TabIndex = 78;
            this.btnPageU.Text = "上一页";
            this.btnPageU.Click += new System.EventHandler(this.btnPageU_Click);
            // 
            // lbPageNumber
            // 
            this.lbPageNumber.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(126)))), ((int)(((byte)(210)))));
            this.lbPageNumber.Font = new System.Drawing.Font("NSimSun", 11F, System.Drawing.FontStyle.Regular);
            this.lbPageNumber.ForeColor = System.Drawing.Color.White;
            this.lbPageNumber.Location = new System.Drawing.Point(80, 300);
            this.lbPageNumber.Name = "lbPageNumber";
            this.lbPageNumber.Size = new System.Drawing.Size(80, 20);
            this.lbPageNumber.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbAllOrderNumber
            // 
            this.lbAllOrderNumber.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(244)))), ((int)(((byte)(251)))));
            this.lbAllOrderNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbAllOrderNumber.Location = new System.Drawing.Point(0, 269);
            this.lbAllOrderNumber.Name = "lbAllOrderNumber";
            this.lbAllOrderNumber.Size = new System.Drawing.Size(150, 25);
            this.lbAllOrderNumber.Text = "合计:";
            // 
            // tbTime3
            // 
            this.tbTime3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbTime3.Location = new System.Drawing.Point(0, 220);
            this.tbTime3.Name = "tbTime3";
            this.tbTime3.Size = new System.Drawing.Size(35, 23);
            this.tbTime3.TabIndex = 159;
            this.tbTime3.Visible = false;
            // 
            // tbTime2
            // 
            this.tbTime2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbTime2.Location = new System.Drawing.Point(0, 170);
            this.tbTime2.Name = "tbTime2";
            this.tbTime2.Size = new System.Drawing.Size(35, 23);
            this.tbTime2.TabIndex = 158;
            this.tbTime2.Visible = false;
            // 
            // tbTime1
            // 
            this.tbTime1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbTime1.Location = new System.Drawing.Point(0, 120);
            this.tbTime1.Name = "tbTime1";
            this.tbTime1.Size = new System.Drawing.Size(35, 23);
            this.tbTime1.TabIndex = 157;
            this.tbTime1.Visible = false;
            // 
            // bState3
            // 
            this.bState3.BackColor = System.Drawing.Color.White;
            this.bState3.Location = new System.Drawing.Point(120, 217);
            this.bState3.Name = "bState3";
            this.bState3.Size = new System.Drawing.Size(120, 25);
            this.bState3.TabIndex = 152;
            this.bState3.Click += new System.EventHandler(this.bState3_Click);
            // 
            // bState2
            // 
            this.bState2.BackColor = System.Drawing.Color.White;
            this.bState2.Location = new System.Drawing.Point(120, 167);
            this.bState2.Name = "bState2";
            this.bState2.Size = new System.Drawing.Size(120, 25);
            this.bState2.TabIndex = 151;
            this.bState2.Click += new System.EventHandler(this.bState2_Click);
            // 
            // bState1
            // 
            this.bState1.BackColor = System.Drawing.Color.White;
            this.bState1.Location = new System.Drawing.Point(120, 117);
            this.bState1.Name = "bState1";
            this.bState1.Size = new System.Drawing.Size(120, 25);
            this.bState1.TabIndex = 150;
            this.bState1.Click += new System.EventHandler(this.bState1_Click);
            // 
            // lbReturnCode3
            // 
            this.lbReturnCode3.BackColor = System.Drawing.Color.White;
            this.lbReturnCode3.Location = new System.Drawing.Point(0, 245);
            this.lbReturnCode3.Name = "lbReturnCode3";
            this.lbReturnCode3.Size = new System.Drawing.Size(240, 20);
            // 
            // lbReturnCode2
            // 
            this.lbReturnCode2.BackColor = System.Drawing.Color.White;
            this.lbReturnCode2.Location = new System.Drawing.Point(0, 195);
            this.lbReturnCode2.Name = "lbReturnCode2";
            this.lbReturnCode2.Size = new System.Drawing.Size(240, 20);
            // 
            // lbReturnCode1
            // 
            this.lbReturnCode1.BackColor = System.Drawing.Color.White;
            this.lbReturnCode1.Location = new System.Drawing.Point(0, 145);
            this.lbReturnCode1.Name = "lbReturnCode1";
            this.lbReturnCode1.Size = new System.Drawing.Size(240, 20);
            // 
            // lbOrder3
            // 
            this.lbOrder3.BackColor = System.Drawing.Color.White;
            this.lbOrder3.Location = new System.Drawing.Point(0, 220);
            this.lbOrder3.Name = "lbOrder3";
            this.lbOrder3.Size = new System.Drawing.Size(120, 20);
            // 
            // lbOrder2
            // 
            this.lbOrder2.BackColor = System.Drawing.Color.White;
            this.lbOrder2.Location = new System.Drawing.Point(0, 170);
            this.lbOrder2.Name = "lbOrder2";
            this.lbOrder2.Size = new System.Drawing.Size(120, 20);
            // 
            // lbOrder1
            // 
            this.lbOrder1.BackColor = System.Drawing.Color.White;
            this.lbOrder1.Location = new System.Drawing.Point(0, 120);
            this.lbOrder1.Name = "lbOrder1";
            this.lbOrder1.Size = new System.Drawing.Size(120, 20);
            // 
            // pbOfflineDataDown
            // 
            this.pbOfflineDataDown.Location = new System.Drawing.Point(194, 34);
            this.pbOfflineDataDown.Name = "pbOfflineDataDown";
            this.pbOfflineDataDown.Size = new System.Drawing.Size(37, 26);
            this.pbOfflineDataDown.Click += new System.EventHandler(this.pbOfflineDataDown_Click);
            // 
            // pBUploadOfflineData
            // 
            this.pBUploadOfflineData.Location = new System.Drawing.Point(152, 268);
            this.pBUploadOfflineData.Name = "pBUploadOfflineData";
            this.pBUploadOfflineData.Size = new System.Drawing.Size(79, 26);
            this.pBUploadOfflineData.Click += new System.EventHandler(this.pBUploadOfflineData_Click);
            // 
            // pBLoadOffLineDataForm
            // 
            this.pBLoadOffLineDataForm.Location = new System.Drawing.Point(0, 0);
            this.pBLoadOffLineDataForm.Name = "pBLoadOffLineDataForm";
            this.pBLoadOffLineDataForm.Size = new System.Drawing.Size(240, 320);
            // 
            // pbUploadDataDown
            // 
            this.pbUploadDataDown.Location = new System.Drawing.Point(194, 62);
            this.pbUploadDataDown.Name = "pbUploadDataDown";
            this.pbUploadDataDown.Size = new System.Drawing.Size(37, 26);
            this.pbUploadDataDown.Click += new System.EventHandler(this.pbUploadDataDown_Click);
            // 
            // cbUploadDataState
            // 
            this.cbUploadDataState.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.cbUploadDataState.ForeColor = System.Drawing.Color.FromArgb(2, 51, 143);
            this.cbUploadDataState.Items.Add("全部扫描记录");
            this.cbUploadDataState.Items.Add("成功");
            this.cbUploadDataState.Items.Add("失败");
            this.cbUploadDataState.Items.Add("未上传");
            this.cbUploadDataState.Location = new System.Drawing.Point(8, 62);
            this.cbUploadDataState.Name = "cbUploadDataState";
            this.cbUploadDataState.Size = new System.Drawing.Size(224, 26);
            this.cbUploadDataState.TabIndex = 182;
            this.cbUploadDataState.SelectedIndexChanged += new System.EventHandler(this.cbUploadDataState_SelectedIndexChanged);
            this.cbUploadDataState.GotFocus += new System.EventHandler(this.cbUploadDataState_GotFocus);
            // 
            // tBSearchOrder
            // 
            this.tBSearchOrder.Location = new System.Drawing.Point(10, 90);
            this.tBSearchOrder.Name = "tBSearchOrder";
            this.tBSearchOrder.Size = new System.Drawing.Size(110, 23);
            this.tBSearchOrder.TabIndex = 202;
            // 
            // pBSearchOrder
            // 
            this.pBSearchOrder.Location = new System.Drawing.Point(126, 90);
            this.pBSearchOrder.Name = "pBSearchOrder";
            this.pBSearchOrder.Size = new System.Drawing.Size(48, 23);
            this.pBSearchOrder.Click += new System.EventHandler(this.pBSearchOrder_Click);
            // 
            // pBAllOrder
            // 
            this.pBAllOrder.Location = new System.Drawing.Point(182, 90);
            this.pBAllOrder.Name = "pBAllOrder";
            this.pBAllOrder.Size = new System.Drawing.Size(48, 23);
            this.pBAllOrder.Click += new System.EventHandler(this.pBAllOrder_Click);
            // 
            // LoadOffLineDataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.pBAllOrder);
            this.Controls.Add(this.pBSearchOrder);
            this.Controls.Add(this.tBSearchOrder);
            this.Controls.Add(this.pbUploadDataDown);
            this.Controls.Add(this.cbUploadDataState);
            this.Controls.Add(this.tbTime3);
            this.Controls.Add(this.tbTime2);
            this.Controls.Add(this.tbTime1);
            this.Controls.Add(this.bState3);
            this.Controls.Add(this.bState2);
            this.Controls.Add(this.bState1);
            this.Controls.Add(this.lbReturnCode3);
            this.Controls.Add(this.lbReturnCode2);
            this.Controls.Add(this.lbReturnCode1);
            this.Controls.Add(this.lbOrder3);
            this.Controls.Add(this.lbOrder2);
            this.Controls.Add(this.lbOrder1);
            this.Controls.Add(this.lbAllOrderNumber);
            this.Controls.Add(this.btnPageD);
            this.Controls.Add(this.btnPageU);
            this.Controls.Add(this.lbPageNumber);
            this.Controls.Add(this.pbOfflineDataDown);
            this.Controls.Add(this.cbOfflineData);
            this.Controls.Add(this.pBUploadOfflineData);
            this.Controls.Add(this.lbNameAndBranch);
            this.Controls.Add(this.lBLoadOffLineDataTitle);
            this.Controls.Add(this.pBLoadOffLineDataForm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadOffLineDataForm";
            this.Text = "加载脱机数据";
            this.Load += new System.EventHandler(this.LoadOffLineDataForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LoadOffLineDataForm_KeyDown);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.MainMenu mainMenu1;
        /// <summary>
        /// Full-form background picture, whose image is set in the Load handler. It is added to
        /// Controls last, so it lies behind every other control.
        /// </summary>
        private System.Windows.Forms.PictureBox pBLoadOffLineDataForm;
        /// <summary>
        /// Title label. The constructor sets its text from strFormTitle with four leading spaces.
        /// </summary>
        private System.Windows.Forms.Label lBLoadOffLineDataTitle;
        /// <summary>
        /// Footer label with the company, branch and operator names.
        /// </summary>
        private System.Windows.Forms.Label lbNameAndBranch;
        /// <summary>
        /// Picture that starts the bulk upload when clicked.
        /// </summary>
        private System.Windows.Forms.PictureBox pBUploadOfflineData;
        /// <summary>
        /// Arrow picture that builds the file list on first use and opens the file drop-down.
        /// </summary>
        private System.Windows.Forms.PictureBox pbOfflineDataDown;
        /// <summary>
        /// File selector. Item k &gt;= 1 stands for pstrOfflineDataFile[k - 1].
        /// </summary>
        private System.Windows.Forms.ComboBox cbOfflineData;
        /// <summary>
        /// Next-page button, enabled only when a later page exists.
        /// </summary>
        private System.Windows.Forms.Button btnPageD;
        /// <summary>
        /// Previous-page button, enabled only when iCurrentPage is above 1.
        /// </summary>
        private System.Windows.Forms.Button btnPageU;
        /// <summary>
        /// Page indicator in the footer, between the two page buttons.
        /// </summary>
        private System.Windows.Forms.Label lbPageNumber;
        /// <summary>
        /// Total line for the current view.
        /// </summary>
        private System.Windows.Forms.Label lbAllOrderNumber;
        /// <summary>
        /// Hidden text box of row 3. It receives a record address on first-page draws.
        /// </summary>
        private System.Windows.Forms.TextBox tbTime3;
        /// <summary>
        /// Hidden text box of row 2.
        /// </summary>
        private System.Windows.Forms.TextBox tbTime2;
        /// <summary>
        /// Hidden text box of row 1.
        /// </summary>
        private System.Windows.Forms.TextBox tbTime1;
        /// <summary>
        /// State button of row 3. Its text and colour come from safeSetStateText, and a click sends
        /// that row by hand.
        /// </summary>
        private System.Windows.Forms.Button bState3;
        /// <summary>
        /// State button of row 2; same role as row 3.
        /// </summary>
        private System.Windows.Forms.Button bState2;
        /// <summary>
        /// State button of row 1; same role as row 3.
        /// </summary>
        private System.Windows.Forms.Button bState1;
        /// <summary>
        /// Wide label under row 3 showing the record's error text.
        /// </summary>
        private System.Windows.Forms.Label lbReturnCode3;
        /// <summary>
        /// Wide label under row 2 showing the record's error text.
        /// </summary>
        private System.Windows.Forms.Label lbReturnCode2;
        /// <summary>
        /// Wide label under row 1. It also shows the loading notice while a file is read.
        /// </summary>
        private System.Windows.Forms.Label lbReturnCode1;
        /// <summary>
        /// Order label of row 3. For P3B and P5B only the part before '|' is shown.
        /// </summary>
        private System.Windows.Forms.Label lbOrder3;
        /// <summary>
        /// Order label of row 2.
        /// </summary>
        private System.Windows.Forms.Label lbOrder2;
        /// <summary>
        /// Order label of row 1.
        /// </summary>
        private System.Windows.Forms.Label lbOrder1;
        /// <summary>
        /// Arrow picture that opens the filter drop-down.
        /// </summary>
        private System.Windows.Forms.PictureBox pbUploadDataDown;
        /// <summary>
        /// Filter selector with the items all, success, failure and not uploaded.
        /// </summary>
        private System.Windows.Forms.ComboBox cbUploadDataState;
        /// <summary>
        /// Search text box. Most handlers move focus back to it, and KeyPreview lets Enter start a
        /// search from it.
        /// </summary>
        private TextBox tBSearchOrder;
        /// <summary>
        /// Search picture, visible only while a file is selected.
        /// </summary>
        private PictureBox pBSearchOrder;
        /// <summary>
        /// Show-all picture, visible only while a file is selected.
        /// </summary>
        private PictureBox pBAllOrder;
    }
}
