/*
 * Declares protobuf-net messages for device authentication, survey creation and walk-back point
 * retrieval. AuthRequest reports the locator's serial number, sender type, variant, version and
 * build. It also reports the models, versions and identifiers of its cell, Bluetooth/Wi-Fi, GNSS
 * and transmitter modules, plus a list of ConfigInfo. AuthResponse returns an error code, lock
 * states, survey, data, check and config endpoints, tokens and a list of config updates.
 * SurveyCreate describes a new survey and its ticket, and SurveyCreateResponse answers with a
 * survey id. SurveyDataResponse returns a survey data id, and WalkBackRequest and WalkBackResponse
 * exchange a serial number for a list of points.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;
#pragma warning disable CA2225

namespace MyLocator3;

[ProtoContract]
public class AuthRequest : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// The serial number uses the same empty-string default as the serial fields of SurveyCreate
    /// and WalkBackRequest, so an unset serial adds nothing to the message.
    /// </summary>
    [ProtoMember(1, IsRequired = false, Name = @"serial_number")]
    [DefaultValue("")]
    public string SerialNumber { get; set; } = "";

    [ProtoMember(2, IsRequired = false, Name = @"sender_type")]
    public RequestSenderType SenderType { get; set; }

    [ProtoMember(3, IsRequired = false, Name = @"variant")]
    public Variant Variant { get; set; }

    /// <summary>
    /// Major and minor versions are separate unsigned fields 4 and 5, and the build number is field
    /// 19. A version part of 0 is not written and reads back as 0.
    /// </summary>
    [ProtoMember(4, IsRequired = false, Name = @"locator_major_version")]
    public uint LocatorMajorVersion { get; set; }

    [ProtoMember(5, IsRequired = false, Name = @"locator_minor_version")]
    public uint LocatorMinorVersion { get; set; }

    /// <summary>
    /// These members are declared here but numbered 19 to 21. protobuf-net writes members in
    /// field-number order, not declaration order, so these follow field 18 on the wire. The
    /// numbers, not the position in the class, define compatibility.
    /// </summary>
    [ProtoMember(19, IsRequired = false, Name = @"locator_build_number")]
    public uint LocatorBuildNumber { get; set; }

    [ProtoMember(20, IsRequired = false, Name = @"locator_build_type")]
    public BuildType LocatorBuildType { get; set; }

    /// <summary>
    /// This shares its name with AuthResponse.ResendStartTime, but it is field 21 here and field 18
    /// there. Field numbers are scoped to each message, so the two must be matched by name, not by
    /// number.
    /// </summary>
    [ProtoMember(21, IsRequired = false, Name = @"resend_start_time")]
    public ulong ResendStartTime { get; set; }

    /// <summary>
    /// Each module model, version and identifier is plain text that defaults to "", so an unset
    /// value adds nothing to the serialized request.
    /// </summary>
    [ProtoMember(6, IsRequired = false, Name = @"cell_model")]
    [DefaultValue("")]
    public string CellModel { get; set; } = "";

    [ProtoMember(7, IsRequired = false, Name = @"cell_version")]
    [DefaultValue("")]
    public string CellVersion { get; set; } = "";

    [ProtoMember(8, IsRequired = false, Name = @"cell_imei")]
    [DefaultValue("")]
    public string CellImei { get; set; } = "";

    [ProtoMember(9, IsRequired = false, Name = @"sim_iccid")]
    [DefaultValue("")]
    public string SimIccid { get; set; } = "";

    [ProtoMember(10, IsRequired = false, Name = @"bt_wifi_model")]
    [DefaultValue("")]
    public string BtWifiModel { get; set; } = "";

    [ProtoMember(11, IsRequired = false, Name = @"bt_wifi_version")]
    [DefaultValue("")]
    public string BtWifiVersion { get; set; } = "";

    [ProtoMember(12, IsRequired = false, Name = @"gnss_model")]
    [DefaultValue("")]
    public string GnssModel { get; set; } = "";

    [ProtoMember(13, IsRequired = false, Name = @"gnss_version")]
    [DefaultValue("")]
    public string GnssVersion { get; set; } = "";

    [ProtoMember(14, IsRequired = false, Name = @"tx_link_model")]
    [DefaultValue("")]
    public string TxLinkModel { get; set; } = "";

    [ProtoMember(15, IsRequired = false, Name = @"tx_link_version")]
    [DefaultValue("")]
    public string TxLinkVersion { get; set; } = "";

    [ProtoMember(16, IsRequired = false, Name = @"tx_serial_number")]
    [DefaultValue("")]
    public string TxSerialNumber { get; set; } = "";

    [ProtoMember(17, IsRequired = false, Name = @"tx_mac_address")]
    [DefaultValue("")]
    public string TxMacAddress { get; set; } = "";

    /// <summary>
    /// Repeated field 18 fills this existing list in wire order. It holds the same ConfigInfo type
    /// as ConfigRequest.Updates and AuthResponse.ConfigUpdates.
    /// </summary>
    [ProtoMember(18, Name = @"config_info")]
    public List<ConfigInfo> ConfigInfoes { get; } = new();

}

[ProtoContract]
public class AuthResponse : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, IsRequired = false, Name = @"error")]
    public ErrorCode Error { get; set; }

    /// <summary>
    /// Fields 11, 13, 14 and 18 are declared ahead of the string fields 2 to 10. They are still
    /// written in number order, so the class layout says nothing about the wire layout.
    /// </summary>
    [ProtoMember(11, IsRequired = false, Name = @"locator_lock")]
    public Lock LocatorLock { get; set; }

    [ProtoMember(13, IsRequired = false, Name = @"tx_lock")]
    public Lock TxLock { get; set; }

    /// <summary>
    /// Unsigned, so it cannot hold a negative count. Zero is not written and reads back as 0 when
    /// absent.
    /// </summary>
    [ProtoMember(14, IsRequired = false, Name = @"tx_unlock_seconds")]
    public uint TxUnlockSeconds { get; set; }

    [ProtoMember(18, IsRequired = false, Name = @"resend_start_time")]
    public ulong ResendStartTime { get; set; }

    /// <summary>
    /// Survey URL.
    /// </summary>
    [ProtoMember(2, IsRequired = false, Name = @"survey_url")]
    [DefaultValue("")]
    public string SurveyUrl { get; set; } = "";

    /// <summary>
    /// Survey path.
    /// </summary>
    [ProtoMember(3, IsRequired = false, Name = @"survey_path")]
    [DefaultValue("")]
    public string SurveyPath { get; set; } = "";

    /// <summary>
    /// Survey data URL.
    /// </summary>
    [ProtoMember(4, IsRequired = false, Name = @"survey_data_url")]
    [DefaultValue("")]
    public string SurveyDataUrl { get; set; } = "";

    /// <summary>
    /// Survey data path.
    /// </summary>
    [ProtoMember(5, IsRequired = false, Name = @"survey_data_path")]
    [DefaultValue("")]
    public string SurveyDataPath { get; set; } = "";

    /// <summary>
    /// Survey check URL.
    /// </summary>
    [ProtoMember(6, IsRequired = false, Name = @"survey_check_url")]
    [DefaultValue("")]
    public string SurveyCheckUrl { get; set; } = "";

    /// <summary>
    /// Survey check path.
    /// </summary>
    [ProtoMember(7, IsRequired = false, Name = @"survey_check_path")]
    [DefaultValue("")]
    public string SurveyCheckPath { get; set; } = "";

    /// <summary>
    /// Auth token required by front-end.
    /// </summary>
    [ProtoMember(8, IsRequired = false, Name = @"auth_token")]
    [DefaultValue("")]
    public string AuthToken { get; set; } = "";

    /// <summary>
    /// Walk back path.
    /// </summary>
    [ProtoMember(9, IsRequired = false, Name = @"walk_back_path")]
    [DefaultValue("")]
    public string WalkBackPath { get; set; } = "";

    /// <summary>
    /// Auth token required by back-end.
    /// </summary>
    [ProtoMember(10, IsRequired = false, Name = @"back_end_auth_token")]
    [DefaultValue("")]
    public string BackEndAuthToken { get; set; } = "";

    /// <summary>
    /// Locked message.
    /// </summary>
    [ProtoMember(12, IsRequired = false, Name = @"locked_message")]
    [DefaultValue("")]
    public string LockedMessage { get; set; } = "";

    /// <summary>
    /// Config URL.
    /// </summary>
    [ProtoMember(15, IsRequired = false, Name = @"config_url")]
    [DefaultValue("")]
    public string ConfigUrl { get; set; } = "";

    /// <summary>
    /// Config path.
    /// </summary>
    [ProtoMember(16, IsRequired = false, Name = @"config_path")]
    [DefaultValue("")]
    public string ConfigPath { get; set; } = "";

    /// <summary>
    /// A get-only list filled from repeated field 17. It holds ConfigInfo entries, the same type
    /// the request sends as field 18.
    /// </summary>
    [ProtoMember(17, Name = @"config_updates")]
    public List<ConfigInfo> ConfigUpdates { get; } = new();
}

[ProtoContract]
public class SurveyCreate : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, IsRequired = false, Name = @"serial_number")]
    [DefaultValue("")]
    public string SerialNumber { get; set; } = "";

    [ProtoMember(2, IsRequired = false, Name = @"survey_uuid")]
    [DefaultValue("")]
    public string SurveyUuid { get; set; } = "";

    [ProtoMember(3, IsRequired = false, Name = @"utility_type")]
    public UtilType UtilityType { get; set; }

    [ProtoMember(4, IsRequired = false, Name = @"sender_type")]
    public RequestSenderType SenderType { get; set; }

    /// <summary>
    /// Ticket type identifies whether it is a one-call, screening, 
    /// materials count or none (not required)
    /// </summary>
    [ProtoMember(5, IsRequired = false, Name = @"ticket_type")]
    public TicketType TicketType { get; set; }

    /// <summary>
    /// Internal Ticket Id for use when multiple tickets exist in same instance 
    /// Eg. may be internal assigned Id or added one call number
    /// </summary>
    [ProtoMember(6, IsRequired = false, Name = @"ticket_id")]
    public long TicketId { get; set; }

    /// <summary>
    /// Ticket Number for use in presentation output if different to TicketId 
    /// Eg. may be one call number
    /// </summary>
	[ProtoMember(7, IsRequired = false, Name = @"ticket_number")]
    [DefaultValue("")]
    public string TicketNumber { get; set; } = "";

    /// <summary>
    /// Kept as a string, unlike the numeric TicketId and LocateId.
    /// </summary>
    [ProtoMember(8, IsRequired = false, Name = @"employee_id")]
    [DefaultValue("")]
    public string EmployeeId { get; set; } = "";

    /// <summary>
    /// Numbering jumps from 8 to 10. No member has field number 9, so a field 9 sent by a peer is
    /// kept in the extension object rather than mapped to a property.
    /// </summary>
    [ProtoMember(10, IsRequired = false, Name = @"locate_id")]
    public long LocateId { get; set; }

    [ProtoMember(11, IsRequired = false, Name = @"locate_name")]
    [DefaultValue("")]
    public string LocateName { get; set; } = "";

    [ProtoMember(12, IsRequired = false, Name = @"customer_code")]
    [DefaultValue("")]
    public string CustomerCode { get; set; } = "";

    /// <summary>
    /// Zero is the default and is not written, so the receiver cannot tell a missing field from an
    /// explicit 0.
    /// </summary>
    [ProtoMember(13, IsRequired = false, Name = @"created")]
    public ulong Created { get; set; }
}

[ProtoContract]
public class SurveyCreateResponse : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, IsRequired = false, Name = @"error")]
    public ErrorCode Error { get; set; }

    /// <summary>
    /// An absent field 2 reads back as a SurveyId of 0, the implicit default.
    /// </summary>
    [ProtoMember(2, IsRequired = false, Name = @"survey_id")]
    public ulong SurveyId { get; set; }
}

[ProtoContract]
public class SurveyDataResponse : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, IsRequired = false, Name = @"error")]
    public ErrorCode Error { get; set; }

    /// <summary>
    /// As with SurveyCreateResponse, a zero id is omitted and an absent field reads back as 0.
    /// </summary>
    [ProtoMember(2, IsRequired = false, Name = @"survey_data_id")]
    public ulong SurveyDataId { get; set; }
}

/// <summary>
/// Walk back request.
/// </summary>
[ProtoContract]
public class WalkBackRequest : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, IsRequired = false, Name = @"serial_number")]
    [DefaultValue("")]
    public string SerialNumber { get; set; } = "";
}

/// <summary>
/// Walk back response.
/// </summary>
[ProtoContract]
public class WalkBackResponse : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Points is filled from repeated field 2 into a get-only list, so on an error response it is
    /// empty rather than null.
    /// </summary>
    [ProtoMember(1, IsRequired = false, Name = @"error")]
    public ErrorCode Error { get; set; }

    /// <summary>
    /// List of points.
    /// </summary>
    [ProtoMember(2, Name = @"points")]
    public List<Point> Points { get; } = new();

    /// <summary>
    /// Point.
    /// </summary>
    [ProtoContract]
    public class Point : IExtensible
    {
        private IExtension? __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Point is nested, so code outside this class refers to it as WalkBackResponse.Point. Each
        /// entry in Points is a separate embedded message.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"id")]
        public ulong Id { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"description")]
        [DefaultValue("")]
        public string Description { get; set; } = "";

        /// <summary>
        /// Latitude and longitude are doubles written as 64-bit fixed values. Since 0 is the
        /// default and is omitted, a point at 0,0 cannot be told from one whose coordinates were
        /// never set.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"latitude")]
        public double Latitude { get; set; }

        [ProtoMember(4, IsRequired = false, Name = @"longitude")]
        public double Longitude { get; set; }
    }
}
