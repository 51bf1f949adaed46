/*
 * Provides a test tab that converts between space-separated hex byte strings and floats, integers
 * or fixed-length text, assembles a hex payload, and sends it with a chosen command through
 * AppManager.CallatoDeviceInstance. Each converter pair reads one text box and writes its partner.
 * The Add handlers append a converted field to tbOutput, so the payload is built field by field in
 * the order the buttons are clicked. writeClick clears the shared output buffer, copies the parsed
 * payload in from offset 3, sends the command selected in comboBox1, and logs both buffers in hex.
 * Bad input shows a warning box instead of throwing.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for TestCommsTab.xaml
    /// </summary>
    /// 
    public partial class TestCommsTab : TabBase
    {
        //test constants
        const int RPY_ERROR = 0x2114;
        /// <summary>
        /// Number of buffer positions covered by the Tx/Rx log; both log loops start at index 1, so
        /// indices 1 to 47 (47 bytes) are printed.
        /// </summary>
        const int bytes2view = 12 * 4;

        public TestCommsTab()
        {
            InitializeComponent();
            // writeClick uses this same SelectedIndex to look up cmdTable.commandTable, and it
            // treats index 0 as no command.
            comboBox1.ItemsSource = cmdTable.Commands;
            comboBox1.SelectedIndex = 0;

            btnTest.Visibility = Visibility.Hidden;
            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-USB-32.png"));
            SecurityLevelEdit = 4;
        }

        private void ClickbtnRTC(object sender, RoutedEventArgs e)
        {
            DateTime dt1970 = new DateTime(1970,1,1);
            DateTime utcNow = DateTime.UtcNow;
            DateTime diff = new DateTime(utcNow.Ticks - dt1970.Ticks);
            // The tick difference (100 ns units) is divided by TicksPerSecond and the fraction is
            // dropped, giving whole seconds since the Unix epoch as a uint.
            uint UTCtime = (uint)(diff.Ticks / TimeSpan.TicksPerSecond); 
            AppManager.CallatoDeviceInstance.outputBuffer[0] = 0;
            byte ioffset = 3;
            // The seconds value goes in least significant byte first at offsets 3 to 6, the same
            // offset where writeClick puts typed payload; for example 0x12345678 is stored as 78
            // 56 34 12.
            AppManager.CallatoDeviceInstance.outputBuffer[ioffset++] = (byte)(UTCtime >> 0);
            AppManager.CallatoDeviceInstance.outputBuffer[ioffset++] = (byte)(UTCtime >> 8);
            AppManager.CallatoDeviceInstance.outputBuffer[ioffset++] = (byte)(UTCtime >> 16);
            AppManager.CallatoDeviceInstance.outputBuffer[ioffset++] = (byte)(UTCtime >> 24);
            uint response = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_SET_RTC"), 3000);
            uint response_check = cmdTable.response("REQ_SET_RTC");
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            //union: bytes share the same bits as fval 
            SampleUnion u = new SampleUnion();
            
            int x = 0;
            
            u.byte0 = u.byte1 = u.byte2 = u.byte3 = (byte)x;
            u.ival = 0; //also zero
            // All fields overlap, so assigning fval replaces the zeros just written to ival and
            // byte0 to byte3 with the four bytes of 10.1f.
            u.fval = 10.1f;
            byte[] bytes = BitConverter.GetBytes(1.012321f);
            float ff = BitConverter.ToSingle(bytes, 0);
            string hexString = "41 42 43";
            // GetBytes encodes the characters of the text itself, spaces included, and does not
            // parse hex; for ASCII text like this, GetString gives back the same string.
            byte[] bytesA = Encoding.Default.GetBytes(hexString);
            string response = Encoding.Default.GetString(bytesA);
        }


        /// <summary>
        /// fval and ival share bytes 0 to 3, and byte0 to byte3 each expose one of those bytes; on
        /// a little-endian machine byte0 is the least significant byte of ival.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct SampleUnion
        {   
            [FieldOffset(0)]
            public float fval;
            
            [FieldOffset(0)]
            public uint ival;
            
            [FieldOffset(0)]
            public byte byte0;
            
            [FieldOffset(1)]
            public byte byte1;
            
            [FieldOffset(2)]
            public byte byte2;
            
            [FieldOffset(3)]
            public byte byte3;
        }

        /// <summary>
        /// Empties the three hex boxes, the payload and the log, but leaves the value boxes and the
        /// length boxes as they are.
        /// </summary>
        private void ClickbtnClear(object sender, RoutedEventArgs e)
        {
            tbOutput.Text = "";
            tb_flt2bytes.Text = "";
            tb_int2bytes.Text = "";
            tb_str2bytes.Text = "";
            tb.Text = ""; 
        }

        private void ClickbtnBytes2Flt(object sender, RoutedEventArgs e)
        {
            //get bytes from input to convert to float
            string Input = tb_flt2bytes.Text;
            if (Input != "")
            {
                //parse tbInput
                string[] sentences = Input.Split(new char[] { ' ' });
                // Sized by token count, so runs of spaces create empty tokens. They are skipped
                // and leave zero bytes at the end; for example, "00  00 80 3F" gives five slots,
                // with the last one zero.
                byte[] bytesA = new byte[sentences.Length];
                try
                {
                    int j = 0;
                    for (int i = 0; i < sentences.Length; i++)
                    {
                        string temp = sentences[i].Trim();
                        if (temp != "")
                        {
                            // Base-16 ToByte accepts one or two hex digits. A value such as "1FF"
                            // overflows and a non-hex token fails to parse, and either error lands
                            // in the catch below.
                            byte outputB = Convert.ToByte(temp, 16);
                            bytesA[j] = outputB; j++;
                        }
                    }//parsed
                    // Reads the first four bytes in machine byte order and ignores any extra; for
                    // example "00 00 80 3F" gives 1. Fewer than four bytes throws, and the catch
                    // reports it.
                    float ff = BitConverter.ToSingle(bytesA, 0); //float
                    tb_flt.Text = ff.ToString();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("WARNING : Data Format Error.",
                    "Exception",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                }
            }
        }

        private void ClickbtnFlt2bytes(object sender, RoutedEventArgs e)
        {
            try
            {
                // Convert.ToSingle parses using the current culture. The four bytes come out in
                // machine order, for example 1 becomes "00-00-80-3F", and the dashes are then
                // turned into spaces so ClickbtnBytes2Flt can read the result back.
                string hex = BitConverter.ToString(BitConverter.GetBytes(Convert.ToSingle(tb_flt.Text)));
                hex = hex.Replace("-", " ");
                tb_flt2bytes.Text = hex;
            }
            catch (Exception ex)
            {
                MessageBox.Show("WARNING : Data Format Error.",
                   "Exception",
                   MessageBoxButton.OK,
                   MessageBoxImage.Warning);
            }
        }

        private void ClickbtnAddFltBytes(object sender, RoutedEventArgs e)
        {
            // The separating space is added even when tbOutput is empty; writeClick skips the
            // resulting empty token.
            tbOutput.Text = tbOutput.Text + ' ' + tb_flt2bytes.Text;
        }

        private void ClickbtnBytes2str(object sender, RoutedEventArgs e)
        {
            string Input = tb_str2bytes.Text;
            if (Input != "")
            {
                //parse tb
                string[] sentences = Input.Split(new char[] { ' ' });
                byte[] bytesA = new byte[sentences.Length];
                try
                {
                    // A length that is not a number from 0 to 255 throws, which the catch below
                    // reports.
                    byte len = Convert.ToByte(tb_strlen.Text, 10);
                    int j = 0;
                    for (int i = 0; i < sentences.Length; i++)
                    {
                        string temp = sentences[i].Trim();
                        if (temp != "")
                        {
                            byte outputB = Convert.ToByte(temp, 16);
                            bytesA[j] = outputB; j++;
                        }
                    }//parsed
                    // Resizing to len cuts off extra bytes or pads with zero bytes. For example,
                    // "41 42" with length 4 becomes 41 42 00 00, and the padding decodes as NUL
                    // characters.
                    Array.Resize<byte>(ref bytesA, len);
                    string text = Encoding.Default.GetString(bytesA);// inaccurate, include terminate bytes. we add a length
                    tb_str.Text = text;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("WARNING : Data Format Error.",
                        "Exception",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
        }

        private void ClickbtnStr2bytes(object sender, RoutedEventArgs e)
        {
            string Input = tb_str.Text;
            if (Input != "")
            {
                try
                {
                    // Uses the same length box as the decode path, so the two directions
                    // round-trip at a fixed width.
                    byte len = Convert.ToByte(tb_strlen.Text, 10);
                    byte[] bytesA = System.Text.Encoding.Default.GetBytes(Input);
                    // For example, "AB" with length 4 gives "41 42 00 00", and "ABCDE" with length
                    // 4 gives "41 42 43 44". A length of 0 yields an empty hex string.
                    Array.Resize<byte>(ref bytesA, len);
                    string hex = BitConverter.ToString(bytesA);
                    hex = hex.Replace("-", " ");
                    tb_str2bytes.Text = hex;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("WARNING : Data Format Error.",
                        "Exception",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
        }

        private void ClickbtnAddStrBytes(object sender, RoutedEventArgs e)
        {
            tbOutput.Text = tbOutput.Text + ' ' + tb_str2bytes.Text;
        }

        private void ClickbtnBytes2int(object sender, RoutedEventArgs e)
        {
            string Input = tb_int2bytes.Text;
            if (Input != "")
            {
                //parse tb
                string[] sentences = Input.Split(new char[] { ' ' });
                byte[] bytesA = new byte[sentences.Length];
                try
                {
                    byte len = Convert.ToByte(tb_intlen.Text, 10);
                    int j = 0;
                    for (int i = 0; i < sentences.Length; i++)
                    {
                        string temp = sentences[i].Trim();
                        if (temp != "")
                        {
                            byte outputB = Convert.ToByte(temp, 16);
                            bytesA[j] = outputB; j++;
                        }
                    }//parsed
                    // After cutting to len, a length from 1 to 7 is padded to 8 zero-filled bytes
                    // so ToUInt64 has enough input. For example, "2C 01" with length 2 reads as
                    // 300. A length of 0 leaves an empty array, which throws, and the catch
                    // reports it; above 8, only the first eight bytes are read.
                    Array.Resize<byte>(ref bytesA, len);
                    if (len > 0 && len < 8) { Array.Resize<byte>(ref bytesA, 8); }
                    ulong iout = BitConverter.ToUInt64(bytesA, 0);
                    tb_int.Text = iout.ToString();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("WARNING : Data Format Error.",
                        "Exception",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
        }

        private void ClickbtnInt2bytes(object sender, RoutedEventArgs e)
        {
            string Input = tb_int.Text;
            if (Input != "")
            {
                try
                {
                    byte len = Convert.ToByte(tb_intlen.Text, 10);
                    int numBase = 10;
                    // With the box ticked, Convert.ToInt64 reads hex as a two's-complement bit
                    // pattern, so "FFFFFFFFFFFFFFFF" parses as -1.
                    if (cbox1.IsChecked == true) { numBase = 16; }
                    byte[] bytesA = BitConverter.GetBytes(Convert.ToInt64(Input,numBase));
                    // GetBytes gives eight bytes in machine order, and resizing keeps the first
                    // len of them. On a little-endian machine these are the low-order bytes, so
                    // 300 with length 2 gives "2C 01", and lengths above 8 add zero bytes.
                    Array.Resize<byte>(ref bytesA, len);
                    string hex = BitConverter.ToString(bytesA);
                    hex = hex.Replace("-", " ");
                    tb_int2bytes.Text = hex;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("WARNING : Data Format Error.",
                        "Exception",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
        }

        private void ClickbtnAddIntBytes(object sender, RoutedEventArgs e)
        {
            // Same rule as the other Add handlers: fields are joined with a single space in click
            // order.
            tbOutput.Text = tbOutput.Text + ' ' + tb_int2bytes.Text;
        }

        private void writeClick(object sender, RoutedEventArgs e)
        {
            //selectedIndex includes a "0th" nonfunctioning line with a '?'
            if (comboBox1.SelectedIndex == 0) { return; }
            //clear buffer
            Array.Clear(AppManager.CallatoDeviceInstance.outputBuffer, 0, AppManager.CallatoDeviceInstance.outputBuffer.Length);

            string Input = tbOutput.Text;
            // With an empty payload, the command is still sent with a fully zeroed buffer.
            if (Input != "")
            { 
                //parse tbInput
                string[] sentences = Input.Split(new char[] { ' ' });
                try
                {
                    int j = 0;
                    for (int i= 0; i < sentences.Length; i++)
                    {
                        string temp = sentences[i].Trim(); 
                        if (temp != "") //handled by trim, padded to the left by space by bytes stored in tb
                        {
                            byte outputB = Convert.ToByte(temp, 16);
                            // Typed bytes go in from offset 3 onward; a parse error stops partway,
                            // and the command below is then not sent.
                            AppManager.CallatoDeviceInstance.outputBuffer[3 + j] = outputB;
                            j++;
                        }
                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show("WARNING : Data Format Error.",
                        "Exception",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return;
                }
            }

            // Command and expected response come from the same table entry, so the check below
            // compares against the code that belongs to this command.
            uint command = cmdTable.commandTable[comboBox1.SelectedIndex].command;
            uint expectedResponse = cmdTable.commandTable[comboBox1.SelectedIndex].response;
            uint cH = (command >> 8) & 0xff;
            uint cL = (command & 0xff);
            // Only the low 16 bits of the command are logged, high byte first; for example 0x0A12
            // logs as "Tx:0A12:".
            tb.Text = tb.Text + "\nTx:" + cH.ToString("X2") + cL.ToString("X2") + ":";
            
            
            uint response = AppManager.CallatoDeviceInstance.HidUniversalCommand(command, 3000);
            // The output buffer is printed after the call returns, so the log shows it as it
            // stands at that point.
            for (int i = 1; i < bytes2view; i++)
                tb.Text = tb.Text + ' ' + AppManager.CallatoDeviceInstance.outputBuffer[i].ToString("X2");

            cH = (response >> 8) & 0xff;
            cL = (response & 0xff);
            tb.Text = tb.Text + "\nRx:" + cH.ToString("X2") + cL.ToString("X2") + ":";
            for (int i = 1; i < bytes2view; i++)
                tb.Text = tb.Text + ' ' + AppManager.CallatoDeviceInstance.inputBuffer[i].ToString("X2");

            // A reply equal to RPY_ERROR is reported as an unknown command. Any other mismatch is
            // reported as a possible connection problem, and in both cases the log is still
            // written and scrolled.
            if (response != expectedResponse)
            {
                if(response == RPY_ERROR) 
                { 
                    MessageBox.Show("Error: Command not known. ",
                    "Error response",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                }
                else { 
                    MessageBox.Show("WARNING : Check Connection.",
                    "Bad response",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                }
            }
            // Keeps the newest Tx/Rx lines in view as the log grows.
            svr.ScrollToBottom();
        }
    }
}
