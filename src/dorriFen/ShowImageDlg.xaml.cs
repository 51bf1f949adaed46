/*
 * Shows a window whose image control displays a JPEG that is loaded through a pack URI.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for ShowImageDlg.xaml
    /// </summary>
    public partial class ShowImageDlg : Window
    {
        public ShowImageDlg()
        {
            InitializeComponent();

            // The image is set only after InitializeComponent, because imgDynamic does not exist
            // before that call.
            imgDynamic.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/MyLocator3;component/Images/ubx_port.jpg"));

        }
    }
}
