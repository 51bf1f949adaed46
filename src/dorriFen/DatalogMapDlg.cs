using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace dorriFen
{
    /// <summary>
    /// Shows the map of an export's positions, with the number of logs exported and their type in
    /// the title.
    /// </summary>
    public class DatalogMapDlg : Window
    {
        public DatalogMapDlg(int logsFound, string logType, byte[] pngBytes)
        {
            Title = Properties.Resources.LogType + " " + logType + "   " + Properties.Resources.NumberOfLogs + " " + logsFound;
            BitmapImage map = new BitmapImage();
            map.BeginInit();
            map.StreamSource = new MemoryStream(pngBytes);
            map.EndInit();
            Content = new Image { Source = map, Stretch = System.Windows.Media.Stretch.None };
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
