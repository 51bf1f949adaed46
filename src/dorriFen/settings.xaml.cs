/*
 * Modal dialog that shows a serial number and returns it, editable only when the supplied level is
 * 3 or more. The level field and two extra buttons are hidden, and their handlers are empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace dorriFen
{
    public partial class SettingsDlg : Window
    {
        int dongleLevel;
        string serial;

        public SettingsDlg(int level, string serialNumber)
        {
            InitializeComponent();
            this.dongleLevel = level;
            this.serial = serialNumber;
            txtLevel.Text = dongleLevel.ToString();
            txtSerial.Text = serial;
            // Levels below 3 can view but not change the serial.
            txtSerial.IsReadOnly = (dongleLevel < 3);
            dongleLabel.Visibility = Visibility.Hidden;
            txtLevel.Visibility = Visibility.Hidden;
            button1.Visibility = Visibility.Hidden;
            button2.Visibility = Visibility.Hidden;
        }
        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            // Copies the edited text only on OK; closing any other way keeps the serial passed in.
            this.serial = txtSerial.Text;
            // Setting DialogResult closes a dialog opened with ShowDialog and makes that call
            // return true.
            this.DialogResult = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Read after the dialog closes; Dongle is never changed by the dialog.
        /// </summary>
        public int Dongle {  get { return dongleLevel; } }
        public string Serial { get { return serial; } }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
