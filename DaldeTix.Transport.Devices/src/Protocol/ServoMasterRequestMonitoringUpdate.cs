/*
 * Defines a request message that lists servo channels to monitor plus an optional update interval,
 * serialized with Google.Protobuf. The outer message holds a repeated list of channel entries and
 * one optional uint, and each entry holds an optional port and three optional bool flags. Presence
 * of each optional field is tracked by a bit in `_hasBits0`, and getters return the default
 * whenever that bit is clear. Writing flows from `WriteTo` through `WriteRawMessage` into
 * `InternalWriteTo`, and parsing flows from `Parser` or `MergeFrom` into `InternalMergeFrom`.
 * Unrecognized tags are kept in `_unknownFields` and written back, and `CalculateSize` must agree
 * byte for byte with `InternalWriteTo`.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace DaldeTix.Transport.Devices.Protocol {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class ServoMasterRequestMonitoringUpdate : pb::IMessage<ServoMasterRequestMonitoringUpdate>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory starts every parse from an empty instance, so a parsed message
    /// has only the fields found in the input.
    /// </summary>
    private static readonly pb::MessageParser<ServoMasterRequestMonitoringUpdate> _parser = new pb::MessageParser<ServoMasterRequestMonitoringUpdate>(() => new ServoMasterRequestMonitoringUpdate());
    /// <summary>
    /// Holds fields whose tags this type does not recognize. It stays null until one is read and is
    /// written after the known fields, so such fields survive a parse-and-write round trip.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence mask in which bit 1 marks `UpdateInterval` as set. It is copied by the copy
    /// constructor and only cleared by `ClearUpdateInterval`.
    /// </summary>
    private int _hasBits0;
    public static pb::MessageParser<ServoMasterRequestMonitoringUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Position of this message in the shared file descriptor's message list. It must match that
      // list, or reflection and JSON formatting would describe the wrong type.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[18]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ServoMasterRequestMonitoringUpdate() {
    }

    /// <summary>
    /// Copy constructor that clones the channel list, with each entry cloned, and the unknown
    /// fields, so changes to the copy leave the original untouched. The presence mask and the
    /// interval's backing value are copied as they are.
    /// </summary>
    public ServoMasterRequestMonitoringUpdate(ServoMasterRequestMonitoringUpdate other) : this() {
      _hasBits0 = other._hasBits0;
      channels_ = other.channels_.Clone();
      updateInterval_ = other.updateInterval_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ServoMasterRequestMonitoringUpdate Clone() {
      return new ServoMasterRequestMonitoringUpdate(this);
    }

    public const int ChannelsFieldNumber = 1;
    /// <summary>
    /// Codec for the channel list. Tag 10 is field 1 with the length-delimited wire type, (1
    /// &lt;&lt; 3) | 2, and each entry body is parsed by the nested type's `Parser`.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.ServoMasterRequestMonitoringUpdate.Types.ServoMasterMonitoringRequestChannel> _repeated_channels_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.ServoMasterRequestMonitoringUpdate.Types.ServoMasterMonitoringRequestChannel.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.ServoMasterRequestMonitoringUpdate.Types.ServoMasterMonitoringRequestChannel> channels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.ServoMasterRequestMonitoringUpdate.Types.ServoMasterMonitoringRequestChannel>();
    /// <summary>
    /// Read-only property: callers add, remove or clear entries on the returned list itself. The
    /// list is never replaced, so references held to it stay live.
    /// </summary>
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.ServoMasterRequestMonitoringUpdate.Types.ServoMasterMonitoringRequestChannel> Channels {
      get { return channels_; }
    }

    public const int UpdateIntervalFieldNumber = 2;
    private readonly static uint UpdateIntervalDefaultValue = 0;

    private uint updateInterval_;
    public uint UpdateInterval {
      // Returns 0 when bit 1 is clear, even if `updateInterval_` still holds an earlier value left
      // behind by `ClearUpdateInterval`.
      get { if ((_hasBits0 & 1) != 0) { return updateInterval_; } else { return UpdateIntervalDefaultValue; } }
      set {
        // Setting any value, including 0, marks the field present, so it will be serialized even
        // though it equals the default.
        _hasBits0 |= 1;
        updateInterval_ = value;
      }
    }
    /// <summary>Gets whether the "update_interval" field is set</summary>
    public bool HasUpdateInterval {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "update_interval" field</summary>
    public void ClearUpdateInterval() {
      // Clears only the bit. The stale backing value stays hidden behind the getter until the next
      // set overwrites it.
      _hasBits0 &= ~1;
    }

    public override bool Equals(object other) {
      return Equals(other as ServoMasterRequestMonitoringUpdate);
    }

    /// <summary>
    /// Compares the channels element by element, then `UpdateInterval` through its getter, then the
    /// unknown fields. Because the getter hides presence, an interval explicitly set to 0 equals an
    /// unset one, although only the first is written to the wire.
    /// </summary>
    public bool Equals(ServoMasterRequestMonitoringUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!channels_.Equals(other.channels_)) return false;
      if (UpdateInterval != other.UpdateInterval) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// XORs the parts together. An interval of 0 hashes to 0 and changes nothing, so the
    /// zero-versus-unset pair that `Equals` treats as equal also hashes alike.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      hash ^= channels_.GetHashCode();
      if (HasUpdateInterval) hash ^= UpdateInterval.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      // Produces diagnostic JSON text, which the `DebuggerDisplay` attribute above the class shows
      // in the debugger.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes fields in field-number order: every channel as a tag-10 entry, then the interval as
    /// tag 16 (field 2, varint) only when present, then the unknown fields.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      channels_.WriteTo(ref output, _repeated_channels_codec);
      if (HasUpdateInterval) {
        output.WriteRawTag(16);
        output.WriteUInt32(UpdateInterval);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Counts the same bytes `InternalWriteTo` emits. For example, an interval of 300 costs 1 tag
    /// byte plus 2 varint bytes, 3 in all, and each channel adds its tag, length prefix and body.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      size += channels_.CalculateSize(_repeated_channels_codec);
      if (HasUpdateInterval) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(UpdateInterval);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Appends the channels from `other` rather than replacing them, and overwrites the interval
    /// only if `other` has it set. A null `other` does nothing.
    /// </summary>
    public void MergeFrom(ServoMasterRequestMonitoringUpdate other) {
      if (other == null) {
        return;
      }
      channels_.Add(other.channels_);
      if (other.HasUpdateInterval) {
        UpdateInterval = other.UpdateInterval;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until `ReadTag` returns 0 at the end of this message's data. Channel entries
    /// accumulate, a repeated tag 16 overwrites so the last value wins, and unrecognized tags go to
    /// `_unknownFields` instead of failing the parse.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group. Returning here leaves that tag for an enclosing
      // group parser to handle.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            channels_.AddEntriesFrom(ref input, _repeated_channels_codec);
            break;
          }
          case 16: {
            UpdateInterval = input.ReadUInt32();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the ServoMasterRequestMonitoringUpdate message type.</summary>
    public static partial class Types {
      /// <summary>
      /// One channel's monitoring selection: an optional port and three optional flags, with
      /// presence bits 1 for port, 2 for voltage, 4 for current and 8 for position.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class ServoMasterMonitoringRequestChannel : pb::IMessage<ServoMasterMonitoringRequestChannel>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<ServoMasterMonitoringRequestChannel> _parser = new pb::MessageParser<ServoMasterMonitoringRequestChannel>(() => new ServoMasterMonitoringRequestChannel());
        private pb::UnknownFieldSet _unknownFields;
        private int _hasBits0;
        public static pb::MessageParser<ServoMasterMonitoringRequestChannel> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          // The first nested type of the outer message's descriptor. It must stay in step with the
          // order of nested declarations there.
          get { return global::DaldeTix.Transport.Devices.Protocol.ServoMasterRequestMonitoringUpdate.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public ServoMasterMonitoringRequestChannel() {
        }

        /// <summary>
        /// Copies the presence mask and all backing values, including stale ones behind cleared
        /// bits, which the getters keep hidden.
        /// </summary>
        public ServoMasterMonitoringRequestChannel(ServoMasterMonitoringRequestChannel other) : this() {
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          monitorVoltage_ = other.monitorVoltage_;
          monitorCurrent_ = other.monitorCurrent_;
          monitorPosition_ = other.monitorPosition_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public ServoMasterMonitoringRequestChannel Clone() {
          return new ServoMasterMonitoringRequestChannel(this);
        }

        public const int PortFieldNumber = 1;
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        public uint Port {
          get { if ((_hasBits0 & 1) != 0) { return port_; } else { return PortDefaultValue; } }
          set {
            _hasBits0 |= 1;
            port_ = value;
          }
        }
        /// <summary>Gets whether the "port" field is set</summary>
        public bool HasPort {
          get { return (_hasBits0 & 1) != 0; }
        }
        /// <summary>Clears the value of the "port" field</summary>
        public void ClearPort() {
          _hasBits0 &= ~1;
        }

        public const int MonitorVoltageFieldNumber = 2;
        private readonly static bool MonitorVoltageDefaultValue = false;

        private bool monitorVoltage_;
        public bool MonitorVoltage {
          get { if ((_hasBits0 & 2) != 0) { return monitorVoltage_; } else { return MonitorVoltageDefaultValue; } }
          set {
            _hasBits0 |= 2;
            monitorVoltage_ = value;
          }
        }
        /// <summary>Gets whether the "monitor_voltage" field is set</summary>
        public bool HasMonitorVoltage {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "monitor_voltage" field</summary>
        public void ClearMonitorVoltage() {
          _hasBits0 &= ~2;
        }

        public const int MonitorCurrentFieldNumber = 3;
        private readonly static bool MonitorCurrentDefaultValue = false;

        private bool monitorCurrent_;
        public bool MonitorCurrent {
          get { if ((_hasBits0 & 4) != 0) { return monitorCurrent_; } else { return MonitorCurrentDefaultValue; } }
          set {
            _hasBits0 |= 4;
            monitorCurrent_ = value;
          }
        }
        /// <summary>Gets whether the "monitor_current" field is set</summary>
        public bool HasMonitorCurrent {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "monitor_current" field</summary>
        public void ClearMonitorCurrent() {
          _hasBits0 &= ~4;
        }

        public const int MonitorPositionFieldNumber = 4;
        private readonly static bool MonitorPositionDefaultValue = false;

        private bool monitorPosition_;
        public bool MonitorPosition {
          get { if ((_hasBits0 & 8) != 0) { return monitorPosition_; } else { return MonitorPositionDefaultValue; } }
          set {
            _hasBits0 |= 8;
            monitorPosition_ = value;
          }
        }
        /// <summary>Gets whether the "monitor_position" field is set</summary>
        public bool HasMonitorPosition {
          get { return (_hasBits0 & 8) != 0; }
        }
        /// <summary>Clears the value of the "monitor_position" field</summary>
        public void ClearMonitorPosition() {
          _hasBits0 &= ~8;
        }

        public override bool Equals(object other) {
          return Equals(other as ServoMasterMonitoringRequestChannel);
        }

        /// <summary>
        /// Compares each field through its getter, so a flag explicitly set to false equals an
        /// unset flag, although only the set one is serialized.
        /// </summary>
        public bool Equals(ServoMasterMonitoringRequestChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          if (MonitorVoltage != other.MonitorVoltage) return false;
          if (MonitorCurrent != other.MonitorCurrent) return false;
          if (MonitorPosition != other.MonitorPosition) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasMonitorVoltage) hash ^= MonitorVoltage.GetHashCode();
          if (HasMonitorCurrent) hash ^= MonitorCurrent.GetHashCode();
          if (HasMonitorPosition) hash ^= MonitorPosition.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(pb::CodedOutputStream output) {
          output.WriteRawMessage(this);
        }

        /// <summary>
        /// Tags 8, 16, 24 and 32 are fields 1 to 4 with the varint wire type, (n &lt;&lt; 3) | 0.
        /// Each bool is written as a single varint byte, 0 or 1.
        /// </summary>
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (HasPort) {
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasMonitorVoltage) {
            output.WriteRawTag(16);
            output.WriteBool(MonitorVoltage);
          }
          if (HasMonitorCurrent) {
            output.WriteRawTag(24);
            output.WriteBool(MonitorCurrent);
          }
          if (HasMonitorPosition) {
            output.WriteRawTag(32);
            output.WriteBool(MonitorPosition);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        /// <summary>
        /// Each present bool costs exactly 2 bytes, a tag plus a one-byte varint. The port costs 1
        /// plus its varint length: port 5 gives 2 bytes and port 200 gives 3.
        /// </summary>
        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasMonitorVoltage) {
            size += 1 + 1;
          }
          if (HasMonitorCurrent) {
            size += 1 + 1;
          }
          if (HasMonitorPosition) {
            size += 1 + 1;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        /// <summary>
        /// Overwrites only the fields that are set in `other`. A flag set to false in `other`
        /// therefore replaces a true flag here.
        /// </summary>
        public void MergeFrom(ServoMasterMonitoringRequestChannel other) {
          if (other == null) {
            return;
          }
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasMonitorVoltage) {
            MonitorVoltage = other.MonitorVoltage;
          }
          if (other.HasMonitorCurrent) {
            MonitorCurrent = other.MonitorCurrent;
          }
          if (other.HasMonitorPosition) {
            MonitorPosition = other.MonitorPosition;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
        }

        /// <summary>
        /// Follows the same loop as the outer parser. It stops only at end of input or on an
        /// end-group tag, and a repeated tag keeps its last value.
        /// </summary>
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                Port = input.ReadUInt32();
                break;
              }
              case 16: {
                MonitorVoltage = input.ReadBool();
                break;
              }
              case 24: {
                MonitorCurrent = input.ReadBool();
                break;
              }
              case 32: {
                MonitorPosition = input.ReadBool();
                break;
              }
            }
          }
        }

      }

    }
    #endregion

  }

  #endregion

}

#endregion Designer generated code
