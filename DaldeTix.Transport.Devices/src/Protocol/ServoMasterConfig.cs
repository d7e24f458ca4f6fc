/*
 * Defines a protobuf message that holds a list of per-channel servo settings, where each channel
 * may carry a port, an enabled flag, an output voltage, a speed type and an easing flag. The outer
 * message sends its whole list through one shared codec on tag 10, so parsing, writing and sizing
 * agree on how entries are encoded. Fields the reader does not recognise are kept in an
 * unknown-field set and written back out after the known fields. Each channel records which of its
 * optional fields are present in a single bit mask. That mask decides what the getters return and
 * what hashing, writing, sizing and merging include.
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
  public sealed class ServoMasterConfig : pb::IMessage<ServoMasterConfig>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One shared parser whose factory makes an empty instance; the Parser property hands out this
    /// same object.
    /// </summary>
    private static readonly pb::MessageParser<ServoMasterConfig> _parser = new pb::MessageParser<ServoMasterConfig>(() => new ServoMasterConfig());
    /// <summary>
    /// Stays null until an unknown field is read or merged in, which is why hashing, writing and
    /// sizing check it for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ServoMasterConfig> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor {
      // Found by its position in the file descriptor's message list, so it depends on where this
      // message sits in that list.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[16]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ServoMasterConfig() {
    }

    /// <summary>
    /// Cloning the repeated field gives the copy its own list, so adding or removing channels on
    /// the copy leaves the original list unchanged.
    /// </summary>
    public ServoMasterConfig(ServoMasterConfig other) : this() {
      channels_ = other.channels_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ServoMasterConfig Clone() {
      return new ServoMasterConfig(this);
    }

    public const int ChannelsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 shifted left by three, combined with wire type 2 (length-delimited), so
    /// each channel is written as its own tag, length and body.
    /// </summary>
    private static readonly pb::FieldCodec< global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Types.ServoMasterConfigChannel> _repeated_channels_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Types.ServoMasterConfigChannel.Parser);
    /// <summary>
    /// Readonly, so the list is never replaced, only appended to or cleared; a caller holding
    /// Channels sees every later change.
    /// </summary>
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Types.ServoMasterConfigChannel> channels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Types.ServoMasterConfigChannel>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Types.ServoMasterConfigChannel> Channels {
      get { return channels_; }
    }

    public override bool Equals(object other) {
      return Equals(other as ServoMasterConfig);
    }

    public bool Equals(ServoMasterConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // List equality compares count and then each element in order, so the same channels in a
      // different order make the two messages unequal.
      if(!channels_.Equals(other.channels_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      hash ^= channels_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // The stream calls back into InternalWriteTo below, so the field order is set there.
      output.WriteRawMessage(this);
    }

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Channels are written first and unknown fields after them, in the order they were read.
      channels_.WriteTo(ref output, _repeated_channels_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      // Per channel this counts the tag byte, the length prefix and the channel's own
      // CalculateSize.
      size += channels_.CalculateSize(_repeated_channels_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// A null argument leaves this message unchanged.
    /// </summary>
    public void MergeFrom(ServoMasterConfig other) {
      if (other == null) {
        return;
      }
      // Channels are appended, not matched by port; merging a config with 3 channels into one with
      // 2 leaves 5 entries, and the same port can appear twice.
      channels_.Add(other.channels_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group, so reading stops at the enclosing boundary.
      if ((tag & 7) == 4) {
        // Return when we reach an end-group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag other than 10 is kept here, including field 1 if it arrives with a different
            // wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Entries are appended, so parsing into a message that already has channels adds to
            // them.
            channels_.AddEntriesFrom(ref input, _repeated_channels_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the ServoMasterConfig message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static class Types {
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class ServoMasterConfigChannel : pb::IMessage<ServoMasterConfigChannel>
          , pb::IBufferMessage
      {
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Presence mask: bit 1 is port, 2 is enabled, 4 is output voltage, 8 is speed type and 16
        /// is easing.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<ServoMasterConfigChannel> Parser { get { return _parser; } }
        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public ServoMasterConfigChannel() {
        }

        public ServoMasterConfigChannel(ServoMasterConfigChannel other) : this() {
          // The mask is copied along with the values so the copy reports the same fields as set.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          enabled_ = other.enabled_;
          outputVoltage_ = other.outputVoltage_;
          speedType_ = other.speedType_;
          easing_ = other.easing_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public ServoMasterConfigChannel Clone() {
          return new ServoMasterConfigChannel(this);
        }

        public const int PortFieldNumber = 1;
        private uint port_;
        public uint Port {
          // When the bit is clear the default is returned, even if port_ still holds an earlier
          // value.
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
          // Only the presence bit is cleared; port_ keeps its old value, but the getter no longer
          // shows it.
          _hasBits0 &= ~1;
        }

        public const int EnabledFieldNumber = 2;
        private bool enabled_;
        public bool Enabled {
          get { if ((_hasBits0 & 2) != 0) { return enabled_; } else { return EnabledDefaultValue; } }
          set {
            _hasBits0 |= 2;
            enabled_ = value;
          }
        }
        /// <summary>Gets whether the "enabled" field is set</summary>
        public bool HasEnabled {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "enabled" field</summary>
        public void ClearEnabled() {
          _hasBits0 &= ~2;
        }

        public const int OutputVoltageFieldNumber = 3;
        private float outputVoltage_;
        public float OutputVoltage {
          // An unset voltage reads as 0, the same as one set to 0; only HasOutputVoltage tells
          // them apart.
          get { if ((_hasBits0 & 4) != 0) { return outputVoltage_; } else { return OutputVoltageDefaultValue; } }
          set {
            _hasBits0 |= 4;
            outputVoltage_ = value;
          }
        }
        /// <summary>Gets whether the "output_voltage" field is set</summary>
        public bool HasOutputVoltage {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "output_voltage" field</summary>
        public void ClearOutputVoltage() {
          _hasBits0 &= ~4;
        }

        /// <summary>Field number for the "speed_type" field.</summary>
        public const int SpeedTypeFieldNumber = 4;
        private global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Types.ServoMasterConfigChannel.Types.SpeedType speedType_;
        public global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Types.ServoMasterConfigChannel.Types.SpeedType SpeedType {
          // Unset reads as ConstantMovement, not as the enum's zero, because the enum declares no
          // member with value 0.
          get { if ((_hasBits0 & 8) != 0) { return speedType_; } else { return SpeedTypeDefaultValue; } }
          set {
            _hasBits0 |= 8;
            speedType_ = value;
          }
        }
        /// <summary>Gets whether the "speed_type" field is set</summary>
        public bool HasSpeedType {
          get { return (_hasBits0 & 8) != 0; }
        }
        /// <summary>Clears the value of the "speed_type" field</summary>
        public void ClearSpeedType() {
          _hasBits0 &= ~8;
        }

        /// <summary>Field number for the "easing" field.</summary>
        public const int EasingFieldNumber = 5;
        private bool easing_;
        public bool Easing {
          get { if ((_hasBits0 & 16) != 0) { return easing_; } else { return EasingDefaultValue; } }
          set {
            _hasBits0 |= 16;
            easing_ = value;
          }
        }
        /// <summary>Gets whether the "easing" field is set</summary>
        public bool HasEasing {
          get { return (_hasBits0 & 16) != 0; }
        }
        /// <summary>Clears the value of the "easing" field</summary>
        public void ClearEasing() {
          _hasBits0 &= ~16;
        }

        public override bool Equals(object other) {
          return Equals(other as ServoMasterConfigChannel);
        }

        public bool Equals(ServoMasterConfigChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Fields are compared through their getters, so an unset port and a port set to 0
          // compare as equal.
          if (Port != other.Port) return false;
          if (Enabled != other.Enabled) return false;
          // Floats are compared by their bit patterns, so NaN equals a NaN with the same bits,
          // while 0.0 and -0.0 are unequal.
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(OutputVoltage, other.OutputVoltage)) return false;
          if (SpeedType != other.SpeedType) return false;
          if (Easing != other.Easing) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          // Only fields that are present add to the hash, each folded in with XOR.
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasEnabled) hash ^= Enabled.GetHashCode();
          if (HasOutputVoltage) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(OutputVoltage);
          if (HasSpeedType) hash ^= SpeedType.GetHashCode();
          if (HasEasing) hash ^= Easing.GetHashCode();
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

        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (HasPort) {
            // Tag 8 is field 1 with wire type 0 (varint).
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasEnabled) {
            output.WriteRawTag(16);
            output.WriteBool(Enabled);
          }
          if (HasOutputVoltage) {
            // Tag 29 is field 3 shifted left by three, plus wire type 5, a fixed 32-bit value,
            // which is why sizing counts 1 + 4.
            output.WriteRawTag(29);
            output.WriteFloat(OutputVoltage);
          }
          if (HasSpeedType) {
            output.WriteRawTag(32);
            // The enum goes out as its integer value in a varint, including numbers that are not
            // declared members.
            output.WriteEnum((int) SpeedType);
          }
          if (HasEasing) {
            output.WriteRawTag(40);
            output.WriteBool(Easing);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            // Every field number here is below 16, so each tag fits in one byte; Port 300 needs a
            // 2-byte varint, giving 3 bytes.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasEnabled) {
            // A bool is written as a varint of 0 or 1, which is always a single byte.
            size += 1 + 1;
          }
          if (HasOutputVoltage) {
            size += 1 + 4;
          }
          if (HasSpeedType) {
            // ConstantRotation is 2, which takes 1 byte, so with its tag the field adds 2.
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) SpeedType);
          }
          if (HasEasing) {
            size += 1 + 1;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        /// <summary>
        /// Only fields set on the other message are copied, and each one overwrites this message's
        /// value and sets its bit; unset fields are left alone.
        /// </summary>
        public void MergeFrom(ServoMasterConfigChannel other) {
          if (other == null) {
            return;
          }
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasEnabled) {
            Enabled = other.Enabled;
          }
          if (other.HasOutputVoltage) {
            OutputVoltage = other.OutputVoltage;
          }
          if (other.HasSpeedType) {
            SpeedType = other.SpeedType;
          }
          if (other.HasEasing) {
            Easing = other.Easing;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
        }

        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          // An end-group tag stops reading so an enclosing parser can take over.
          if ((tag & 7) == 4) {
            // Return when we reach an end-group tag.
            return;
          }
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                // Going through the setter marks the field as present, even when the value read
                // equals the default.
                Port = input.ReadUInt32();
                break;
              }
              case 16: {
                Enabled = input.ReadBool();
                break;
              }
              case 29: {
                OutputVoltage = input.ReadFloat();
                break;
              }
              case 32: {
                // The read number is cast without a range check, so an undeclared value is stored
                // as it is and HasSpeedType becomes true.
                SpeedType = (global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Types.ServoMasterConfigChannel.Types.SpeedType) input.ReadEnum();
                break;
              }
              case 40: {
                Easing = input.ReadBool();
                break;
              }
            }
          }
        }

        /// <summary>
        /// Static initialisers run before any instance exists, so the parser and the defaults are
        /// ready before first use.
        /// </summary>
        private static readonly pb::MessageParser<ServoMasterConfigChannel> _parser = new pb::MessageParser<ServoMasterConfigChannel>(() => new ServoMasterConfigChannel());
        private static readonly uint PortDefaultValue = 0;
        private static readonly bool EnabledDefaultValue = false;
        private static readonly float OutputVoltageDefaultValue = 0F;
        /// <summary>
        /// This is the value every unset channel reports for SpeedType.
        /// </summary>
        private static readonly global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Types.ServoMasterConfigChannel.Types.SpeedType SpeedTypeDefaultValue = global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig.Types.ServoMasterConfigChannel.Types.SpeedType.ConstantMovement;
        private static readonly bool EasingDefaultValue = false;

        #region Nested types
        /// <summary>Container for nested types declared in the ServoMasterConfigChannel message type.</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static class Types {
          /// <summary>
          /// Members start at 1, so default(SpeedType), which is 0, has no name; the getter never
          /// returns it for an unset field.
          /// </summary>
          public enum SpeedType {
            [pbr::OriginalName("CONSTANT_MOVEMENT")] ConstantMovement = 1,
            [pbr::OriginalName("CONSTANT_ROTATION")] ConstantRotation = 2,
          }

        }
        #endregion

      }

    }
    #endregion

  }

  #endregion


}

#endregion Designer generated code
