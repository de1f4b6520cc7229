/*
 * Shows a borderless prompt where the user picks a customer, which is loaded on demand over HTTP,
 * and reports the choice back through the public bOK and strCustomerIDSelected fields. The
 * constructor starts a background vibration thread. Load starts a second background thread that
 * waits on a shared quit event and then closes the form on the UI thread. The customer list is
 * fetched the first time the combo box gains focus or its drop-down picture is tapped, and only a
 * successful fetch stops later attempts.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using SEUIC.D300CS.RFID;
using System.Threading;
using System.Diagnostics;

namespace CALMEVIA
{
    public partial class SelectAndSubmitForm : Form
    {
        /// <summary>
        /// Lets safeQuit run Close on the UI thread when the quit event is handled on the watcher
        /// thread.
        /// </summary>
        delegate void _SafeQuitCall();
        private string strAuthToken;
        /// <summary>
        /// Holds IDs in the same order as their names were added to cbCustomer after the designer's
        /// placeholder at index 0, so combo index k maps to element k-1.
        /// </summary>
        private string[] pstrCustomerID;
        private bool bCustomerListReady;
        /// <summary>
        /// Read by the caller after the form closes, and set only by a valid OK press.
        /// </summary>
        public string strCustomerIDSelected;
        /// <summary>
        /// Stays false on Cancel, on a quit-event close, or while the placeholder is selected.
        /// </summary>
        public bool bOK;
        Thread thTRD;
        Thread thTRDQuit;

        
        public SelectAndSubmitForm(string strAToken, string strInfo)
        {
            InitializeComponent();
            strAuthToken = strAToken;
            lbErrorInfo.Text = strInfo;

            // Vibration runs until safeQuit or Closing aborts this thread.
            thTRD = new Thread(new ThreadStart(Win32Api.VibrateDevice));
            thTRD.IsBackground = true;
            thTRD.Start();
        }

        private void pbInfoCancel_Click(object sender, EventArgs e)
        {
            // Aborts the watcher so that a later quit event does not reach this form.
            thTRDQuit.Abort();
            this.Close();
        }

        private void pbInfoOK_Click(object sender, EventArgs e)
        {
            // OK does nothing while the placeholder is selected; choosing item 2 gives
            // pstrCustomerID[1].
            if (cbCustomer.SelectedIndex != 0)
            {
                bOK = true;
                strCustomerIDSelected = pstrCustomerID[cbCustomer.SelectedIndex - 1];
                thTRDQuit.Abort();
                this.Close();
            }
        }

        private Boolean GetCustomerList()
        {
            XmlDocument xtemp = null;
            XmlNodeList xtemplist = null;
            String strSwap;
            String strContent;
            String strStatusCode = "";
            String strAnswer = "";

            strSwap = "&requestparam=";

            strContent = strSwap;
            strContent += "selectcustomerlist";


            // Uses a 20-second timeout. An empty answer returns false, which leaves
            // bCustomerListReady unset so the next focus or tap retries.
            strAnswer = Win32Api.HttpSubmitRequest("0_0_0_0", strAuthToken, strContent, 20 * 1000, true);
            if (strAnswer.Length == 0)
                return false;

            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.LoadXml(strAnswer);
                xtemplist = xdoc.GetElementsByTagName("statuscode");
                foreach (XmlNode xn in xtemplist)
                {
                    strStatusCode = xn.InnerText;
                }
                // Only this status counts as success. Any other status reads errorinfo into
                // strContent and returns false.
                if (strStatusCode == "000000")
                {
                    int i;
                    xtemplist = xdoc.GetElementsByTagName("customer");
                    // The array is sized for every customer node, but only nodes with a customerid
                    // fill a slot and add one item, which keeps the slots aligned with the combo
                    // items.
                    pstrCustomerID = new string[xtemplist.Count];
                    i = 0;
                    foreach (XmlNode xn1 in xtemplist)
                    {
                        xtemp = new XmlDocument();
                        // Each customer node is parsed on its own so the tag lookups stay inside
                        // that customer.
                        xtemp.LoadXml(xn1.OuterXml);
                        if (xtemp.GetElementsByTagName("customerid").Count != 0)
                        {
                            foreach (XmlNode xncustomerid in xtemp.GetElementsByTagName("customerid"))
                            { pstrCustomerID[i] = xncustomerid.InnerText; }

                            // A customer with no customername still gets an item, so the indices
                            // keep lining up.
                            if (xtemp.GetElementsByTagName("customername").Count == 0)
                            { this.cbCustomer.Items.Add("空"); }
                            else
                            {
                                foreach (XmlNode xncustomername in xtemp.GetElementsByTagName("customername"))
                                { this.cbCustomer.Items.Add(xncustomername.InnerText); }
                            }
                            i++;
                        }
                    }
                    return true;
                }
                else
                {
                    xtemplist = xdoc.GetElementsByTagName("errorinfo");
                    foreach (XmlNode xn in xtemplist)
                    {
                        strContent = xn.InnerText;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions whose message differs from this text are shown in a modal error
                // dialog; in every case the fetch reports failure.
                if (ex.Message != "ThreadAbortException")
                {
                    String strParam = ex.Message.ToString();
                    String strInfo = ex.Message + "\r\n" + ex.StackTrace + "\r\n";
                    MessageErrorInfoForm form = new MessageErrorInfoForm(strParam, strInfo, "确定", "");
                    form.Location = new Point(20, 89);
                    form.ShowDialog();
                }
                return false;
            }
        }

        private void pbCustomerDown_Click(object sender, EventArgs e)
        {
            if (bCustomerListReady == false)
            {
                if (GetCustomerList() == true)
                    bCustomerListReady = true;
            }
            // Sends a native message to the combo box's handle whether or not the fetch succeeded.
            Win32Api.SendMessage(cbCustomer.Handle, 0x014F, 1, 0);
        }

        private void cbCustomer_GotFocus(object sender, EventArgs e)
        {
            if (bCustomerListReady == false)
            {
                if (GetCustomerList() == true)
                    bCustomerListReady = true;
            }
        }

        private void SelectAndSubmitForm_Load(object sender, EventArgs e)
        {
            this.pbSelectAndSubmit.Image = global::CALMEVIA.Properties.Resources.calmevia_error_info_background;
            this.pbCustomerDown.Image = global::CALMEVIA.Properties.Resources.calmevia_import_down;
            this.pbInfoOK.Image = global::CALMEVIA.Properties.Resources.calmevia_info_ok;
            this.pbInfoCancel.Image = global::CALMEVIA.Properties.Resources.calmevia_info_cancel;

            // Starts on the placeholder so that OK stays inert until a customer is chosen.
            this.cbCustomer.SelectedIndex = 0;

            thTRDQuit = new Thread(new ThreadStart(this.QuitThread));
            thTRDQuit.IsBackground = true;
            thTRDQuit.Start();
        }

        private void QuitThread()
        {
            // Blocks until another part of the program signals the shared quit event.
            Win32Api.mQuitEvent.WaitOne();
            safeQuit();
        }

        private void safeQuit()
        {
            thTRD.Abort();
            Urovo.Device.DisableVibrateModule();
            // When reached from QuitThread this is off the UI thread, so Close must be invoked.
            if (this.InvokeRequired)
            {
                _SafeQuitCall sc = delegate()
                {
                    this.Close();
                };
                this.Invoke(sc);
            }
            else
            {
                this.Close();
            }
        }

        private void SelectAndSubmitForm_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void SelectAndSubmitForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Exceptions from stopping vibration are ignored, so they never stop the form from
            // closing.
            try
            {
                thTRD.Abort();
                Urovo.Device.DisableVibrateModule();
            }
            catch (Exception)
            {
            }
        }
    }
}
