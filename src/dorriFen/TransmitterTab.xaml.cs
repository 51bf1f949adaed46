/*
 * Loads transmitter firmware pack files, sends their items to an attached device through a
 * HIDBootloader, and reports progress and results in a text box and the main window's progress
 * bar. LoadFile parses a .vmpf pack into the item list and a standalone .fdf into a separate
 * serial-memory item. Overload_FDF splices that item into the list just before
 * StartDownloadProcess runs HIDProgramDeviceAndSMem on a background thread. That thread starts
 * each write and blocks on a ManualResetEvent, while a 1 ms dispatcher timer on the UI thread
 * polls the bootloader's state and result fields, prints messages, starts verify, resets states to
 * IDLE and signals the event when a serial or FPGA write succeeds. Button state lives in three
 * restore flags that DisableButtons saves and EnableButtons reapplies, and the message, progress
 * and button helpers re-post themselves to the dispatcher when called off the UI thread.
 */
using ApplicationLogger;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using USBLibrary;

namespace dorriFen
{
    //---------------------------------------------------------------------------------------------------------------------
    //---------------------------------------------------------------------------------------------------------------------
    //---------------------------------------------------------------------------------------------------------------------
    public partial class TransmitterTab : TabBase
    {
        /// <summary>
        /// One entry of a firmware pack: its source path, its declared byte count, the device
        /// memory offset it targets, which memory it goes to, and its raw bytes. LoadFile fills it
        /// from a .vmpf or .fdf file, and HIDProgramDeviceAndSMem picks the write routine by Type.
        /// </summary>
        public struct CallatoPackFileItem
        {
            public string FilePath;
            /// <summary>
            /// Byte count taken from the pack header, or the .fdf file length. LoadFile casts it to
            /// int before reading Data, so if the stream ends early Data can be shorter than this
            /// value.
            /// </summary>
            public long FileSize;
            /// <summary>
            /// Offset handed to the serial-memory write. The value offset_fdf, together with the
            /// SerialMemory type and an .fdf path, is what marks the FDF item in isFDFcomponent.
            /// </summary>
            public uint MemoryOffset;
            /// <summary>
            /// Taken from one raw byte of the pack. A byte outside the four named values is kept as
            /// an unnamed enum value, and HIDProgramDeviceAndSMem then matches none of its branches
            /// and skips the item.
            /// </summary>
            public PackFileItemType Type;
            public byte[] Data;

            public override string ToString()
            {
                if (string.IsNullOrEmpty(FilePath))
                    return string.Empty;

                // Example: FilePath "C:\fw\main.fdf", MemoryOffset 64 and Type SerialMemory give
                // "main / 64 / [SerialMemory]". A default item with no path gives an empty string.
                return $"{Path.GetFileNameWithoutExtension(FilePath)} / {MemoryOffset} / [{Type.ToString()}]";
            }
        }

        /// <summary>
        /// Byte-backed so LoadFile can cast each item's single type byte straight to it.
        /// </summary>
        public enum PackFileItemType : byte
        {
            SerialMemory = 0,
            HexFile = 1,
            FPGAMemory = 2,
            ARMFlash = 3,
        }

        private string _PackFilePath = string.Empty;
        private string _lastLoadedVmpfFile = string.Empty;
        private string _lastLoadedFdfFile = string.Empty;
        /// <summary>
        /// Program list built by LoadFile from a .vmpf file and consumed in order by the background
        /// programming thread. Overload_FDF may replace one entry or append one just before that
        /// thread starts. It stays null until a pack or FDF has been loaded.
        /// </summary>
        private List<CallatoPackFileItem> _items;
        /// <summary>
        /// Holds the most recent standalone .fdf file as a ready-made item. Once set it is never
        /// cleared here, so it is overlaid on every later download, including downloads of packs
        /// loaded afterwards.
        /// </summary>
        private CallatoPackFileItem? _fdf_component = null;
        /// <summary>
        /// Every device operation in this tab goes through this object. The timer tick and
        /// StartDownloadProcess do nothing while it is null.
        /// </summary>
        public HIDBootloader _hidboot = null;

        //Remember the state of the application buttons to restore them after verify/program/restore operations.
        private bool _btnDownloadRestore = false;
        /// <summary>
        /// These flags are the only record of which buttons should be on: DisableButtons copies the
        /// live IsEnabled values into them and EnableButtons writes them back. Setting a flag and
        /// then calling EnableButtons is how code here turns a button on.
        /// </summary>
        private bool _btnLoadFileRestore = false;
        public bool _btnUpdateNowRestore = false;
        /// <summary>
        /// Set for the length of one timer tick so that a tick entered while another is still
        /// running returns at once.
        /// </summary>
        private bool _inTimer = false;
        /// <summary>
        /// Zero until the first successful device query. While it is zero, LoadFile skips the
        /// pack's bootloader version range check.
        /// </summary>
        private ushort _bootloaderVersion = 0;

        //is used to suspend the _programmingMemoryThread waiting for the downloading of the _sMemory on the hid device.
        private ManualResetEvent _programmingDone;

        // VMPF Files can contain several items (MCS, FDF, BIN...)
        //
        private const uint offset_fdf = 0x40; //From HIDBootloader

        /// <summary>
        /// Updater that checks for and fetches newer firmware. Its web client's progress is routed
        /// to the shared progress bar.
        /// </summary>
        public UpdateTx txUpdate;
        public TransmitterTab()
        {
            // Must run first so that the named controls (textBox1, the buttons, serialTx, lblInfo)
            // exist before anything below touches them.
            InitializeComponent();

            // Set the Tab image
            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-frequency-32.png"));
            SecurityLevelEdit = 0;

            // Set the save / open dialog path to current directory...
            base.browseDirectory = Properties.Settings.Default.browseDirTransmitter;

            ClearData();
                                 
            // The DispatcherTimer raises Tick on the UI thread, so dispatcherTimer_Tick may touch
            // controls directly. It polls the bootloader rather than being notified.
            DispatcherTimer myTimer = new DispatcherTimer();
            myTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // A 1 ms interval makes the tick run about as often as the dispatcher allows, so state
            // changes are picked up with little delay.
            myTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
            myTimer.Start();

            // Make the TxUpdater...
            txUpdate = new UpdateTx();
            // Gives the updater a reference back to this tab so it can act on it.
            txUpdate.parent = this;
            
            // Set Web Download event
            txUpdate.webClient.DownloadProgressChanged += WebDownloadProgress;
        }

        //
        // ---------------------------------------------------------- 
        //
        private void WebDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
        {
            // Copies the download percentage (0 to 100) onto the main window's progress bar. The
            // timer tick also writes that bar's Value on every tick while a device is attached, so
            // the two share it.
            MainWindow _parent = (MainWindow)Application.Current.MainWindow;

            _parent.progBar.Value = e.ProgressPercentage;
        }
        //
        // ---------------------------------------------------------- 
        //
        public void SetProgressBarIndeterminate(bool Value)
        {
            // Force cross thread calls to this function to go through dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                // BeginInvoke queues the call and returns at once, so a background caller goes on
                // before the bar actually changes.
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() => SetProgressBarIndeterminate(Value)));
                return;
            }

            MainWindow _parent = (MainWindow)Application.Current.MainWindow;

            _parent.progBar.IsIndeterminate = Value;
            // The wait cursor is tied to the indeterminate state: passing true shows it, and
            // passing false clears the override.
            Mouse.OverrideCursor = (Value ? Cursors.Wait : null);
        }
        //
        // ---------------------------------------------------------- 
        //

        private void SetProgressBarMaximum(int Value)
        {
            // Force cross thread calls to this function to go through dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() => SetProgressBarMaximum(Value)));
                return;
            }

            MainWindow _parent = (MainWindow)Application.Current.MainWindow;

            // The timer tick clamps the bootloader's progress counter to this maximum before
            // showing it.
            _parent.progBar.Maximum = Value;
        }
        //
        // ---------------------------------------------------------- 
        //
        private void HIDProgramDeviceAndSMem()
        {
            try
            {
                // A fresh event is made for each programming run. The timer tick calls Set on
                // whatever event this field holds at the time a serial or FPGA write succeeds.
                _programmingDone = new ManualResetEvent(false);

                string fpgaFile = string.Empty;
                string armFile = string.Empty;

                CallatoPackFileItem? armfileItem = null;

                // Items are handled in pack order. Serial-memory and FPGA items are written one at
                // a time, each waiting for its own completion, while ARM items are only collected
                // and programmed after the loop.
                foreach (CallatoPackFileItem item in _items)
                {
                    // Reset is needed on every pass: the Set from the previous item's completion
                    // would otherwise leave the event signalled, and the next WaitOne would return
                    // before its own write finished.
                    _programmingDone.Reset(); // sets the _programmingDone in non signaled state, so WaitOne function in a thread will stop the threadd

                    if (item.Type == PackFileItemType.HexFile)
                    {
                        string tempFilePath = Path.GetTempFileName();
                        BinaryWriter tempBin = new BinaryWriter(File.OpenWrite(tempFilePath));
                        tempBin.Write(item.Data);
                        tempBin.Close();

                        if (string.IsNullOrEmpty(tempFilePath))
                        {
                            _btnDownloadRestore = false;
                            EnableButtons();
                            return;
                        }
                    }
                    else if (item.Type == PackFileItemType.SerialMemory)
                    {
                        DisableButtons();
                        // The progress maximum is the data length divided by 58 in integer
                        // division. For example, 38400 bytes gives 662, and 100 bytes gives 1.
                        SetProgressBarMaximum(item.Data.Length / 58); //38400 / 58
                        // The bootloader does the write elsewhere and this thread only starts it.
                        // Completion is seen by the timer tick in the WRITE_SMEM state, which
                        // calls Set on _programmingDone.
                        _hidboot.WriteSMem(item.Data, item.MemoryOffset);
                        ShowMessage("\nWriting serial memory...");
                        // Blocks this background thread, not the UI, until the timer signals
                        // success. That is why this method must run off the UI thread.
                        _programmingDone.WaitOne();

                    }
                    else if (item.Type == PackFileItemType.FPGAMemory)
                    {
                        // The same length-divided-by-58 progress scale as the serial-memory write.
                        SetProgressBarMaximum(item.Data.Length / 58);

                        // The FPGA file parsers take a path, not bytes, so the item's data is
                        // first written to a new temporary file.
                        string tempFilePath = Path.GetTempFileName();

                        using (BinaryWriter tempBin = new BinaryWriter(File.OpenWrite(tempFilePath)))
                        {
                            tempBin.Write(item.Data);
                        }

                        // The format is chosen from the original file name inside the pack, not
                        // from the temporary file. Lowercasing lets ".MCS" and ".Bit" match too.
                        string ext = Path.GetExtension(item.FilePath).ToLower();
                        byte status;
                        if (ext == ".mcs")
                        {
                            // Status 0 means the file parsed and can be written, 1 means a row
                            // lacks its leading ':', and 2 means a checksum error. Any other
                            // status writes nothing and shows no message.
                            status = _hidboot.OpenMcsFile(tempFilePath);

                            if (status == 0) //If file looks good, write it
                            {
                                DisableButtons();
                                _hidboot.WriteFPGAMem();
                                ShowMessage("\nWriting FPGA memory...");
                                _programmingDone.WaitOne();
                            }
                            else if (status == 1)
                            {
                                ShowError("No leading ':' in row\n");
                            }
                            else if (status == 2)  //checksum error
                            {
                                ShowError("There is a checksum error in the hex file.\n");
                            }
                        }
                        else if (ext == ".bit")
                        {
                            // Any non-zero status from this parser is reported with the same
                            // generic bit-file error.
                            status = _hidboot.OpenEfinixFile(tempFilePath);

                            if (status == 0) //OK
                            {
                                DisableButtons();
                                _hidboot.WriteFPGAMem();
                                ShowMessage("\nWriting FPGA memory...");
                                _programmingDone.WaitOne();
                            }
                            else
                            {
                                ShowError("There is an error in the bit file.\n");
                            }
                        }
                        else
                        {
                            ShowError($"Unsupported FPGA file type {ext}.\n");
                        }

                        // The temporary file is removed only after the write has been waited on,
                        // or straight away when parsing failed or the extension was not supported.
                        if (File.Exists(tempFilePath))
                        {
                            File.Delete(tempFilePath);
                        }
                    }

                    else if (item.Type == PackFileItemType.ARMFlash)
                    {
                       // Each ARM item overwrites the one before it, so only the last ARM item in
                       // the pack is programmed.
                       armfileItem = item;
                    }
                }

                // PIC_32ARM FLASH programming
                if (armfileItem != null)
                {
                    DisableButtons();
                    SetProgressBarMaximum(100); // No value available...   
                    // This is not waited on. Its outcome arrives through the PROGRAM state in the
                    // timer tick, which reports success and, for non-ARM-boot products, starts a
                    // verify.
                    _hidboot.ProgramARM(armfileItem.Value.Data);
                    ShowMessage("\nProgramming device ...");
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the run after being logged. No message is added to the text
                // box.
                AppLogger.LogException(ex);
            }
        }
        //
        // ---------------------------------------------------------- 
        //
        private void StartDownloadProcess()
        {
            // Without a bootloader object the download request is silently ignored.
            if (_hidboot != null) // Exception:No devices found
            {
                try
                {
                   // The FDF overlay runs here on the UI thread, before the worker thread starts,
                   // so the worker sees the final list. This call can also create the list when
                   // only an FDF has been loaded.
                   Overload_FDF(); //Build VmpfFdfPair with loaded vmpfFile fileand replace the fdf component with the loaded fdfFile

                    if (_items != null)
                    {
                        // A background thread does not keep the process alive on exit.
                        // HIDProgramDeviceAndSMem needs its own thread because it blocks on
                        // _programmingDone.
                        Thread _programmingMemoryThread = new Thread(HIDProgramDeviceAndSMem) { IsBackground = true };
                        _programmingMemoryThread.Start();
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.LogException(ex);
                }
            }
        }
        //
        // ---------------------------------------------------------- 
        //
        //---------------------------------------------------------------------------------------------------------------------
        //
        //
        private async void btnUpdateTx_Click(object sender, RoutedEventArgs e)
        {
            // The busy state is set before the download begins. Nothing in this handler clears it
            // after the await, so clearing it is left to the updater's flow.
            SetProgressBarIndeterminate(true);
            DisableButtons();

            await txUpdate.WebDownloadGetFiles();
        }
        //
        // ---------------------------------------------------------- 
        //

        //---------------------------------------------------------------------------------------------------------------------
        //Triggered bu "Download Vmpf/Fdf" button
        //
        private void ClickbtnDownload(object sender, RoutedEventArgs e)
        {
            // Uses whatever pack and FDF are currently loaded. Without a device,
            // StartDownloadProcess does nothing.
            StartDownloadProcess();
        }
        //
        //---------------------------------------------------------------------------------------------------------------------
        //
        private void transmitterOpenFileClick(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog();

            ////Set the initial directory
            if (browseDirectory != null && Directory.Exists(browseDirectory))
                openFileDialog.InitialDirectory = browseDirectory;

            //Call the ShowDialog method to show the dialog box.
            if (superuserAccessGranted)
            {
                // Superusers may also pick standalone .fdf files and may select several files at
                // once, for example a pack and an FDF together.
                openFileDialog.Filter = "VMPF/FDF Files (*.vmpf;*.fdf)|*.vmpf;*.fdf|All Files (*.*)|*.*";
                openFileDialog.Multiselect = true;
            }
            else
            {
                openFileDialog.Filter = "VMPF Files (*.vmpf)|*.vmpf|All Files (*.*)|*.*";
            }

            // ShowDialog returns a nullable bool, so the comparison with true also treats a null
            // result as cancel.
            if (openFileDialog.ShowDialog() == true)
            {
                try
                {
                    // Update the static strings...
                    FileInfo fi = new FileInfo(openFileDialog.FileName);
                    // The remembered folder comes from FileName, which with multiselect is the
                    // first selected file.
                    browseDirectory = fi.DirectoryName;
                    Properties.Settings.Default.browseDirTransmitter = browseDirectory;

                    // Each file goes through LoadFile with the FDF item kept. Pack files replace
                    // the item list, and an .fdf file replaces the standalone FDF item.
                    foreach (string filename in openFileDialog.FileNames)
                        LoadFile(filename);
                }
                catch (ArgumentException)
                {
                    // Only an ArgumentException reaches this handler. LoadFile logs and swallows
                    // its own read errors.
                    MessageBox.Show(Properties.Resources.ImageFileCouldNotBeRead, Properties.Resources.FileOpen, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }
        //
        // ----------------------------------------------------------
        //
        private void ShowWarning(string Message)
        {
            // Warnings and errors add a prefix and a trailing newline, while ShowMessage appends
            // its text exactly as given. Calls from other threads are queued, so their text
            // appears in the order the calls were made.
            if (!Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowWarning(Message)));
                return;
            }

            textBox1.Text += "\nWARNING - " + Message + Environment.NewLine;

        }
        //
        // ---------------------------------------------------------- 
        //
        private void ShowMessage(string Message)
        {
            // Force cross thread calls to this function to go through dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowMessage(Message)));
                return;
            }

            // Callers supply their own leading "\n", which is why messages such as "Done\n" can
            // finish a line started by an earlier message.
            textBox1.Text += Message;

        }
        
        //
        // ---------------------------------------------------------- 
        //
        private void ShowError(string Message)
        {
            // Force cross thread calls to this function to go through dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowError(Message)));
                return;
            }

            textBox1.Text += "\nERROR - " + Message + Environment.NewLine;

        }

        private bool isFDFcomponent(CallatoPackFileItem item)
        {
            // All three conditions must hold. For example, a SerialMemory item at offset 0x40
            // named "cfg.FDF" matches, but the same item at any other offset, or named "cfg.bin",
            // does not.
            return (item.Type == PackFileItemType.SerialMemory) && (item.MemoryOffset == offset_fdf) && (item.FilePath.ToLower().EndsWith(".fdf"));
        }
        private void Overload_FDF()
        {
            // With no standalone FDF loaded, the item list is left exactly as the pack supplied
            // it.
            if (_fdf_component != null)
            {
                if (_items != null)
                {
                    bool replace_fdf_done = false;

                    // Only the first matching entry is replaced. Because the standalone FDF item
                    // itself matches isFDFcomponent, running this again replaces it in place
                    // instead of adding a duplicate.
                    for (int i = 0; i < _items.Count; i++)
                    {
                        if (isFDFcomponent(_items[i]))
                        {
                            _items[i] = _fdf_component.Value;
                            replace_fdf_done = true;
                            break;
                        }
                    }

                    // A pack with no FDF item, or one loaded with its FDF items dropped, gets the
                    // standalone FDF appended at the end, so it is written after every other item.
                    if (!replace_fdf_done)
                        _items.Add(_fdf_component.Value);
                }
                else
                {
                    // With only an FDF loaded, the list consists of that single item.
                    _items = new List<CallatoPackFileItem>();
                    _items.Add(_fdf_component.Value);
                }
            }
        }
        //
        // ---------------------------------------------------------- 
        //
        //Load from local file
        //
        private void LoadFile(string FileName, bool keepFDFcomponent = true)
        {
            // An empty name is ignored. This lets transmitterDownload and the reload after a
            // device query pass paths that may never have been set.
            if (string.IsNullOrEmpty(FileName))
            {
                return;
            }

            //Load a TX firmware pack file
            if (Path.GetExtension(FileName).ToLower() == ".vmpf") //If vmpfFile
            {
                
                BinaryReader br = null;
                try
                {
                    // Pack layout read in order: an Int32 marker, a length-prefixed VID/PID
                    // string, UInt16 minimum and maximum bootloader versions, an Int32 item count,
                    // and then for each item a path string, an Int64 size, a UInt32 offset, one
                    // type byte and that many data bytes.
                    br = new BinaryReader(File.OpenRead(FileName));
                    int magic = br.ReadInt32();
                    // The pack must begin with the Int32 value -1. Any other value stops the load
                    // and leaves the previous item list untouched.
                    if (magic != -1)
                    {
                        ShowWarning("File is corrupted.");
                        AppLogger.LogError($"VMPF file: Magic number: 0x{magic:X8}");
                        return;
                    }

                    string vid_pid = br.ReadString(); //internal vendor and ProdID
                    // The pack's string only has to contain the device's VID/PID as a substring,
                    // so one pack can list several devices.
                    if (vid_pid.IndexOf(_hidboot._device.VidPid) < 0)
                    {
                        ShowWarning("File not compatible with this device.");
                        AppLogger.LogError($"VMPF file: Wrong VID&PID {vid_pid} / {_hidboot._device.VidPid}");
                        return;
                    }

                    ushort minVersion = br.ReadUInt16();
                    ushort maxVersion = br.ReadUInt16();

                    // The range is inclusive. For example, a bootloader at 0x0105 is accepted by a
                    // pack declaring 0x0100 to 0x0200 and rejected by one declaring 0x0106 to
                    // 0x0200.
                    if (_bootloaderVersion > 0)
                    {
                        if (_bootloaderVersion < minVersion || _bootloaderVersion > maxVersion)
                        {
                            ShowWarning("File not compatible with this device.");
                            AppLogger.LogError(string.Format("VMPF file: Bootloader version mismatch 0x{0:X4} [0x{1:X4}, 0x{2:X4}]", _bootloaderVersion, minVersion, maxVersion));
                            return;
                        }
                    }

                    int itemsCount = br.ReadInt32();
                    // Zero or negative counts are rejected before the old list is discarded.
                    if (itemsCount <= 0)
                    {
                        ShowWarning("File is corrupted.");
                        AppLogger.LogError($"VMPF file: Item count: {itemsCount}");
                        return;
                    }

                    // The previous list is replaced only once the header checks have passed.
                    _items = new List<CallatoPackFileItem>();

                    for (int m = 0; m < itemsCount; m++)
                    {
                        CallatoPackFileItem item = new CallatoPackFileItem();
                        item.FilePath = br.ReadString();
                        item.FileSize = br.ReadInt64();
                        item.MemoryOffset = br.ReadUInt32();
                        item.Type = (PackFileItemType)br.ReadByte();
                        // ReadBytes returns fewer bytes than requested when the stream ends, so a
                        // truncated last item is stored short rather than raising an error.
                        item.Data = br.ReadBytes((int)item.FileSize);

                        // When keepFDFcomponent is false, FDF items inside the pack are dropped so
                        // that only the standalone FDF gets written.
                        if (isFDFcomponent(item))
                        {
                            if (keepFDFcomponent) _items.Add(item);
                        }
                        else
                        {
                            _items.Add(item);
                        }
                    }

                    // Recorded only after a full successful parse. The timer reloads this file
                    // when a device is next attached.
                    _lastLoadedVmpfFile = FileName;

                    ShowMessage(string.Format("\n{0} read successfully.", Path.GetFileName(FileName)));

                    // Setting the flag before EnableButtons is what turns the download button on.
                    _btnDownloadRestore = true;
                    EnableButtons();
                    return;


                }
                catch (Exception ex)
                {
                    AppLogger.LogException(ex);
                    return;
                }
                finally
                {
                    // The reader is closed on every path, including the early returns after a
                    // failed check.
                    if (br != null) br.Close();
                }
            }

            //Load a TX FDF file
            if (Path.GetExtension(FileName).ToLower() == ".fdf")
            {

                BinaryReader br = null;

                try
                {
                    CallatoPackFileItem _fdf = new CallatoPackFileItem();

                    // Only the file name is stored, but it still ends in ".fdf", and with the
                    // offset and type below that makes this item match isFDFcomponent.
                    _fdf.FilePath = Path.GetFileName(FileName);
                    _fdf.FileSize = new FileInfo(FileName).Length;
                    _fdf.MemoryOffset = offset_fdf;
                    _fdf.Type = PackFileItemType.SerialMemory;

                    br = new BinaryReader(File.OpenRead(FileName));

                     // The whole file is read as one serial-memory block. Its length comes from
                     // FileInfo, so it is cast to int just as pack item sizes are.
                     _fdf.Data = br.ReadBytes((int)_fdf.FileSize);


                    // Replaces any earlier standalone FDF. The overlay onto the pack happens only
                    // later, in Overload_FDF.
                    _fdf_component = _fdf;

                    _lastLoadedFdfFile = FileName;

                    ShowMessage(string.Format("\n{0} read successfully.", Path.GetFileName(FileName)));

                    _btnDownloadRestore = true;
                    EnableButtons();
                    return;
                }
                catch (Exception ex)
                {
                    AppLogger.LogException(ex);
                    return;
                }
                finally
                {
                    if (br != null) br.Close();
                }

            }


        }

        //
        // ---------------------------------------------------------- 
        //
        public void transmitterDownload(string vmpfFile, string fdfFile)
        {
            // The pack is loaded with its own FDF dropped, then the given FDF is loaded, so the
            // download writes the pack plus exactly that FDF. If fdfFile is empty, a previously
            // loaded standalone FDF is still overlaid.
            LoadFile(vmpfFile, false);
            LoadFile(fdfFile);

            // All three steps run synchronously, so the list is complete before the worker thread
            // starts.
            StartDownloadProcess();
        }
        //
        // ---------------------------------------------------------- 
        //
        public void ClearOutputText()
        {
            textBox1.Text = "";
        }

        //
        // ---------------------------------------------------------- 
        //
        public void EnableNoButtons()
        {
            // Clearing all three flags before EnableButtons turns every button off, and buttons
            // stay off until code sets a flag again.
            _btnLoadFileRestore = false;
            _btnDownloadRestore = false;
            _btnUpdateNowRestore = false;
            EnableButtons();
        }
        //
        // ---------------------------------------------------------- 
        //
        public void EnableButtons()
        {
            // Force cross thread calls to this function to go through dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {EnableButtons(); }));
                return;
            }

            // Buttons follow the saved flags, not their current state. The timer calls this on
            // every tick while the bootloader is IDLE.
            btnFile.IsEnabled = _btnLoadFileRestore;
            btnDownload.IsEnabled = _btnDownloadRestore;
            btnUpdateNow.IsEnabled = _btnUpdateNowRestore;

        }
        //
        // ---------------------------------------------------------- 
        //
        private void DisableButtons()
        {
            // Force cross thread calls to this function to go through dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { DisableButtons(); }));
                return;
            }

            // Calling this while buttons are already off records all three as off, so a later
            // EnableButtons keeps them off until a flag is set again.
            _btnLoadFileRestore = btnFile.IsEnabled;
            _btnDownloadRestore = btnDownload.IsEnabled;
            _btnUpdateNowRestore = btnUpdateNow.IsEnabled;

            btnFile.IsEnabled = false;  
            btnDownload.IsEnabled = false;
            btnUpdateNow.IsEnabled = false;
        }
        //
        // ---------------------------------------------------------- 
        //
        public void ShowUpdateAvailable(Version ver)
        {
            // Force cross thread calls to this function to go through dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowUpdateAvailable(ver)));
                return;
            }

            // Version.ToString prints only the components the version has. For example, new
            // Version(2, 4) prints "2.4" and new Version(2, 4, 1) prints "2.4.1".
            string Message = string.Format("\nNew Version available {0}", ver.ToString());
            textBox1.Text += Message;
        }

        private void DEBUG_OUT(String Text)
        {
        }
        //
        //*************************************************
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Guard against entry when busy in this function...
            if (_inTimer || (_hidboot == null))
                return;

            // Reset at the end of the tick. Every path through the switch breaks, so the tick
            // always reaches that reset.
            _inTimer = true;

            MainWindow _parent = (MainWindow)(Application.Current.MainWindow);

            int max = (int)_parent.progBar.Maximum;
            // Clamps the display. For example, with Maximum 662 a status of 700 shows 662, while
            // 300 shows as is.
            if (_hidboot._progressStatus > max)
            {
                _parent.progBar.Value = (int)_parent.progBar.Maximum;
            }
            else
            {
                _parent.progBar.Value = _hidboot._progressStatus;
            }

            // Each branch reads the result field that belongs to the current operation. Finished
            // operations are put back to IDLE so the next tick does not report them again.
            switch (_hidboot.State)
            {
                case HIDBootloader.EnumBootloaderStates.IDLE:
                    // While idle, the buttons are refreshed from the restore flags on every tick.
                    // That undoes a DisableButtons call until the bootloader leaves IDLE.
                    EnableButtons();

                    break;

                case HIDBootloader.EnumBootloaderStates.QUERY:

                    switch (_hidboot.QueryThreadResults)
                    {
                        case HIDBootloader.EnumQueryResults.RUNNING:
                            // _enablePrint acts as a one-shot flag: the first tick that sees it
                            // prints the progress line and clears it, so the text appears once.
                            if (_hidboot._enablePrint == true)
                            {
                                _hidboot._enablePrint = false;
                                ShowMessage("\nQuerying...");
                            }
                            break;

                        case HIDBootloader.EnumQueryResults.SUCCESS:
                            // A successful query is what first enables the file button.
                            _btnLoadFileRestore = true;
                            EnableButtons();

                            ShowMessage("\nDevice attached.");
                            DEBUG_OUT("Successfully got read/write handles to device");
                            _hidboot.InitializeMemoryData();
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.QueryThreadResults = HIDBootloader.EnumQueryResults.IDLE;
                            // Captured after InitializeMemoryData and used by LoadFile's version
                            // range check. The high byte is the major number and the low byte the
                            // minor.
                            _bootloaderVersion = _hidboot.BootloaderVersion;

                            // The seven ARM-boot product IDs are checked here and again after
                            // programming. Only these IDs can show a firmware version in the
                            // label.
                            if ((_hidboot._device.ProductID == USBProductID.TX_10W_ARMBoot) ||
                               (_hidboot._device.ProductID == USBProductID.TX_5W_ARMBoot) ||
                               (_hidboot._device.ProductID == USBProductID.TX_10W_ARMBootDual) ||
                               (_hidboot._device.ProductID == USBProductID.TX_5W_ARMBootDual) ||
                               (_hidboot._device.ProductID == USBProductID.TX_25W_ARMBoot) ||
                               (_hidboot._device.ProductID == USBProductID.TX_5W_ARMBootM5) ||
                               (_hidboot._device.ProductID == USBProductID.TX_10W_ARMBootM5))
                            {
                                // For example, 0x0112 passes and shows "Boot: v1.18" with the
                                // firmware version, while 0x0010 shows only "Boot: v0.16".
                                if (_bootloaderVersion >= 0x11)
                                {
                                    lblInfo.Content = string.Format("Tx Device: {0} / Boot: v{1}.{2} / FW: {3}", 
                                        _hidboot._device.Display, _bootloaderVersion >> 8, _bootloaderVersion & 0xFF, _hidboot.SWVersion);
                                }
                                else
                                {
                                    lblInfo.Content = string.Format("Tx Device: {0} / Boot: v{1}.{2}", _hidboot._device.Display, _bootloaderVersion >> 8, _bootloaderVersion & 0xFF);
                                }
                            }
                            else
                            {
                                lblInfo.Content = string.Format("Tx Device: {0} / Boot: v{1}.{2}", _hidboot._device.Display, _bootloaderVersion >> 8, _bootloaderVersion & 0xFF);
                            }

                            serialTx.Text = _hidboot.SerialNumber;
                            ShowMessage("\nConfig Filename is : " + _hidboot.ConfigurationName);

                            // Combine Major and Minor as Version
                           Version appFwVersion = new Version(_hidboot.SWMajor, _hidboot.SWMinor);

                            ShowMessage("\nTx Version is : " + appFwVersion);
                            // Starts the updater's check using the device's configuration name,
                            // its server file and a major.minor firmware version (for example 3
                            // and 7 give "3.7").
                            txUpdate.WebTxUpdateStart(_hidboot.ConfigurationName, _hidboot._device.ServerFile, appFwVersion);

                            //
                            // Re-load the file if it exists...
                            //
                            if (!string.IsNullOrEmpty(_lastLoadedVmpfFile))
                                LoadFile(_lastLoadedVmpfFile);

                            // Reloading after a query re-runs the VID/PID and bootloader-range
                            // checks against the device just attached. The pack is loaded first
                            // with its own FDF kept, and the standalone FDF is then read back into
                            // _fdf_component.
                            if (!string.IsNullOrEmpty(_lastLoadedFdfFile))
                                LoadFile(_lastLoadedFdfFile);

                            break;

                        case HIDBootloader.EnumQueryResults.READ_FILE_FAILED:
                        case HIDBootloader.EnumQueryResults.WRITE_FILE_FAILED:
                            // Both communication failures get the same message, and the query
                            // returns to IDLE so it is not reported again.
                            ShowMessage("\nApplication unable to communicate with the device\n");
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.QueryThreadResults = HIDBootloader.EnumQueryResults.IDLE;
                            break;

                        // Any result not handled above, including IDLE, just returns the
                        // bootloader to idle.
                        default:
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.QueryThreadResults = HIDBootloader.EnumQueryResults.IDLE;
                            break;

                    }
                    break;

                case HIDBootloader.EnumBootloaderStates.PROGRAM:

                    switch (_hidboot.ProgramThreadResults)
                    {
                        case HIDBootloader.EnumProgrammingResults.SUCCESS:
                            ShowMessage("Done\n");
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            // Fills the bar. For the ARM path the maximum was set to 100, so this
                            // shows as complete.
                            _hidboot._progressStatus = 100;

                            if ((_hidboot._device.ProductID == USBProductID.TX_10W_ARMBoot) ||
                                (_hidboot._device.ProductID == USBProductID.TX_5W_ARMBoot) ||
                                (_hidboot._device.ProductID == USBProductID.TX_10W_ARMBootDual) ||
                                (_hidboot._device.ProductID == USBProductID.TX_5W_ARMBootDual) ||
                                (_hidboot._device.ProductID == USBProductID.TX_25W_ARMBoot) ||
                                (_hidboot._device.ProductID == USBProductID.TX_5W_ARMBootM5) ||
                                (_hidboot._device.ProductID == USBProductID.TX_10W_ARMBootM5))
                            {
                                ShowMessage("\nCompleted successfully.\n");
                            }
                            else
                            {
                                // For non-ARM products, State and VerifyThreadResults are set
                                // before Verify starts, so the next tick already lands in the
                                // VERIFY branch. ProgramThreadResults is left non-IDLE so that
                                // branch can tell the verify followed programming.
                                _hidboot.State = HIDBootloader.EnumBootloaderStates.VERIFY;
                                _hidboot.VerifyThreadResults = HIDBootloader.EnumVerifyResults.RUNNING;
                                _hidboot.Verify();
                                ShowMessage("Verify running...");
                            }
                            break;

                        case HIDBootloader.EnumProgrammingResults.RUNNING:
                            break;

                        // Erase gives no progress updates, so this one-time line tells the user to
                        // expect a pause.
                        case HIDBootloader.EnumProgrammingResults.RUNNING_ERASE:

                            if (_hidboot._enablePrint == true)
                            {
                                _hidboot._enablePrint = false;
                                ShowMessage("Erase Started (no status update until complete, may take several seconds)...");
                            }

                            break;


                        case HIDBootloader.EnumProgrammingResults.RUNNING_PROGRAM:

                            if (_hidboot._enablePrint == true)
                            {
                                _hidboot._enablePrint = false;
                                // "Done" closes the erase line printed earlier, before programming
                                // progress begins.
                                ShowMessage("Done\n");
                                ShowMessage("Programming started...");
                            }

                            break;

                        case HIDBootloader.EnumProgrammingResults.READ_FILE_FAILED:
                        case HIDBootloader.EnumProgrammingResults.WRITE_FILE_FAILED:
                            // Program failures reset both State and the result to IDLE, so the
                            // timer reports each failure once.
                            ShowMessage("\nError during the programming process\n");
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.ProgramThreadResults = HIDBootloader.EnumProgrammingResults.IDLE;
                            break;

                        default:
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.ProgramThreadResults = HIDBootloader.EnumProgrammingResults.IDLE;
                            break;
                    }
                    break;

                case HIDBootloader.EnumBootloaderStates.VERIFY:

                    switch (_hidboot.VerifyThreadResults)
                    {
                        case HIDBootloader.EnumVerifyResults.RUNNING:
                            if (_hidboot._enablePrint == true)
                            {
                                _hidboot._enablePrint = false;
                                ShowMessage("\nVerify started...");
                            }
                            break;

                        case HIDBootloader.EnumVerifyResults.SUCCESS:
                            // A non-IDLE program result means this verify followed a program step,
                            // so the whole erase, program and verify cycle is reported. Clearing
                            // the result marks that cycle as finished.
                            if (_hidboot.ProgramThreadResults != HIDBootloader.EnumProgrammingResults.IDLE)
                            {
                                _hidboot.ProgramThreadResults = HIDBootloader.EnumProgrammingResults.IDLE;
                                ShowMessage("Done\nErase/Program/Verify completed successfully\n");
                            }
                            else
                            {
                                ShowMessage("Done\n");
                            }
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.VerifyThreadResults = HIDBootloader.EnumVerifyResults.IDLE;
                            break;

                        case HIDBootloader.EnumVerifyResults.MISMATCH_FAILURE:
                        case HIDBootloader.EnumVerifyResults.READ_FILE_FAILED:
                        case HIDBootloader.EnumVerifyResults.WRITE_FILE_FAILED:
                            // The same check chooses between a program-and-verify failure message
                            // and a failure message for a verify run on its own.
                            if (_hidboot.ProgramThreadResults != HIDBootloader.EnumProgrammingResults.IDLE)
                            {
                                _hidboot.ProgramThreadResults = HIDBootloader.EnumProgrammingResults.IDLE;
                                ShowMessage("\nProgram/Verify failure\n");
                            }
                            else
                            {
                                ShowMessage("\nVerify failure\n");
                            }
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.VerifyThreadResults = HIDBootloader.EnumVerifyResults.IDLE;
                            break;

                        default:
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.VerifyThreadResults = HIDBootloader.EnumVerifyResults.IDLE;
                            break;
                    }
                    break;
                //
                case HIDBootloader.EnumBootloaderStates.WRITE_SMEM:

                    switch (_hidboot.SMemThreadResults)
                    {
                        case HIDBootloader.EnumSMemResults.SUCCESS:
                            ShowMessage("Done\n");
                            EnableButtons();

                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot._progressStatus = 100;
                            // Releases the background thread waiting in HIDProgramDeviceAndSMem so
                            // it can move on to the next pack item.
                            _programmingDone.Set();
                            break;

                        //if there is a failure during the read or write file operation don't change the button state because
                        // it can be tried again immediately without having to requery the device.
                        case HIDBootloader.EnumSMemResults.READ_FILE_FAILED:
                        case HIDBootloader.EnumSMemResults.WRITE_FILE_FAILED:
                            ShowMessage("\nError during the serial memory writing process\n");
                            EnableButtons();

                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.SMemThreadResults = HIDBootloader.EnumSMemResults.IDLE;
                            break;

                        // A verify mismatch on serial memory resets the state without signalling
                        // _programmingDone.
                        case HIDBootloader.EnumSMemResults.MISMATCH_FAILURE:
                            ShowMessage("\nSerial memory verify failure\n");
                            EnableButtons();

                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.SMemThreadResults = HIDBootloader.EnumSMemResults.IDLE;
                            break;

                        case HIDBootloader.EnumSMemResults.RUNNING:
                            //do nothing
                            break;

                        default:
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.SMemThreadResults = HIDBootloader.EnumSMemResults.IDLE;
                            break;
                    }

                    break;

                //
                case HIDBootloader.EnumBootloaderStates.WRITE_FPGAMEM:

                    switch (_hidboot.FPGAMemThreadResults)
                    {
                        case HIDBootloader.EnumSMemResults.SUCCESS:
                            ShowMessage("Done\n");
                            EnableButtons();

                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot._progressStatus = 100;
                            // The FPGA result uses the same result enum as serial memory, and
                            // success releases the waiting programming thread in the same way.
                            _programmingDone.Set();
                            break;

                        //if there is a failure during the read or write file operation don't change the button state because
                        // it can be tried again immediately without having to requery the device.
                        case HIDBootloader.EnumSMemResults.READ_FILE_FAILED:
                        case HIDBootloader.EnumSMemResults.WRITE_FILE_FAILED:
                            ShowMessage("\nError during the FPGA memory writing process\n");
                            EnableButtons();

                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.FPGAMemThreadResults = HIDBootloader.EnumSMemResults.IDLE;
                            break;

                        case HIDBootloader.EnumSMemResults.MISMATCH_FAILURE:
                            ShowMessage("\nFPGA memory verify failure\n");
                            EnableButtons();

                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.FPGAMemThreadResults = HIDBootloader.EnumSMemResults.IDLE;
                            break;

                        case HIDBootloader.EnumSMemResults.RUNNING:
                            //do nothing
                            break;

                        default:
                            _hidboot.State = HIDBootloader.EnumBootloaderStates.IDLE;
                            _hidboot.FPGAMemThreadResults = HIDBootloader.EnumSMemResults.IDLE;
                            break;
                    }

                    break;

                //
                case HIDBootloader.EnumBootloaderStates.ERASE:
                case HIDBootloader.EnumBootloaderStates.READ:
                case HIDBootloader.EnumBootloaderStates.UNLOCK_CONFIG:
                case HIDBootloader.EnumBootloaderStates.RESET:
                // These states and any others are left alone, so the timer neither prints nor
                // resets anything while they are active.
                default:
                    //do nothing
                    break;
            }

            _inTimer = false;
        }
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the newest line visible each time text is appended.
            svr.ScrollToEnd();
        }
        #region handling Serial Number editing
        //---------------------------------------------------------------------------------------------------------------------
        //
        private void serialTx_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only superusers can edit. A double-click toggles between editing and committing.
            if (superuserAccessGranted)
            {
                if (serialTx.IsReadOnly)
                    serialTx_StartEdit();
                else
                    serialTx_EndEdit();
            }
        }
        //
        //---------------------------------------------------------------------------------------------------------------------
        //
        private void serialTx_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Moving the pointer off the box while editing commits the edit, just as a second
            // double-click does.
            if (!serialTx.IsReadOnly)
                serialTx_EndEdit();
        }

        //
        //---------------------------------------------------------------------------------------------------------------------
        //
        private void serialTx_StartEdit()
        {
            serialTx.IsReadOnly = false;
            // The border is shown only while the box is editable, as a visual edit mode.
            serialTx.BorderThickness = new Thickness(1);
        }
        //
        //---------------------------------------------------------------------------------------------------------------------
        //
        private void serialTx_EndEdit()
        {
            serialTx.IsReadOnly = true;
            serialTx.BorderThickness = new Thickness(0);

            // Whitespace at either end is ignored when comparing. For example, "1234 " against
            // "1234" writes nothing, but the text that is written keeps its spaces.
            if (_hidboot.SerialNumber.Trim() != serialTx.Text.Trim())
            {
                _hidboot.SerialNumber = serialTx.Text;
                // The new number is stored on the bootloader object first and then written to the
                // device, and the confirmation box is shown right after that call returns.
                _hidboot.WriteSerialNumber();
                MessageBox.Show(Properties.Resources.SerialNumberUpdated, Properties.Resources.Information, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
            }
        }
        #endregion
    }
}
