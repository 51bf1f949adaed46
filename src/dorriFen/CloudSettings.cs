/*
 * Holds the wireless network, caster and miscellaneous cloud settings as public mutable fields;
 * the enum types come from CloudSettingsTab through the static using. The parameterless
 * constructor leaves every field at its type default, so strings are null, while the five-argument
 * constructor fills every field.
 */
using System.Windows;
using System.Windows.Controls;
using static dorriFen.CloudSettingsTab;

namespace dorriFen
{
    public class CloudSettings
    {
        // Wireless network settings
        public string apn;

        public ubc_auth_e networkAuthentication;

        public string networkUsername;

        public string networkPassword;

        // Caster settings
        public string casterAddress;

        public ushort casterPort;

        public string casterUsername;

        public string casterPassword;

        // Misc settings
        public ushort threshold2drms;

        public threshold_unit_e thresholdUnits;

        public bool preventLogging;
        public apn_protocol_e apn_protocol;
        public apn_protocol_e apn_roaming_protocol;
        public string mountPoint;

        public string vmmapRegionUrl;

        public radio_access_technology_e rat;

        public CloudSettings()
        {
        }

        /// <summary>
        /// Only the APN and caster values come from arguments, and the network credentials are left
        /// empty, not null.
        /// </summary>
        public CloudSettings(string apn, string casterAddr, ushort casterPort, string username, string password)
        {
            this.apn = apn;
            this.casterAddress = casterAddr;
            this.casterPort = casterPort;
            this.casterUsername = username;
            this.casterPassword = password;
            networkAuthentication = ubc_auth_e.UBC_AUTH_TYPE_NO_AUTH;
            networkUsername = "";
            networkPassword = "";
            // Defaults: zero threshold in centimetres, logging allowed, IPv4 for home and roaming
            // APN, no radio access technology.
            threshold2drms = 0;
            thresholdUnits = threshold_unit_e.THRESHOLD_UNIT_CM;
            preventLogging = false;
            apn_protocol = apn_protocol_e.APN_PROTOCOL_IPV4;
            apn_roaming_protocol = apn_protocol_e.APN_PROTOCOL_IPV4;
            vmmapRegionUrl = "";
            rat = radio_access_technology_e.RAT_NONE;
            mountPoint = "";
        }
    }
}
