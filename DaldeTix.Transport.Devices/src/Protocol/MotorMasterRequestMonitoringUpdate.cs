/*
 * Defines a wire message that carries a list of per-channel monitoring entries and an optional
 * update interval. It also defines the nested channel entry, which holds an optional port number
 * and an optional update flag. Both classes work the same way: a bit mask records which scalar
 * fields are present, and parsing reads tags in a loop, sending each one to a field or to the
 * unknown-field set. Writing and size calculation emit only the fields whose bit is set, then any
 * retained unknown fields. The outer message encodes its channel list through a codec built on the
 * nested type's parser, so one outer parse drives a nested parse for each channel.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using sc = global::System.Collections;
using scg = global::System.Collections.Generic;
namespace DaldeTix.Transport.Devices.Protocol {

  /// <summary>
  /// The debugger shows the JSON diagnostic text produced by ToString instead of the type name.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class MotorMasterRequestMonitoringUpdate : pb::IMessage<MotorMasterRequestMonitoringUpdate>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory yields an empty instance; parsing then fills that instance
    /// through MergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<MotorMasterRequestMonitoringUpdate> _parser = new pb::MessageParser<MotorMasterRequestMonitoringUpdate>(() => new MotorMasterRequestMonitoringUpdate());
    /// <summary>
    /// Holds fields read with tags this class does not recognise, so they survive a parse and are
    /// written back out; stays null until the first such field arrives.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence mask; bit value 1 marks update_interval as explicitly set, which lets a set zero be
    /// told apart from an absent field.
    /// </summary>
    private int _hasBits0;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<MotorMasterRequestMonitoringUpdate> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this message's descriptor by position, at index 10 of the containing file
      // descriptor's message types.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[10]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MotorMasterRequestMonitoringUpdate() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MotorMasterRequestMonitoringUpdate(MotorMasterRequestMonitoringUpdate other) : this() {
      _hasBits0 = other._hasBits0;
      // The repeated list is cloned rather than shared, so adding channels to the copy leaves the
      // source list unchanged.
      channels_ = other.channels_.Clone();
      updateInterval_ = other.updateInterval_;
      // The raw field and the mask are both copied, so a value hidden by ClearUpdateInterval also
      // carries over, still hidden.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MotorMasterRequestMonitoringUpdate Clone() {
      return new MotorMasterRequestMonitoringUpdate(this);
    }

    /// <summary>Field number for the "channels" field.</summary>
    public const int ChannelsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 shifted left by three bits with wire type 2 (length-delimited), that is (1
    /// &lt;&lt; 3) | 2 = 10; each channel is written as its own tagged, length-prefixed entry.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.MotorMasterRequestMonitoringUpdate.Types.MotorMasterMonitoringRequestChannel> _repeated_channels_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.MotorMasterRequestMonitoringUpdate.Types.MotorMasterMonitoringRequestChannel.Parser);
    /// <summary>
    /// Readonly and never null; callers change its contents through the Channels property and
    /// cannot replace the list itself.
    /// </summary>
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterRequestMonitoringUpdate.Types.MotorMasterMonitoringRequestChannel> channels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterRequestMonitoringUpdate.Types.MotorMasterMonitoringRequestChannel>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterRequestMonitoringUpdate.Types.MotorMasterMonitoringRequestChannel> Channels {
      get { return channels_; }
    }

    /// <summary>Field number for the "update_interval" field.</summary>
    public const int UpdateIntervalFieldNumber = 5;
    /// <summary>
    /// Value reported by the getter while the presence bit is clear.
    /// </summary>
    private readonly static uint UpdateIntervalDefaultValue = 0;

    private uint updateInterval_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public uint UpdateInterval {
      // After ClearUpdateInterval the stored number may still be non-zero, but this getter returns
      // the default of 0 because the bit is off.
      get { if ((_hasBits0 & 1) != 0) { return updateInterval_; } else { return UpdateIntervalDefaultValue; } }
      set {
        // Setting any value, 0 included, marks the field present, so it will then be serialised.
        _hasBits0 |= 1;
        updateInterval_ = value;
      }
    }
    /// <summary>Gets whether the "update_interval" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasUpdateInterval {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "update_interval" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearUpdateInterval() {
      // Only the presence bit is cleared; updateInterval_ keeps its old contents, which the getter
      // no longer returns.
      _hasBits0 &= ~1;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as MotorMasterRequestMonitoringUpdate);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(MotorMasterRequestMonitoringUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // List equality compares channel entries in order, so the same entries in a different order
      // are not equal.
      if(!channels_.Equals(other.channels_)) return false;
      // Compares through the getters, so an unset interval and one explicitly set to 0 count as
      // equal.
      if (UpdateInterval != other.UpdateInterval) return false;
      // Unknown fields take part in equality; two messages with the same known fields but
      // different unrecognised data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Only present scalars are mixed in; an explicit 0 hashes to 0 and leaves the XOR unchanged,
      // which keeps hashing consistent with Equals.
      int hash = 1;
      hash ^= channels_.GetHashCode();
      if (HasUpdateInterval) hash ^= UpdateInterval.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Gives the diagnostic JSON form of the message, which is also what the debugger display
      // shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands off to the buffer-based path, which reaches InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes nothing when the list is empty; otherwise it writes one tag-10 entry per channel.
      channels_.WriteTo(ref output, _repeated_channels_codec);
      if (HasUpdateInterval) {
        // Tag 40 is field 5 with wire type 0 (varint): (5 << 3) | 0 = 40.
        output.WriteRawTag(40);
        output.WriteUInt32(UpdateInterval);
      }
      // Unknown fields are written after the known ones, keeping data this class could not
      // interpret.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // This total must match what InternalWriteTo produces byte for byte, because length prefixes
      // for nested entries are computed from it.
      int size = 0;
      size += channels_.CalculateSize(_repeated_channels_codec);
      if (HasUpdateInterval) {
        // One byte for tag 40 plus the varint length; for example, an interval of 300 takes 2
        // varint bytes, giving 3 in total.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(UpdateInterval);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(MotorMasterRequestMonitoringUpdate other) {
      if (other == null) {
        return;
      }
      // Channels from the other message are appended after the existing ones, not put in their
      // place.
      channels_.Add(other.channels_);
      // A scalar is copied only when the other side has it set, so an unset field there never
      // clears a value here.
      if (other.HasUpdateInterval) {
        UpdateInterval = other.UpdateInterval;
      }
      // Combines both unknown-field sets; the result can stay null when neither side has any.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // A tag of 0 means the end of the input, or of the current length-limited nested message,
      // and stops the loop.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group; returning here gives control back to whichever
      // reader opened that group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag not matched below, including a known field number sent with a different wire
            // type, is kept as an unknown field.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Reads one length-delimited channel entry per tag 10 and appends it, so the entries
            // keep their order on the wire.
            channels_.AddEntriesFrom(ref input, _repeated_channels_codec);
            break;
          }
          case 40: {
            // When tag 40 appears more than once, the last value read is the one kept.
            UpdateInterval = input.ReadUInt32();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the MotorMasterRequestMonitoringUpdate message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static class Types {
      /// <summary>
      ///Repeated element for multiple channel configuration
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class MotorMasterMonitoringRequestChannel : pb::IMessage<MotorMasterMonitoringRequestChannel>
          , pb::IBufferMessage
      {
        /// <summary>
        /// Parser used by the outer message's channel codec to build each entry as it is read.
        /// </summary>
        private static readonly pb::MessageParser<MotorMasterMonitoringRequestChannel> _parser = new pb::MessageParser<MotorMasterMonitoringRequestChannel>(() => new MotorMasterMonitoringRequestChannel());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Presence mask for this entry: bit value 1 for port and 2 for update.
        /// </summary>
        private int _hasBits0;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<MotorMasterMonitoringRequestChannel> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          // Resolved as the first nested type of the outer message's descriptor.
          get { return global::DaldeTix.Transport.Devices.Protocol.MotorMasterRequestMonitoringUpdate.Descriptor.NestedTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MotorMasterMonitoringRequestChannel() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MotorMasterMonitoringRequestChannel(MotorMasterMonitoringRequestChannel other) : this() {
          _hasBits0 = other._hasBits0;
          // The raw values are copied together with the mask, so the copy reports the same
          // presence state as the source.
          port_ = other.port_;
          update_ = other.update_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MotorMasterMonitoringRequestChannel Clone() {
          return new MotorMasterMonitoringRequestChannel(this);
        }

        /// <summary>Field number for the "port" field.</summary>
        public const int PortFieldNumber = 1;
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public uint Port {
          // Returns 0 while bit 1 is clear, even if port_ still holds an earlier value.
          get { if ((_hasBits0 & 1) != 0) { return port_; } else { return PortDefaultValue; } }
          set {
            _hasBits0 |= 1;
            port_ = value;
          }
        }
        /// <summary>Gets whether the "port" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasPort {
          get { return (_hasBits0 & 1) != 0; }
        }
        /// <summary>Clears the value of the "port" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearPort() {
          _hasBits0 &= ~1;
        }

        /// <summary>Field number for the "update" field.</summary>
        public const int UpdateFieldNumber = 2;
        private readonly static bool UpdateDefaultValue = false;

        private bool update_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Update {
          // Uses bit value 2, which is separate from port's bit, so the two fields can be set or
          // cleared independently.
          get { if ((_hasBits0 & 2) != 0) { return update_; } else { return UpdateDefaultValue; } }
          set {
            _hasBits0 |= 2;
            update_ = value;
          }
        }
        /// <summary>Gets whether the "update" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasUpdate {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "update" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearUpdate() {
          // Clears only bit 2, leaving port's presence untouched.
          _hasBits0 &= ~2;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as MotorMasterMonitoringRequestChannel);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(MotorMasterMonitoringRequestChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Compares through the getters, so an unset port equals a port set to 0, and an unset
          // update equals false.
          if (Port != other.Port) return false;
          if (Update != other.Update) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          // Since 0 and false both hash to 0, leaving out unset fields gives the same hash as
          // including their defaults.
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasUpdate) hash ^= Update.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
          output.WriteRawMessage(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (HasPort) {
            // Tag 8 is field 1 as a varint: (1 << 3) | 0 = 8.
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasUpdate) {
            // Tag 16 is field 2 as a varint: (2 << 3) | 0 = 16; the bool is written as a single
            // byte.
            output.WriteRawTag(16);
            output.WriteBool(Update);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasUpdate) {
            // One tag byte plus one byte for the bool, whether its value is true or false.
            size += 1 + 1;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(MotorMasterMonitoringRequestChannel other) {
          if (other == null) {
            return;
          }
          if (other.HasPort) {
            // Copies port only when the source has it set; an absent port in the source leaves
            // this one as it was.
            Port = other.Port;
          }
          if (other.HasUpdate) {
            Update = other.Update;
          }
          // Combines unrecognised data from both entries, keeping it for re-serialisation.
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          // An end-group tag ends this entry's read and returns control to the caller.
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                // The setter also sets bit 1, so a parsed 0 still counts as present and is written
                // back out.
                Port = input.ReadUInt32();
                break;
              }
              case 16: {
                // Sets bit 2 on read, so an explicit false on the wire is kept as present.
                Update = input.ReadBool();
                break;
              }
            }
          }
        }

      }

    }
    #endregion
  }

}

#endregion Designer generated code
