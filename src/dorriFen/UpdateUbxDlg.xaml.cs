/*
 * Drives a window that reads a GPS module's firmware version over a serial port and flashes a new
 * image onto it. Two native calls return the version and module text, and the parsed version goes
 * to the UpdateUbx helper, whose web client progress drives the bar. downloadUbx runs the external
 * flashing tool on a background worker. A static state machine turns each stderr line of the tool
 * into a block percentage, which is posted to the UI thread. When the tool exits, finishUp clears
 * the wait cursor and the bar and reports success or failure from the exit code.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Controls;
using System.Net;
using System.Diagnostics;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for UpdateUbxDlg.xaml
    /// </summary>
    public partial class UpdateUbxDlg : Window
    {
        System.Version verUblox;
        UpdateUbx ubxUpdate;
        /// <summary>
        /// Stage of the stderr parser, changed only by ParseOutput; being static, it is shared by
        /// every dialog in the process.
        /// </summary>
        static ubx_state_e ubx_state = ubx_state_e.UBX_GET_IMAGE_SIZE;

        static int imageSize = 0;
        /// <summary>
        /// Counts of 'E', 'W' and 'w' characters seen since the last closed block; W_total's share
        /// of their sum is the reported percentage.
        /// </summary>
        static int E_total = 0;
        static int W_total = 0;
        static int Wl_total = 0;

        /// <summary>
        /// Both native calls fill buf, which callers size to 256, with text of the form KEY=value;
        /// a nonzero return is taken as success.
        /// </summary>
        [DllImport("ubxfwupdate.dll", EntryPoint = "UBX_version", CharSet = CharSet.Ansi)]
        static extern int UBX_version(string comPort, StringBuilder buf);

        [DllImport("ubxfwupdate.dll", EntryPoint = "UBX_module", CharSet = CharSet.Ansi)]
        static extern int UBX_module(string comPort, StringBuilder buf);
        #region Notifying_Properties

        private string[] comPortsChoice;
        public string[] ComPortsChoice
        {
            get { return comPortsChoice; }
        }

        private string theComPortChoice;
        /// <summary>
        /// The setter raises PropertyChanged so listeners see the newly chosen port.
        /// </summary>
        public string myComPortChoice
        {
            set
            {
                theComPortChoice = value;
                RaisePropertyChanged("myComPortChoice");
            }
            get
            {
                return theComPortChoice;
            }
        }



        #endregion
        #region NotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // Skips raising when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        private void WebDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
        {
            // Web download percentage, 0 to 100, shown on the same bar later used for flashing.
            progBar.Value = e.ProgressPercentage;

        }
        public UpdateUbxDlg()
        {
            InitializeComponent();
            // The window is its own DataContext, so XAML bindings resolve against these
            // properties.
            this.DataContext = this;

            updMessage.Visibility = Visibility.Collapsed;
            btnUpdate_ubx.Visibility = Visibility.Visible;
            progBar.Visibility = Visibility.Visible;
            ubxUpdate = new UpdateUbx();
            ubxUpdate.parent = this;
            ubxUpdate.webClient.DownloadProgressChanged += WebDownloadProgress;


            comPortsChoice = SerialPort.GetPortNames();
            // The check button is enabled only when at least one port exists, with the first port
            // preselected.
            if (comPortsChoice.Length > 0)
            {
                myComPortChoice = comPortsChoice[0];
                btnCheck_ver.IsEnabled = true;
            }
            else
            {
                btnCheck_ver.IsEnabled = false;
            }
            progBar.IsIndeterminate = false;

        }
        private void ClickShowComPortImage(object sender, RoutedEventArgs e)
        {
            ShowImageDlg dlg = new ShowImageDlg();
            dlg.ShowDialog();
        }
        private void ClickRefresh(object sender, RoutedEventArgs e)
        {
            comPortsChoice = SerialPort.GetPortNames();
            // ComPortsChoice raises no change notification, so the combo box is given the new
            // array directly.
            cboxPorts.ItemsSource = comPortsChoice;
            // With no port chosen yet, the first one found is chosen, as at start.
            if (comPortsChoice.Length > 0 && myComPortChoice == null)
            {
                myComPortChoice = comPortsChoice[0];
                btnCheck_ver.IsEnabled = true;
            }
        }

        private void btnCheckGps_Click(object sender, RoutedEventArgs e)
        {
            // Holds the native reply; a reply longer than its capacity would not fit.
            StringBuilder sb = new StringBuilder(256);
            bool ret;
            ret = (UBX_version(myComPortChoice, sb) != 0);
            if(ret)
            {
                string txt = sb.ToString();
                // A reply such as "FWVER=A 7.03" splits into key "FWVER" and value "A 7.03".
                string[] str = txt.Split('=');
                // A MOD reply to the version query fills only the module box and starts the update
                // check with version 0.0.
                if(str[0] == "MOD")
                {
                    //older module
                    moduleBox.Text = str[1];
                    verUblox = new System.Version(0, 0);
                    ubxUpdate.WebAppUpdateStart(verUblox);
                    return;
                }
                else if(str[0] == "FWVER")
                {
                    versionBox.Text = str[1];
                    // The version is the second space-separated word of the value, so "A 7.03"
                    // gives Version 7.3; any other form is shown as an error and starts no check.
                    if(System.Version.TryParse(str[1].Split(' ')[1], out verUblox))
                    {
                        ubxUpdate.WebAppUpdateStart(verUblox);
                        StringBuilder sb2 = new StringBuilder(256);
                        // The module query runs only after a version was parsed; a zero return
                        // leaves the module box unchanged.
                        if (UBX_module(myComPortChoice, sb2) != 0)
                        {
                            string txt2 = sb2.ToString();
                            str = txt2.Split('=');
                            if (str[0] == "MOD")
                            {
                                moduleBox.Text = str[1];
                            }
                            else
                            {
                                moduleBox.Text = string.Format("Error: {0}", txt2);
                            }
                        }

                    }
                    else
                    {
                        versionBox.Text = string.Format("Error: {0}", txt);
                        return;
                    }
                }
                else
                {
                    versionBox.Text = string.Format("Error: {0}", txt);
                    return;
                }
            }
            else
            {
                MessageBox.Show(Properties.Resources.ErrorCheckConnection, Properties.Resources.Communications, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        private void disableButtons()
        {
            // Both buttons stay disabled until the dialog is reopened.
            btnUpdate_ubx.IsEnabled = btnCheck_ver.IsEnabled = false;
        }

        private void btnUpdateUbx_Click(object sender, RoutedEventArgs e)
        {

            // The wait cursor and the indeterminate bar are cleared in finishUp (the cursor in
            // notAvailable when the download fails). The bar also becomes determinate at the
            // first block that the tool reports done.
            Mouse.OverrideCursor = Cursors.Wait;

            progBar.IsIndeterminate = true;
            disableButtons();

            // The download progress arrives through WebDownloadProgress.
            ubxUpdate.WebDownloadFileStart();

        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        public void updateAvailable(bool update)
        {
            // Resetting the bar to 0 clears any earlier progress before a possible download.
            btnUpdate_ubx.IsEnabled = update;

            progBar.Value = 0;

            if (update)
            {
                ToolTip tip = new ToolTip();
                string txt = dorriFen.Properties.Resources.NewVersion + ": " + ubxUpdate.versionDescription;
                tip.Content = txt;
                btnUpdate_ubx.ToolTip = tip;
                return;
            }
            else
            {
                btnUpdate_ubx.ToolTip = null;
                return;
            }
        }

        /// <summary>
        /// Error is tested first because reading Result after DoWork threw would itself throw; a
        /// tool that failed to start therefore counts as a failed update.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The update went through only when the tool started and exited with code 0.
            bool updated = e.Error == null && (int)e.Result == 0;
            // finishUp touches UI elements, so it is posted to the application dispatcher when
            // this handler runs off the UI thread.
            if (!this.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { finishUp(updated); }));
            }
            else
            {
                finishUp(updated);
            }
        }

        /// <summary>
        /// Runs on a worker thread and blocks it until the flashing tool exits.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            procStartInfo.CreateNoWindow = true;
            procStartInfo.RedirectStandardOutput = true;
            procStartInfo.RedirectStandardError = true;
            procStartInfo.RedirectStandardInput = true;
            procStartInfo.UseShellExecute = false;
            // Quotes are stripped so the path can be wrapped in one pair of quotes below; a null
            // argument becomes an empty path.
            string filePath = ((string)e.Argument ?? string.Empty).Replace("\"", string.Empty);
            // The \\.\ prefix is the Win32 device path form, which also opens ports numbered above
            // COM9.
            string cmdLine = string.Format("-p \\\\.\\{0} -b 115200:9600:115200 -t 0 -s 0 -C 1 --no-fis 1 -v 2 \"{1}\"", myComPortChoice, filePath);
            procStartInfo.Arguments = cmdLine;
            procStartInfo.FileName = "ubxfwupdate.exe";

            Process proc = new Process() { StartInfo = procStartInfo, EnableRaisingEvents = true };
            //setup the callback functions Handlers

            proc.OutputDataReceived += UbxOutputHandler;
            proc.ErrorDataReceived += UbxErrorHandler;

            proc.Start();
            // Asynchronous reading starts only after Start; the handlers then run on thread-pool
            // threads.
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();

            // Called without a timeout, WaitForExit also waits for the redirected streams to be
            // read to their end, so no progress line arrives after this.
            proc.WaitForExit();

            proc.CancelErrorRead();
            proc.CancelOutputRead();

            // The result is the tool's exit code; 0 means the module was updated.
            e.Result = proc.ExitCode;

        }
        /// <summary>
        /// Standard output is read and each line dropped; progress comes only from stderr.
        /// </summary>
        private void UbxOutputHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {

        }

        private void UbxErrorHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {
            int progress;
            // A null line marks the end of the stream and is ignored.
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                progress = ParseOutput(outLine.Data);
                // Only closed blocks, which give 0 or more, are posted to the UI thread.
                if (progress >= 0)
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { updateProgress(progress); }));
            }
        }

        private void updateProgress(int progress)
        {
            // The first block report turns the indeterminate bar set by the update button into a
            // real percentage.
            if (progBar.IsIndeterminate)
            {
                progBar.IsIndeterminate = false;

            }
            progBar.Value = progress;
        }
        /// <summary>
        /// Reads one stderr line of the flashing tool. The state is static, so it is shared by
        /// every instance of this dialog. It moves from image size, to the "downloading to flash"
        /// message, to per-block progress. Lines that close no block give -1, which leaves the bar
        /// as it is.
        /// </summary>
        private int ParseOutput(string str)
        {
            int progress = -1;

            switch (ubx_state)
            {
                case ubx_state_e.UBX_GET_IMAGE_SIZE:
                    if (str.Contains("size"))
                    {
                        if (str.Contains("image"))
                        {
                            int size;
                            // The size is the tenth space-separated word; a word that is not a
                            // number adds 0.
                            if (!int.TryParse(str.Split(' ')[9], out size))
                                size = 0;
                            imageSize += size;
                        }
                        // A line mentioning config ends the size stage, even when the same line
                        // also carried an image size.
                        if (str.Contains("config"))
                        {
                            ubx_state = ubx_state_e.UBX_GET_DOWNLOADING_MSG;
                        }


                    }

                    break;
                case ubx_state_e.UBX_GET_DOWNLOADING_MSG:

                    if (str.Contains("downloading to flash"))
                    {
                        ubx_state = ubx_state_e.UBX_GET_PROGRESS;
                        // Counters are cleared so that only characters after this message count
                        // toward the first block.
                        Wl_total = W_total = E_total = 0;
                    }
                    break;

                case ubx_state_e.UBX_GET_PROGRESS:
                    // A "max retries" line closes a block: with W=30, E=10 and w=10, the result is
                    // 30*100/50 = 60.
                    if (str.Contains("max retries"))
                    {
                        try
                        {
                            int block_total = E_total + W_total + Wl_total;
                            int t = W_total * 100 / block_total;
                            Wl_total = W_total = E_total = 0;
                            progress = t;
                        }
                        catch
                        {
                            // When nothing was counted, block_total is 0 and the integer division
                            // throws, which is caught and reported as 0.
                            Wl_total = W_total = E_total = 0;
                            progress = 0;
                        }
                    }
                    else
                    {
                        // Every such character in the line is counted, whatever text it appears
                        // in.
                        int E_count = str.Count(t => t == 'E');
                        int W_count = str.Count(t => t == 'W');
                        int wl_count = str.Count(t => t == 'w');
                        E_total += E_count;
                        W_total += W_count;
                        Wl_total += wl_count;

                    }
                    break;


            }
            return progress;
        }


        public void downloadUbx(String filePath)
        {
            // A new worker is made for each call; filePath arrives in worker_DoWork as e.Argument,
            // and this method returns at once.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync(filePath);
        }
        public void updateNotAvailable()
        {
            // This can be called from a thread other than the UI thread, so notAvailable is posted
            // to the dispatcher in that case.
            if (!this.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { notAvailable(); }));
            }
            else
            {
                notAvailable();
            }
        }
        private void notAvailable()
        {
            Mouse.OverrideCursor = null;
            updMessage.Visibility = Visibility.Visible;
            btnUpdate_ubx.Visibility = Visibility.Collapsed;
            // Hidden, unlike Collapsed, keeps the bar's layout space.
            progBar.Visibility = Visibility.Hidden;
            updMessage.Text = Properties.Resources.UpdateNotAvailable;
        }
        private void finishUp(bool updated)
        {
            Mouse.OverrideCursor = null;
            progBar.IsIndeterminate = false;
            progBar.Value = 0;
            // A failed run shows the connection warning; a successful one shows the completion
            // message.
            if (!updated)
            {
                MessageBox.Show(Properties.Resources.ErrorCheckConnection, Properties.Resources.FileError, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            MessageBox.Show(Properties.Resources.RebootLocator, Properties.Resources.DownloadComplete, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
        }
    }
}
