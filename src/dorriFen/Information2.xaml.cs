/*
 * About dialog that fills its labels from the main window's update object, shows the credits text
 * only after the credits button is pressed, and opens hyperlinks outside the application.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for Information2.xaml
    /// </summary>
    public partial class Information2Dlg : Window
    {
        public Information2Dlg()
        {
            InitializeComponent();
            // The main window must be a MainWindow; otherwise the cast gives null and the next
            // line throws.
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            this.label_title.Content = mw.dlTab.appUpdate.titleStr;
            this.label_copyright.Content = mw.dlTab.appUpdate.copyrightStr;
            this.label_version_app.Content = mw.dlTab.appUpdate.versionStr;
            this.label_build_date_app.Content = mw.dlTab.appUpdate.buildStr;
            // Picks the localized online or offline text from the serverOnline flag.
            this.label_server.Content = mw.dlTab.appUpdate.serverOnline? dorriFen.Properties.Resources.ServerOnline: dorriFen.Properties.Resources.ServerOffline;
            this.creditsText.Visibility = Visibility.Hidden;
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking it handled stops the hyperlink from also navigating itself.
            e.Handled = true;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window when it was opened with ShowDialog.
            this.DialogResult = true;
        }

        private void btnCredits_Click(object sender, RoutedEventArgs e)
        {
            this.creditsText.Visibility = Visibility.Visible; ;
        }
    }
}
