/*
 * Protobuf-net message for a ticket. It holds a type, an id, a number, an employee id and a
 * repeated list of nested Locate entries, and each Locate carries its own id, name, utility type
 * and customer code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

[ProtoContract()]
public class Ticket : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = "type")]
    public TicketType Type { get; set; }

    [ProtoMember(2, Name = "id")]
    public Int64 Id { get; set; }

    /// <summary>
    /// The "" initializer matches DefaultValue(""), so a new ticket never has a null Number, and
    /// protobuf-net treats "" as the default value that it need not write.
    /// </summary>
    [ProtoMember(3, Name = "number")]
    [DefaultValue("")]
    public string Number { get; set; } = "";

    [ProtoMember(4, Name = "employee_id")]
    [DefaultValue("")]
    public string EmployeeId { get; set; } = "";

    [ProtoContract()]
    public class Locate : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "id")]
        public Int64 Id { get; set; }

        [ProtoMember(2, Name = "name")]
        [DefaultValue("")]
        public string Name { get; set; } = "";

        [ProtoMember(3, Name = "utility_type")]
        public UtilType UtilityType { get; set; }

        /// <summary>
        /// As with Name, the empty-string initializer and the DefaultValue attribute agree, so an
        /// empty code is not written to the wire.
        /// </summary>
        [ProtoMember(4, Name = "customer_code")]
        [DefaultValue("")]
        public string CustomerCode { get; set; } = "";
    }

    /// <summary>
    /// The list is get-only and created up front, so reading a message adds each incoming locate to
    /// this list instead of replacing it.
    /// </summary>
    [ProtoMember(6, Name = "locates")]
    public List<Locate> Locates { get; } = new List<Locate>();
}
