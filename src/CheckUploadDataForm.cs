/*
 * Lists the upload records of one order type three per page, with a state filter, an exact
 * order-number search and a manual re-upload for rows not marked successful. A background thread
 * fetches the records through Win32Api into nine parallel arrays, copies them into not-uploaded,
 * success and failure sets, and paints page one through the safeSet* helpers, which marshal onto
 * the UI thread. The filter, paging and search handlers then redraw from either the full sets or
 * the search sets, as bSearching selects. iIndex maps each visible row to its main-array position,
 * so an upload writes its state back before RefrashData rebuilds every set. Another thread waits
 * on a quit event and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALMEVIA
{
    /// <summary>
    /// summary
    /// </summary>
    public partial class CheckUploadDataForm : System.Windows.Forms.Form
    {
        #region private property
        /// <summary>
        /// One-based page number within whichever set is on screen. Page p shows the entries at
        /// positions (p-1)*3, (p-1)*3+1 and (p-1)*3+2, as far as the set reaches. The paging
        /// buttons are enabled and disabled so that it stays between 1 and iAllPage, and
        /// RefrashData pulls it back down when a set shrinks.
        /// </summary>
        private int iCurrentPage;
        /// <summary>
        /// Page count of the set on screen, always computed as the count divided by 3 and rounded
        /// up. For example, 7 entries give 7 / 3 + 1 = 3 pages and 6 entries give exactly 2. It is
        /// recomputed each time the filter, a search or a refresh changes which set is shown.
        /// </summary>
        private int iAllPage;
        /// <summary>
        /// Written twice by the worker thread: first with the count for the order type, which sizes
        /// every main array, then with the value returned by the fetch call. Every loop over the
        /// main arrays stops at this second value. The UI handlers read it too, so a search or
        /// refresh before loading ends sees 0 and does nothing.
        /// </summary>
        private int iNumber = 0; //获取的数据总数量             
        /// <summary>
        /// Runs HttpStatisticsThread. safeQuit and the Escape key both abort it before the form
        /// closes, so loading cannot go on painting a closing form.
        /// </summary>
        private System.Threading.Thread thTRDStatistics;  //刷新数据线程
        /// <summary>
        /// Runs QuitThread. The Escape key aborts it first, so it cannot later try to close the
        /// form a second time.
        /// </summary>
        private System.Threading.Thread thTRDQuit;        //退出程序线程
        /// <summary>
        /// Parameterless delegate used by safeQuit to run Close on the UI thread through Invoke.
        /// </summary>
        private delegate void _SafeQuitCall();
        /// <summary>
        /// Order type from the constructor. The worker passes it to both Win32Api calls, which pick
        /// the records to count and fetch.
        /// </summary>
        private string strOrderType = "";
        /// <summary>
        /// Title text from the constructor. Load copies it into lBCheckAsyncDataTitle.
        /// </summary>
        private string strFormTitle = "";

        /// <summary>
        /// Holds i at position i once loading ends. Search copies take their entries from here, so
        /// every piSearch*Index value is a position in the main arrays, just like the fail and
        /// not-uploaded index arrays.
        /// </summary>
        private int[] piOrderIndex;
        /// <summary>
        /// The nine pstrOrder* arrays are parallel: entry i in each describes the same record, in
        /// the order the fetch call fills them. The time value is also what a row's hidden time box
        /// holds, and that box's text is what a manual upload sends.
        /// </summary>
        private string[] pstrOrderTime; //本次请求时间
        private string[] pstrOrderNumber; //本次请求订单号           
        private string[] pstrOrderState; //本次请求结果
        private string[] pstrOrderResult; //请求结果
        private string[] pstrOrderBatchNoKey;        //批次号
        private string[] pstrOrderAuthToken;    //Token
        private string[] pstrOrderRequestURL; //域名&路径
        /// <summary>
        /// This is the text shown in a row's return-code label. After a manual upload that counts
        /// as successful, the upload's result string replaces it.
        /// </summary>
        private string[] pstrOrderErrorInfo;      //返回结果中的错误信息

        /// <summary>
        /// The success set has no index array. Its rows never need a write-back, because the row
        /// button handlers ignore any row whose state text is the success value, so iIndex can stay
        /// 0 for these rows.
        /// </summary>
        private int iSuccessNumber; //成功的数据数量
        private string[] pstrSuccessOrderTime; //本次请求时间
        private string[] pstrSuccessOrderNumber; //本次请求订单号           
        private string[] pstrSuccessOrderState; //本次请求结果
        private string[] pstrSuccessOrderResult; //请求结果
        private string[] pstrSuccessOrderErrorInfo;      //返回结果中的错误信息

        /// <summary>
        /// The fail and not-uploaded sets carry the same nine fields as the main set, plus an index
        /// array. They are rebuilt in full by the worker and by RefrashData, never edited in place.
        /// </summary>
        private int iFailNumber; //请求失败的数据数量
        /// <summary>
        /// For each failed entry, its position in the main arrays. Display code copies these into
        /// iIndex so that uploading a failed row changes the right record.
        /// </summary>
        private int[] piFailOrderIndex;
        private string[] pstrFailOrderTime; //本次请求时间
        private string[] pstrFailOrderNumber; //本次请求订单号           
        private string[] pstrFailOrderState; //本次请求结果
        private string[] pstrFailOrderResult; //请求结果
        private string[] pstrFailOrderBatchNoKey;        //批次号
        private string[] pstrFailOrderAuthToken;    //Token
        private string[] pstrFailOrderRequestURL; //域名&路径
        private string[] pstrFailOrderErrorInfo;      //返回结果中的错误信息

        /// <summary>
        /// Count of main-array entries whose state is the not-uploaded value. Like the other two
        /// counts, it is rebuilt from pstrOrderState, so entries with any other state fall into no
        /// set.
        /// </summary>
        private int iNoRequestNumber; //未请求的数据数量
        /// <summary>
        /// For each not-uploaded entry, its position in the main arrays. It is used like
        /// piFailOrderIndex.
        /// </summary>
        private int[] piNoRequestOrderIndex;
        private string[] pstrNoRequestOrderTime; //本次请求时间
        private string[] pstrNoRequestOrderNumber; //本次请求订单号           
        private string[] pstrNoRequestOrderState; //本次请求结果
        private string[] pstrNoRequestOrderResult; //请求结果
        private string[] pstrNoRequestOrderBatchNoKey;        //批次号
        private string[] pstrNoRequestOrderAuthToken;    //Token
        private string[] pstrNoRequestOrderRequestURL; //域名&路径
        private string[] pstrNoRequestOrderErrorInfo;      //返回结果中的错误信息
        /// <summary>
        /// Number of main-array entries whose order number equals the search box text exactly. The
        /// search handlers and RefrashData reset it and recount it.
        /// </summary>
        private int iSearchNumber; //通过搜素按钮匹配的数据                
        /// <summary>
        /// The three search subcounts split iSearchNumber by state. Entries with any other state
        /// are counted only in iSearchNumber.
        /// </summary>
        private int iSearchNoRequestNumber;
        private int iSearchSuccessNumber;
        private int iSearchFailNumber;
        /// <summary>
        /// Three slots, one per visible row, each holding the main-array position of the record in
        /// that row. Rows that are blank, or that show a success entry, are left at 0. Load
        /// allocates it before selecting the first filter entry, because that selection already
        /// runs code that writes here.
        /// </summary>
        private int[] iIndex;
        /// <summary>
        /// Main-array position of each search match, in the order of the main arrays. Filled from
        /// piOrderIndex, so each value equals the matched entry's own index.
        /// </summary>
        private int[] piSearchOrderIndex;
        private string[] pstrSearchOrderTime; //本次请求时间
        private string[] pstrSearchOrderNumber; //本次请求订单号           
        private string[] pstrSearchOrderState; //本次请求结果
        private string[] pstrSearchOrderResult; //请求结果
        private string[] pstrSearchOrderBatchNoKey;        //批次号
        private string[] pstrSearchOrderAuthToken;    //Token
        private string[] pstrSearchOrderRequestURL; //域名&路径
        private string[] pstrSearchOrderErrorInfo;      //返回结果中的错误信息

        /// <summary>
        /// Search matches with the success state. Like the full success set, it has no index array.
        /// </summary>
        private string[] pstrSearchSuccessOrderTime; //本次请求时间
        private string[] pstrSearchSuccessOrderNumber; //本次请求订单号           
        private string[] pstrSearchSuccessOrderState; //本次请求结果
        private string[] pstrSearchSuccessOrderResult; //请求结果
        private string[] pstrSearchSuccessOrderErrorInfo;      //返回结果中的错误信息

        /// <summary>
        /// For each failed search match, its main-array position, taken from piSearchOrderIndex.
        /// </summary>
        private int[] piSearchFailOrderIndex;
        private string[] pstrSearchFailOrderTime; //本次请求时间
        private string[] pstrSearchFailOrderNumber; //本次请求订单号           
        private string[] pstrSearchFailOrderState; //本次请求结果
        private string[] pstrSearchFailOrderResult; //请求结果
        private string[] pstrSearchFailOrderBatchNoKey;        //批次号
        private string[] pstrSearchFailOrderAuthToken;    //Token
        private string[] pstrSearchFailOrderRequestURL; //域名&路径
        private string[] pstrSearchFailOrderErrorInfo;      //返回结果中的错误信息

        /// <summary>
        /// For each not-uploaded search match, its main-array position, taken from
        /// piSearchOrderIndex.
        /// </summary>
        private int[] piSearchNoRequestOrderIndex;
        private string[] pstrSearchNoRequestOrderTime; //本次请求时间
        private string[] pstrSearchNoRequestOrderNumber; //本次请求订单号           
        private string[] pstrSearchNoRequestOrderState; //本次请求结果
        private string[] pstrSearchNoRequestOrderResult; //请求结果
        private string[] pstrSearchNoRequestOrderBatchNoKey;        //批次号
        private string[] pstrSearchNoRequestOrderAuthToken;    //Token
        private string[] pstrSearchNoRequestOrderRequestURL; //域名&路径
        private string[] pstrSearchNoRequestOrderErrorInfo;      //返回结果中的错误信息
        /// <summary>
        /// Chooses the data for every redraw: true means the pstrSearch* sets, false means the full
        /// sets. Only a search with at least one match sets it. Only the all-orders picture clears
        /// it. A search with no match leaves it, and the old search sets, as they were.
        /// </summary>
        private bool bSearching;
        #endregion

        /// <summary>
        /// Stores both strings before the controls are built. Neither is read until Load and the
        /// worker thread run.
        /// </summary>
        public CheckUploadDataForm(string strType, string strFT)
        {
            strOrderType = strType;
            strFormTitle = strFT;
            InitializeComponent();
        }

        /// <summary>
        /// Runs on the UI thread when the form first loads. It sets the images, fills the title,
        /// selects the first filter entry, then starts the loader and quit threads.
        /// </summary>
        private void CheckUploadDataForm_Load(object sender, EventArgs e)
        {
            this.pBCheckUploadDataForm.Image = CALMEVIA.Properties.Resources.calmevia_bg_check_upload_data;           
            this.pbUploadDataDown.Image = CALMEVIA.Properties.Resources.calmevia_import_down;
            this.pBSearchOrder.Image = CALMEVIA.Properties.Resources.calmevia_bg_check_upload_data_search;
            this.pBAllOrder.Image = CALMEVIA.Properties.Resources.calmevia_bg_check_upload_data_all;

            // Focus goes to the search box here and in nearly every handler. Typing therefore
            // lands in that box, and Enter, caught through KeyPreview, starts a search.
            this.tBSearchOrder.Focus();
            this.lBCheckAsyncDataTitle.Text = strFormTitle;
            // Must come before the next line. Setting SelectedIndex raises SelectedIndexChanged,
            // and that handler writes iIndex.
            this.iIndex = new int[3];
            // This raises SelectedIndexChanged while iNumber is still 0 and bSearching is false.
            // The handler's else path therefore shows a total of 0, clears the page label,
            // disables both page buttons and blanks the three rows. Once loading finishes, the
            // worker thread paints over all of it.
            this.cbUploadDataState.SelectedIndex = 0;

            // Loading runs on a background thread, so it does not block the UI thread and does not
            // keep the process alive by itself. Each control it touches is reached through a
            // safeSet* helper.
            this.thTRDStatistics = new System.Threading.Thread(new System.Threading.ThreadStart(this.HttpStatisticsThread));
            this.thTRDStatistics.IsBackground = true;
            this.thTRDStatistics.Start();
            // This second background thread only waits for the quit signal, so that closing does
            // not depend on a key press.
            this.thTRDQuit = new System.Threading.Thread(new System.Threading.ThreadStart(this.QuitThread));
            this.thTRDQuit.IsBackground = true;
            this.thTRDQuit.Start();
        }

        /// <summary>
        /// Blocks on Win32Api.mQuitEvent.WaitOne until it returns, then closes the form through
        /// safeQuit. Code elsewhere that shares that event decides when this happens.
        /// </summary>
        private void QuitThread()
        {
            // This wait can last for the whole life of the form. Escape aborts this thread when
            // the form is closed by key instead.
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        /// <summary>
        /// Closes the form from whichever thread calls it. From QuitThread, InvokeRequired is true,
        /// so Close is marshalled to the UI thread and Invoke waits until it has run.
        /// </summary>
        private void safeQuit()
        {
            // Stops loading before closing, so the worker cannot call Invoke on a disposed form.
            // This runs on the calling thread, before any marshalling.
            thTRDStatistics.Abort();
            // True when called from QuitThread, which is the only caller in this file.
            if (this.InvokeRequired)
            {
                _SafeQuitCall d = new _SafeQuitCall(() =>
                {
                    this.Close();
                });
                this.Invoke((Delegate)d);
            }
            else
            {
                this.Close();
            }
        }

        #region HttpStatistics Helper
        /// <summary>
        /// Loads and shows the first page. It runs once, on the background thread started by Load.
        /// It shows a loading message, fetches the records, splits them by state, sets the total,
        /// page count and page buttons, fills up to three rows, then shows the search and
        /// all-orders pictures. If there are no records, it shows only a no-data message in the
        /// first return-code row.
        /// </summary>
        private void HttpStatisticsThread()
        {            
            safeSetReturnCodeText(1, "    正在加载异步扫描数据，请稍候......");
            System.Threading.Thread.Sleep(500); //稍作延时，使得小车能够亮

            //获取对应的order_type获取总数量，以节省加载时间和内存
            this.iNumber = Win32Api.GetUploadOrderNumberByType(strOrderType);
            // Zero or a negative count skips all allocation. The main arrays then stay null, and
            // the search and all-orders pictures stay hidden.
            if (this.iNumber > 0)
            {                
                #region Init              
                // All main arrays are sized from the first count. The fetch call below fills them
                // in place, and the value it returns replaces iNumber.
                this.piOrderIndex = new int[iNumber];
                this.pstrOrderTime = new string[iNumber]; //本次请求时间
                this.pstrOrderNumber = new string[iNumber]; //本次请求订单号           
                this.pstrOrderState = new string[iNumber]; //本次请求结果
                this.pstrOrderResult = new string[iNumber]; //请求结果
                this.pstrOrderBatchNoKey = new string[iNumber];        //批次号
                this.pstrOrderAuthToken = new string[iNumber];    //Token
                this.pstrOrderRequestURL = new string[iNumber]; //域名&路径
                this.pstrOrderErrorInfo = new string[iNumber];      //返回结果中的错误信息

                //根据订单类型，获取对应的数据，以节省加载时间和内存
                iNumber = Win32Api.GetUploadOrderNumberState(
                                                            strOrderType,
                                                            pstrOrderTime,
                                                            pstrOrderNumber,
                                                            pstrOrderState,
                                                            pstrOrderResult,
                                                            pstrOrderBatchNoKey,
                                                            pstrOrderAuthToken,
                                                            pstrOrderRequestURL,
                                                            pstrOrderErrorInfo);


                // First pass: counts each state so that every partition can be allocated at its
                // exact size. It also fills piOrderIndex with 0, 1, 2 and so on. A state other
                // than the three known ones is counted in no set and appears only in the all view.
                for (int i = 0; i < iNumber; i++)
                {
                    piOrderIndex[i] = i;
                    switch (pstrOrderState[i])
                    {
                        case "未上传":
                            this.iNoRequestNumber += 1;
                            break;
                        case "成功":
                            this.iSuccessNumber += 1;
                            break;
                        case "失败":
                            this.iFailNumber += 1;
                            break;
                    }
                }
                // Sizes come from the counts just made, so the second pass fills each array
                // exactly. A count of 0 gives an empty array, not null.
                this.pstrSuccessOrderTime = new string[iSuccessNumber]; //本次请求时间
                this.pstrSuccessOrderNumber = new string[iSuccessNumber]; //本次请求订单号           
                this.pstrSuccessOrderState = new string[iSuccessNumber]; //本次请求结果
                this.pstrSuccessOrderResult = new string[iSuccessNumber]; //请求结果           
                this.pstrSuccessOrderErrorInfo = new string[iSuccessNumber];      //返回结果中的错误信息

                this.piFailOrderIndex = new int[iFailNumber];
                this.pstrFailOrderTime = new string[iFailNumber]; //本次请求时间
                this.pstrFailOrderNumber = new string[iFailNumber]; //本次请求订单号           
                this.pstrFailOrderState = new string[iFailNumber]; //本次请求结果
                this.pstrFailOrderResult = new string[iFailNumber]; //请求结果
                this.pstrFailOrderBatchNoKey = new string[iFailNumber];        //批次号
                this.pstrFailOrderAuthToken = new string[iFailNumber];    //Token
                this.pstrFailOrderRequestURL = new string[iFailNumber]; //域名&路径
                this.pstrFailOrderErrorInfo = new string[iFailNumber];      //返回结果中的错误信息

                this.piNoRequestOrderIndex = new int[iNoRequestNumber];
                this.pstrNoRequestOrderTime = new string[iNoRequestNumber]; //本次请求时间
                this.pstrNoRequestOrderNumber = new string[iNoRequestNumber]; //本次请求订单号           
                this.pstrNoRequestOrderState = new string[iNoRequestNumber]; //本次请求结果
                this.pstrNoRequestOrderResult = new string[iNoRequestNumber]; //请求结果
                this.pstrNoRequestOrderBatchNoKey = new string[iNoRequestNumber];        //批次号
                this.pstrNoRequestOrderAuthToken = new string[iNoRequestNumber];    //Token
                this.pstrNoRequestOrderRequestURL = new string[iNoRequestNumber]; //域名&路径
                this.pstrNoRequestOrderErrorInfo = new string[iNoRequestNumber];      //返回结果中的错误信息
                #endregion
                // Second pass: copies each entry into its state's set in main-array order, with
                // one write cursor per set. For example, states [not uploaded, success, failure,
                // not uploaded] give not-uploaded indexes [0, 3], one success entry from position
                // 1, and failure index [2].
                int iNoRequestIndex = 0;
                int iSuccessIndex = 0;
                int iFailIndex = 0;
                for (int i = 0; i < iNumber; i++)
                {
                    switch (pstrOrderState[i])
                    {
                        case "未上传":
                            piNoRequestOrderIndex[iNoRequestIndex] = i;
                            this.pstrNoRequestOrderTime[iNoRequestIndex] = pstrOrderTime[i];
                            this.pstrNoRequestOrderNumber[iNoRequestIndex] = pstrOrderNumber[i];
                            this.pstrNoRequestOrderState[iNoRequestIndex] = pstrOrderState[i];
                            this.pstrNoRequestOrderResult[iNoRequestIndex] = pstrOrderResult[i];
                            this.pstrNoRequestOrderBatchNoKey[iNoRequestIndex] = pstrOrderBatchNoKey[i]; 
                            this.pstrNoRequestOrderAuthToken[iNoRequestIndex] = pstrOrderAuthToken[i]; 
                            this.pstrNoRequestOrderRequestURL[iNoRequestIndex] = pstrOrderRequestURL[i];
                            this.pstrNoRequestOrderErrorInfo[iNoRequestIndex] = pstrOrderErrorInfo[i];
                            iNoRequestIndex += 1;
                            break;
                        case "成功":
                            this.pstrSuccessOrderTime[iSuccessIndex] = pstrOrderTime[i];
                            this.pstrSuccessOrderNumber[iSuccessIndex] = pstrOrderNumber[i];
                            this.pstrSuccessOrderState[iSuccessIndex] = pstrOrderState[i];
                            this.pstrSuccessOrderResult[iSuccessIndex] = pstrOrderResult[i];                            
                            this.pstrSuccessOrderErrorInfo[iSuccessIndex] = pstrOrderErrorInfo[i];
                            iSuccessIndex += 1;
                            break;
                        case "失败":
                            piFailOrderIndex[iFailIndex] = i;
                            this.pstrFailOrderTime[iFailIndex] = pstrOrderTime[i];
                            this.pstrFailOrderNumber[iFailIndex] = pstrOrderNumber[i];
                            this.pstrFailOrderState[iFailIndex] = pstrOrderState[i];
                            this.pstrFailOrderResult[iFailIndex] = pstrOrderResult[i];
                            this.pstrFailOrderBatchNoKey[iFailIndex] = pstrOrderBatchNoKey[i];
                            this.pstrFailOrderAuthToken[iFailIndex] = pstrOrderAuthToken[i];
                            this.pstrFailOrderRequestURL[iFailIndex] = pstrOrderRequestURL[i];
                            this.pstrFailOrderErrorInfo[iFailIndex] = pstrOrderErrorInfo[i];
                            iFailIndex += 1;
                            break;
                    }
                }
                // Removes the loading text from row 1 before the real rows are written.
                safeSetReturnCodeText(1, "");
                safeSetAllOrderNumberText("合计：" + iNumber.ToString() + " 单"); //本次请求订单总数量                                              
                // Example: 7 records give 7 % 3 = 1, so iAllPage = 7 / 3 + 1 = 3, and the label
                // reads 第1/3页.
                iCurrentPage = 1;
                if (iNumber % 3 == 0)
                {
                    iAllPage = iNumber / 3;
                }
                else
                {
                    iAllPage = iNumber / 3 + 1;
                }

                // Load has already disabled both buttons, so only next-page needs enabling, and
                // only when there is more than one page.
                if (iAllPage > 1)
                {
                    safeSetPageUEnable(false);
                    safeSetPageDEnable(true);
                }

                safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");

                // Caps the first page at three rows. Fewer than three records leave the extra rows
                // blank, as the Load-time clear left them.
                int iMin = 3;
                if (iNumber < 3)
                {
                    iMin = iNumber;
                }
                for (int i = 0; i < iMin; i++)
                {
                    // On the full list, the row position equals the main-array position, so
                    // iIndex[i] = i.
                    this.iIndex[i] = i;

                    safeSetTimeText(i + 1, pstrOrderTime[i]);
                    safeSetOrderText(i + 1, pstrOrderNumber[i]);
                    safeSetStateText(i + 1, pstrOrderState[i]);
                    safeSetReturnCodeText(i + 1, pstrOrderErrorInfo[i]);
                }

                // Both pictures start hidden and appear only here, after data exists. So their
                // click handlers never run before the main arrays are filled.
                safeSetAllOrderButtonVisible(true);
                safeSetSearchOrderButtonVisible(true);
            }
            else
            {
                // The leading spaces roughly center the message in the 240-wide label.
                safeSetReturnCodeText(1, "                没有异步数据" );
            }            
        }
        #endregion

        #region Key Down
        /// <summary>
        /// KeyPreview is set on the form, so keys reach this handler even while the search box has
        /// focus. Enter starts a search, Escape closes the form, and F11 and F12 both toggle the
        /// input panel.
        /// </summary>
        private void CheckUploadDataForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Enter search works exactly like pBSearchOrder_Click. Changes to one should be
                // made to the other too.
                case Keys.Enter:
                    {
                        // An empty box does nothing. The view, bSearching and the search sets stay
                        // as they were.
                        if (this.tBSearchOrder.Text == "")
                        {
                            return;
                        }
                        // The counters are zeroed before the filter reset on the next line. So if
                        // that reset raises SelectedIndexChanged during an earlier search, it sees
                        // zero matches and blanks the rows before this search repaints them.
                        iSearchNumber = 0;
                        iSearchNoRequestNumber = 0;
                        iSearchSuccessNumber = 0;
                        iSearchFailNumber = 0;
                        // Setting the filter to the all entry only raises SelectedIndexChanged if
                        // it was on another entry. Each search starts from the all-matches view.
                        this.cbUploadDataState.SelectedIndex = 0;
                        // Counting pass. The match is plain string equality against the whole box
                        // text: case-sensitive, with no trimming or partial match.
                        for (int i = 0; i < iNumber; i++)
                        {
                            if (pstrOrderNumber[i] == this.tBSearchOrder.Text)
                            {
                                iSearchNumber += 1;
                                switch (pstrOrderState[i])
                                {
                                    case "未上传":
                                        iSearchNoRequestNumber += 1;
                                        break;
                                    case "成功":
                                        iSearchSuccessNumber += 1;
                                        break;
                                    case "失败":
                                        iSearchFailNumber += 1;
                                        break;
                                }
                            }
                        }
                        // Only a search that finds something switches to search mode and rebuilds
                        // the search sets.
                        if (iSearchNumber > 0)
                        {
                            // From now on the filter, paging and refresh code read the pstrSearch*
                            // sets.
                            bSearching = true;
                            this.piSearchOrderIndex = new int[iSearchNumber];
                            pstrSearchOrderTime = new string[iSearchNumber]; //本次请求时间
                            pstrSearchOrderNumber = new string[iSearchNumber]; //本次请求订单号           
                            pstrSearchOrderState = new string[iSearchNumber]; //本次请求结果
                            pstrSearchOrderResult = new string[iSearchNumber]; //请求结果
                            pstrSearchOrderBatchNoKey = new string[iSearchNumber];        //批次号
                            pstrSearchOrderAuthToken = new string[iSearchNumber];    //Token
                            pstrSearchOrderRequestURL = new string[iSearchNumber]; //域名&路径
                            pstrSearchOrderErrorInfo = new string[iSearchNumber];      //返回结果中的错误信息

                            // This local int shadows the iIndex field inside this block. Later
                            // row-slot writes therefore spell it this.iIndex.
                            int iIndex = 0;
                            for (int i = 0; i < iNumber; i++)
                            {
                                if (pstrOrderNumber[i] == this.tBSearchOrder.Text)
                                {
                                    // Because piOrderIndex[i] is i, each match records its own
                                    // main-array position.
                                    this.piSearchOrderIndex[iIndex] = this.piOrderIndex[i];
                                    pstrSearchOrderTime[iIndex] = pstrOrderTime[i];
                                    pstrSearchOrderNumber[iIndex] = pstrOrderNumber[i];
                                    pstrSearchOrderState[iIndex] = pstrOrderState[i];
                                    pstrSearchOrderResult[iIndex] = pstrOrderResult[i];
                                    pstrSearchOrderBatchNoKey[iIndex] = pstrOrderBatchNoKey[i];
                                    pstrSearchOrderAuthToken[iIndex] = pstrOrderAuthToken[i];
                                    pstrSearchOrderRequestURL[iIndex] = pstrOrderRequestURL[i];
                                    pstrSearchOrderErrorInfo[iIndex] = pstrOrderErrorInfo[i];
                                    iIndex += 1;
                                }
                            }
                            // The split mirrors the worker's second pass, but it reads from the
                            // match arrays and takes index values from piSearchOrderIndex, not
                            // from the loop counter.
                            pstrSearchSuccessOrderTime = new string[iSearchSuccessNumber]; //本次请求时间
                            pstrSearchSuccessOrderNumber = new string[iSearchSuccessNumber]; //本次请求订单号           
                            pstrSearchSuccessOrderState = new string[iSearchSuccessNumber]; //本次请求结果
                            pstrSearchSuccessOrderResult = new string[iSearchSuccessNumber]; //请求结果                            
                            pstrSearchSuccessOrderErrorInfo = new string[iSearchSuccessNumber];      //返回结果中的错误信息

                            this.piSearchFailOrderIndex = new int[iSearchFailNumber];
                            pstrSearchFailOrderTime = new string[iSearchFailNumber]; //本次请求时间
                            pstrSearchFailOrderNumber = new string[iSearchFailNumber]; //本次请求订单号           
                            pstrSearchFailOrderState = new string[iSearchFailNumber]; //本次请求结果
                            pstrSearchFailOrderResult = new string[iSearchFailNumber]; //请求结果
                            pstrSearchFailOrderBatchNoKey = new string[iSearchFailNumber];        //批次号
                            pstrSearchFailOrderAuthToken = new string[iSearchFailNumber];    //Token
                            pstrSearchFailOrderRequestURL = new string[iSearchFailNumber]; //域名&路径
                            pstrSearchFailOrderErrorInfo = new string[iSearchFailNumber];      //返回结果中的错误信息

                            this.piSearchNoRequestOrderIndex = new int[iSearchNoRequestNumber];
                            pstrSearchNoRequestOrderTime = new string[iSearchNoRequestNumber]; //本次请求时间
                            pstrSearchNoRequestOrderNumber = new string[iSearchNoRequestNumber]; //本次请求订单号           
                            pstrSearchNoRequestOrderState = new string[iSearchNoRequestNumber]; //本次请求结果
                            pstrSearchNoRequestOrderResult = new string[iSearchNoRequestNumber]; //请求结果
                            pstrSearchNoRequestOrderBatchNoKey = new string[iSearchNoRequestNumber];        //批次号
                            pstrSearchNoRequestOrderAuthToken = new string[iSearchNoRequestNumber];    //Token
                            pstrSearchNoRequestOrderRequestURL = new string[iSearchNoRequestNumber]; //域名&路径
                            pstrSearchNoRequestOrderErrorInfo = new string[iSearchNoRequestNumber];      //返回结果中的错误信息

                            int iSearchNoRequestIndex = 0;
                            int iSearchSuccessIndex = 0;
                            int iSearchFailIndex = 0;
                            // Keeps match order within each state set. Each set's index entries
                            // still point into the main arrays.
                            for (int i = 0; i < iSearchNumber; i++)
                            {
                                switch (pstrSearchOrderState[i])
                                {
                                    case "未上传":
                                        this.piSearchNoRequestOrderIndex[iSearchNoRequestIndex] = this.piSearchOrderIndex[i];
                                        pstrSearchNoRequestOrderTime[iSearchNoRequestIndex] = pstrSearchOrderTime[i];
                                        pstrSearchNoRequestOrderNumber[iSearchNoRequestIndex] = pstrSearchOrderNumber[i];
                                        pstrSearchNoRequestOrderState[iSearchNoRequestIndex] = pstrSearchOrderState[i];
                                        pstrSearchNoRequestOrderResult[iSearchNoRequestIndex] = pstrSearchOrderResult[i];
                                        pstrSearchNoRequestOrderBatchNoKey[iSearchNoRequestIndex] = pstrSearchOrderBatchNoKey[i];
                                        pstrSearchNoRequestOrderAuthToken[iSearchNoRequestIndex] = pstrSearchOrderAuthToken[i];
                                        pstrSearchNoRequestOrderRequestURL[iSearchNoRequestIndex] = pstrSearchOrderRequestURL[i];
                                        pstrSearchNoRequestOrderErrorInfo[iSearchNoRequestIndex] = pstrSearchOrderErrorInfo[i];
                                        iSearchNoRequestIndex += 1;
                                        break;
                                    case "成功":
                                        pstrSearchSuccessOrderTime[iSearchSuccessIndex] = pstrSearchOrderTime[i];
                                        pstrSearchSuccessOrderNumber[iSearchSuccessIndex] = pstrSearchOrderNumber[i];
                                        pstrSearchSuccessOrderState[iSearchSuccessIndex] = pstrSearchOrderState[i];
                                        pstrSearchSuccessOrderResult[iSearchSuccessIndex] = pstrSearchOrderResult[i];
                                        pstrSearchSuccessOrderErrorInfo[iSearchSuccessIndex] = pstrSearchOrderErrorInfo[i];
                                        iSearchSuccessIndex += 1;
                                        break;
                                    case "失败":
                                        this.piSearchFailOrderIndex[iSearchFailIndex] = this.piSearchOrderIndex[i];
                                        pstrSearchFailOrderTime[iSearchFailIndex] = pstrSearchOrderTime[i];
                                        pstrSearchFailOrderNumber[iSearchFailIndex] = pstrSearchOrderNumber[i];
                                        pstrSearchFailOrderState[iSearchFailIndex] = pstrSearchOrderState[i];
                                        pstrSearchFailOrderResult[iSearchFailIndex] = pstrSearchOrderResult[i];
                                        pstrSearchFailOrderBatchNoKey[iSearchFailIndex] = pstrSearchOrderBatchNoKey[i];
                                        pstrSearchFailOrderAuthToken[iSearchFailIndex] = pstrSearchOrderAuthToken[i];
                                        pstrSearchFailOrderRequestURL[iSearchFailIndex] = pstrSearchOrderRequestURL[i];
                                        pstrSearchFailOrderErrorInfo[iSearchFailIndex] = pstrSearchOrderErrorInfo[i];
                                        iSearchFailIndex += 1;
                                        break;
                                }
                            }

                            // The total now counts matches, not all records.
                            safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单"); //合计订单总数量                                
                            iCurrentPage = 1;
                            if (iSearchNumber % 3 == 0)
                            {
                                iAllPage = iSearchNumber / 3;
                            }
                            else
                            {
                                iAllPage = iSearchNumber / 3 + 1;
                            }
                            // Both buttons are disabled first, because a previous view may have
                            // left next-page enabled. Example: 4 matches give 2 pages, so
                            // next-page is re-enabled.
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            if (iAllPage > 1)
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(true);
                            }
                            safeSetPageNumberText("第1/" + iAllPage.ToString() + "页");

                            // All three rows are cleared first, so that with fewer than three
                            // matches the leftover rows do not show old records.
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            // The condition i < iSearchNumber limits the fill. For example, 2
                            // matches fill rows 1 and 2 and leave row 3 blank.
                            for (int i = 0; i < 3 && i < iSearchNumber; i++)
                            {
                                this.iIndex[i] = this.piSearchOrderIndex[i];
                                safeSetTimeText(i + 1, pstrSearchOrderTime[i]);
                                safeSetOrderText(i + 1, pstrSearchOrderNumber[i]);
                                safeSetStateText(i + 1, pstrSearchOrderState[i]);
                                safeSetReturnCodeText(i + 1, pstrSearchOrderErrorInfo[i]);
                            }
                        }//if (iSearchNumber>0)
                        else
                        {
                            safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单"); //合计订单总数量                                
                            safeSetPageNumberText("第0/0页");
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }//if (iSearchNumber == 0)
                        break;
                    }
                // Closes directly from the UI thread, without going through safeQuit.
                case Keys.Escape:
                    {
                        // The quit thread is aborted first, so that a later quit signal cannot
                        // make it call Close again on this form. The loader is aborted next, so it
                        // stops writing to the controls.
                        thTRDQuit.Abort();
                        thTRDStatistics.Abort();
                        this.Close();
                        break;
                    }
                // Toggles the input panel through Win32Api.SipShowIM. The shared flag
                // Win32Api.bSIP tracks which state was last requested, so the next press does the
                // opposite.
                case Keys.F11:
                    {
                        if (Win32Api.bSIP == false)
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
                // Does exactly what F11 does, so either key toggles the same panel and flips the
                // same shared flag.
                case Keys.F12:
                    {
                        if (Win32Api.bSIP == false)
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
        #endregion

        #region GotFocus
        private void cbUploadDataState_GotFocus(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region SelectedIndexChanged
        /// <summary>
        /// Runs when the user picks a filter entry and when code sets SelectedIndex. It always goes
        /// back to page 1 of the chosen state set and shows its count and page label. If the set is
        /// empty, it clears the rows and the page label. The search sets are used when bSearching
        /// is true; otherwise the full sets are.
        /// </summary>
        private void cbUploadDataState_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tBSearchOrder.Focus();
            
            // The two branches are identical except for the arrays and counts they read. Changes
            // to one normally need the same change in the other.
            if (bSearching)
            {
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    // Entry 0, all records: the set is every search match.
                    case 0://所有            
                        safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单"); //本次请求订单总数量                                              
                        if (iSearchNumber > 0)
                        {                                               
                            // Changing the filter always goes back to the first page, whatever
                            // page was shown before.
                            iCurrentPage = 1;
                            if (iSearchNumber % 3 == 0)
                            {
                                iAllPage = iSearchNumber / 3;
                            }
                            else
                            {
                                iAllPage = iSearchNumber / 3 + 1;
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

                            // The rows are cleared before filling, so that a smaller set never
                            // leaves rows from the previous view.
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            
                            int iMin = 3;
                            if (iSearchNumber < 3)
                            {
                                iMin = iSearchNumber;
                            }
                            for (int i = 0; i < iMin; i++)
                            {
                                // Copies the match's main-array position into the row slot, so
                                // that a row button can write back to it.
                                this.iIndex[i] = piSearchOrderIndex[i];
                                safeSetTimeText(i + 1, pstrSearchOrderTime[i]);
                                safeSetOrderText(i + 1, pstrSearchOrderNumber[i]);
                                safeSetStateText(i + 1, pstrSearchOrderState[i]);
                                safeSetReturnCodeText(i + 1, pstrSearchOrderErrorInfo[i]);
                            }
                        }
                        else
                        {
                            // An empty set clears the page label to an empty string. A search with
                            // no match shows 第0/0页 instead.
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break; 

                    //搜索成功
                    case 1:
                        // Entry 1, success. Its rows leave iIndex at 0, because the clear just
                        // before sets it and the fill loop below does not write it.
                        safeSetAllOrderNumberText("合计：" + iSearchSuccessNumber.ToString() + " 单"); //本次请求订单总数量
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
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }

                            int iMin = 3;
                            if (iSearchSuccessNumber < 3)
                            {
                                iMin = iSearchSuccessNumber;
                            }
                            for (int i = 0; i < iMin; i++)
                            {
                                safeSetTimeText(i + 1, pstrSearchSuccessOrderTime[i]);
                                safeSetOrderText(i + 1, pstrSearchSuccessOrderNumber[i]);
                                safeSetStateText(i + 1, pstrSearchSuccessOrderState[i]);
                                safeSetReturnCodeText(i + 1, pstrSearchSuccessOrderErrorInfo[i]);
                            }
                        }                        
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break;

                    //搜索失败
                    case 2:
                        // Entry 2, failure: row slots take their values from
                        // piSearchFailOrderIndex, so uploading a failed row changes the right
                        // main-array record.
                        safeSetAllOrderNumberText("合计：" + iSearchFailNumber.ToString() + " 单"); //本次请求订单总数量                                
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
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            int iMin = 3;
                            if (iSearchFailNumber < 3)
                            {
                                iMin = iSearchFailNumber;
                            }
                            for (int i = 0; i < iMin; i++)
                            {
                                // Row slot gets the main-array position of the failed match shown
                                // in that row.
                                this.iIndex[i] = piSearchFailOrderIndex[i];
                                safeSetTimeText(i + 1, pstrSearchFailOrderTime[i]);
                                safeSetOrderText(i + 1, pstrSearchFailOrderNumber[i]);
                                safeSetStateText(i + 1, pstrSearchFailOrderState[i]);
                                safeSetReturnCodeText(i + 1, pstrSearchFailOrderErrorInfo[i]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break;

                    //搜索未请求
                    case 3:
                        // Entry 3, not uploaded: row slots take their values from
                        // piSearchNoRequestOrderIndex.
                        safeSetAllOrderNumberText("合计：" + iSearchNoRequestNumber.ToString() + " 单"); //本次请求订单总数量                                     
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
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }

                            int iMin = 3;
                            if (iSearchNoRequestNumber < 3)
                            {
                                iMin = iSearchNoRequestNumber;
                            }

                            for (int i = 0; i < iMin; i++)
                            {
                                this.iIndex[i] = piSearchNoRequestOrderIndex[i];
                                safeSetTimeText(i + 1, pstrSearchNoRequestOrderTime[i]);
                                safeSetOrderText(i + 1, pstrSearchNoRequestOrderNumber[i]);
                                safeSetStateText(i + 1, pstrSearchNoRequestOrderState[i]);
                                safeSetReturnCodeText(i + 1, pstrSearchNoRequestOrderErrorInfo[i]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                       break;                    
                }
            }
            else 
            {
                // Full-list branch: same four cases as above, reading the unfiltered sets built by
                // the worker thread or by RefrashData.
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    case 0://所有            
                        // When loading has not finished, iNumber is 0, so this case goes to the
                        // else path and blanks the rows. That happens during Load.
                        safeSetAllOrderNumberText("合计：" + iNumber.ToString() + " 单"); //本次请求订单总数量                                              
                        if (iNumber > 0)
                        {                                               
                            iCurrentPage = 1;
                            if (iNumber % 3 == 0)
                            {
                                iAllPage = iNumber / 3;
                            }
                            else
                            {
                                iAllPage = iNumber / 3 + 1;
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
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            
                            int iMin = 3;
                            if (iNumber < 3)
                            {
                                iMin = iNumber;
                            }
                            for (int i = 0; i < iMin; i++)
                            {
                                // piOrderIndex[i] is i, so row slots hold main-array positions
                                // directly.
                                this.iIndex[i] = piOrderIndex[i];
                                safeSetTimeText(i + 1, pstrOrderTime[i]);
                                safeSetOrderText(i + 1, pstrOrderNumber[i]);
                                safeSetStateText(i + 1, pstrOrderState[i]);
                                safeSetReturnCodeText(i + 1, pstrOrderErrorInfo[i]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break; 

                    //搜索成功
                    case 1:
                        // The success rows do not set iIndex; only rows with a write-back path
                        // need it.
                        safeSetAllOrderNumberText("合计：" + iSuccessNumber.ToString() + " 单"); //本次请求订单总数量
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
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }

                            int iMin = 3;
                            if (iSuccessNumber < 3)
                            {
                                iMin = iSuccessNumber;
                            }
                            for (int i = 0; i < iMin; i++)
                            {
                                safeSetTimeText(i + 1, pstrSuccessOrderTime[i]);
                                safeSetOrderText(i + 1, pstrSuccessOrderNumber[i]);
                                safeSetStateText(i + 1, pstrSuccessOrderState[i]);
                                safeSetReturnCodeText(i + 1, pstrSuccessOrderErrorInfo[i]);
                            }
                        }                        
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break;

                    //搜索失败
                    case 2:
                        // For failures, row slots are filled from piFailOrderIndex.
                        safeSetAllOrderNumberText("合计：" + iFailNumber.ToString() + " 单"); //本次请求订单总数量                                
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
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            int iMin = 3;
                            if (iFailNumber < 3)
                            {
                                iMin = iFailNumber;
                            }
                            for (int i = 0; i < iMin; i++)
                            {
                                // Main-array position of the failed entry shown in row i + 1.
                                this.iIndex[i] = piFailOrderIndex[i];
                                safeSetTimeText(i + 1, pstrFailOrderTime[i]);
                                safeSetOrderText(i + 1, pstrFailOrderNumber[i]);
                                safeSetStateText(i + 1, pstrFailOrderState[i]);
                                safeSetReturnCodeText(i + 1, pstrFailOrderErrorInfo[i]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break;

                    //搜索未请求
                    case 3:
                        // For not-uploaded records, row slots are filled from
                        // piNoRequestOrderIndex.
                        safeSetAllOrderNumberText("合计：" + iNoRequestNumber.ToString() + " 单"); //本次请求订单总数量                                     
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
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }

                            int iMin = 3;
                            if (iNoRequestNumber < 3)
                            {
                                iMin = iNoRequestNumber;
                            }

                            for (int i = 0; i < iMin; i++)
                            {
                                // Main-array position of the not-uploaded entry shown in row i +
                                // 1.
                                this.iIndex[i] = piNoRequestOrderIndex[i];
                                safeSetTimeText(i + 1, pstrNoRequestOrderTime[i]);
                                safeSetOrderText(i + 1, pstrNoRequestOrderNumber[i]);
                                safeSetStateText(i + 1, pstrNoRequestOrderState[i]);
                                safeSetReturnCodeText(i + 1, pstrNoRequestOrderErrorInfo[i]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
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
        #endregion

        #region import down
        /// <summary>
        /// The small picture beside the combo box sends a message to the combo box's native handle
        /// through Win32Api.SendMessage, with message 0x014F and wParam 1. Focus goes back to the
        /// search box first.
        /// </summary>
        private void pbUploadDataDown_Click(object sender, EventArgs e)
        {
            this.tBSearchOrder.Focus();
            Win32Api.SendMessage(this.cbUploadDataState.Handle, 0x014F, 1, 0);
        }
        #endregion

        #region safeSetText
        /// <summary>
        /// Sets the order-number label of row 1, 2 or 3 from any thread. Any other index changes
        /// nothing. Off the UI thread, the work is wrapped in a delegate and run through Invoke,
        /// which blocks the caller until the UI thread has run it.
        /// </summary>
        private void safeSetOrderText(int iOrderIndex, string strText)
        {
            // Only lbOrder1 is checked, but all three labels belong to the same form and thread,
            // so one check covers them.
            if (this.lbOrder1.InvokeRequired)
            {
                // The lambda captures iOrderIndex and takes the text as its single Invoke
                // argument.
                _SafeSetOrderTextCall d = new _SafeSetOrderTextCall((strtext) =>
                {
                    switch (iOrderIndex)
                    {
                        case 1:
                            lbOrder1.Text = strtext;
                            break;
                        case 2:
                            lbOrder2.Text = strtext;
                            break;
                        case 3:
                            lbOrder3.Text = strtext;
                            break;
                    }
                });
                // Invoke is synchronous. When the worker makes several of these calls in a row,
                // they land in order.
                this.lbOrder1.Invoke((Delegate)d, new object[] { strText });
            }
            else
            {
                switch (iOrderIndex)
                {
                    case 1:
                        lbOrder1.Text = strText;
                        break;
                    case 2:
                        lbOrder2.Text = strText;
                        break;
                    case 3:
                        lbOrder3.Text = strText;
                        break;
                }
            }
        }
        /// <summary>
        /// Matches the one-string lambda built in safeSetOrderText.
        /// </summary>
        private delegate void _SafeSetOrderTextCall(string strText);

        /// <summary>
        /// Sets a row's state button text and colors it by value: green for success, red for
        /// failure, black for not uploaded. Any other text, including the empty string used to
        /// blank a row, changes the text but keeps the previous color. The row buttons later read
        /// this text to decide whether an upload is allowed.
        /// </summary>
        private void safeSetStateText(int iStateIndex, string strText)
        {
            if (this.bState1.InvokeRequired)
            {
                _SafeSetStateTextCall d = new _SafeSetStateTextCall((strtext) =>
                {
                    switch (iStateIndex)
                    {
                        case 1:
                            this.bState1.Text = strtext;
                            // The color switch matches the whole text exactly, so it colors only
                            // the three state strings that the data and the upload handlers use.
                            switch (strtext)
                            {
                                case "成功":
                                    this.bState1.ForeColor = Color.Green;
                                    break;
                                case "失败":
                                    this.bState1.ForeColor = Color.Red;
                                    break;
                                case "未上传":
                                    this.bState1.ForeColor = Color.Black;
                                    break;
                            }                            
                            break;
                        case 2:
                            this.bState2.Text = strtext;
                            switch (strtext)
                            {
                                case "成功":
                                    this.bState2.ForeColor = Color.Green;
                                    break;
                                case "失败":
                                    this.bState2.ForeColor = Color.Red;
                                    break;
                                case "未上传":
                                    this.bState2.ForeColor = Color.Black;
                                    break;
                            }
                            break;
                        case 3:
                            this.bState3.Text = strtext;
                            switch (strtext)
                            {
                                case "成功":
                                    this.bState3.ForeColor = Color.Green;
                                    break;
                                case "失败":
                                    this.bState3.ForeColor = Color.Red;
                                    break;
                                case "未上传":
                                    this.bState3.ForeColor = Color.Black;
                                    break;
                            }
                            break;
                    }
                });
                this.bState1.Invoke((Delegate)d, new object[] { strText });
            }
            else
            {
                // Same logic as the marshalled branch, run directly on the UI thread.
                switch (iStateIndex)
                {
                    case 1:
                        this.bState1.Text = strText;
                        switch (strText)
                        {
                            case "成功":
                                this.bState1.ForeColor = Color.Green;
                                break;
                            case "失败":
                                this.bState1.ForeColor = Color.Red;
                                break;
                            case "未上传":
                                this.bState1.ForeColor = Color.Black;
                                break;
                        }                        
                        break;
                    case 2:
                        this.bState2.Text = strText;
                        switch (strText)
                        {
                            case "成功":
                                this.bState2.ForeColor = Color.Green;
                                break;
                            case "失败":
                                this.bState2.ForeColor = Color.Red;
                                break;
                            case "未上传":
                                this.bState2.ForeColor = Color.Black;
                                break;
                        }                        
                        break;
                    case 3:
                        this.bState3.Text = strText;
                        switch (strText)
                        {
                            case "成功":
                                this.bState3.ForeColor = Color.Green;
                                break;
                            case "失败":
                                this.bState3.ForeColor = Color.Red;
                                break;
                            case "未上传":
                                this.bState3.ForeColor = Color.Black;
                                break;
                        }                        
                        break;
                }
            }
        }
        private delegate void _SafeSetStateTextCall(string strText);

        /// <summary>
        /// Sets a row's return-code label. Row 1 also carries the loader's loading and no-data
        /// messages, because that label spans the full 240-pixel width.
        /// </summary>
        private void safeSetReturnCodeText(int iReturnCodeIndex, string strText)
        {
            if (this.lbReturnCode1.InvokeRequired)
            {
                _SafeSetReturnCodeTextCall d = new _SafeSetReturnCodeTextCall((strtext) =>
                {
                    switch (iReturnCodeIndex)
                    {
                        case 1:
                            lbReturnCode1.Text = strtext;
                            break;
                        case 2:
                            lbReturnCode2.Text = strtext;
                            break;
                        case 3:
                            lbReturnCode3.Text = strtext;
                            break;
                    }
                });
                this.lbReturnCode1.Invoke((Delegate)d, new object[] { strText });
            }
            else
            {
                switch (iReturnCodeIndex)
                {
                    case 1:
                        lbReturnCode1.Text = strText;
                        break;
                    case 2:
                        lbReturnCode2.Text = strText;
                        break;
                    case 3:
                        lbReturnCode3.Text = strText;
                        break;
                }
            }
        }
        private delegate void _SafeSetReturnCodeTextCall(string strText);

        /// <summary>
        /// Writes the hidden time box of a row. The box is never visible, but its text is what the
        /// row's button sends to Win32Api.UploadAsyncOrder, so it must always match the record
        /// shown in that row.
        /// </summary>
        private void safeSetTimeText(int iOrderIndex, string strText)
        {
            if (this.tbTime1.InvokeRequired)
            {
                _SafeSetTimeTextCall d = new _SafeSetTimeTextCall((strtext) =>
                {
                    switch (iOrderIndex)
                    {
                        case 1:
                            tbTime1.Text = strtext;
                            break;
                        case 2:
                            tbTime2.Text = strtext;
                            break;
                        case 3:
                            tbTime3.Text = strtext;
                            break;
                    }
                });
                this.tbTime1.Invoke((Delegate)d, new object[] { strText });
            }
            else
            {
                switch (iOrderIndex)
                {
                    case 1:
                        tbTime1.Text = strText;
                        break;
                    case 2:
                        tbTime2.Text = strText;
                        break;
                    case 3:
                        tbTime3.Text = strText;
                        break;
                }
            }
        }
        private delegate void _SafeSetTimeTextCall(string strText);

        /// <summary>
        /// Writes the total line below the rows, in the form 合计：n 单.
        /// </summary>
        private void safeSetAllOrderNumberText(string strText)
        {
            if (this.lbAllOrderNumber.InvokeRequired)
            {
                _SafeSetAllOrderNumberTextCall d = new _SafeSetAllOrderNumberTextCall((strtext) =>
                {
                    lbAllOrderNumber.Text = strtext;
                });
                this.lbAllOrderNumber.Invoke((Delegate)d, new object[] { strText });
            }
            else
            {
                lbAllOrderNumber.Text = strText;
            }
        }
        private delegate void _SafeSetAllOrderNumberTextCall(string strText);

        /// <summary>
        /// Writes the page label between the two page buttons, in the form 第p/n页, or an empty
        /// string when the set is empty.
        /// </summary>
        private void safeSetPageNumberText(string strText)
        {
            if (this.lbPageNumber.InvokeRequired)
            {
                _SafeSetPageNumberTextCall d = new _SafeSetPageNumberTextCall((strtext) =>
                {
                    lbPageNumber.Text = strtext;
                });
                this.lbPageNumber.Invoke((Delegate)d, new object[] { strText });
            }
            else
            {
                lbPageNumber.Text = strText;
            }
        }
        private delegate void _SafeSetPageNumberTextCall(string strText);

        /// <summary>
        /// Enables or disables the previous-page button from any thread. Paging, filter and refresh
        /// code use it to keep iCurrentPage from going below 1.
        /// </summary>
        private void safeSetPageUEnable(bool bEnable)
        {
            if (this.btnPageU.InvokeRequired)
            {
                _SafeSetPageUEnableCall d = new _SafeSetPageUEnableCall((benable) =>
                {
                    btnPageU.Enabled = benable;
                });
                this.btnPageU.Invoke((Delegate)d, new object[] { bEnable });
            }
            else
            {
                btnPageU.Enabled = bEnable;
            }
        }
        private delegate void _SafeSetPageUEnableCall(bool bEnable);

        /// <summary>
        /// Enables or disables the next-page button. It is disabled on the last page so that
        /// iCurrentPage never goes past iAllPage.
        /// </summary>
        private void safeSetPageDEnable(bool bEnable)
        {
            if (this.btnPageD.InvokeRequired)
            {
                _SafeSetPageDEnableCall d = new _SafeSetPageDEnableCall((benable) =>
                {
                    btnPageD.Enabled = benable;
                });
                this.btnPageD.Invoke((Delegate)d, new object[] { bEnable });
            }
            else
            {
                btnPageD.Enabled = bEnable;
            }
        }
        private delegate void _SafeSetPageDEnableCall(bool bEnable);
        #endregion
        
        #region page up
        /// <summary>
        /// Moves back one page in the set on screen and repaints its three rows. It only runs when
        /// the button is enabled, which the other handlers allow only when iCurrentPage &gt; 1.
        /// </summary>
        private void btnPageU_Click(object sender, EventArgs e)
        {
            this.tBSearchOrder.Focus();
            
            // The page is decreased before the label and bounds are worked out, so everything
            // below uses the new page.
            this.iCurrentPage -= 1;
            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");

            // Going back always leaves a later page, so next-page is enabled. Previous-page is
            // switched off only on arriving at page 1.
            safeSetPageDEnable(true);
            if (iCurrentPage == 1)
            {
                safeSetPageUEnable(false);
            }

            // All rows and slots are cleared first, so that a page with fewer than three entries
            // leaves no old rows.
            for (int i = 0; i < 3; i++)
            {
                this.iIndex[i] = 0;
                safeSetTimeText(i + 1, "");
                safeSetOrderText(i + 1, "");
                safeSetStateText(i + 1, "");
                safeSetReturnCodeText(i + 1, "");
            }

            // Picks the same set the filter handler chose, reading bSearching and the combo box
            // again.
            if (bSearching)
            {
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    case 0:
                        // Offset is (iCurrentPage - 1) * 3. For example, back to page 2 of 7
                        // matches reads positions 3, 4 and 5, and all three pass the bound check.
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchNumber; i++)
                        {
                            this.iIndex[i] = piSearchOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrSearchOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrSearchOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrSearchOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrSearchOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    // Success rows are repainted without setting iIndex, the same as in the filter
                    // handler.
                    case 1:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchSuccessNumber; i++)
                        {
                            safeSetTimeText(i + 1, pstrSearchSuccessOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrSearchSuccessOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrSearchSuccessOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrSearchSuccessOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 2:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchFailNumber; i++)
                        {
                            this.iIndex[i] = piSearchFailOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrSearchFailOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrSearchFailOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrSearchFailOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrSearchFailOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 3:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchNoRequestNumber; i++)
                        {
                            this.iIndex[i] = piSearchNoRequestOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrSearchNoRequestOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrSearchNoRequestOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrSearchNoRequestOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrSearchNoRequestOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                }
            }
            else
            {
                // Full-list branch, same offsets against the unfiltered sets.
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    case 0:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iNumber; i++)
                        {
                            this.iIndex[i] = piOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 1:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSuccessNumber; i++)
                        {
                            safeSetTimeText(i + 1, pstrSuccessOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrSuccessOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrSuccessOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrSuccessOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 2:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iFailNumber; i++)
                        {
                            this.iIndex[i] = piFailOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrFailOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrFailOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrFailOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrFailOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 3:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iNoRequestNumber; i++)
                        {
                            this.iIndex[i] = piNoRequestOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrNoRequestOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrNoRequestOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrNoRequestOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrNoRequestOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                }
            }
        }
        #endregion

        #region page down
        /// <summary>
        /// Moves forward one page and repaints. It only runs when the button is enabled, which the
        /// other handlers allow only when iCurrentPage &lt; iAllPage.
        /// </summary>
        private void btnPageD_Click(object sender, EventArgs e)
        {
            this.tBSearchOrder.Focus();
            
            // The page is increased first, so the label and the last-page check use the new value.
            this.iCurrentPage += 1;
            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");
            safeSetPageUEnable(true);
            // Example: going from page 2 to page 3 of 3 disables next-page. Previous-page was
            // already enabled just above.
            if (iCurrentPage == iAllPage)
            {
                safeSetPageDEnable(false);
            }
            for (int i = 0; i < 3; i++)
            {
                this.iIndex[i] = 0;
                safeSetTimeText(i + 1, "");
                safeSetOrderText(i + 1, "");
                safeSetStateText(i + 1, "");
                safeSetReturnCodeText(i + 1, "");
            }

            // Same choice of set as the filter handler: search sets when bSearching is true,
            // otherwise the full sets, then the combo index picks the state.
            if (bSearching)
            {
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    case 0:
                        // Example: 7 matches, page 3. The offset is 6, so only i = 0 passes 6 < 7;
                        // rows 2 and 3 stay blank from the clear above.
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchNumber; i++)
                        {
                            this.iIndex[i] = piSearchOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrSearchOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrSearchOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrSearchOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrSearchOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 1:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchSuccessNumber; i++)
                        {
                            safeSetTimeText(i + 1, pstrSearchSuccessOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrSearchSuccessOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrSearchSuccessOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrSearchSuccessOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 2:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchFailNumber; i++)
                        {
                            this.iIndex[i] = piSearchFailOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrSearchFailOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrSearchFailOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrSearchFailOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrSearchFailOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 3:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchNoRequestNumber; i++)
                        {
                            this.iIndex[i] = piSearchNoRequestOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrSearchNoRequestOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrSearchNoRequestOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrSearchNoRequestOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrSearchNoRequestOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                }
            }
            else
            {
                // Full-list branch. The bounds come from the counts that the worker or RefrashData
                // last set.
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    case 0:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iNumber; i++)
                        {
                            this.iIndex[i] = piOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 1:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSuccessNumber; i++)
                        {
                            safeSetTimeText(i + 1, pstrSuccessOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrSuccessOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrSuccessOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrSuccessOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 2:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iFailNumber; i++)
                        {
                            this.iIndex[i] = piFailOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrFailOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrFailOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrFailOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrFailOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                    case 3:
                        for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iNoRequestNumber; i++)
                        {
                            this.iIndex[i] = piNoRequestOrderIndex[i + (iCurrentPage - 1) * 3];
                            safeSetTimeText(i + 1, pstrNoRequestOrderTime[i + (iCurrentPage - 1) * 3]);
                            safeSetOrderText(i + 1, pstrNoRequestOrderNumber[i + (iCurrentPage - 1) * 3]);
                            safeSetStateText(i + 1, pstrNoRequestOrderState[i + (iCurrentPage - 1) * 3]);
                            safeSetReturnCodeText(i + 1, pstrNoRequestOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                        }
                        break;
                }
            }
        }
        #endregion

        #region Read states
        /// <summary>
        /// Manual upload for row 1. It runs only when the row shows a state other than success and
        /// is not blank. After the user confirms in a MessageErrorInfoForm dialog, it uploads using
        /// the row's hidden time text, writes the new state into the main arrays through iIndex[0],
        /// then rebuilds and redraws everything through RefrashData.
        /// </summary>
        private void bState1_Click(object sender, EventArgs e)
        {
            this.tBSearchOrder.Focus();
            
            // Blank rows have empty text, and success rows carry the success text, so neither can
            // start an upload. This is why success rows never need a row slot.
            if (this.bState1.Text != "成功" && this.bState1.Text != "")
            {
                // The dialog is modal. ShowDialog returns only after the user answers, and bOK
                // carries the answer.
                MessageErrorInfoForm form = new MessageErrorInfoForm("是否手动上传？", "", "确定", "取消");
                form.Location = new Point(20, 89);
                form.ShowDialog();
                if (form.bOK)
                {
                    // The upload is keyed by the hidden time box of row 1, not by the order
                    // number. It runs on the UI thread, so the form does not respond until it
                    // returns.
                    string strRS= Win32Api.UploadAsyncOrder(this.tbTime1.Text);
                    // Any returned string other than the empty string counts as success, and it is
                    // kept as that record's error-info text. An empty string counts as failure and
                    // leaves the old error-info text in place.
                    if (strRS != "")
                    {
                        safeSetStateText(1, "成功");
                        // iIndex[0] is the main-array position of the record in row 1, filled by
                        // whichever view painted it. Only pstrOrderState and pstrOrderErrorInfo
                        // are changed here. RefrashData builds every other set from them.
                        this.pstrOrderState[iIndex[0]] = "成功";
                        this.pstrOrderErrorInfo[iIndex[0]] = strRS; 
                    }
                    else
                    {
                        safeSetStateText(1, "失败");
                        this.pstrOrderState[iIndex[0]] = "失败";
                    }
                    // Redraws the view on screen with the new state. In the failure view, for
                    // example, a row that now succeeds drops out and the entries after it move up.
                    this.RefrashData();
                }
            }
        }
        /// <summary>
        /// Same as bState1_Click, but for row 2: it uses tbTime2, row index 2 and slot iIndex[1].
        /// </summary>
        private void bState2_Click(object sender, EventArgs e)
        {
            this.tBSearchOrder.Focus();
            
            if (this.bState2.Text != "成功" && this.bState2.Text != "")
            {
                MessageErrorInfoForm form = new MessageErrorInfoForm("是否手动上传？", "", "确定", "取消");
                form.Location = new Point(20, 89);
                form.ShowDialog();
                if (form.bOK)
                {
                    string strRS = Win32Api.UploadAsyncOrder(this.tbTime2.Text);
                    if (strRS != "")
                    {
                        safeSetStateText(2, "成功");
                        this.pstrOrderState[iIndex[1]] = "成功";
                        this.pstrOrderErrorInfo[iIndex[1]] = strRS;
                    }
                    else
                    {
                        safeSetStateText(2, "失败");
                        this.pstrOrderState[iIndex[1]] = "失败";
                    }
                    this.RefrashData();
                }
            }
        }
        /// <summary>
        /// Same as bState1_Click, but for row 3: it uses tbTime3, row index 3 and slot iIndex[2].
        /// </summary>
        private void bState3_Click(object sender, EventArgs e)
        {
            this.tBSearchOrder.Focus();
            
            if (this.bState3.Text != "成功" && this.bState3.Text != "")
            {
                MessageErrorInfoForm form = new MessageErrorInfoForm("是否手动上传？", "", "确定", "取消");
                form.Location = new Point(20, 89);
                form.ShowDialog();
                if (form.bOK)
                {
                    string strRS = Win32Api.UploadAsyncOrder(this.tbTime3.Text);
                    if (strRS != "")
                    {
                        safeSetStateText(3, "成功");
                        this.pstrOrderState[iIndex[2]] = "成功";
                        this.pstrOrderErrorInfo[iIndex[2]] = strRS;
                    }
                    else
                    {
                        safeSetStateText(3, "失败");
                        this.pstrOrderState[iIndex[2]] = "失败";
                    }
                    this.RefrashData();
                }
            }
        }
        #endregion 

        #region 刷新数据源的当前页面
        /// <summary>
        /// Rebuilds every state set and search set from the main arrays, then redraws the view on
        /// screen. Unlike the filter handler, it keeps the current page, clamped to the new page
        /// count. Row uploads call it after changing a state, and the all-orders picture calls it
        /// after leaving search mode.
        /// </summary>
        private void RefrashData()
        {
            // The counts are zeroed and recounted from pstrOrderState, because an upload can move
            // a record from one state to another.
            iSuccessNumber = 0;
            iFailNumber = 0;
            iNoRequestNumber = 0;
            for (int i = 0; i < iNumber; i++)
            {
                switch (pstrOrderState[i])
                {
                    case "未上传":
                        this.iNoRequestNumber += 1;
                        break;
                    case "成功":
                        {
                            iSuccessNumber += 1;
                            break;
                        }
                    case "失败":
                        {
                            iFailNumber += 1;
                            break; ;
                        }
                }
            }
            // Every set array is replaced, not edited. The index arrays therefore stay in step
            // with the new counts.
            this.pstrSuccessOrderTime = new string[iSuccessNumber]; //本次请求时间
            this.pstrSuccessOrderNumber = new string[iSuccessNumber]; //本次请求订单号           
            this.pstrSuccessOrderState = new string[iSuccessNumber]; //本次请求结果
            this.pstrSuccessOrderResult = new string[iSuccessNumber]; //请求结果           
            this.pstrSuccessOrderErrorInfo = new string[iSuccessNumber];      //返回结果中的错误信息

            this.piFailOrderIndex = new int[iFailNumber];
            this.pstrFailOrderTime = new string[iFailNumber]; //本次请求时间
            this.pstrFailOrderNumber = new string[iFailNumber]; //本次请求订单号           
            this.pstrFailOrderState = new string[iFailNumber]; //本次请求结果
            this.pstrFailOrderResult = new string[iFailNumber]; //请求结果
            this.pstrFailOrderBatchNoKey = new string[iFailNumber];        //批次号
            this.pstrFailOrderAuthToken = new string[iFailNumber];    //Token
            this.pstrFailOrderRequestURL = new string[iFailNumber]; //域名&路径
            this.pstrFailOrderErrorInfo = new string[iFailNumber];      //返回结果中的错误信息

            this.piNoRequestOrderIndex = new int[iNoRequestNumber];
            this.pstrNoRequestOrderTime = new string[iNoRequestNumber]; //本次请求时间
            this.pstrNoRequestOrderNumber = new string[iNoRequestNumber]; //本次请求订单号           
            this.pstrNoRequestOrderState = new string[iNoRequestNumber]; //本次请求结果
            this.pstrNoRequestOrderResult = new string[iNoRequestNumber]; //请求结果
            this.pstrNoRequestOrderBatchNoKey = new string[iNoRequestNumber];        //批次号
            this.pstrNoRequestOrderAuthToken = new string[iNoRequestNumber];    //Token
            this.pstrNoRequestOrderRequestURL = new string[iNoRequestNumber]; //域名&路径
            this.pstrNoRequestOrderErrorInfo = new string[iNoRequestNumber];      //返回结果中的错误信息

            // Same stable split as the worker's second pass. Example: failures at positions [2, 5,
            // 7, 9], and the record at 5 is uploaded successfully; the fail index becomes [2, 7,
            // 9] and the success set gains it in position order.
            int iNoRequestIndex = 0;
            int iSuccessIndex = 0;
            int iFailIndex = 0;
            for (int i = 0; i < iNumber; i++)
            {
                switch (pstrOrderState[i])
                {
                    case "未上传":
                        piNoRequestOrderIndex[iNoRequestIndex] = i;
                        this.pstrNoRequestOrderTime[iNoRequestIndex] = pstrOrderTime[i];
                        this.pstrNoRequestOrderNumber[iNoRequestIndex] = pstrOrderNumber[i];
                        this.pstrNoRequestOrderState[iNoRequestIndex] = pstrOrderState[i];
                        this.pstrNoRequestOrderResult[iNoRequestIndex] = pstrOrderResult[i];
                        this.pstrNoRequestOrderBatchNoKey[iNoRequestIndex] = pstrOrderBatchNoKey[i]; 
                        this.pstrNoRequestOrderAuthToken[iNoRequestIndex] = pstrOrderAuthToken[i]; 
                        this.pstrNoRequestOrderRequestURL[iNoRequestIndex] = pstrOrderRequestURL[i];
                        this.pstrNoRequestOrderErrorInfo[iNoRequestIndex] = pstrOrderErrorInfo[i];
                        iNoRequestIndex += 1;
                        break;
                    case "成功":
                        this.pstrSuccessOrderTime[iSuccessIndex] = pstrOrderTime[i];
                        this.pstrSuccessOrderNumber[iSuccessIndex] = pstrOrderNumber[i];
                        this.pstrSuccessOrderState[iSuccessIndex] = pstrOrderState[i];
                        this.pstrSuccessOrderResult[iSuccessIndex] = pstrOrderResult[i];                        
                        this.pstrSuccessOrderErrorInfo[iSuccessIndex] = pstrOrderErrorInfo[i];
                        iSuccessIndex += 1;
                        break;
                    case "失败":
                        piFailOrderIndex[iFailIndex] = i;
                        this.pstrFailOrderTime[iFailIndex] = pstrOrderTime[i];
                        this.pstrFailOrderNumber[iFailIndex] = pstrOrderNumber[i];
                        this.pstrFailOrderState[iFailIndex] = pstrOrderState[i];
                        this.pstrFailOrderResult[iFailIndex] = pstrOrderResult[i];
                        this.pstrFailOrderBatchNoKey[iFailIndex] = pstrOrderBatchNoKey[i];
                        this.pstrFailOrderAuthToken[iFailIndex] = pstrOrderAuthToken[i];
                        this.pstrFailOrderRequestURL[iFailIndex] = pstrOrderRequestURL[i];
                        this.pstrFailOrderErrorInfo[iFailIndex] = pstrOrderErrorInfo[i];
                        iFailIndex += 1;
                        break;
                }
            }            
            
            // The search sets are recomputed from the current search box text whether or not
            // bSearching is set. bSearching only decides, further down, which sets get drawn.
            iSearchNumber = 0;
            iSearchNoRequestNumber = 0;
            iSearchSuccessNumber = 0;
            iSearchFailNumber = 0;
            for (int i = 0; i < iNumber; i++)
            {
                // Same exact, case-sensitive comparison as the search handlers.
                if (pstrOrderNumber[i] == this.tBSearchOrder.Text)
                {
                    iSearchNumber += 1;
                    switch (pstrOrderState[i])
                    {
                        case "未上传":
                            iSearchNoRequestNumber += 1;
                            break;
                        case "成功":
                            iSearchSuccessNumber += 1;
                            break;
                        case "失败":
                            iSearchFailNumber += 1;
                            break;
                    }
                }
            }
            // With no match, the search arrays keep their previous contents. Only the counts were
            // reset above.
            if (iSearchNumber > 0)
            {
                this.piSearchOrderIndex = new int[iSearchNumber];
                pstrSearchOrderTime = new string[iSearchNumber]; //本次请求时间
                pstrSearchOrderNumber = new string[iSearchNumber]; //本次请求订单号           
                pstrSearchOrderState = new string[iSearchNumber]; //本次请求结果
                pstrSearchOrderResult = new string[iSearchNumber]; //请求结果
                pstrSearchOrderBatchNoKey = new string[iSearchNumber];        //批次号
                pstrSearchOrderAuthToken = new string[iSearchNumber];    //Token
                pstrSearchOrderRequestURL = new string[iSearchNumber]; //域名&路径
                pstrSearchOrderErrorInfo = new string[iSearchNumber];      //返回结果中的错误信息

                // This local int again shadows the iIndex field inside this block. Row-slot writes
                // further down use this.iIndex.
                int iIndex = 0;
                for (int i = 0; i < iNumber; i++)
                {
                    if (pstrOrderNumber[i] == this.tBSearchOrder.Text)
                    {
                        this.piSearchOrderIndex[iIndex] = this.piOrderIndex[i];
                        pstrSearchOrderTime[iIndex] = pstrOrderTime[i];
                        pstrSearchOrderNumber[iIndex] = pstrOrderNumber[i];
                        pstrSearchOrderState[iIndex] = pstrOrderState[i];
                        pstrSearchOrderResult[iIndex] = pstrOrderResult[i];
                        pstrSearchOrderBatchNoKey[iIndex] = pstrOrderBatchNoKey[i];
                        pstrSearchOrderAuthToken[iIndex] = pstrOrderAuthToken[i];
                        pstrSearchOrderRequestURL[iIndex] = pstrOrderRequestURL[i];
                        pstrSearchOrderErrorInfo[iIndex] = pstrOrderErrorInfo[i];
                        iIndex += 1;
                    }
                }
                pstrSearchSuccessOrderTime = new string[iSearchSuccessNumber]; //本次请求时间
                pstrSearchSuccessOrderNumber = new string[iSearchSuccessNumber]; //本次请求订单号           
                pstrSearchSuccessOrderState = new string[iSearchSuccessNumber]; //本次请求结果
                pstrSearchSuccessOrderResult = new string[iSearchSuccessNumber]; //请求结果                            
                pstrSearchSuccessOrderErrorInfo = new string[iSearchSuccessNumber];      //返回结果中的错误信息

                this.piSearchFailOrderIndex = new int[iSearchFailNumber];
                pstrSearchFailOrderTime = new string[iSearchFailNumber]; //本次请求时间
                pstrSearchFailOrderNumber = new string[iSearchFailNumber]; //本次请求订单号           
                pstrSearchFailOrderState = new string[iSearchFailNumber]; //本次请求结果
                pstrSearchFailOrderResult = new string[iSearchFailNumber]; //请求结果
                pstrSearchFailOrderBatchNoKey = new string[iSearchFailNumber];        //批次号
                pstrSearchFailOrderAuthToken = new string[iSearchFailNumber];    //Token
                pstrSearchFailOrderRequestURL = new string[iSearchFailNumber]; //域名&路径
                pstrSearchFailOrderErrorInfo = new string[iSearchFailNumber];      //返回结果中的错误信息

                this.piSearchNoRequestOrderIndex = new int[iSearchNoRequestNumber];
                pstrSearchNoRequestOrderTime = new string[iSearchNoRequestNumber]; //本次请求时间
                pstrSearchNoRequestOrderNumber = new string[iSearchNoRequestNumber]; //本次请求订单号           
                pstrSearchNoRequestOrderState = new string[iSearchNoRequestNumber]; //本次请求结果
                pstrSearchNoRequestOrderResult = new string[iSearchNoRequestNumber]; //请求结果
                pstrSearchNoRequestOrderBatchNoKey = new string[iSearchNoRequestNumber];        //批次号
                pstrSearchNoRequestOrderAuthToken = new string[iSearchNoRequestNumber];    //Token
                pstrSearchNoRequestOrderRequestURL = new string[iSearchNoRequestNumber]; //域名&路径
                pstrSearchNoRequestOrderErrorInfo = new string[iSearchNoRequestNumber];      //返回结果中的错误信息

                int iSearchNoRequestIndex = 0;
                int iSearchSuccessIndex = 0;
                int iSearchFailIndex = 0;
                // Split of the matches by their current state. A search view drawn after an upload
                // therefore shows the new state.
                for (int i = 0; i < iSearchNumber; i++)
                {
                    switch (pstrSearchOrderState[i])
                    {
                        case "未上传":
                            this.piSearchNoRequestOrderIndex[iSearchNoRequestIndex] = this.piSearchOrderIndex[i];
                            pstrSearchNoRequestOrderTime[iSearchNoRequestIndex] = pstrSearchOrderTime[i];
                            pstrSearchNoRequestOrderNumber[iSearchNoRequestIndex] = pstrSearchOrderNumber[i];
                            pstrSearchNoRequestOrderState[iSearchNoRequestIndex] = pstrSearchOrderState[i];
                            pstrSearchNoRequestOrderResult[iSearchNoRequestIndex] = pstrSearchOrderResult[i];
                            pstrSearchNoRequestOrderBatchNoKey[iSearchNoRequestIndex] = pstrSearchOrderBatchNoKey[i];
                            pstrSearchNoRequestOrderAuthToken[iSearchNoRequestIndex] = pstrSearchOrderAuthToken[i];
                            pstrSearchNoRequestOrderRequestURL[iSearchNoRequestIndex] = pstrSearchOrderRequestURL[i];
                            pstrSearchNoRequestOrderErrorInfo[iSearchNoRequestIndex] = pstrSearchOrderErrorInfo[i];
                            iSearchNoRequestIndex += 1;
                            break;
                        case "成功":
                            pstrSearchSuccessOrderTime[iSearchSuccessIndex] = pstrSearchOrderTime[i];
                            pstrSearchSuccessOrderNumber[iSearchSuccessIndex] = pstrSearchOrderNumber[i];
                            pstrSearchSuccessOrderState[iSearchSuccessIndex] = pstrSearchOrderState[i];
                            pstrSearchSuccessOrderResult[iSearchSuccessIndex] = pstrSearchOrderResult[i];
                            pstrSearchSuccessOrderErrorInfo[iSearchSuccessIndex] = pstrSearchOrderErrorInfo[i];
                            iSearchSuccessIndex += 1;
                            break;
                        case "失败":
                            this.piSearchFailOrderIndex[iSearchFailIndex] = this.piSearchOrderIndex[i];
                            pstrSearchFailOrderTime[iSearchFailIndex] = pstrSearchOrderTime[i];
                            pstrSearchFailOrderNumber[iSearchFailIndex] = pstrSearchOrderNumber[i];
                            pstrSearchFailOrderState[iSearchFailIndex] = pstrSearchOrderState[i];
                            pstrSearchFailOrderResult[iSearchFailIndex] = pstrSearchOrderResult[i];
                            pstrSearchFailOrderBatchNoKey[iSearchFailIndex] = pstrSearchOrderBatchNoKey[i];
                            pstrSearchFailOrderAuthToken[iSearchFailIndex] = pstrSearchOrderAuthToken[i];
                            pstrSearchFailOrderRequestURL[iSearchFailIndex] = pstrSearchOrderRequestURL[i];
                            pstrSearchFailOrderErrorInfo[iSearchFailIndex] = pstrSearchOrderErrorInfo[i];
                            iSearchFailIndex += 1;
                            break;
                    }
                }
            }

            // The redraw has the same cases as the filter handler, but it keeps iCurrentPage
            // instead of resetting it to 1.
            if (bSearching)
            {
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    // Search mode, all matches.
                    case 0://所有            
                        safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单"); //本次请求订单总数量                                              
                        if (iSearchNumber > 0)
                        {

                            // Page count for the matches, rounded up as everywhere else.
                            if (iSearchNumber % 3 == 0)
                            {
                                iAllPage = iSearchNumber / 3;
                            }
                            else
                            {
                                iAllPage = iSearchNumber / 3 + 1;
                            }
                            // Pulls the page back when the set has shrunk. For example, 4 failures
                            // on page 2 becoming 3 failures give iAllPage = 1, so the view moves
                            // to page 1.
                            if (iCurrentPage > iAllPage)
                            {
                                iCurrentPage = iAllPage;
                            }
                            // Both buttons are turned off, then turned on only where a move is
                            // possible. Example: page 2 of 3 enables both; page 3 of 3 enables
                            // only previous-page.
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            if (iAllPage > 1)
                            {
                                if (iCurrentPage > 1)
                                {
                                    safeSetPageUEnable(true);
                                }
                                if (iCurrentPage < iAllPage)
                                {
                                    safeSetPageDEnable(true);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                            }
                            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");

                            // The rows are cleared before the refill, so a shorter last page
                            // leaves no old rows behind.
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            // Same offset formula as the paging handlers, applied to the kept or
                            // clamped page.
                            for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchNumber; i++)
                            {
                                this.iIndex[i] = this.piSearchOrderIndex[i + (iCurrentPage - 1) * 3];
                                safeSetTimeText(i + 1, pstrSearchOrderTime[i + (iCurrentPage - 1) * 3]);
                                safeSetOrderText(i + 1, pstrSearchOrderNumber[i + (iCurrentPage - 1) * 3]);
                                safeSetStateText(i + 1, pstrSearchOrderState[i + (iCurrentPage - 1) * 3]);
                                safeSetReturnCodeText(i + 1, pstrSearchOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                            }
                        }//if (iSearchNumber>0)
                        else
                        {
                            // An empty set blanks the page label and rows. Both buttons stay
                            // disabled.
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }//if (iSearchNumber == 0)
                        break;

                    //搜索成功
                    case 1:
                        // Search mode, success matches. As elsewhere, these rows leave iIndex at
                        // 0.
                        safeSetAllOrderNumberText("合计：" + iSearchSuccessNumber.ToString() + " 单"); //本次请求订单总数量
                        if (iSearchSuccessNumber > 0)
                        {
                            
                            if (iSearchSuccessNumber % 3 == 0)
                            {
                                iAllPage = iSearchSuccessNumber / 3;
                            }
                            else
                            {
                                iAllPage = iSearchSuccessNumber / 3 + 1;
                            }
                            if (iCurrentPage > iAllPage)
                            {
                                iCurrentPage = iAllPage;
                            }
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            if (iAllPage > 1)
                            {
                                if (iCurrentPage > 1)
                                {
                                    safeSetPageUEnable(true);
                                }
                                if (iCurrentPage < iAllPage)
                                {
                                    safeSetPageDEnable(true);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                            }
                            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");

                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }

                            // Fills from the search success set at the current page offset.
                            for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchSuccessNumber; i++)
                            {
                                safeSetTimeText(i + 1, pstrSearchSuccessOrderTime[i + (iCurrentPage - 1) * 3]);
                                safeSetOrderText(i + 1, pstrSearchSuccessOrderNumber[i + (iCurrentPage - 1) * 3]);
                                safeSetStateText(i + 1, pstrSearchSuccessOrderState[i + (iCurrentPage - 1) * 3]);
                                safeSetReturnCodeText(i + 1, pstrSearchSuccessOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break;

                    //搜索失败
                    case 2:
                        // Search mode, failed matches. Row slots come from piSearchFailOrderIndex.
                        safeSetAllOrderNumberText("合计：" + iSearchFailNumber.ToString() + " 单"); //本次请求订单总数量                                
                        if (iSearchFailNumber > 0)
                        {
                            
                            if (iSearchFailNumber % 3 == 0)
                            {
                                iAllPage = iSearchFailNumber / 3;
                            }
                            else
                            {
                                iAllPage = iSearchFailNumber / 3 + 1;
                            }
                            if (iCurrentPage > iAllPage)
                            {
                                iCurrentPage = iAllPage;
                            }
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            if (iAllPage > 1)
                            {
                                if (iCurrentPage > 1)
                                {
                                    safeSetPageUEnable(true);
                                }
                                if (iCurrentPage < iAllPage) 
                                {
                                    safeSetPageDEnable(true);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                            }
                            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");

                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            // A row that was just uploaded successfully is no longer here, so the
                            // failed entries after it move up into its place.
                            for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchFailNumber; i++)
                            {
                                this.iIndex[i] = piSearchFailOrderIndex[i + (iCurrentPage - 1) * 3];
                                safeSetTimeText(i + 1, pstrSearchFailOrderTime[i + (iCurrentPage - 1) * 3]);
                                safeSetOrderText(i + 1, pstrSearchFailOrderNumber[i + (iCurrentPage - 1) * 3]);
                                safeSetStateText(i + 1, pstrSearchFailOrderState[i + (iCurrentPage - 1) * 3]);
                                safeSetReturnCodeText(i + 1, pstrSearchFailOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break;

                    //搜索未请求
                    case 3:
                        // Search mode, not-uploaded matches. Row slots come from
                        // piSearchNoRequestOrderIndex.
                        safeSetAllOrderNumberText("合计：" + iSearchNoRequestNumber.ToString() + " 单"); //合计订单总数量                                
                        if (iSearchNoRequestNumber > 0)
                        {
                            
                            if (iSearchNoRequestNumber % 3 == 0)
                            {
                                iAllPage = iSearchNoRequestNumber / 3;
                            }
                            else
                            {
                                iAllPage = iSearchNoRequestNumber / 3 + 1;
                            }
                            if (iCurrentPage > iAllPage)
                            {
                                iCurrentPage = iAllPage;
                            }
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            if (iAllPage > 1)
                            {
                                if (iCurrentPage > 1)
                                {
                                    safeSetPageUEnable(true);
                                }
                                if (iCurrentPage < iAllPage)
                                {
                                    safeSetPageDEnable(true);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                            }
                            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");

                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            
                            for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSearchNoRequestNumber; i++)
                            {
                                this.iIndex[i] = piSearchNoRequestOrderIndex[i + (iCurrentPage - 1) * 3];
                                safeSetTimeText(i + 1, pstrSearchNoRequestOrderTime[i + (iCurrentPage - 1) * 3]);
                                safeSetOrderText(i + 1, pstrSearchNoRequestOrderNumber[i + (iCurrentPage - 1) * 3]);
                                safeSetStateText(i + 1, pstrSearchNoRequestOrderState[i + (iCurrentPage - 1) * 3]);
                                safeSetReturnCodeText(i + 1, pstrSearchNoRequestOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break;
                }
            }
            else 
            {
                // Full-list mode: the same logic against the sets just rebuilt from the main
                // arrays.
                switch (this.cbUploadDataState.SelectedIndex)
                {
                    //显示：全部
                    case 0:
                        // Total is every record, whatever its state.
                        safeSetAllOrderNumberText("合计：" + iNumber.ToString() + " 单"); //本次请求订单总数量                                              
                        if (iNumber > 0)
                        {
                            
                            if (iNumber % 3 == 0)
                            {
                                iAllPage = iNumber / 3;
                            }
                            else
                            {
                                iAllPage = iNumber / 3 + 1;
                            }
                            // The all set only changes size when iNumber changes, so this clamp
                            // matters mainly for the filtered cases below.
                            if (iCurrentPage > iAllPage)
                            {
                                iCurrentPage = iAllPage;
                            }
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            if (iAllPage > 1)
                            {
                                if (iCurrentPage > 1)
                                {
                                    safeSetPageUEnable(true);
                                }
                                if (iCurrentPage < iAllPage)
                                {
                                    safeSetPageDEnable(true);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                            }
                            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");

                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }

                            // Row slots hold main-array positions through piOrderIndex.
                            for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iNumber; i++)
                            {
                                this.iIndex[i] = piOrderIndex[i + (iCurrentPage - 1) * 3];
                                safeSetTimeText(i + 1, pstrOrderTime[i + (iCurrentPage - 1) * 3]);
                                safeSetOrderText(i + 1, pstrOrderNumber[i + (iCurrentPage - 1) * 3]);
                                safeSetStateText(i + 1, pstrOrderState[i + (iCurrentPage - 1) * 3]);
                                safeSetReturnCodeText(i + 1, pstrOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break;

                    //显示：成功
                    case 1:
                        // Full-list success view. The success rows keep iIndex at 0 after the
                        // clear.
                        safeSetAllOrderNumberText("合计：" + iSuccessNumber.ToString() + " 单"); //本次请求订单总数量
                        if (iSuccessNumber > 0)
                        {                            
                            
                            if (iSuccessNumber % 3 == 0)
                            {
                                iAllPage = iSuccessNumber / 3;
                            }
                            else
                            {
                                iAllPage = iSuccessNumber / 3 + 1;
                            }
                            if (iCurrentPage > iAllPage)
                            {
                                iCurrentPage = iAllPage;
                            }
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            if (iAllPage > 1)
                            {
                                if (iCurrentPage > 1)
                                {
                                    safeSetPageUEnable(true);
                                }
                                if (iCurrentPage < iAllPage)
                                {
                                    safeSetPageDEnable(true);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                            }
                            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");

                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }

                            for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iSuccessNumber; i++)
                            {
                                safeSetTimeText(i + 1, pstrSuccessOrderTime[i + (iCurrentPage - 1) * 3]);
                                safeSetOrderText(i + 1, pstrSuccessOrderNumber[i + (iCurrentPage - 1) * 3]);
                                safeSetStateText(i + 1, pstrSuccessOrderState[i + (iCurrentPage - 1) * 3]);
                                safeSetReturnCodeText(i + 1, pstrSuccessOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break;

                    //显示：失败
                    case 2:
                        // Full-list failure view. After a successful upload its count drops by
                        // one, which can remove a page.
                        safeSetAllOrderNumberText("合计：" + iFailNumber.ToString() + " 单"); //本次请求订单总数量                                
                        if (iFailNumber > 0)
                        {                            
                            
                            if (iFailNumber % 3 == 0)
                            {
                                iAllPage = iFailNumber / 3;
                            }
                            else
                            {
                                iAllPage = iFailNumber / 3 + 1;
                            }
                            if (iCurrentPage > iAllPage)
                            {
                                iCurrentPage = iAllPage;
                            }
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            if (iAllPage > 1)
                            {
                                if (iCurrentPage > 1)
                                {
                                    safeSetPageUEnable(true);
                                }
                                if (iCurrentPage < iAllPage)
                                {
                                    safeSetPageDEnable(true);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                            }
                            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");

                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            // Row slots come from piFailOrderIndex, which was rebuilt above.
                            for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iFailNumber; i++)
                            {
                                this.iIndex[i] = piFailOrderIndex[i + (iCurrentPage - 1) * 3];
                                safeSetTimeText(i + 1, pstrFailOrderTime[i + (iCurrentPage - 1) * 3]);
                                safeSetOrderText(i + 1, pstrFailOrderNumber[i + (iCurrentPage - 1) * 3]);
                                safeSetStateText(i + 1, pstrFailOrderState[i + (iCurrentPage - 1) * 3]);
                                safeSetReturnCodeText(i + 1, pstrFailOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                        }
                        break;

                    //显示：未请求
                    case 3:
                        // Full-list not-uploaded view. Uploading from here moves the record to
                        // success or failure, so it leaves this set either way.
                        safeSetAllOrderNumberText("合计：" + iNoRequestNumber.ToString() + " 单"); //本次请求订单总数量                                     
                        if (iNoRequestNumber > 0)
                        {
                            
                            if (iNoRequestNumber % 3 == 0)
                            {
                                iAllPage = iNoRequestNumber / 3;
                            }
                            else
                            {
                                iAllPage = iNoRequestNumber / 3 + 1;
                            }
                            if (iCurrentPage > iAllPage)
                            {
                                iCurrentPage = iAllPage;
                            }
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            if (iAllPage > 1)
                            {
                                if (iCurrentPage > 1)
                                {
                                    safeSetPageUEnable(true);
                                }
                                if (iCurrentPage < iAllPage)
                                {
                                    safeSetPageDEnable(true);
                                }
                            }
                            else
                            {
                                safeSetPageUEnable(false);
                                safeSetPageDEnable(false);
                            }
                            safeSetPageNumberText("第" + iCurrentPage.ToString() + "/" + iAllPage.ToString() + "页");

                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
                                safeSetTimeText(i + 1, "");
                                safeSetOrderText(i + 1, "");
                                safeSetStateText(i + 1, "");
                                safeSetReturnCodeText(i + 1, "");
                            }
                            
                            // Row slots come from piNoRequestOrderIndex, which was rebuilt above.
                            for (int i = 0; i < 3 && i + (iCurrentPage - 1) * 3 < iNoRequestNumber; i++)
                            {
                                this.iIndex[i] = piNoRequestOrderIndex[i + (iCurrentPage - 1) * 3];
                                safeSetTimeText(i + 1, pstrNoRequestOrderTime[i + (iCurrentPage - 1) * 3]);
                                safeSetOrderText(i + 1, pstrNoRequestOrderNumber[i + (iCurrentPage - 1) * 3]);
                                safeSetStateText(i + 1, pstrNoRequestOrderState[i + (iCurrentPage - 1) * 3]);
                                safeSetReturnCodeText(i + 1, pstrNoRequestOrderErrorInfo[i + (iCurrentPage - 1) * 3]);
                            }
                        }
                        else
                        {
                            safeSetPageUEnable(false);
                            safeSetPageDEnable(false);
                            safeSetPageNumberText("");
                            for (int i = 0; i < 3; i++)
                            {
                                this.iIndex[i] = 0;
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
        #endregion

        #region search button事件
        /// <summary>
        /// Search picture handler. Its logic is the same as the Enter key path in
        /// CheckUploadDataForm_KeyDown: count exact matches, switch to search mode only if any
        /// exist, build the search sets, and show page 1 of all matches.
        /// </summary>
        private void pBSearchOrder_Click(object sender, EventArgs e)
        {
            this.tBSearchOrder.Focus();

            // Ignores an empty box. The current view and search mode stay unchanged.
            if (this.tBSearchOrder.Text == "")
            {
                return;
            }
            iSearchNumber = 0;
            iSearchNoRequestNumber = 0;
            iSearchSuccessNumber = 0;
            iSearchFailNumber = 0;
            // As with Enter, resetting the filter can raise SelectedIndexChanged. That happens
            // with the match counts already zeroed, so a previous search view is blanked before
            // the new one is painted.
            this.cbUploadDataState.SelectedIndex = 0;
            for (int i = 0; i < iNumber; i++)
            {
                if (pstrOrderNumber[i] == this.tBSearchOrder.Text)
                {
                    iSearchNumber += 1;
                    switch (pstrOrderState[i])
                    {
                        case "未上传":
                            iSearchNoRequestNumber += 1;
                            break;
                        case "成功":
                            iSearchSuccessNumber += 1;
                            break;
                        case "失败":
                            iSearchFailNumber += 1;
                            break;
                    }
                }
            }
            // Only a non-empty result enters search mode. Otherwise the else path only clears the
            // display.
            if (iSearchNumber > 0)
            {
                bSearching = true;
                this.piSearchOrderIndex = new int[iSearchNumber];
                pstrSearchOrderTime = new string[iSearchNumber]; //本次请求时间
                pstrSearchOrderNumber = new string[iSearchNumber]; //本次请求订单号           
                pstrSearchOrderState = new string[iSearchNumber]; //本次请求结果
                pstrSearchOrderResult = new string[iSearchNumber]; //请求结果
                pstrSearchOrderBatchNoKey = new string[iSearchNumber];        //批次号
                pstrSearchOrderAuthToken = new string[iSearchNumber];    //Token
                pstrSearchOrderRequestURL = new string[iSearchNumber]; //域名&路径
                pstrSearchOrderErrorInfo = new string[iSearchNumber];      //返回结果中的错误信息

                // Local counter that shadows the iIndex field within this block.
                int iIndex = 0;
                for (int i = 0; i < iNumber; i++)
                {
                    if (pstrOrderNumber[i] == this.tBSearchOrder.Text)
                    {
                        this.piSearchOrderIndex[iIndex] = this.piOrderIndex[i];
                        pstrSearchOrderTime[iIndex] = pstrOrderTime[i];
                        pstrSearchOrderNumber[iIndex] = pstrOrderNumber[i];
                        pstrSearchOrderState[iIndex] = pstrOrderState[i];
                        pstrSearchOrderResult[iIndex] = pstrOrderResult[i];
                        pstrSearchOrderBatchNoKey[iIndex] = pstrOrderBatchNoKey[i];
                        pstrSearchOrderAuthToken[iIndex] = pstrOrderAuthToken[i];
                        pstrSearchOrderRequestURL[iIndex] = pstrOrderRequestURL[i];
                        pstrSearchOrderErrorInfo[iIndex] = pstrOrderErrorInfo[i];
                        iIndex += 1;
                    }
                }
                pstrSearchSuccessOrderTime = new string[iSearchSuccessNumber]; //本次请求时间
                pstrSearchSuccessOrderNumber = new string[iSearchSuccessNumber]; //本次请求订单号           
                pstrSearchSuccessOrderState = new string[iSearchSuccessNumber]; //本次请求结果
                pstrSearchSuccessOrderResult = new string[iSearchSuccessNumber]; //请求结果                            
                pstrSearchSuccessOrderErrorInfo = new string[iSearchSuccessNumber];      //返回结果中的错误信息

                this.piSearchFailOrderIndex = new int[iSearchFailNumber];
                pstrSearchFailOrderTime = new string[iSearchFailNumber]; //本次请求时间
                pstrSearchFailOrderNumber = new string[iSearchFailNumber]; //本次请求订单号           
                pstrSearchFailOrderState = new string[iSearchFailNumber]; //本次请求结果
                pstrSearchFailOrderResult = new string[iSearchFailNumber]; //请求结果
                pstrSearchFailOrderBatchNoKey = new string[iSearchFailNumber];        //批次号
                pstrSearchFailOrderAuthToken = new string[iSearchFailNumber];    //Token
                pstrSearchFailOrderRequestURL = new string[iSearchFailNumber]; //域名&路径
                pstrSearchFailOrderErrorInfo = new string[iSearchFailNumber];      //返回结果中的错误信息

                this.piSearchNoRequestOrderIndex = new int[iSearchNoRequestNumber];
                pstrSearchNoRequestOrderTime = new string[iSearchNoRequestNumber]; //本次请求时间
                pstrSearchNoRequestOrderNumber = new string[iSearchNoRequestNumber]; //本次请求订单号           
                pstrSearchNoRequestOrderState = new string[iSearchNoRequestNumber]; //本次请求结果
                pstrSearchNoRequestOrderResult = new string[iSearchNoRequestNumber]; //请求结果
                pstrSearchNoRequestOrderBatchNoKey = new string[iSearchNoRequestNumber];        //批次号
                pstrSearchNoRequestOrderAuthToken = new string[iSearchNoRequestNumber];    //Token
                pstrSearchNoRequestOrderRequestURL = new string[iSearchNoRequestNumber]; //域名&路径
                pstrSearchNoRequestOrderErrorInfo = new string[iSearchNoRequestNumber];      //返回结果中的错误信息

                int iSearchNoRequestIndex = 0;
                int iSearchSuccessIndex = 0;
                int iSearchFailIndex = 0;
                for (int i = 0; i < iSearchNumber; i++)
                {
                    switch (pstrSearchOrderState[i])
                    {
                        case "未上传":
                            this.piSearchNoRequestOrderIndex[iSearchNoRequestIndex] = this.piSearchOrderIndex[i];
                            pstrSearchNoRequestOrderTime[iSearchNoRequestIndex] = pstrSearchOrderTime[i];
                            pstrSearchNoRequestOrderNumber[iSearchNoRequestIndex] = pstrSearchOrderNumber[i];
                            pstrSearchNoRequestOrderState[iSearchNoRequestIndex] = pstrSearchOrderState[i];
                            pstrSearchNoRequestOrderResult[iSearchNoRequestIndex] = pstrSearchOrderResult[i];
                            pstrSearchNoRequestOrderBatchNoKey[iSearchNoRequestIndex] = pstrSearchOrderBatchNoKey[i];
                            pstrSearchNoRequestOrderAuthToken[iSearchNoRequestIndex] = pstrSearchOrderAuthToken[i];
                            pstrSearchNoRequestOrderRequestURL[iSearchNoRequestIndex] = pstrSearchOrderRequestURL[i];
                            pstrSearchNoRequestOrderErrorInfo[iSearchNoRequestIndex] = pstrSearchOrderErrorInfo[i];
                            iSearchNoRequestIndex += 1;
                            break;
                        case "成功":
                            pstrSearchSuccessOrderTime[iSearchSuccessIndex] = pstrSearchOrderTime[i];
                            pstrSearchSuccessOrderNumber[iSearchSuccessIndex] = pstrSearchOrderNumber[i];
                            pstrSearchSuccessOrderState[iSearchSuccessIndex] = pstrSearchOrderState[i];
                            pstrSearchSuccessOrderResult[iSearchSuccessIndex] = pstrSearchOrderResult[i];
                            pstrSearchSuccessOrderErrorInfo[iSearchSuccessIndex] = pstrSearchOrderErrorInfo[i];
                            iSearchSuccessIndex += 1;
                            break;
                        case "失败":
                            this.piSearchFailOrderIndex[iSearchFailIndex] = this.piSearchOrderIndex[i];
                            pstrSearchFailOrderTime[iSearchFailIndex] = pstrSearchOrderTime[i];
                            pstrSearchFailOrderNumber[iSearchFailIndex] = pstrSearchOrderNumber[i];
                            pstrSearchFailOrderState[iSearchFailIndex] = pstrSearchOrderState[i];
                            pstrSearchFailOrderResult[iSearchFailIndex] = pstrSearchOrderResult[i];
                            pstrSearchFailOrderBatchNoKey[iSearchFailIndex] = pstrSearchOrderBatchNoKey[i];
                            pstrSearchFailOrderAuthToken[iSearchFailIndex] = pstrSearchOrderAuthToken[i];
                            pstrSearchFailOrderRequestURL[iSearchFailIndex] = pstrSearchOrderRequestURL[i];
                            pstrSearchFailOrderErrorInfo[iSearchFailIndex] = pstrSearchOrderErrorInfo[i];
                            iSearchFailIndex += 1;
                            break;
                    }
                }

                // From here on the steps match the Enter path: total, page count, button states,
                // clearing and first-page fill.
                safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单"); //合计订单总数量                                
                iCurrentPage = 1;
                if (iSearchNumber % 3 == 0)
                {
                    iAllPage = iSearchNumber / 3;
                }
                else
                {
                    iAllPage = iSearchNumber / 3 + 1;
                }
                // Both buttons are reset, because the previous view may have left either one
                // enabled.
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
                    this.iIndex[i] = 0;
                    safeSetTimeText(i + 1, "");
                    safeSetOrderText(i + 1, "");
                    safeSetStateText(i + 1, "");
                    safeSetReturnCodeText(i + 1, "");
                }
                
                // Limits the first page to three matches or fewer.
                int iMin = 3;
                if (iSearchNumber < 3)
                {
                    iMin = iSearchNumber;
                }
                for (int i = 0; i < iMin; i++)
                {
                    this.iIndex[i] = piSearchOrderIndex[i];
                    safeSetTimeText(i + 1, pstrSearchOrderTime[i]);
                    safeSetOrderText(i + 1, pstrSearchOrderNumber[i]);
                    safeSetStateText(i + 1, pstrSearchOrderState[i]);
                    safeSetReturnCodeText(i + 1, pstrSearchOrderErrorInfo[i]);
                }
            }//if (iSearchNumber>0)
            else
            {
                safeSetAllOrderNumberText("合计：" + iSearchNumber.ToString() + " 单"); //合计订单总数量                                
                safeSetPageNumberText("第0/0页");
                safeSetPageUEnable(false);
                safeSetPageDEnable(false);
                for (int i = 0; i < 3; i++)
                {
                    this.iIndex[i] = 0;
                    safeSetTimeText(i + 1, "");
                    safeSetOrderText(i + 1, "");
                    safeSetStateText(i + 1, "");
                    safeSetReturnCodeText(i + 1, "");
                }
            }//if (iSearchNumber == 0)
        }
        #endregion

        #region all button事件
        /// <summary>
        /// Leaves search mode and returns to page 1 of the full list. It clears the box, resets the
        /// flag and the page, selects the all entry, and then redraws through RefrashData.
        /// </summary>
        private void pBAllOrder_Click(object sender, EventArgs e)
        {
            // Clearing the text also means RefrashData's search recount matches only entries whose
            // order number is the empty string.
            this.tBSearchOrder.Text = "";
            bSearching = false;
            // Set before RefrashData, which keeps the current page. The full list therefore opens
            // on its first page.
            this.iCurrentPage = 1;
            this.tBSearchOrder.Focus();
            // If the filter was on another entry, this raises SelectedIndexChanged, which already
            // paints page 1 of the full list. RefrashData then paints it again.
            this.cbUploadDataState.SelectedIndex = 0;
            // Rebuilds all sets and draws the full-list view, because bSearching is now false.
            this.RefrashData();
        }
        #endregion

        /// <summary>
        /// Shows or hides the all-orders picture from any thread. The worker calls it to reveal the
        /// picture once data is loaded.
        /// </summary>
        private void safeSetAllOrderButtonVisible(bool Visible)
        {
            if (this.pBAllOrder.InvokeRequired)
            {
                _SafeSetAllOrderButtonVisibleCall d = new _SafeSetAllOrderButtonVisibleCall((visible) =>
                {
                    pBAllOrder.Visible = visible;
                });
                this.pBAllOrder.Invoke((Delegate)d, new object[] { Visible });
            }
            else
            {
                pBAllOrder.Visible = Visible;
            }
        }
        private delegate void _SafeSetAllOrderButtonVisibleCall(bool Visible);

        /// <summary>
        /// Shows or hides the search picture from any thread. Like the all-orders picture, it is
        /// made visible only after loading finds records.
        /// </summary>
        private void safeSetSearchOrderButtonVisible(bool Visible)
        {
            if (this.pBSearchOrder.InvokeRequired)
            {
                _SafeSetSearchOrderButtonVisibleCall d = new _SafeSetSearchOrderButtonVisibleCall((visible) =>
                {
                    pBSearchOrder.Visible = visible;
                });
                this.pBSearchOrder.Invoke((Delegate)d, new object[] { Visible });
            }
            else
            {
                pBSearchOrder.Visible = Visible;
            }
        }
        private delegate void _SafeSetSearchOrderButtonVisibleCall(bool Visible);
    }
}
