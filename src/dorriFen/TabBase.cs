using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows;

namespace dorriFen
{
	/// <summary>
	/// Shared base for all tabs: tab icons, page buffer handling, supervisor lock levels and device
	/// page checks.
	/// </summary>
	public class TabBase : UserControl
	{
		#region Image Helpers

		/// <summary>
		/// Icons
		/// </summary>
		public BitmapImage imageDefault;
		public BitmapImage imageUnlocked;
		public BitmapImage imageLocked1;
		public BitmapImage imageLocked2;

		/// <summary>
		/// Image/Icon helper
		/// </summary>
		/// <param name="dongleLevel"></param>
		/// <returns></returns>
		public BitmapImage TabIcon(int dongleLevel)
		{
			// Level 0 shows the plain icon; otherwise the icon reflects the page lock level, and
			// any level other than 1 or 2 shows as unlocked.
			if (dongleLevel == 0)
			{
				return imageDefault;
			}
			else
			{
				switch (SupervisorLock)
				{
					case 2:
						return imageLocked2;
					case 1:
						return imageLocked1;
					default:
						return imageUnlocked;
				}
			}
		}

		#endregion

		#region mouse scrolling common handler
		/// <summary>
		/// This can get called from many of the tabs so make it common
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		protected void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
      ScrollViewer scv = (ScrollViewer)sender;
      // WPF wheel deltas are 120 per notch, so this scrolls 120 units per notch; marking the event
      // handled stops the parent from scrolling too.
      scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
      e.Handled = true;
    }
		#endregion

		#region Data Handler base class members

		/// <summary>
		/// Define in each data handler class.
		/// </summary>
		public virtual byte[] dataArray { get; set; }

		/// <summary>
		/// True when the config word of the page data is not erased (0xffff).
		/// </summary>
		public virtual bool ConfigWordOk
		{
			// A page whose first two bytes are both 0xff counts as erased.
			get { return dataArray[0] != 0xff || dataArray[1] != 0xff; }
		}

		/// <summary>
		/// Each tab needs to be able to have their data initialized to "0xff"
		/// </summary>
		public void ClearData()
		{
			if (dataArray == null)
				return;

			for (int i = 0; i < dataArray.Length; i++)
			{
				dataArray[i] = 0xff;
			}
        }

        public virtual void ClearPage()
        {
            ClearData();
            UnpackData();
        }

		/// <summary>
		/// For the current supervisor level, is the locator locked?
		/// and return the true/false
		/// </summary>
		/// <returns></returns>
		public bool IsLocatorLocked(int dongleLevel)
		{
			// A negative lock means the page has no supervisor lock, so it is never reported as
			// locked.
			if (SupervisorLock < 0)
				return false;

			bool rtnVal = false;
			byte[] InputBuffer = AppManager.CallatoDeviceInstance.inputBuffer;
			// Byte 0 is zeroed and the request parameters start at byte 3: page target, then 0.
			AppManager.CallatoDeviceInstance.outputBuffer[0] = 0;
			byte i = 3;
			{
				AppManager.CallatoDeviceInstance.outputBuffer[i++] = (byte)DownloadTarget;
				AppManager.CallatoDeviceInstance.outputBuffer[i++] = 0;
			}//opcode V5
			uint result = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_READ_PAGE_LOCK"), 3000);
			if (result == cmdTable.response("REQ_READ_PAGE_LOCK"))
			{ 
				// Lock bits are stored inverted in bits 1..2, so erased flash (0xff) reads as
				// level 0.
				byte parsed = (byte)~InputBuffer[3];
                parsed &= CONFIG_PAGE_SUPERVISOR_MASK;
                parsed >>= 1;
				// The two bits can give 3, which is treated as unlocked.
				if (parsed > 2)  // valid range is 0..2
					parsed = 0;  
				// The page is locked only when its level is above the caller's dongle level.
				rtnVal = parsed > dongleLevel;

			}
			return rtnVal;
		}

		/// <summary>
		/// The data arrays are default size, but most likely not all used.
		/// Find the length that isn't trailing 0xffff..
		/// </summary>
		/// <returns></returns>
    public int TrimDataArray()
    {
      int i;
			// Returns the count of bytes up to the last non-0xff byte, e.g. 0x01 0xff 0xff gives
			// 1, and an all-0xff array gives 0.
			for (i = dataArray.Length; i > 0; i--)
			{
        if (dataArray[i - 1] != 0xff)
          break;
			}
      return i;
    }

		public void PackLockStatus()
		{
      if (SupervisorLock >= 0)
      {
				// Bits can only be cleared here, since the lock is stored inverted in bits 1..2;
				// e.g. level 2 clears bit 2.
				byte cfg_mask = (byte)(SupervisorLock << 1);
				dataArray[0] = (byte)(dataArray[0] & ~cfg_mask);
      }

    }
    public void UnpackLockStatus()
    {
      if (SupervisorLock >= 0)
      {
        // Inverse of PackLockStatus: invert, mask bits 1..2, shift down.
        byte parsed = (byte)~dataArray[0];
        parsed &= CONFIG_PAGE_SUPERVISOR_MASK;
        parsed >>= 1;
        if (parsed > 2)  // valid range is 0..2
          parsed = 0;
        SupervisorLock = parsed;
      }
    }

    public void SetLockStatus(ConfigLockout lockout)
    {
      switch (lockout)
      {
        // An unknown lockout is treated as unlocked.
        case ConfigLockout.CfgLockoutUnknown:
        case ConfigLockout.CfgLockoutUnlocked:
          SupervisorLock = 0;
          break;
        case ConfigLockout.CfgLockoutLevel1:
          SupervisorLock = 1;
          break;
        case ConfigLockout.CfgLockoutLevel2:
          SupervisorLock = 2;
          break;
      }
    }
    public ConfigLockout GetLockStatus()
    {
      ConfigLockout result;
      switch (this.SupervisorLock)
      {
        // A negative lock, meaning no lock support, maps to Unknown.
        default:
          result = ConfigLockout.CfgLockoutUnknown;
          break;
        case 0:
          result = ConfigLockout.CfgLockoutUnlocked;
          break;
        case 1:
          result = ConfigLockout.CfgLockoutLevel1;
          break;
        case 2:
          result = ConfigLockout.CfgLockoutLevel2;
          break;
      }
      return result;
    }

    public bool LocatorPageIsConfigured()
    {
      bool rtnVal = true;
      // An address of 0 means there is nothing to read, so the page is assumed configured.
      if (this.locatorTargetAddress != 0)
      {
        byte[] InputBuffer = AppManager.CallatoDeviceInstance.inputBuffer;
        AppManager.CallatoDeviceInstance.outputBuffer[0] = 0;
        byte i = 3;
        {
          AppManager.CallatoDeviceInstance.outputBuffer[i++] = (byte)locatorTargetAddress;
          AppManager.CallatoDeviceInstance.outputBuffer[i++] = (byte)(locatorTargetAddress >> 8);
          AppManager.CallatoDeviceInstance.outputBuffer[i++] = (byte)(locatorTargetAddress >> 16);
          AppManager.CallatoDeviceInstance.outputBuffer[i++] = (byte)(locatorTargetAddress >> 24);
        }//opcode V5
        uint result = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_READ_32B"), 3000);
        if (result == cmdTable.response("REQ_READ_32B"))
        {
          // The page counts as configured when the first word read back is not erased 0xffff.
          rtnVal = (InputBuffer[4] != 0xff || InputBuffer[3] != 0xff);
        }
      }
      return rtnVal;
    }

    /// <summary>
    /// If dataArray is configured in protobuf format, return true if the PB data is vaild.
    /// </summary>
    /// <returns></returns>
    public virtual bool PageDataIsValid()
    {
      return true;
    }

    virtual public void UnpackData()
		{
			// Define in custom class
		}

		virtual public void PackData(bool asPBformat = false)
		{
			// Define in custom class
		}
		#endregion

		#region definitions for SecurityLevelEdit and SecurityLevelWrite and ConfigArea referenced in testNeedLicense-derivative functions. (localAccessCheck, supervisorLockCheck)
    /// <summary>
    /// Returns true if the locator connected supports the protocol buffer message format.  In this case
    /// The format of uploads should be protocol buffer and contain the ConfigOpCode needed to update 
    /// DOWNLOAD_TARGET.  If false, the web-hosted upgrade page should be loaded.
    /// </summary>
		public bool LocatorSupportsPBformat()
		{
			return AppManager.protocolBufferConfig.GetLocatorPBstatus(this.ConfigArea);
		}


    /// <summary>
    /// Security levels are used in: localAccessCheck
    /// </summary>
    public int SecurityLevelEdit, SecurityLevelWrite;

    /// <summary>
    /// Custom security: is the Supervisor lock implemented for this  page?
    /// </summary>
    private byte CONFIG_PAGE_SUPERVISOR_MASK = 0b00000110;

    /// <summary>
    /// This needs to be implemented in the derived class
    /// </summary>
    public ProtocolBufferConfig.ConfigAreaType ConfigArea;


    public TabBase()
		{
			// 999 is a high default that derived pages lower, as the splash page does with 0.
			SecurityLevelEdit = SecurityLevelWrite = 999;
      DownloadTarget = DOWNLOAD_TARGET.Invalid;

      // -1 disables supervisor lock handling unless a derived page sets it to 0 or more.
      SupervisorLock = -1;
      PageIntroducedAtFileVersion = 1;
      locatorTargetAddress = 0;
      ConfigArea = ProtocolBufferConfig.ConfigAreaType.Undefined;
		}
		#endregion

		#region Extra members that support the NeedLicense() derivative functions 

		public DOWNLOAD_TARGET DownloadTarget;
		public int locatorTargetAddress;

    public int SupervisorLock;

    /// <summary>
		/// File version when this page was introduced.
		/// </summary>
		public int PageIntroducedAtFileVersion;

    /// <summary>
    /// The configuration data for this page has been loaded
    /// </summary>
    public bool dataLoaded;

    /// <summary>
	  /// New Pages like the SettingsAdvancedPage will grant dongle level 2 if authenticated. 
	  /// This state needs to be communicated to the CAL and CLAMP pages so they do their "has dongle 1" 
	  /// respectively "has dongle 2" check or the "write during calibration"(?) respectively "write 
	  /// to custom area"(?) checks.
	  /// </summary>
    public bool superuserAccessGranted;

    /// <summary>
    /// Remember the default directory per panel
    /// </summary>
    public string browseDirectory;

    #endregion
    protected bool isConfigPage = false;
    public bool IsConfigPage { get { return isConfigPage; } }

    bool busy = false;
    protected bool Busy
    {
      get { return this.busy; }
      set
      {
        if (this.busy != value)
        {
          this.busy = value;
        }
      }
    }
    public bool IsBusy { get { return this.busy; } }
  }
}
