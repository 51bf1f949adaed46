/*
 * Backs a WPF settings tab for cellular and NTRIP caster cloud configuration, moving one
 * CloudSettings value between the on-screen controls, an 8192-byte configuration array, a protobuf
 * message and direct HID device commands. UnpackData reads dataArray either as a protobuf config
 * or as a fixed legacy layout, with strings in 60-byte slots from offset 2 plus a datum block at
 * offset 4096, and then fills the controls. PackData reads the controls back and writes one of
 * those two forms. The datum choices live in the one RtkDatumItem in valueOptions, whose sub-menu
 * entries come from the datum file at construction and are flagged OnMenu on load. readOldFormat
 * and writeOldFormat instead exchange five fields one at a time with the device through its shared
 * input and output buffers, and edits in the text, number, combo and tick controls mark the file
 * dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Data;
using dorriFen.protobuf;
using ProtoBuf.gen;

namespace dorriFen
{
	public partial class CloudSettingsTab : CfgTabBase, INotifyPropertyChanged
	{
		/// <summary>
		/// Width of every legacy string slot in dataArray and of each string read from a HID reply;
		/// a slot holds 59 ASCII characters plus the terminating NUL.
		/// </summary>
		const int MAX_CLOUD_STRING_LENGTH = 60;
		const int MAX_DATUM_STRING_LENGTH = 64;
		/// <summary>
		/// UnpackDatum stops reading the datum block when its stored count is above this.
		/// </summary>
		const int MAX_DATUM_COUNT = 50;
		/// <summary>
		/// Byte offset in dataArray of the legacy datum block: a 2-byte count, a 2-byte default
		/// index, 4 bytes per WKID, then NUL-terminated names.
		/// </summary>
		const int DATUM_OFFSET = 4096;

		/// <summary>
		/// Settings most recently unpacked, loaded or read from the device; readOldFormat fills it
		/// field by field and writeOldFormat sends its fields, so it must hold current values
		/// before either runs.
		/// </summary>
		private CloudSettings theCloudSettings = null;

        /// <summary>
        /// Authentication protocol type as defined by UBC protocol.
        /// </summary>
        public enum ubc_auth_e : uint
        {
            /// <summary>
            /// No authentication at all. Default
            /// </summary>
            UBC_AUTH_TYPE_NO_AUTH,

            /// <summary>
            /// Password authentication protocol
            /// </summary>
            UBC_AUTH_TYPE_PAP,

            /// <summary>
            /// Challenge Handshake Authentication Protocol
            /// </summary>
            UBC_AUTH_TYPE_CHAP,
        };

        /// <summary>
        /// Protocol type
        /// </summary>
        public enum apn_protocol_e : uint
        {
            /// <summary>
            /// IPv4.
            /// </summary>
            APN_PROTOCOL_IPV4,

            /// <summary>
            /// ipv6.
            /// </summary>
            APN_PROTOCOL_IPV6,

            /// <summary>
            /// IPv4 and IPv6.
            /// </summary>
            APN_PROTOCOL_IPV4_IPV6,
        };

        
        /// <summary>
        /// Units for the 2DRMS threshold; the value is the index into thresholdUnits and is stored
        /// as value + 1 in the protobuf Units field.
        /// </summary>
        public enum threshold_unit_e : uint
        {
            THRESHOLD_UNIT_CM,
            THRESHOLD_UNIT_INCHES
        } ;

         /// <summary>
         /// radio access technology
         /// </summary>
        public enum radio_access_technology_e : uint
        {
			 /// <summary>
			 /// radio access technology is not known
			 /// </summary>
            RAT_NONE,

            /// <summary>
            /// only 2G can be used
            /// </summary>
            RAT_2G,

            /// <summary>
            /// both 2G and 3G can be used
            /// </summary>
            RAT_2G_3G,

            /// <summary>
            /// only 3G can be used
            /// </summary>
            RAT_3G,

            /// <summary>
            /// only 4G can be used
            /// </summary>
            RAT_4G,

            /// <summary>
			/// 2G, 3G or 4G can be used
			/// </summary>
            RAT_2G_3G_4G,

			/// <summary>
			/// 2G or 4G can be used
			/// </summary>
            RAT_2G_4G,

			/// <summary>
			/// 3G or 4G can be used
			/// </summary>
            RAT_3G_4G,
        };

        /// <summary>
        /// Backing store for the configuration image; the legacy fields fill bytes 0 to 442 and the
        /// datum block starts at DATUM_OFFSET, so a replacement array must be large enough for
        /// both.
        /// </summary>
        private byte[] _da = new byte[8192];
        public override byte[] dataArray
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

        /// <summary>
        /// Item sources for the combo boxes; each array position equals the matching enum value,
        /// which is why the selected indexes are cast straight to the enums.
        /// </summary>
        public string[] AuthTypes
        {
            get
            {
                return authTypes;
            }
        }

        public string[] ProtocolTypes
        {
            get
            {
                return protocolTypes;
            }
        }

        public string[] ThresholdUnits
        {
            get
            {
                return thresholdUnits;
            }
        }

        /// <summary>
        /// Region names filled by the constructor in regionTable row order, so a combo index is
        /// also a row index into regionTable.
        /// </summary>
        public string[] RegionTypes
        {
            get
            {
                return regionTypes;
            }
        }

        #region Property Changed interface
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies bindings of a changed property; nothing is raised while no handler is attached.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this,
                    new PropertyChangedEventArgs(propertyName));
        }

        #endregion //Property Changed interface

        private int theAuthenticationIndex;
        /// <summary>
        /// Selected authentication index, equal to the ubc_auth_e value; LoadSettingsFromUI casts
        /// it back to the enum.
        /// </summary>
        public int myAuthenticationIndex 
        {
            get 
            { 
                return theAuthenticationIndex; 
            }
            set 
            { 
                theAuthenticationIndex = value;
                this.RaisePropertyChanged("myAuthenticationIndex");
            }
        }

        private int theApnProtocolIndex;
        /// <summary>
        /// Selected home APN protocol index, equal to the apn_protocol_e value.
        /// </summary>
        public int myApnProtocolIndex
        {
            get
            {
                return theApnProtocolIndex;
            }
            set
            {
                theApnProtocolIndex = value;
                RaisePropertyChanged("myApnProtocolIndex");
            }
        }

        private int theApnRoamingProtocolIndex;
        /// <summary>
        /// Selected roaming APN protocol index, equal to the apn_protocol_e value.
        /// </summary>
        public int myApnRoamingProtocolIndex
        {
            get
            {
                return theApnRoamingProtocolIndex;
            }
            set
            {
                theApnRoamingProtocolIndex = value;
                RaisePropertyChanged("myApnRoamingProtocolIndex");
            }
        }

        private int theThresholdIndex;
        /// <summary>
        /// Selected threshold unit index, equal to the threshold_unit_e value.
        /// </summary>
        public int myThresholdIndex
        {
            get
            {
                return theThresholdIndex;
            }
            set
            {
                theThresholdIndex = value;
                RaisePropertyChanged("myThresholdIndex");
            }
        }

        private int theVmMapRegionIndex;
        /// <summary>
        /// Selected region position; LoadSettingsFromUI uses it as a row index into regionTable to
        /// get the URL stored in the settings.
        /// </summary>
        public int myVmMapRegionIndex
        {
            get
            {
                return theVmMapRegionIndex;
            }
            set
            {
                theVmMapRegionIndex = value;
                RaisePropertyChanged("myVmMapRegionIndex");
            }
        }

		// make the new select region table
		private DataTable make_region_table()
		{
			// Two string columns: NAME feeds the region combo box and URL is what the settings
			// store.
			var table = new DataTable("Region");
			var column = new DataColumn("NAME", typeof(System.String));
			table.Columns.Add(column);

			column = new DataColumn("URL", typeof(System.String));
			table.Columns.Add(column);

			// One row per defaultRegionTable entry, in the same order.
			for (int i = 0; i < defaultRegionTable.Length; i++)
			{
				table.Rows.Add(new Object[] { defaultRegionTable[i].regionName,
											defaultRegionTable[i].regionUrl,
											});
			}

			return table;
		}

		/// <summary>
		/// Raw datum rows with NAME, WKID and WKT columns read from the datum file.
		/// </summary>
		private DataTable Ndatum_table;
        /// <summary>
        /// Menu entries for the datum selector: index 0 is a heading entry with WKID 0, and entry i
        /// + 1 is datum-file row i.
        /// </summary>
        private EPSGtable.DatumItem[] datumItems;

		private DataTable regionTable;
		/// <summary>
		/// Static, yet rebuilt by every constructor call from that instance's regionTable.
		/// </summary>
		private static string[] regionTypes;

		/// <summary>
		/// Order must match ubc_auth_e, since selected indexes are cast directly to that enum.
		/// </summary>
		readonly private static string[] authTypes = { "None" , "PAP" , "CHAP" };
		/// <summary>
		/// Order must match apn_protocol_e.
		/// </summary>
		readonly private static string[] protocolTypes = { "IPv4" , "IPv6" , "IPv4 / IPv6" };
		/// <summary>
		/// Order must match threshold_unit_e.
		/// </summary>
		readonly private static string[] thresholdUnits = { "cm" , Properties.Resources.Inches };

		/// <summary>
		/// Fixed region list; each entry pairs a resource display name with the host name written
		/// to the settings as the region URL.
		/// </summary>
		readonly private static VmMapRegionItem[] defaultRegionTable = { new VmMapRegionItem(dorriFen.Properties.Resources.AmericasEmeaApac , "cloud-dispatch.example"),
																new VmMapRegionItem(dorriFen.Properties.Resources.China , "cloud-dispatch-cn.example")
																					 };
		/// <summary>
		/// Sets base-tab properties, loads the datum menu and region list, and binds the tab to
		/// itself; LoadDatumTable must run before the RtkDatumItem is created because that item
		/// takes datumItems as its menu.
		/// </summary>
		public CloudSettingsTab()
        {
            InitializeComponent();

            DownloadTarget = DOWNLOAD_TARGET.CloudSettings;

            SupervisorLock = 0;         // no supervisor lock
            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-sim-card-32.png"));
            imageUnlocked = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-sim-card-32G.png"));
            imageLocked1 = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-sim-card-32A.png"));
            imageLocked2 = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-sim-card-32R.png"));
            SecurityLevelEdit = 0;
            SecurityLevelWrite = 0;
            PageIntroducedAtFileVersion = 3;
            locatorTargetAddress = 0x7F4000;

            ClearData();
            // A blank settings object so device reads and writes have a target before any data is
            // unpacked.
            this.theCloudSettings = new CloudSettings();
            this.numCasterPort.Value = 0;
            this.numThreshold.Value = 0;
			LoadDatumTable();
            // The grid shows the single RtkDatumItem added next; every datum routine addresses it
            // as valueOptions[0].
            this.dgRTKDatum.ItemsSource = valueOptions;
            
            valueOptions.Add(new RtkDatumItem()
            {
                Enabled = false,
                MenuArray = datumItems,
                OnMenu = true
            });

			// regionTypes copies the NAME column, so combo index n and regionTable row n name the
			// same region.
			regionTable = make_region_table();
			regionTypes = new string[regionTable.Rows.Count];
			int index = 0;
			foreach (DataRow row in regionTable.Rows)
			{
				regionTypes[index++] = (string)row["NAME"];
			}

            // XAML bindings such as AuthTypes, myAuthenticationIndex and RegionTypes resolve
            // against this object.
            this.DataContext = this;

            ConfigArea = ProtocolBufferConfig.ConfigAreaType.CloudSettings;
        }

        /// <summary>
        /// Holds the one RtkDatumItem added by the constructor; its subMenuItems carry the OnMenu
        /// flags and its Setting holds the text of the chosen default datum.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<RtkDatumItem> valueOptions = new System.Collections.ObjectModel.ObservableCollection<RtkDatumItem>();

		/// <summary>
		/// Fills datumItems from the datum file with a heading entry in front, so every later index
		/// into datumItems is one more than the file row.
		/// </summary>
		private void LoadDatumTable()
		{
            EPSGtable.DatumSource ds = new EPSGtable.DatumSource();

            Ndatum_table = ds.read_Datum_file();

            datumItems = new EPSGtable.DatumItem[Ndatum_table.Rows.Count + 1];

            datumItems[0] = new EPSGtable.DatumItem(Properties.Resources.RtkDatum, 0, "");

            for (int i = 0; i < Ndatum_table.Rows.Count; i++)
            {
                // The casts require NAME and WKT to be strings and WKID to be UInt32 in the table
                // read from the file, or they throw.
                datumItems[i+1] = new EPSGtable.DatumItem((string)Ndatum_table.Rows[i]["NAME"], (UInt32)Ndatum_table.Rows[i]["WKID"] , (string)Ndatum_table.Rows[i]["WKT"]);
            }
        }

		/// <summary>
		/// Asks the device for the APN; on the expected response the NUL-terminated ASCII text at
		/// offset 3 of the input buffer, up to 60 bytes, replaces theCloudSettings.apn, and on any
		/// other response the field keeps its value.
		/// </summary>
		private void GetCloudAccessPointName()
		{
            // The reply is read from this same array after the command returns.
            byte[] packetBuffer = AppManager.CallatoDeviceInstance.inputBuffer;         // reference
			uint timeout = 3000;
			uint command = cmdTable.command("REQ_GET_CLOUD_APN");
			uint result = cmdTable.response("REQ_GET_CLOUD_APN");

			if (AppManager.CallatoDeviceInstance.HidUniversalCommand(command, timeout) == result)
			{
				string temp_string = System.Text.Encoding.ASCII.GetString(packetBuffer, 3, MAX_CLOUD_STRING_LENGTH);
				// If no NUL appears in the 60 bytes, IndexOf gives -1, Max turns that into 0 and
				// Remove(0) leaves an empty string rather than the 60 characters.
				int index = Math.Max(temp_string.IndexOf('\0') , 0);
				this.theCloudSettings.apn = temp_string.Remove(index);
			}
		}

		/// <summary>
		/// Places apn and a terminating NUL at offset 3 of the device output buffer before issuing
		/// the set command with a timeout of 3000.
		/// </summary>
		private void SetCloudAccessPointName(string apn)
		{
			byte[] packetBuffer = AppManager.CallatoDeviceInstance.outputBuffer;      // reference
			uint timeout = 3000;
			uint command = cmdTable.command("REQ_SET_CLOUD_APN");
			Byte[] temp_bytes = System.Text.Encoding.ASCII.GetBytes(apn + "\0");

			/* store the string in the buffer */
			Array.Copy(temp_bytes, 0, packetBuffer, 3, temp_bytes.Length);

            UInt32 resultH = AppManager.CallatoDeviceInstance.HidUniversalCommand(command, timeout);

            UInt32 resultHH = cmdTable.response("REQ_SET_CLOUD_APN");
        }

		/// <summary>
		/// Same read pattern as GetCloudAccessPointName, filling casterAddress.
		/// </summary>
		private void GetCloudCasterAddress()
		{
			byte[] packetBuffer = AppManager.CallatoDeviceInstance.inputBuffer;         // reference
			uint timeout = 3000;
			uint command = cmdTable.command("REQ_GET_CLOUD_CASTER_ADDR");
			uint result = cmdTable.response("REQ_GET_CLOUD_CASTER_ADDR");

			if (AppManager.CallatoDeviceInstance.HidUniversalCommand(command, timeout) == result)
			{
				string temp_string = System.Text.Encoding.ASCII.GetString(packetBuffer, 3, MAX_CLOUD_STRING_LENGTH);
				int index = Math.Max(temp_string.IndexOf('\0'), 0);
                this.theCloudSettings.casterAddress = temp_string.Remove(index);
			}
		}

		/// <summary>
		/// Same write pattern as SetCloudAccessPointName, for the caster address.
		/// </summary>
		private void SetCloudCasterAddress(string casterAddress)
		{
			byte[] packetBuffer = AppManager.CallatoDeviceInstance.outputBuffer;      // reference
			uint timeout = 3000;
			uint command = cmdTable.command("REQ_SET_CLOUD_CASTER_ADDR");
			Byte[] temp_bytes = System.Text.Encoding.ASCII.GetBytes(casterAddress + "\0");

			/* store the string in the buffer */
			Array.Copy(temp_bytes, 0, packetBuffer, 3, temp_bytes.Length);

            UInt32 resultH = AppManager.CallatoDeviceInstance.HidUniversalCommand(command, timeout);

            UInt32 resultHH = cmdTable.response("REQ_SET_CLOUD_CASTER_ADDR");
        }

		/// <summary>
		/// Reads the caster port into theCloudSettings.casterPort only when the device answers with
		/// the expected response.
		/// </summary>
		private void GetCloudCasterPort()
		{
			byte[] packetBuffer = AppManager.CallatoDeviceInstance.inputBuffer;         // reference
			uint timeout = 3000;
			uint command = cmdTable.command("REQ_GET_CLOUD_CASTER_PORT");
			uint result = cmdTable.response("REQ_GET_CLOUD_CASTER_PORT");

			if (AppManager.CallatoDeviceInstance.HidUniversalCommand(command, timeout) == result)
			{
				// Port arrives little-endian at offsets 3 and 4: bytes 0x35 and 0x08 give 0x0835 =
				// 2101.
				UInt16 temp = (UInt16)(packetBuffer[4] << 8);
				temp += (UInt16)packetBuffer[3];
                theCloudSettings.casterPort = temp;
			}
		}

		/// <summary>
		/// Writes the low byte at offset 3 and the high byte at offset 4, the order
		/// GetCloudCasterPort reads; port 2101 (0x0835) becomes 0x35 then 0x08.
		/// </summary>
		public void SetCloudCasterPort(UInt16 casterPort)
		{
			byte[] packetBuffer = AppManager.CallatoDeviceInstance.outputBuffer;      // reference
			uint timeout = 3000;
			uint command = cmdTable.command("REQ_SET_CLOUD_CASTER_PORT");
			byte outputIndex = 3;

			/* store the port in the buffer, little endian format */
			packetBuffer[outputIndex++] = (byte)casterPort;
			packetBuffer[outputIndex++] = (byte)(casterPort >> 8);

			UInt32 resultH = AppManager.CallatoDeviceInstance.HidUniversalCommand(command, timeout);

            UInt32 resultHH = cmdTable.response("REQ_SET_CLOUD_CASTER_PORT");
        }

		/// <summary>
		/// Same read pattern as GetCloudAccessPointName, filling casterUsername.
		/// </summary>
		private void GetCloudCasterUsername()
		{
			byte[] packetBuffer = AppManager.CallatoDeviceInstance.inputBuffer;         // reference
			uint timeout = 3000;
			uint command = cmdTable.command("REQ_GET_CLOUD_CASTER_USERNAME");
			uint result = cmdTable.response("REQ_GET_CLOUD_CASTER_USERNAME");

			if (AppManager.CallatoDeviceInstance.HidUniversalCommand(command, timeout) == result)
			{
				string temp_string = System.Text.Encoding.ASCII.GetString(packetBuffer, 3, MAX_CLOUD_STRING_LENGTH);
				int index = Math.Max(temp_string.IndexOf('\0'), 0);
                theCloudSettings.casterUsername = temp_string.Remove(index);
			}
		}

		/// <summary>
		/// Same write pattern as SetCloudAccessPointName, for the caster username.
		/// </summary>
		private void SetCloudCasterUsername(string username)
		{
			byte[] packetBuffer = AppManager.CallatoDeviceInstance.outputBuffer;      // reference
			uint timeout = 3000;
			uint command = cmdTable.command("REQ_SET_CLOUD_CASTER_USERNAME");
			Byte[] temp_bytes = System.Text.Encoding.ASCII.GetBytes(username + "\0");

			/* store the string in the buffer */
			Array.Copy(temp_bytes, 0, packetBuffer, 3, temp_bytes.Length);

            UInt32 resultH = AppManager.CallatoDeviceInstance.HidUniversalCommand(command, timeout);

            UInt32 resultHH = cmdTable.response("REQ_SET_CLOUD_CASTER_USERNAME");
		}

		/// <summary>
		/// Same read pattern as GetCloudAccessPointName, filling casterPassword.
		/// </summary>
		private void GetCloudCasterPassword()
		{
			byte[] packetBuffer = AppManager.CallatoDeviceInstance.inputBuffer;         // reference
			uint timeout = 3000;
			uint command = cmdTable.command("REQ_GET_CLOUD_CASTER_PASSWORD");
			uint result = cmdTable.response("REQ_GET_CLOUD_CASTER_PASSWORD");

			if (AppManager.CallatoDeviceInstance.HidUniversalCommand(command, timeout) == result)
			{
				string temp_string = System.Text.Encoding.ASCII.GetString(packetBuffer, 3, MAX_CLOUD_STRING_LENGTH);
				int index = Math.Max(temp_string.IndexOf('\0'), 0);
                theCloudSettings.casterPassword = temp_string.Remove(index);
			}
		}

		/// <summary>
		/// Same write pattern as SetCloudAccessPointName, for the caster password.
		/// </summary>
		private void SetCloudCasterPassword(string pword)
		{
			byte[] packetBuffer = AppManager.CallatoDeviceInstance.outputBuffer;      // reference
			uint timeout = 3000;
			uint command = cmdTable.command("REQ_SET_CLOUD_CASTER_PASSWORD");
			Byte[] temp_bytes = System.Text.Encoding.ASCII.GetBytes(pword + "\0");

			/* store the string in the buffer */
			Array.Copy(temp_bytes, 0, packetBuffer, 3, temp_bytes.Length);

            UInt32 resultH = AppManager.CallatoDeviceInstance.HidUniversalCommand(command, timeout);

            UInt32 resultHH = cmdTable.response("REQ_SET_CLOUD_CASTER_PASSWORD");
		}

        /// <summary>
        /// Reads the five device fields in turn into theCloudSettings, then rewrites the legacy
        /// byte layout from it; a field whose read fails keeps its earlier value, and fields not
        /// fetched here are written back as theCloudSettings already holds them.
        /// </summary>
        public void readOldFormat()
        {
            GetCloudAccessPointName();
			GetCloudCasterAddress();
			GetCloudCasterPort();
            GetCloudCasterUsername();
            GetCloudCasterPassword();
            // Only the legacy fields are rewritten here; the datum block at DATUM_OFFSET is left
            // as it was.
            ToByteArray(theCloudSettings); // put the settings back into the byte array
		}

        /// <summary>
        /// PackData(false) runs first so theCloudSettings reflects the controls and dataArray holds
        /// the legacy layout before the five values are sent.
        /// </summary>
        public void writeOldFormat()
        {
            PackData(false);
            SetCloudAccessPointName(this.theCloudSettings.apn);
            SetCloudCasterAddress(this.theCloudSettings.casterAddress); 
            SetCloudCasterPort(this.theCloudSettings.casterPort);
            SetCloudCasterUsername(this.theCloudSettings.casterUsername); 
            SetCloudCasterPassword(this.theCloudSettings.casterPassword);
        }

		/// <summary>
		/// Clears all three tick boxes and then checks those the value names, so RAT_NONE or any
		/// value outside the listed cases leaves them all unchecked.
		/// </summary>
		private void setRAT(radio_access_technology_e rat)
		{
			tickRat2G.IsChecked = false;
			tickRat3G.IsChecked = false;
			tickRat4G.IsChecked = false;

			switch (rat)
			{
				case radio_access_technology_e.RAT_2G:
					tickRat2G.IsChecked = true;
					break;
				case radio_access_technology_e.RAT_3G:
					tickRat3G.IsChecked = true;
					break;
				case radio_access_technology_e.RAT_4G:
					tickRat4G.IsChecked = true;
					break;
				case radio_access_technology_e.RAT_2G_3G:
					tickRat2G.IsChecked = true;
					tickRat3G.IsChecked = true;
					break;
				case radio_access_technology_e.RAT_2G_3G_4G:
					tickRat2G.IsChecked = true;
					tickRat3G.IsChecked = true;
					tickRat4G.IsChecked = true;
					break;
				case radio_access_technology_e.RAT_3G_4G:
					tickRat3G.IsChecked = true;
					tickRat4G.IsChecked = true;
					break;
				case radio_access_technology_e.RAT_2G_4G:
					tickRat2G.IsChecked = true;
					tickRat4G.IsChecked = true;
					break;
				case radio_access_technology_e.RAT_NONE:
					break;
			}
		}

		/// <summary>
		/// Maps the eight combinations of the three tick boxes to an enum value; a box counts as
		/// ticked only when IsChecked is true, so an indeterminate (null) state counts as unticked.
		/// </summary>
		private radio_access_technology_e getRAT()
		{
			radio_access_technology_e rat = radio_access_technology_e.RAT_NONE;

			if ((tickRat2G.IsChecked != true) && (tickRat3G.IsChecked != true) && (tickRat4G.IsChecked != true))
				rat = radio_access_technology_e.RAT_NONE;

			if ((tickRat2G.IsChecked == true) && (tickRat3G.IsChecked != true) && (tickRat4G.IsChecked != true))
				rat = radio_access_technology_e.RAT_2G;

			if ((tickRat2G.IsChecked == true) && (tickRat3G.IsChecked == true) && (tickRat4G.IsChecked != true))
				rat = radio_access_technology_e.RAT_2G_3G;

			if ((tickRat2G.IsChecked == true) && (tickRat3G.IsChecked == true) && (tickRat4G.IsChecked == true))
				rat = radio_access_technology_e.RAT_2G_3G_4G;

			if ((tickRat2G.IsChecked != true) && (tickRat3G.IsChecked == true) && (tickRat4G.IsChecked == true))
				rat = radio_access_technology_e.RAT_3G_4G;

			if ((tickRat2G.IsChecked != true) && (tickRat3G.IsChecked == true) && (tickRat4G.IsChecked != true))
				rat = radio_access_technology_e.RAT_3G;

			if ((tickRat2G.IsChecked != true) && (tickRat3G.IsChecked != true) && (tickRat4G.IsChecked == true))
				rat = radio_access_technology_e.RAT_4G;

			if ((tickRat2G.IsChecked == true) && (tickRat3G.IsChecked != true) && (tickRat4G.IsChecked == true))
				rat = radio_access_technology_e.RAT_2G_4G;

			return rat;
		}

		/// <summary>
		/// Copies settings into the controls; an enum value above its last member is replaced by
		/// the first member before it sets both the bound index and the combo box.
		/// </summary>
		public void LoadUIFromSettings(CloudSettings cloudSettings)
        {
            this.txtApn.Text = cloudSettings.apn;
            this.txtCasterAddr.Text = cloudSettings.casterAddress;
            this.numCasterPort.Value = cloudSettings.casterPort;
            this.txtUsername.Text = cloudSettings.casterUsername;
            this.txtPassword.Password = cloudSettings.casterPassword;
            this.txtMountPoint.Text = cloudSettings.mountPoint;
            
            ubc_auth_e uBC_AUTH_TYPE = cloudSettings.networkAuthentication;
            // Example: a stored value of 5 is above UBC_AUTH_TYPE_CHAP (2), so the tab shows None.
            if (uBC_AUTH_TYPE < ubc_auth_e.UBC_AUTH_TYPE_NO_AUTH ||
                uBC_AUTH_TYPE > ubc_auth_e.UBC_AUTH_TYPE_CHAP)
                uBC_AUTH_TYPE = ubc_auth_e.UBC_AUTH_TYPE_NO_AUTH;
            myAuthenticationIndex = (int)uBC_AUTH_TYPE;
            cboxAuthenication.SelectedIndex = (int)uBC_AUTH_TYPE;

            this.txtNetworkUser.Text = cloudSettings.networkUsername;
            this.txtNetworkPass.Password = cloudSettings.networkPassword;
            
            this.numThreshold.Value = cloudSettings.threshold2drms;
            threshold_unit_e thu = cloudSettings.thresholdUnits;
            if (thu < threshold_unit_e.THRESHOLD_UNIT_CM ||
                thu > threshold_unit_e.THRESHOLD_UNIT_INCHES)
                thu = threshold_unit_e.THRESHOLD_UNIT_CM;
            myThresholdIndex = (int)thu;
            cboxThresholdUnits.SelectedIndex = (int)thu;

            this.tickPreventLogging.IsChecked = cloudSettings.preventLogging;
            
            apn_protocol_e ap = cloudSettings.apn_protocol;
            if (ap < apn_protocol_e.APN_PROTOCOL_IPV4 ||
                ap > apn_protocol_e.APN_PROTOCOL_IPV4_IPV6)
                ap = apn_protocol_e.APN_PROTOCOL_IPV4;
            myApnProtocolIndex = (int)ap;
            cboxApnProtocol.SelectedIndex = (int)ap;

            ap = cloudSettings.apn_roaming_protocol;
            if (ap < apn_protocol_e.APN_PROTOCOL_IPV4 ||
                ap > apn_protocol_e.APN_PROTOCOL_IPV4_IPV6)
                ap = apn_protocol_e.APN_PROTOCOL_IPV4;
            myApnRoamingProtocolIndex = (int)ap;
            cboxApnRoamingProtocol.SelectedIndex = (int)ap;

			// An empty URL selects the first region; otherwise the region whose URL matches
			// exactly is selected by name, and with no match the current selection stays.
			if (String.IsNullOrEmpty(cloudSettings.vmmapRegionUrl))
			{
				cboxRegion.SelectedIndex = 0;
			}
			else
			{
				foreach (DataRow row in regionTable.Rows)
				{
					if ((string)row["URL"] == cloudSettings.vmmapRegionUrl)
					{
						cboxRegion.SelectedItem = (string)row["NAME"];
						break;
					}
				}
			}

			// Tick boxes are set last, from the stored radio access technology value.
			setRAT(cloudSettings.rat);
		}

        /// <summary>
        /// Builds a new CloudSettings from the controls; text fields are trimmed but passwords are
        /// kept exactly as typed, and an empty number box gives 0.
        /// </summary>
        public CloudSettings LoadSettingsFromUI()
        {
            CloudSettings cloudSettings = new CloudSettings();

            cloudSettings.apn = this.txtApn.Text.Trim();
            cloudSettings.casterAddress = this.txtCasterAddr.Text.Trim();

			if (this.numCasterPort.Value == null)
				cloudSettings.casterPort = 0;
			else
				cloudSettings.casterPort = (UInt16)this.numCasterPort.Value;

            cloudSettings.casterUsername = this.txtUsername.Text.Trim();
            cloudSettings.casterPassword = this.txtPassword.Password;
            cloudSettings.networkAuthentication = (ubc_auth_e)myAuthenticationIndex;
            cloudSettings.networkUsername = this.txtNetworkUser.Text.Trim();
            cloudSettings.networkPassword = this.txtNetworkPass.Password;
            cloudSettings.mountPoint = this.txtMountPoint.Text.Trim();
			if (this.numThreshold.Value == null)
				cloudSettings.threshold2drms = 0;
			else
				cloudSettings.threshold2drms = (UInt16)this.numThreshold.Value;
			cloudSettings.thresholdUnits = (threshold_unit_e)myThresholdIndex;
            cloudSettings.preventLogging = this.tickPreventLogging.IsChecked == true;
            cloudSettings.apn_protocol = (apn_protocol_e)myApnProtocolIndex;
            cloudSettings.apn_roaming_protocol = (apn_protocol_e)myApnRoamingProtocolIndex;

			// The row at the selected region index supplies the URL, so the index must lie within
			// regionTable's rows.
			DataRow row = regionTable.Rows[myVmMapRegionIndex];
			cloudSettings.vmmapRegionUrl = (string)row["URL"];

			cloudSettings.rat = getRAT();

			return cloudSettings;
        }

        /// <summary>
        /// Picks the decoder from the config word at the front of dataArray: a protobuf config that
        /// is marked configured and nonzero is deserialized, anything else is read as the legacy
        /// layout plus its datum block, and either way the controls are then refreshed.
        /// </summary>
        public override void UnpackData()
        {
            UInt16 configWord = ProtobufSerializer.GetConfigWord(dataArray);
			if (ProtobufSerializer.IsProtobufConfig(configWord) &&
                ProtobufSerializer.IsConfigured(configWord)     &&
                configWord != 0)
            {
                Vloc3CloudCfg cpb = ProtobufSerializer.ProtoConfigDeserialize<Vloc3CloudCfg>(dataArray);
                this.theCloudSettings = FromPB(cpb);
            }
            else
            {
                this.theCloudSettings = FromByteArray();
                // The legacy datum block is read only on this path; on the protobuf path FromPB
                // updates the datum menu itself.
                UnpackDatum();
            }

            LoadUIFromSettings(this.theCloudSettings);
        }

        /// <summary>
        /// Reads the controls into theCloudSettings, then writes dataArray in the requested form;
        /// the protobuf path stamps a fresh header into Identifier and copies the serialized bytes
        /// from offset 0.
        /// </summary>
        public override void PackData(bool asPBformat = false)
        {
            theCloudSettings = LoadSettingsFromUI();

            if (asPBformat)
            {
                Vloc3CloudCfg cpb = ToPB(theCloudSettings);
                cpb.Identifier = ProtobufSerializer.UpdateConfigHeader();

                ProtobufSerializer.ProtoConfigSerialize(cpb).
                                   CopyTo(dataArray, 0);
            }
            else
            {
                ToByteArray(theCloudSettings);
                PackDatum();
            }
        }
        /// <summary>
        /// Converts a protobuf config to settings and also resets and reapplies the datum menu
        /// flags and default datum in valueOptions[0]; a null message returns a blank CloudSettings
        /// and leaves the menu untouched.
        /// </summary>
        public CloudSettings FromPB(Vloc3CloudCfg pb)
        {
            CloudSettings c = new CloudSettings();
            if (pb != null)
            {
                c.apn = pb.Cloud.Cellular.AccessPointName;
                // Protobuf enum values are one higher than the local ones: Authentication 2
                // becomes index 1 (PAP). Results above the last local member fall back to the
                // first when LoadUIFromSettings shows them.
                c.networkAuthentication = (ubc_auth_e)(pb.Cloud.Cellular.Authentication-1);
                c.networkUsername = pb.Cloud.Cellular.Username;
                c.networkPassword = pb.Cloud.Cellular.Password;
                c.apn_protocol = (apn_protocol_e)(pb.Cloud.Cellular.HomeProtocol - 1);
                c.apn_roaming_protocol = (apn_protocol_e)(pb.Cloud.Cellular.RoamingProtocol - 1);
                // Only the first caster is used; with none, the caster fields stay as a new
                // CloudSettings has them.
                if (pb.Cloud.NtripCasters.Count > 0)
                {
                    c.casterUsername = pb.Cloud.NtripCasters[0].Username;
                    c.casterPassword = pb.Cloud.NtripCasters[0].Password;
                    c.casterAddress = pb.Cloud.NtripCasters[0].Address;
                    c.casterPort = (UInt16)(pb.Cloud.NtripCasters[0].Port);
                    c.mountPoint = pb.Cloud.NtripCasters[0].Mountpoint;
                }
                c.threshold2drms = (UInt16)(pb.Cloud.GpsWarning.Threshold);
                c.thresholdUnits = (threshold_unit_e)(pb.Cloud.GpsWarning.Units - 1);
                c.preventLogging = pb.Cloud.GpsWarning.PreventLogging;
				c.vmmapRegionUrl = pb.Cloud.CloudDespatchServerUrl;
				// GSM, UMTS and LTE map to 2G, 3G and 4G; any other value, including an unknown
				// one, becomes RAT_NONE.
				switch (pb.Cloud.Cellular.Rats)
				{
					case CellRats.CellRatsGsm:
						c.rat = radio_access_technology_e.RAT_2G;
						break;

					case CellRats.CellRatsGsmUmts:
						c.rat = radio_access_technology_e.RAT_2G_3G;
						break;

					case CellRats.CellRatsUmts:
						c.rat = radio_access_technology_e.RAT_3G;
						break;

					case CellRats.CellRatsLte:
						c.rat = radio_access_technology_e.RAT_4G;
						break;

					case CellRats.CellRatsGsmUmtsLte:
						c.rat = radio_access_technology_e.RAT_2G_3G_4G;
						break;

					case CellRats.CellRatsGsmLte:
						c.rat = radio_access_technology_e.RAT_2G_4G;
						break;

					case CellRats.CellRatsUmtsLte:
						c.rat = radio_access_technology_e.RAT_3G_4G;
						break;

					default:
						c.rat = radio_access_technology_e.RAT_NONE;
						break;
				}

                // Every menu flag is cleared first so only datums listed in the message end up
                // ticked.
                valueOptions[0].Setting = "";
                for (int i = 0; i < valueOptions[0].subMenuItems.Count; i ++)
                {
                    valueOptions[0].subMenuItems[i].OnMenu = false;
                }

                 // Datums are matched by WKID; a WKID not present in the menu is skipped.
                 foreach (DatumInfo datumInfo in pb.Cloud.Datums)
                {
                    for (int i = 0; i < valueOptions[0].subMenuItems.Count; i++)
                    {
                        if (datumInfo.Wkid == valueOptions[0].subMenuItems[i].wkid)
                        {
                            valueOptions[0].subMenuItems[i].OnMenu = true;
                            break;
                        }
                    }
                }

                // DefaultDatum holds a menu position, not a WKID: 0xFFFF selects entry 0, the
                // heading, and position n selects entry n + 1, so 2 selects cboxItems[3]. Results
                // past subMenuItems.Count fall back to 0.
                UInt16 wkid = (UInt16)(pb.Cloud.DefaultDatum);
                int j;
                if (wkid == 0xffff)
                {
                    j = 0;
                }
                else
                {
                    j = wkid + 1;
                }

                if (j < 0 || j > valueOptions[0].subMenuItems.Count)
                {
                    j = 0;
                }
                valueOptions[0].Setting = valueOptions[0].cboxItems[j];
            }
            return c;
        }
        /// <summary>
        /// Builds a protobuf message from settings plus the datum menu state in valueOptions[0],
        /// adding 1 to each enum so local value 0 becomes protobuf value 1.
        /// </summary>
        public Vloc3CloudCfg ToPB(CloudSettings settings)
        {
            Vloc3CloudCfg pb = new Vloc3CloudCfg() { Cloud=new Vloc3Cloud() };
            CellSettings cellSettings = new CellSettings()
            {
                AccessPointName = settings.apn,
                Authentication = (CellAuth)((uint)settings.networkAuthentication + 1),
                Username = settings.networkUsername,
                Password = settings.networkPassword,
                HomeProtocol = (CellIp)((uint)settings.apn_protocol + 1),
                RoamingProtocol = (CellIp)((uint)settings.apn_roaming_protocol + 1)
            };
            pb.Cloud.Cellular = cellSettings;

            pb.Cloud.NtripCasters.Clear();
            // A caster entry is written only when both a nonzero port and an address are set;
            // otherwise the list stays empty and FromPB leaves the caster fields blank.
            if (settings.casterPort != 0 && !string.IsNullOrEmpty(settings.casterAddress))
            {
                NtripCaster ntrip = new NtripCaster()
                {
                    Username = settings.casterUsername,
                    Password = settings.casterPassword,
                    Address = settings.casterAddress,
                    Port = settings.casterPort,
                    Mountpoint = settings.mountPoint
                };
                pb.Cloud.NtripCasters.Add(ntrip);
            }
            GpsWarning gpsWarning = new GpsWarning()
            {
                Threshold = settings.threshold2drms,
                Units = (Units)((uint)settings.thresholdUnits + 1),
                PreventLogging = settings.preventLogging
            };
            pb.Cloud.GpsWarning = gpsWarning;

			pb.Cloud.CloudDespatchServerUrl = settings.vmmapRegionUrl;

            // Every ticked menu datum is listed with its WKID and title, in menu order.
            pb.Cloud.Datums.Clear();
            for (int i = 0; i < valueOptions[0].subMenuItems.Count; i ++)
            {
                if (valueOptions[0].subMenuItems[i].OnMenu == true)
                {
                    uint wkid = valueOptions[0].subMenuItems[i].wkid;
                    string title_str = valueOptions[0].subMenuItems[i].subMenuItem;

                    DatumInfo datum = new DatumInfo()
                    {
                        Wkid = wkid,
                        Title = title_str,
                    };
                    pb.Cloud.Datums.Add(datum);
                }
            }

            
            UInt32 defaultItem;

            defaultItem = 0xFFFF;
            // Inverse of FromPB's default handling: the Setting's position in cboxItems minus 1,
            // with position 0 (the heading) or a Setting that isn't found (-1) stored as 0xFFFF;
            // position 3 gives 2.
            int index = Array.IndexOf(valueOptions[0].cboxItems.ToArray(), valueOptions[0].Setting);
            if (index > 0)
                defaultItem = (UInt16)(index - 1);          // -1 for RTK inserted item

            pb.Cloud.DefaultDatum = defaultItem;
            // RAT_NONE is sent as CellRatsUnknown, which FromPB reads back as RAT_NONE.
            switch (settings.rat)
			{
				case radio_access_technology_e.RAT_2G:
					pb.Cloud.Cellular.Rats = CellRats.CellRatsGsm;
					break;

				case radio_access_technology_e.RAT_2G_3G:
					pb.Cloud.Cellular.Rats = CellRats.CellRatsGsmUmts;
					break;

				case radio_access_technology_e.RAT_3G:
					pb.Cloud.Cellular.Rats = CellRats.CellRatsUmts;
					break;

				case radio_access_technology_e.RAT_4G:
					pb.Cloud.Cellular.Rats = CellRats.CellRatsLte;
					break;

				case radio_access_technology_e.RAT_2G_3G_4G:
					pb.Cloud.Cellular.Rats = CellRats.CellRatsGsmUmtsLte;
					break;

				case radio_access_technology_e.RAT_2G_4G:
					pb.Cloud.Cellular.Rats = CellRats.CellRatsGsmLte;
					break;

				case radio_access_technology_e.RAT_3G_4G:
					pb.Cloud.Cellular.Rats = CellRats.CellRatsUmtsLte;
					break;

				case radio_access_technology_e.RAT_NONE:
					pb.Cloud.Cellular.Rats = CellRats.CellRatsUnknown;
					break;
			}

			return pb;
        }

        /// <summary>
        /// Takes the settings from the controls without storing them in theCloudSettings.
        /// </summary>
        public Vloc3CloudCfg ToPB()
        {
            CloudSettings cloudSettings = LoadSettingsFromUI();
            return ToPB(cloudSettings);
        }

        /// <summary>
        /// Applies a wrapped config in order: settings and datum menu through FromPB, lock state
        /// through the base tab, then the controls.
        /// </summary>
        public void SetPB(Mloc3Cloud cfg)
        {
            theCloudSettings = FromPB(cfg.CloudConfig);
            this.SetLockStatus(cfg.Lockout);
            this.LoadUIFromSettings(theCloudSettings);
        }
        /// <summary>
        /// Wraps the current control state and lock status; theCloudSettings is not updated.
        /// </summary>
        public Mloc3Cloud GetPB()
        {
            return new Mloc3Cloud()
            {
                CloudConfig = this.ToPB(),
                Lockout = GetLockStatus()
            };
        }

		/// <summary>
		/// Reads a NUL-terminated string of at most 60 characters from dataArray at idx; a first
		/// byte of 0xFF gives an empty string, and each byte becomes one char, so bytes above 127
		/// map to Latin-1 code points.
		/// </summary>
		private string decodeString(int idx)
        {
            StringBuilder sb = new StringBuilder();

            int stringLen = MAX_CLOUD_STRING_LENGTH;
            if (dataArray[idx] != 0xFF)
            {
                char ch;
                while ((ch = (char)dataArray[idx++]) != 0 && stringLen > 0)
                {
                    sb.Append(ch);
                    stringLen--;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the legacy layout after the two header bytes; every string takes a full 60-byte
        /// slot whatever its length, so offsets are fixed: apn 2, caster address 62, caster
        /// username 122, caster password 182, port 242, authentication 244, network username 248,
        /// network password 308, threshold 368, units 370, logging flag 374, home protocol 375,
        /// roaming protocol 379, region URL 383.
        /// </summary>
        public CloudSettings FromByteArray()
        {
            CloudSettings settings = new CloudSettings();

			int idx = 2 ;		// offset for file version
			int stringLen = MAX_CLOUD_STRING_LENGTH;

			settings.apn = decodeString(idx);
			idx += stringLen;

			settings.casterAddress = decodeString(idx);
			idx += stringLen;

			settings.casterUsername = decodeString(idx);
			idx += stringLen;

			settings.casterPassword = decodeString(idx);
			idx += stringLen;

			// BitConverter follows the host byte order, matching the GetBytes calls in
			// ToByteArray.
			settings.casterPort = BitConverter.ToUInt16(dataArray, idx);
			idx += sizeof(UInt16);

			settings.networkAuthentication = (ubc_auth_e)BitConverter.ToUInt32(dataArray, idx);
			idx += sizeof(UInt32);

			settings.networkUsername = decodeString(idx);
			idx += stringLen;

			settings.networkPassword = decodeString(idx);
			idx += stringLen;

			settings.threshold2drms = BitConverter.ToUInt16(dataArray, idx);
			idx += sizeof(UInt16);

			settings.thresholdUnits = (threshold_unit_e)BitConverter.ToUInt32(dataArray, idx);
			idx += sizeof(UInt32);

			// The byte holds whether logging is allowed, the reverse of preventLogging; any
			// nonzero byte reads as true.
			bool loggingAllowed = BitConverter.ToBoolean(dataArray, idx);
			idx += 1;

			settings.preventLogging = !loggingAllowed;

			settings.apn_protocol = (apn_protocol_e)BitConverter.ToUInt32(dataArray, idx);
			idx += sizeof(UInt32);

			settings.apn_roaming_protocol = (apn_protocol_e)BitConverter.ToUInt32(dataArray, idx);
			idx += sizeof(UInt32);

			// this is the URL, not the ID
            settings.vmmapRegionUrl = decodeString(idx);
            idx += stringLen;

            return settings;
        }

        private string nullTerminate(string str)
        {
            return str + "\0";
        }

        /// <summary>
        /// Writes settings into dataArray at the same fixed offsets FromByteArray reads, then sets
        /// bytes 0 and 1. Only each string and its NUL are written, so bytes left in a slot from
        /// earlier data remain after the terminator; a null string becomes just the terminator,
        /// since concatenating null with "\0" yields "\0".
        /// </summary>
        public void ToByteArray(CloudSettings settings)
        {
            int idx = 2;
            int stringLen = MAX_CLOUD_STRING_LENGTH;

            // An exception in any step skips the remaining fields, but the two header bytes below
            // are still written.
            try
            {
            	// Write fields with null-termination.
            	string str = nullTerminate(settings.apn); 			
            	// Writes str.Length bytes; characters outside ASCII are encoded as '?'.
            	System.Text.Encoding.ASCII.GetBytes(str, 0, str.Length, dataArray, idx);
            	idx += stringLen;

            	str = nullTerminate(settings.casterAddress);
            	System.Text.Encoding.ASCII.GetBytes(str, 0, str.Length, dataArray, idx);
            	idx += stringLen;

            	str = nullTerminate(settings.casterUsername);
            	System.Text.Encoding.ASCII.GetBytes(str, 0, str.Length, dataArray, idx);
            	idx += stringLen;

            	str = nullTerminate(settings.casterPassword);			
            	System.Text.Encoding.ASCII.GetBytes(str, 0, str.Length, dataArray, idx);
            	idx += stringLen;
            
            	UInt16 uint16Value;
            	try 
            	{ uint16Value = Convert.ToUInt16(settings.casterPort); }
                catch (Exception )
                { uint16Value = 0; }
            	// Port as two bytes in host byte order, read back by BitConverter.ToUInt16.
            	Array.Copy(BitConverter.GetBytes(uint16Value), 0, dataArray, idx, sizeof(UInt16));
            	idx += sizeof(UInt16);

            	UInt32 uint32Value;
            	try
            	{ uint32Value = Convert.ToUInt32(settings.networkAuthentication); }
            	catch (Exception )
            	{ uint32Value = 0; }
            	Array.Copy(BitConverter.GetBytes(uint32Value), 0, dataArray, idx, sizeof(UInt32));
				idx += sizeof(UInt32);
            
            	str = nullTerminate(settings.networkUsername);
            	System.Text.Encoding.ASCII.GetBytes(str, 0, str.Length, dataArray, idx);
            	idx += stringLen;

            	str = nullTerminate(settings.networkPassword); 			
            	System.Text.Encoding.ASCII.GetBytes(str, 0, str.Length, dataArray, idx);
            	idx += stringLen;

            	try
            	{ uint16Value = Convert.ToUInt16(settings.threshold2drms); }
            	catch (Exception )
            	{ uint16Value = 0; }
            	Array.Copy(BitConverter.GetBytes(uint16Value), 0, dataArray, idx, sizeof(UInt16));
            	idx += sizeof(UInt16);
            
            	try
            	{ uint32Value = Convert.ToUInt32(settings.thresholdUnits); }
            	catch (Exception )
            	{ uint32Value = 0; }
            	Array.Copy(BitConverter.GetBytes(uint32Value), 0, dataArray, idx, sizeof(UInt32));
            	idx += sizeof(UInt32);
            
            	// Stores the inverse of preventLogging as a single 0 or 1 byte.
            	Array.Copy(BitConverter.GetBytes(!settings.preventLogging), 0, dataArray, idx, 1);
            	idx += 1;            

            	try
            	{ uint32Value = Convert.ToUInt32(settings.apn_protocol); }
            	catch (Exception )
            	{ uint32Value = 0; }
            	Array.Copy(BitConverter.GetBytes(uint32Value), 0, dataArray, idx, sizeof(UInt32));
            	idx += sizeof(UInt32);

            	try
            	{ uint32Value = Convert.ToUInt32(settings.apn_roaming_protocol); }
            	catch (Exception )
            	{ uint32Value = 0; }
            	Array.Copy(BitConverter.GetBytes(uint32Value), 0, dataArray, idx, sizeof(UInt32));
            	idx += sizeof(UInt32);

				// this is the URL, not the ID
            	str = nullTerminate(settings.vmmapRegionUrl);
            	System.Text.Encoding.ASCII.GetBytes(str, 0, str.Length, dataArray, idx);
            	idx += stringLen;
            }
            catch (Exception )
            { }

			// Bytes 0 and 1 get 0xFE and 0xFF whatever happened to the field writes above.
			dataArray[0] = 0xFE;
			dataArray[1] = 0xFF;
        }

        /// <summary>
        /// Reads the legacy datum block and reapplies it to valueOptions[0]: every menu flag is
        /// cleared, datums whose WKID matches a menu entry are ticked, and Setting picks the
        /// default entry. A stored count above MAX_DATUM_COUNT returns right after clearing,
        /// leaving no ticks and an empty Setting.
        /// </summary>
        private void UnpackDatum()
        {
            int i = DATUM_OFFSET;
            UInt32 numDatums;
            StringBuilder currentName = new StringBuilder();
            string[] strArrayDatumNames = new string[MAX_DATUM_COUNT];
            valueOptions[0].Setting = "";
            int j;
            UInt16 defaultItem;

            for (j = 0; j < valueOptions[0].subMenuItems.Count; j++)
            {
                valueOptions[0].subMenuItems[j].OnMenu = false;
            }

            // Count is two little-endian bytes: 0x03 then 0x00 gives 3.
            numDatums = (UInt32)(dataArray[i] + (dataArray[i + 1] << 8));
            if (numDatums > MAX_DATUM_COUNT)
                return;

            i = DATUM_OFFSET + 2;
            // Default index follows the same rule as FromPB: 0xFFFF chooses heading entry 0, n
            // chooses entry n + 1.
            defaultItem = (UInt16)(dataArray[i] + (dataArray[i + 1] << 8));
            if (defaultItem == 0xffff)
            {
                j = 0;
            }
            else
            {
                j = defaultItem + 1;
            }
            if (j < 0 || j > valueOptions[0].subMenuItems.Count)
            {
                j = 0;
            }

            // Names start after the 4-byte WKID list; with 3 datums that is DATUM_OFFSET + 16. The
            // list ends at a zero byte where a name would start.
            i = DATUM_OFFSET + 4 + 4 * (int)numDatums;
            int k = 0;
            while (dataArray[i] != 0)
            {
                char ch;
                while ((ch = (char)dataArray[i++]) != 0)
                {
                    currentName.Append(ch);
                }
                strArrayDatumNames[k++] = currentName.ToString();
                currentName.Remove(0, currentName.Length);
            }

            i = DATUM_OFFSET + 4;
            List<EPSGtable.DatumItem> datumList = new List<EPSGtable.DatumItem>();

            for (int l = 0; l < numDatums; l++)
            {
                UInt32 wkid;
                // WKIDs are 4 bytes, least significant first.
                wkid = (UInt32)dataArray[i] + (UInt32)(dataArray[i+1]<<8) + (UInt32)(dataArray[i+2] << 16)+ (UInt32)(dataArray[i+3] << 24);
                i += 4;
                EPSGtable.DatumItem datumItem = new EPSGtable.DatumItem(strArrayDatumNames[l], wkid, "");
                datumList.Add(datumItem);
            }
            // Only the WKID decides which menu entries are ticked; the names read above play no
            // part in matching.
            foreach (EPSGtable.DatumItem item in datumList)
            {
                for (int l = 0; l < valueOptions[0].subMenuItems.Count; l ++)
                {
                    if (item.wkid == valueOptions[0].subMenuItems[l].wkid)
                    {
                        valueOptions[0].subMenuItems[l].OnMenu = true;
                        break;
                    }
                }
            }
            valueOptions[0].Setting = valueOptions[0].cboxItems[j];
            return;

        }

        /// <summary>
        /// Writes the datum block in UnpackDatum's format: the default index, the WKIDs of ticked
        /// menu entries, their names each ending in NUL, an extra NUL, and lastly the count at
        /// DATUM_OFFSET, which is only known after the loop.
        /// </summary>
        private void PackDatum()
        {
            int j = 0;
            string[] strArrayDatumNames = new string[MAX_DATUM_COUNT];
            int i = DATUM_OFFSET+2;
            
            UInt16 defaultItem;

            defaultItem = 0xFFFF;
            // Same default-index rule as ToPB: 0xFFFF unless an entry after the heading is chosen.
            int index = Array.IndexOf(valueOptions[0].cboxItems.ToArray(), valueOptions[0].Setting);
            if (index > 0)
                defaultItem = (UInt16)(index - 1);          // -1 for RTK inserted item

            dataArray[i++] = (byte)(defaultItem & 0xff);
            dataArray[i++] = (byte)((defaultItem >> 8) & 0xff);

            for (int l = 0; l < valueOptions[0].subMenuItems.Count; l ++)
            {
                if (valueOptions[0].subMenuItems[l].OnMenu == true)
                {
                    UInt32 wkid = valueOptions[0].subMenuItems[l].wkid;
                    dataArray[i++] = (byte)(wkid & 0xff);
                    dataArray[i++] = (byte)((wkid >> 8) & 0xff);
                    dataArray[i++] = (byte)((wkid >> 16) & 0xff);
                    dataArray[i++] = (byte)((wkid >> 24) & 0xff);

                    strArrayDatumNames[j] = valueOptions[0].subMenuItems[l].subMenuItem;
                    j++;
                }
            }

            for (int l = 0; l < j; l++)
            {
                string name = strArrayDatumNames[l];
                for (int k = 0; k < name.Length; k++)
                {
                    char ch = name[k];
                    // Each char keeps only its low byte.
                    dataArray[i++] = (byte)ch;
                }
                dataArray[i++] = 0;
            }
            // An empty name marks the end of the name list for UnpackDatum.
            dataArray[i++] = 0;
            dataArray[DATUM_OFFSET] = (byte)(j & 0xff);
            dataArray[DATUM_OFFSET + 1] = (byte)((j >> 8) & 0xff);

        }
        #region Event Handlers

		/// <summary>
		/// The change handlers only mark the file dirty; values are read from the controls when
		/// PackData or ToPB runs.
		/// </summary>
		private void txtApn_TextChanged(object sender, TextChangedEventArgs e)
		{
			AppManager.FileDirty = true;
		}

		private void txtUsername_TextChanged(object sender, TextChangedEventArgs e)
		{
			AppManager.FileDirty = true;
		}

		private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
		{
			AppManager.FileDirty = true;
		}

		private void txtCasterAddr_TextChanged(object sender, TextChangedEventArgs e)
		{
			AppManager.FileDirty = true;
		}

		private void numCasterPort_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			AppManager.FileDirty = true;
		}

		private void numThreshold_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			AppManager.FileDirty = true;
		}

        /// <summary>
        /// Network user and password boxes are enabled only when an authentication type other than
        /// None (index 0) is chosen.
        /// </summary>
        private void cboxAuthenication_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			AppManager.FileDirty = true;
            if (cboxAuthenication.SelectedIndex == 0)
                this.txtNetworkUser.IsEnabled = this.txtNetworkPass.IsEnabled = false;
            else
                this.txtNetworkUser.IsEnabled = this.txtNetworkPass.IsEnabled = true;
        }

        private void cboxApnProtocol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			AppManager.FileDirty = true;
        }

        private void cboxApnRoamingProtocol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			AppManager.FileDirty = true;
        }

        private void cboxThresholdUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			AppManager.FileDirty = true;
        }

        private void txtNetworkUser_TextChanged(object sender, TextChangedEventArgs e)
        {
			AppManager.FileDirty = true;
		}

		private void txtNetworkPass_PasswordChanged(object sender, RoutedEventArgs e)
        {
			AppManager.FileDirty = true;
		}

		private void cboxVmMapRegion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			AppManager.FileDirty = true;
		}
        #endregion // Event Handlers

        private void tickPreventLogging_Click(object sender, RoutedEventArgs e)
        {
			AppManager.FileDirty = true;
		}

        /// <summary>
        /// Toggles the details pane of the grid row holding the clicked button and swaps the button
        /// icon to match the new state.
        /// </summary>
        private void HandleExpandCollapseForRow(object sender, System.Windows.RoutedEventArgs e)
        {
            Button button = (Button)sender;
            DataGridRow row = DataGridRow.GetRowContainingElement(button);
            Image image;

            if (button != null)
            {
                if (row.DetailsVisibility == Visibility.Collapsed)
                {
                    row.DetailsVisibility = System.Windows.Visibility.Visible;
                    image = new Image();
                    image.Source = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Expand Arrow-16.png"));
                    button.Content = image;
                }
                else
                {
                    row.DetailsVisibility = System.Windows.Visibility.Collapsed;
                    image = new Image();
                    image.Source = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/Forward-16.png"));
                    button.Content = image;
                }
            }
        }

        /// <summary>
        /// The tooltip shows the row's WKID; row_index + 1 skips the heading entry at
        /// datumItems[0].
        /// </summary>
        private void dgDetails_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            int row_index;

            if (e.Row != null)
            {
                row_index = e.Row.GetIndex();
                e.Row.ToolTip = "WKID: " + datumItems[row_index + 1].wkid.ToString();
            }
        }

        /// <summary>
        /// While the pointer is over the icon, the password is copied into a plain text box shown
        /// in place of the password box; Image_MouseLeave swaps back and refocuses the password
        /// box.
        /// </summary>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            txtHidePassword.Text = txtPassword.Password;
            txtPassword.Visibility = System.Windows.Visibility.Hidden;
            txtHidePassword.Visibility = System.Windows.Visibility.Visible;
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            txtPassword.Visibility = System.Windows.Visibility.Visible;
            txtHidePassword.Visibility = System.Windows.Visibility.Hidden;
            txtPassword.Focus();
        }

        /// <summary>
        /// Same reveal behavior for the network password, undone by Image_MouseLeaveNetworkPass.
        /// </summary>
        private void Image_MouseEnterNetworkPass(object sender, MouseEventArgs e)
        {
            txtHideNetworkPass.Text = txtNetworkPass.Password;
            txtNetworkPass.Visibility = System.Windows.Visibility.Hidden;
            txtHideNetworkPass.Visibility = System.Windows.Visibility.Visible;
        }

        private void Image_MouseLeaveNetworkPass(object sender, MouseEventArgs e)
        {
            txtNetworkPass.Visibility = System.Windows.Visibility.Visible;
            txtHideNetworkPass.Visibility = System.Windows.Visibility.Hidden;
            txtNetworkPass.Focus();
        }

		/// <summary>
		/// The RAT tick boxes only mark the file dirty here; getRAT reads their state when settings
		/// are built.
		/// </summary>
		private void tickRat2G_Click(object sender, RoutedEventArgs e)
		{
			AppManager.FileDirty = true;
		}

		private void tickRat3G_Click(object sender, RoutedEventArgs e)
		{
			AppManager.FileDirty = true;
		}

		private void tickRat4G_Click(object sender, RoutedEventArgs e)
		{
			AppManager.FileDirty = true;
		}

	}
}
