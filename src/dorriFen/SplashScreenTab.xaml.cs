/*
 * A configuration tab holding the splash picture for a 480x272 display. An image opened from disk
 * is scaled to 480 pixels wide and converted to Bgr565. A 272-row window of it, moved by dragging
 * with the mouse, is shown in image1 and kept BMP-encoded in pixBytes. PackData writes those bytes
 * into the data block either as a protobuf message or behind a two-byte config word, and
 * UnpackData reads both forms back. FromPB, ToPB, SetPB and GetPB carry the bitmap and lock level
 * to and from protobuf messages, and validBmpData gates every path that writes the image out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using Microsoft.Win32;
using dorriFen.protobuf;
using ProtoBuf.gen;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for SplashScreenTab.xaml
    /// </summary>
    public partial class SplashScreenTab : dorriFen.CfgTabBase
    {
        /// <summary>
        /// cropImage cuts every opened image to exactly this width and to at most this height.
        /// </summary>
        const int LCDwidth = 480;
        const int LCDheight = 272;
        /// <summary>
        /// Cap on the BMP size read back from the fixed-format block: a header claiming 300000
        /// bytes is cut to 262144, which with the two-byte config word still fits the 327680-byte
        /// block.
        /// </summary>
        const int pixMaxSize = 262144;

        //The data block.
        private byte[] _da = new byte[327680];

        /// <summary>
        /// True only while pixBytes holds a bitmap; PackData does nothing and ToPB returns null
        /// while it is false.
        /// </summary>
        private bool validBmpData = false;
        private byte[] pixBytes;
        /// <summary>
        /// offset is the first image row shown, mouseYpos the pointer's last Y over image1, and
        /// deltaY the rows moved per drag step.
        /// </summary>
        int offset = 0;
        double mouseYpos = 0.0;
        double deltaY;

        /// <summary>
        /// Scaled, Bgr565-converted image from the last opened file; ClearAllItems sets it to null,
        /// which also keeps a drag from starting.
        /// </summary>
        FormatConvertedBitmap fcb;

        /// <summary>
        /// Backs the base class's data property with this page's 327680-byte block, which
        /// ClearData, PackData and UnpackData change in place.
        /// </summary>
        public override Byte[] dataArray
        {
            get
            {
                return _da;
            }
            set
            {
                _da = value;
            }
        }

        public SplashScreenTab()
        {
            InitializeComponent();

            DownloadTarget = DOWNLOAD_TARGET.SplashScreen;

            // 0 rather than the base default of -1 turns on lock handling in TabBase, which skips
            // the supervisor lock for negative values.
            this.SupervisorLock = 0;

            // One icon per lock state; TabBase.TabIcon picks among them from the dongle level and
            // SupervisorLock.
            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Picture-32.png"));
            imageUnlocked = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Picture-32G.png"));
            imageLocked1 = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Picture-32A.png"));
            imageLocked2 = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Picture-32R.png"));

            btnDownload.IsEnabled = true;
            this.SecurityLevelEdit = 0;
            this.SecurityLevelWrite = 0;

            browseDirectory = Properties.Settings.Default.browseDirSplash;
            ConfigArea = ProtocolBufferConfig.ConfigAreaType.SplashScreen;
            // The block starts filled with 0xff, the erased state; its set bit 0 in byte 0 makes
            // the fixed-format path of UnpackData stop without an image.
            ClearData();
        }

        #region test functions

        private void runTheTest()
        {
            int testCount = 0;
            int testMax = 400;
            do
            {
                ClearPage();
                testCount++;
                Console.WriteLine("test {0} of {1}", testCount, testMax);
                if (AppManager.CallatoDeviceInstance.isDeviceAttached)
                {
                    MainWindow mw = System.Windows.Application.Current.MainWindow as MainWindow;
                    mw.UploadPage(this);
                }
                else
                {
                    Console.WriteLine("Not attached!");
                    Console.WriteLine("testCount = {0}", testCount);
                    return;
                }
            } while (testCount < testMax);
        }
        #endregion

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            ClearPage();

        }

        /// <summary>
        /// Hands this whole page to the main window's DownloadPage; nothing happens when the
        /// locator is not configurable.
        /// </summary>
        private void ClickbtnDownload(object sender, RoutedEventArgs e)
        {
            // Only A Locator can be configured
            if (AppManager.locatorInstance.IsConfigurable)
            {
                MainWindow mw = System.Windows.Application.Current.MainWindow as MainWindow;
                mw.DownloadPage(this);
            }
        }

        private void splashOpenFileClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // The remembered folder is used as the start folder only if it still exists on disk.
            if (this.browseDirectory != null)
            {
    	        DirectoryInfo appDirInfo = new DirectoryInfo(this.browseDirectory);
                if (appDirInfo.Exists)
		            dialog.InitialDirectory = this.browseDirectory;
            }

            dialog.Filter = "Image Files (*.jpg;*.bmp;*.gif)|*.jpg;*.bmp;*.gif|All Files (*.*)|*.*";

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult == true)
            {
                try
                {
                    //Remember selected directory path for next time.
                    FileInfo fileInfo = new FileInfo(dialog.FileName);
                    // The folder is stored in settings before the file is read, so it is kept even
                    // when decoding fails.
                    this.browseDirectory = fileInfo.DirectoryName;
                    Properties.Settings.Default.browseDirSplash = this.browseDirectory;
                    
                    byte[] rawData = System.IO.File.ReadAllBytes(dialog.FileName);
                    // A new image starts at its top row with no earlier pointer position.
                    offset = 0;
                    mouseYpos = 0.0;
                    // cropImage runs inside this block, while the stream behind the decoded image
                    // is still open.
                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream(rawData))
                    {
                        BitmapImage bi = new BitmapImage();
                        bi.BeginInit();
                        bi.UriSource = new Uri(dialog.FileName);
                        bi.StreamSource = stream;
                        // Only the width is set, so the height scales in proportion: a 960x1088
                        // picture decodes to 480x544.
                        bi.DecodePixelWidth = LCDwidth;
                        bi.EndInit();
                        fcb = new FormatConvertedBitmap(bi, System.Windows.Media.PixelFormats.Bgr565, null, 0);

                        cropImage();
                    }
                    // Only a decoded image is valid; after a failed read the page keeps what it
                    // held.
                    validBmpData = true;
                    AppManager.FileDirty = true;
                }
                catch (Exception)
                {
                    MessageBox.Show(Properties.Resources.ImageFileCouldNotBeRead, Properties.Resources.FileOpen, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Cuts a window of at most LCDheight rows starting at row offset out of fcb, shows it in
        /// image1 and stores it BMP-encoded in pixBytes for PackData and ToPB.
        /// </summary>
        private void cropImage()
        {
            int numpixheight = fcb.PixelHeight;
            deltaY = numpixheight * (2.0 / LCDheight);
            // offset is held to 0..(height-272). A 544-row image gives deltaY 4 and offsets
            // 0..272; for a 200-row image the upper bound is -72, so offset ends at 0 and the crop
            // is 200 rows high.
            if (offset > (numpixheight - LCDheight))
                offset = numpixheight - LCDheight;
            if (offset < 0)
                offset = 0;
            if (numpixheight > LCDheight)
                numpixheight = LCDheight;

            System.Windows.Int32Rect cropRegion = new Int32Rect(0, offset, LCDwidth, numpixheight);
            CroppedBitmap cb = new CroppedBitmap(fcb, cropRegion);

            image1.Source = cb;

            // These BMP bytes start with the 'BM' signature and file size that the fixed-format
            // path of UnpackData looks for.
            BmpBitmapEncoder encoder = new BmpBitmapEncoder();

            BitmapFrame frame = BitmapFrame.Create(cb);
            encoder.Frames.Add(frame);
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                pixBytes = stream.ToArray();
            }
        }

        /// <summary>
        /// The stream is left open because the BitmapImage reads its pixels from it as
        /// StreamSource.
        /// </summary>
        public BitmapImage bufferToImage(byte[] bytes)
        {
            MemoryStream stream = new MemoryStream(bytes);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.EndInit();

            return image;
        }

        /// <summary>
        /// Returns the whole contents of the image's StreamSource, which must be a MemoryStream as
        /// bufferToImage sets it; any other source fails the cast.
        /// </summary>
        public byte[] bufferFromImage(BitmapImage imageSource)
        {
            MemoryStream stream = (MemoryStream)imageSource.StreamSource;
            return stream.ToArray();
        }

        /// <summary>
        /// Every UnpackData or FromPB call runs this, so the page counts as loaded even when no
        /// image is found.
        /// </summary>
        public void ClearAllItems()
        {
            pixBytes = null;
            dataLoaded = true;
            validBmpData = false;
            offset = 0;
            mouseYpos = 0.0;
            fcb = null;
            image1.Source = null;
        }

        override public void UnpackData()
        {
            // The word is read before ClearAllItems; the protobuf branch is taken only for a
            // configured protobuf word other than 0, otherwise the fixed layout is tried.
            UInt16 cfgWordProt = ProtobufSerializer.GetConfigWord(dataArray);
            ClearAllItems();

            if (ProtobufSerializer.IsProtobufConfig(cfgWordProt) && ProtobufSerializer.IsConfigured(cfgWordProt) && cfgWordProt != 0)
            {
                // This page has been re-configured with protocol buffer data.
                // The data can contain multiple config pages or a special page using fields specific to a datatype.
                Vloc3SplashScreenCfg pb = ProtobufSerializer.ProtoConfigDeserialize<Vloc3SplashScreenCfg>(dataArray);
                // A page without a bitmap stays cleared and not valid.
                if (pb != null && pb.Bitmap != null)
                {
                    // FromPB copies the bitmap into pixBytes, so a later PackData can write the
                    // same image back.
                    FromPB(pb);

                    image1.Source = bufferToImage(pb.Bitmap);
                    validBmpData = true;
                }
                return;
            }

            // Unconverted fixed format.
            if ((dataArray[0] & 1) != 0)
                return;
            // Fixed layout: bytes 0-1 hold the config word, whose bit 0 clear marks a written page
            // (PackData stores 0xfffe as 0xfe, 0xff), and the BMP file starts at byte 2, so its
            // 'BM' signature sits at bytes 2-3.
            if (dataArray[2] != 'B' || dataArray[3] != 'M')
                return;

            // Little-endian BMP file size from the header at bytes 4-7: bytes 0x36, 0xFA, 0x03,
            // 0x00 give 0x3FA36 = 260662, under the cap.
            int bmpFileSize = dataArray[4] + (dataArray[5] << 8) + (dataArray[6] << 16) + (dataArray[7] << 24);
            if (bmpFileSize > pixMaxSize)  // Limit bitmap size.
            {
                bmpFileSize = pixMaxSize;
            }
            pixBytes = new byte[bmpFileSize];
            // Copying from byte 2 makes pixBytes the complete BMP file again, ready for PackData
            // to write back unchanged.
            Array.Copy(dataArray, 2, pixBytes, 0, pixBytes.Length);

            image1.Source = bufferToImage(pixBytes);
            validBmpData = true;
        }

        /// <summary>
        /// With no image the block is left as it is, so a cleared page stays all 0xff.
        /// </summary>
        override public void PackData(bool asPBformat = false)
        {
            if (!validBmpData)
                return;
            if (asPBformat)
            {
                // ToPB cannot return null here because validBmpData was checked above.
                Vloc3SplashScreenCfg pb = ToPB();
                pb.Identifier = ProtobufSerializer.UpdateConfigHeader();
                // The serialized message overwrites the block from byte 0; bytes past its length
                // keep what they held.
                ProtobufSerializer.ProtoConfigSerialize(pb).CopyTo(dataArray, 0);
                return;
            }

            const ushort thisConfigWord = 0xfffe;
            dataArray[0] = (byte)(thisConfigWord & 0xff);
            dataArray[1] = (byte)(thisConfigWord >> 8);
            // Mirror of the fixed-format branch of UnpackData: the config word, then the BMP file
            // from byte 2.
            Array.Copy(pixBytes, 0, dataArray, 2, pixBytes.Length);
        }

        /// <summary>
        /// Replaces the page's image with a copy of the message's bitmap; a null message or bitmap
        /// leaves the page cleared and not valid.
        /// </summary>
        public void FromPB(Vloc3SplashScreenCfg pb)
        {
            ClearAllItems();

            if (pb != null && pb.Bitmap != null)
            {
                pixBytes = new byte[pb.Bitmap.Length];
                Array.Copy(pb.Bitmap, 0, pixBytes, 0, pb.Bitmap.Length);

                image1.Source = bufferToImage(pb.Bitmap);
                validBmpData = true;
            }
        }

        /// <summary>
        /// The message gets its own copy of pixBytes, so later changes to the page do not reach it.
        /// </summary>
        public Vloc3SplashScreenCfg ToPB()
        {
            if (!validBmpData)
                return null;

            Vloc3SplashScreenCfg pb = new Vloc3SplashScreenCfg();
            pb.Bitmap = new byte[pixBytes.Length];
            Array.Copy(pixBytes, 0, pb.Bitmap, 0, pixBytes.Length);
            return pb;
        }

        /// <summary>
        /// Loads the bitmap and the lock level from one message; cfg itself must not be null.
        /// </summary>
        public void SetPB(Mloc3SplashScreen cfg)
        {
            this.FromPB(cfg.SplashConfig);
            this.SetLockStatus(cfg.Lockout);
        }

        /// <summary>
        /// SplashConfig is null when the page holds no valid image.
        /// </summary>
        public Mloc3SplashScreen GetPB()
        {
            return new Mloc3SplashScreen
            {
                SplashConfig = ToPB(),
                Lockout = GetLockStatus()
            };
        }

        /// <summary>
        /// Unlike the base ClearPage, this does not run UnpackData; it erases the block to 0xff,
        /// drops the shown image and flag, and marks the file changed.
        /// </summary>
        public override void ClearPage()
        {
            image1.Source = null;
            validBmpData = false;
            ClearData();
            AppManager.FileDirty = true;
        }

        #region Support dragging the image via cursor.

        public Boolean IsDragging { get; set; }

        /// <summary>
        /// A drag can start only when fcb holds an image opened from a file; images loaded through
        /// UnpackData or FromPB leave fcb null.
        /// </summary>
        private void image1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (fcb == null)
                return;
            // start dragging
            IsDragging = true;
        }

        // onmouseup
        private void ScrollViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button ends the drag, crops again at the final offset and marks the
            // file changed.
            if (IsDragging == false)
                return;

            IsDragging = false;
            AppManager.FileDirty = true;
            cropImage();
        }

        private void image1_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (IsDragging == false || e.LeftButton != MouseButtonState.Pressed)
                return;

            // Only the sign of the move counts, and each event shifts the window by deltaY rows:
            // with deltaY 4, moving up shows 4 rows further down the image. The cast truncates, so
            // a 200-row image (deltaY about 1.47) moves one row per event.
            Point p = e.GetPosition(image1);
            double delta = mouseYpos - p.Y;
            int dir = 0;
            if (delta > 0)
                dir = (int)deltaY;
            if (delta < 0)
                dir = -(int)deltaY;
            offset += dir;

            // mouseYpos is 0 for a new image, so the first move is measured from the top edge of
            // image1.
            mouseYpos = p.Y;
            cropImage();
        }
        #endregion
    }
}
