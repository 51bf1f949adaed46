using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ApplicationLogger;
using USBLibrary;

namespace dorriFen
{
    /// <summary>
    /// The main window: holds the program's tabs and the progress bar, follows the locator and the
    /// transmitter as they arrive and leave, and shows the unsaved state in its title.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>Security key level; no code detects a dongle, so it stays 0.</summary>
        public int dongleLevel = 0;

        /// <summary>True when the super key (Shift) was held as the program started.</summary>
        public bool superKeyPressedAtStartup;

        /// <summary>The display language, applied to this thread at start.</summary>
        public Language languages;

        /// <summary>The bootloader of the attached transmitter, or null.</summary>
        public HIDBootloader txBootloader;

        private readonly string baseTitle;

        public MainWindow()
        {
            superKeyPressedAtStartup = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            languages = new Language();
            InitializeComponent();
            baseTitle = Title;
            AppLogger.SetConfiguration(true, null, false);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            AppManager.CallatoDeviceInstance.usbEvent += (s, a) => Dispatcher.Invoke(LocatorUsbEvent);
            AppManager.TxDeviceInstance.usbEvent += (s, a) => Dispatcher.Invoke(TransmitterUsbEvent);
            AppManager.CallatoDeviceInstance.findTargetDevice();
            AppManager.TxDeviceInstance.findTargetDevice();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Properties.Settings.Default.Save();
        }

        /// <summary>Shows the unsaved state: the title carries a '*' while changes are unsaved.</summary>
        public void FileDirtyChanged()
        {
            Title = AppManager.FileDirty ? baseTitle + " *" : baseTitle;
        }

        #region USB
        /// <summary>A locator arrived or left: connect or disconnect the locator object.</summary>
        private void LocatorUsbEvent()
        {
            if (AppManager.CallatoDeviceInstance.isDeviceAttached)
            {
                AppManager.locatorInstance.Connect((ProductID)AppManager.CallatoDeviceInstance.productId);
                AppLogger.LogInfo("Locator attached: " + AppManager.CallatoDeviceInstance.devicePath);
            }
            else
            {
                AppManager.locatorInstance.Disconnect();
                AppLogger.LogInfo("Locator removed");
            }
            statusText.Text = AppManager.CallatoDeviceInstance.isDeviceAttached ? AppManager.locatorInstance.Value.ToString() : Properties.Resources.NotAttached;
        }

        /// <summary>A transmitter arrived or left: build its bootloader and start its query.</summary>
        private void TransmitterUsbEvent()
        {
            if (AppManager.TxDeviceInstance.isDeviceAttached)
            {
                txBootloader = new HIDBootloader(AppManager.TxDeviceInstance.devicePath);
                txBootloader.DeviceAttached();
            }
            else if (txBootloader != null)
            {
                txBootloader.DeviceRemoved();
                txBootloader = null;
            }
        }
        #endregion
    }
}
