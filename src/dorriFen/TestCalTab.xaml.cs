/*
 * Provides a WPF tab for driving an attached USB HID device by hand. Each action clears the shared
 * AppManager.CallatoDeviceInstance.outputBuffer, writes its parameters starting at offset 3, and
 * calls sendCommand. sendCommand looks the command name up in cmdTable, runs HidUniversalCommand,
 * and echoes both buffers into tb as hex. Replies are then read from inputBuffer, for example a
 * float at offset 27 shown as SNR. Because every path shares one output buffer, the clear must
 * come before the parameters are written, and the parameters must be written before the send.
 * testMeClick chains the codec-mode, locate-mode and response requests in a timed loop.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace dorriFen {
    public partial class TestCalTab : TabBase {
        public TestCalTab ( ) {
            InitializeComponent ( );
            // Set data contexts & bindings
            comboBox1.ItemsSource = cmdTable.Commands;
            // Starting on index 0 means Write sends nothing until the user picks a real command.
            comboBox1.SelectedIndex = 0;
            // These defaults are what gets encoded unless the user changes them: axis X gives 0 at
            // offset 23, top gives 0 at offset 3 of the response request, and medium band gives
            // 0x01 in the flag byte.
            axisXradio.IsChecked = true;
            topRadio.IsChecked = true;
            mediumband.IsChecked = true;
            looperSP.Visibility = System.Windows.Visibility.Hidden;
            this.imageDefault = new System.Windows.Media.Imaging.BitmapImage ( new Uri ( "pack://application:,,,/MyLocator3;component/Images/icons8-hashtag-32.png" ) );
            this.SecurityLevelEdit = 0x04;
            // Restored into tb_calFreq by Clear, and used by SetNewMode when the frequency box is
            // empty.
            defaultFreqStr = "1024";
            // Pass count read by testMeClick.
            tb_loops.Text = "3";
        }
        #region Private Data Members
        private string defaultFreqStr;
        /// <summary>
        /// Compared only when the HID result differs from the table's expected response; it selects
        /// the "Command not known" message instead of the connection warning.
        /// </summary>
        private const int RPY_ERROR = 0x2114;           // Set when command is not recognized
        /// <summary>
        /// sendCommand prints indices 1 through 47 (k &lt; 48) of each buffer, so index 0 is never
        /// shown.
        /// </summary>
        private const int bytes2view = 48;
        #endregion
        #region Test Functions
        /// <summary>
        /// Sends codec mode 3, then runs timed passes. Each pass sends the locate mode, waits,
        /// requests the response, and prints X, Y, Z and SNR to the console. Afterward it sends
        /// codec mode 0. The sleeps run on the calling thread.
        /// </summary>
        private void testMeClick ( object sender, RoutedEventArgs e ) {
            int testCount = 0;
            int maxtest = Convert.ToInt32 ( tb_loops.Text, 10 );

            Array.Clear ( AppManager.CallatoDeviceInstance.outputBuffer, 0, AppManager.CallatoDeviceInstance.outputBuffer.Length );
            AppManager.CallatoDeviceInstance.outputBuffer [ 3 ] = 3;
            sendCommand ( "REQ_SET_CODEC_MODE" );

            // Because this is a do-while, the body runs at least once, so a loop count of 0 or
            // less still gives one pass.
            do {
                System.Threading.Thread.Sleep ( 1000 );
                testCount++;
                if ( AppManager.CallatoDeviceInstance.isDeviceAttached ) {
                    SetNewMode ( );
                    for ( int i = 0; i < 1; i++ ) {
                        System.Threading.Thread.Sleep ( 2000 );
                        GetResponse ( );
                        // The reply holds four 4-byte floats: X, Y and Z at 11, 15 and 19, and SNR
                        // at 27. They are decoded in the machine's byte order.
                        float snr = BitConverter.ToSingle ( AppManager.CallatoDeviceInstance.inputBuffer, 27 );
                        float x = BitConverter.ToSingle ( AppManager.CallatoDeviceInstance.inputBuffer, 11 );
                        float y = BitConverter.ToSingle ( AppManager.CallatoDeviceInstance.inputBuffer, 15 );
                        float z = BitConverter.ToSingle ( AppManager.CallatoDeviceInstance.inputBuffer, 19 );
                        Console.WriteLine ( "X={0}; Y={1}; Z={2}; SNR={3}", x, y, z, snr );
                    }
                } else {
                    Console.WriteLine ( "Not attached!" );
                    Console.WriteLine ( "testCount = {0}", testCount );
                    // Leaving early still reaches the codec-mode reset below.
                    break;
                }

            } while ( testCount < maxtest );

            // Pairs with the value 3 sent at the start by writing 0 at offset 3.
            Array.Clear ( AppManager.CallatoDeviceInstance.outputBuffer, 0, AppManager.CallatoDeviceInstance.outputBuffer.Length );
            AppManager.CallatoDeviceInstance.outputBuffer [ 3 ] = 0;
            sendCommand ( "REQ_SET_CODEC_MODE" );
        }
        #endregion
        #region EventHandlers
        private void ClickbtnClear ( object sender, RoutedEventArgs e ) {
            // The chained assignment empties all four text boxes.
            tbOutput.Text = tb.Text = tb_calResult.Text = tb_str2bytes.Text = "";
            tb_calFreq.Text = defaultFreqStr;

        }
        #endregion
        #region Response handlers
        /// <summary>
        /// Writes the label to offsets 3–10, the frequency to 11–14, the band and option flags to
        /// 15, gain to 19 and axis to 23, then sends REQ_SET_LOCATE_MODE.
        /// </summary>
        private void SetNewMode ( ) {
            int count, numChars, calFreq;
            byte flag;

            Array.Clear ( AppManager.CallatoDeviceInstance.outputBuffer, 0, AppManager.CallatoDeviceInstance.outputBuffer.Length );

            if ( tb_label.Text == "" )
                tb_label.Text = "test";
            var charArray = tb_label.Text.ToCharArray ( );
            numChars = charArray.Length;
            // The cap keeps the label inside offsets 3–10 so it never overwrites the frequency at
            // 11. For example, "calibrate" is sent as "calibrat". Each char cast keeps only its
            // low 8 bits.
            if ( numChars > 8 )
                numChars = 8;
            count = 3;
            for ( int i = 0; i < numChars; i++ )
                AppManager.CallatoDeviceInstance.outputBuffer [ count++ ] = ( byte ) charArray [ i ];

            count = 11;
            if ( tb_calFreq.Text == "" )
                tb_calFreq.Text = defaultFreqStr;
            // Throws FormatException on non-numeric text; the send-mode click reports it.
            calFreq = Convert.ToInt32 ( tb_calFreq.Text, 10 );
            // Low byte first: 1024 (0x400) becomes 00 04 00 00 at offsets 11–14.
            AppManager.CallatoDeviceInstance.outputBuffer [ count++ ] = ( byte ) calFreq;
            AppManager.CallatoDeviceInstance.outputBuffer [ count++ ] = ( byte ) ( calFreq >> 8 );
            AppManager.CallatoDeviceInstance.outputBuffer [ count++ ] = ( byte ) ( calFreq >> 16 );
            AppManager.CallatoDeviceInstance.outputBuffer [ count++ ] = ( byte ) ( calFreq >> 24 );

            // The band goes in the low bits and the options are ORed into the high bits. Medium
            // band with HF and Track checked gives 0x01|0x40|0x10 = 0x51. If no band radio is
            // checked, the band part stays 0.
            flag = 0x00;
            if ( narrowband.IsChecked == true )
                flag = 0x00;
            else if ( mediumband.IsChecked == true )
                flag = 0x01;
            else if ( wideband.IsChecked == true )
                flag = 0x02;
            if ( cboxHF.IsChecked == true )
                flag |= 0x40;
            if ( cboxOscCal.IsChecked == true )
                flag |= 0x20;
            if ( cboxTrack.IsChecked == true )
                flag |= 0x10;
            count = 15;
            AppManager.CallatoDeviceInstance.outputBuffer [ count++ ] = flag;

            // Gain is a single byte at offset 19, either 0 or 1.
            flag = 0x00;
            if ( cboxGain.IsChecked == true )
                flag = 0x01;
            count = 19;
            AppManager.CallatoDeviceInstance.outputBuffer [ count++ ] = flag;

            count = 23;
            flag = 0;
            if ( axisXradio.IsChecked == true )
                flag = 0;
            else if ( axisYradio.IsChecked == true )
                flag = 1;
            else if ( axisZradio.IsChecked == true )
                flag = 2;
            AppManager.CallatoDeviceInstance.outputBuffer [ count++ ] = flag;
            sendCommand ( "REQ_SET_LOCATE_MODE" );
            svr.ScrollToBottom ( );
        }
        private void ClickbtnSendMode ( object sender, RoutedEventArgs e ) {
            try {
                SetNewMode ( );
            } catch ( Exception ex ) when ( ex is FormatException || ex is OverflowException ) {
                _ = MessageBox.Show ( "WARNING : Data Format Error.", "Exception", MessageBoxButton.OK, MessageBoxImage.Exclamation );
            }
        }
        /// <summary>
        /// Requests the align response with the top/bottom choice at offset 3, 0 at offset 7 and
        /// the fixed float at 11–14. It then shows the float at input offset 27 as SNR.
        /// </summary>
        private void GetResponse ( ) {
            byte flag;
            float fparam;

            // Clear out the output buffer
            Array.Clear ( AppManager.CallatoDeviceInstance.outputBuffer, 0, AppManager.CallatoDeviceInstance.outputBuffer.Length );

            // Set parameters
            int count = 3;
            flag = 0;
            if ( topRadio.IsChecked == true )
                flag = 0;
            else if ( botRadio.IsChecked == true )
                flag = 1;
            AppManager.CallatoDeviceInstance.outputBuffer [ count++ ] = flag;

            count = 7;
            AppManager.CallatoDeviceInstance.outputBuffer [ count++ ] = 0;

            count = 11;
            fparam = 0.123F;
            // BitConverter gives the float's four bytes in machine order, copied into offsets
            // 11–14.
            Array.Copy ( BitConverter.GetBytes ( fparam ), 0, AppManager.CallatoDeviceInstance.outputBuffer, count, 4 );

            // Send command
            sendCommand ( "REQ_GET_ALIGN_RESPONSE" );
            // Read even when sendCommand reported a bad response, so the text box may show stale
            // or unrelated data.
            float snr = BitConverter.ToSingle ( AppManager.CallatoDeviceInstance.inputBuffer, 27 );
            tb_calResult.Text = "SNR=" + snr.ToString ( );
            svr.ScrollToBottom ( );
        }

        private void ClickbtnGetResponse ( object sender, RoutedEventArgs e ) {
            GetResponse ( );
        }

        private void writeClick ( object sender, RoutedEventArgs e ) {
            if ( comboBox1.SelectedIndex == 0 )             // Selection 0 is always "Not Selected"
                return;

            // Clear out the output buffer
            Array.Clear ( AppManager.CallatoDeviceInstance.outputBuffer, 0, AppManager.CallatoDeviceInstance.outputBuffer.Length );

            // Load data for command from output box
            // Get the command string text
            string commandBytes = tbOutput.Text;

            // Parse the bytes and set the parameters
            if ( commandBytes != "" ) {                     // If text is not empty
                // Split the string
                string[] strSplit = commandBytes.Split ( new Char [ ] { ' ' } ); // Split string on space

                // Insert the bytes into the output buffer
                try {                     // Watch for formatting errors
                    int srcOffset = 0;
                    for ( int i = 0; i < strSplit.Length; i++ ) {
                        string sb = strSplit [ i ].Trim ( );      // Remove leading/trailing spaces

                        // Skip empty bytes
                        if ( sb != "" ) {
                            // Convert the text to bytes and load into output buffer
                            byte byteToAdd = Convert.ToByte ( sb, 16 ); // Parse hex string to byte
                            // Tokens are packed from offset 3, the same place the other commands
                            // put their first parameter.
                            AppManager.CallatoDeviceInstance.outputBuffer [ 3 + srcOffset ] = byteToAdd;
                            srcOffset++;
                        }
                    }
                } catch ( Exception ) {
                    // Any error, including an index past the buffer's end, lands here and returns
                    // without sending. Bytes already written stay in the buffer until the next
                    // clear.
                    _ = MessageBox.Show ( "WARNING : Data Format Error.", "Exception", MessageBoxButton.OK, MessageBoxImage.Exclamation );
                    return;
                }
            }

            // Send the command
            sendCommand ( cmdTable.commandTable [ comboBox1.SelectedIndex ].commandName );
            svr.ScrollToBottom ( );
        }
        private void sendCommand ( string command ) {
            // sendCommand sends the command to the USB HID attached device.  The parameters for the transmitted
            //  command (if any) are already published in the outputBuffer.  sendCommand also displays
            //  the transmitted and received bytes in the output text box.
            uint cmd = 0, expectedResponse = 0, result = 0;

            // Find the index of the command type
            int i;
            // Linear search by name; the first entry with a matching name wins.
            for ( i = 0; i < cmdTable.commandTable.Length; i++ ) {
                if ( cmdTable.commandTable [ i ].commandName == command ) {
                    break;                                 // If found, exit
                }
            }

            // Get the command and response
            cmd = cmdTable.commandTable [ i ].command;                 // Command is found in the command table
            expectedResponse = cmdTable.commandTable [ i ].response;   // Ref the expected response

            // Transmit the command
            // Print command and response separately
            uint m1, m2;
            // Only the low 16 bits are shown, high byte first, so 0x1A05 prints as "Tx:1A05:".
            m1 = ( cmd >> 8 ) & 0xff;
            m2 = cmd & 0xff;
            tb.Text = tb.Text + "\nTx:" + m1.ToString ( "X2" ) + m2.ToString ( "X2" ) + ":";
            result = AppManager.CallatoDeviceInstance.HidUniversalCommand ( cmd, 3000 );
            // Printed after HidUniversalCommand returns, so this shows the output buffer as it
            // stands after the call.
            for ( int k = 1; k < bytes2view; k++ )
                tb.Text = tb.Text + " " + AppManager.CallatoDeviceInstance.outputBuffer [ k ].ToString ( "X2" );

            m1 = ( result >> 8 ) & 0xff;
            m2 = result & 0xff;
            tb.Text = tb.Text + "\nRx:" + m1.ToString ( "X2" ) + m2.ToString ( "X2" ) + ":";
            for ( int k = 1; k < bytes2view; k++ )
                tb.Text = tb.Text + " " + AppManager.CallatoDeviceInstance.inputBuffer [ k ].ToString ( "X2" );

            // Check the response
            if ( result != expectedResponse ) {
                // Test for RPY_ERROR
                if ( result == RPY_ERROR ) {
                    // Nothing is shown when the result matches the expected response; otherwise
                    // exactly one of two warnings appears.
                    _ = MessageBox.Show ( "Error: Command not known. ", "Error response", MessageBoxButton.OK, MessageBoxImage.Exclamation );
                }

                // Check for connection error
                else {
                    _ = MessageBox.Show ( "WARNING : Check Connection.", "Bad response", MessageBoxButton.OK, MessageBoxImage.Exclamation );
                }
            }
        }
        /// <summary>
        /// Sends the same codec mode 3 that testMeClick starts with, but without the later reset to
        /// 0.
        /// </summary>
        private void startClick ( object sender, RoutedEventArgs e ) {
            Array.Clear ( AppManager.CallatoDeviceInstance.outputBuffer, 0, AppManager.CallatoDeviceInstance.outputBuffer.Length );
            AppManager.CallatoDeviceInstance.outputBuffer [ 3 ] = 3;
            sendCommand ( "REQ_SET_CODEC_MODE" );
            svr.ScrollToBottom ( );
        }
        #endregion
    }
}
