/*
 * Describes a motor master configuration as a Protocol Buffers message holding an ordered list of
 * per-channel settings. Each channel is a nested message with an optional port, enabled flag,
 * current limit and speed change time. The outer message has no presence bits, since its only
 * field is the repeated Channels list. That list is written and sized through the shared
 * _repeated_channels_codec and filled during parsing by appending one entry per tag-10 record.
 * Each channel tracks presence in its own _hasBits0 and serializes itself the same way, so parsing
 * and writing recurse from the list into every element. Unknown fields are kept at both levels.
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
  public sealed class MotorMasterConfig : pb::IMessage<MotorMasterConfig>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<MotorMasterConfig> _parser = new pb::MessageParser<MotorMasterConfig>(() => new MotorMasterConfig());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<MotorMasterConfig> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 8 must match this message's position among the message types of the
      // DevicesReflection file descriptor.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[8]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MotorMasterConfig() {
    }

    public MotorMasterConfig(MotorMasterConfig other) : this() {
      // Cloning a repeated field of messages copies each element, so editing a channel in the
      // clone leaves the source unchanged.
      channels_ = other.channels_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MotorMasterConfig Clone() {
      return new MotorMasterConfig(this);
    }

    public const int ChannelsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 with wire type 2 (length-delimited): (1 &lt;&lt; 3) | 2 = 10. The codec
    /// writes each channel as that tag, a length prefix and the channel's own bytes, and reads
    /// channels back with the channel parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.MotorMasterConfig.Types.MotorMasterConfigChannel> _repeated_channels_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.MotorMasterConfig.Types.MotorMasterConfigChannel.Parser);
    /// <summary>
    /// The list is created once and is readonly, and Channels has no setter, so callers add, remove
    /// or reorder entries on this one instance. An empty list writes nothing.
    /// </summary>
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterConfig.Types.MotorMasterConfigChannel> channels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterConfig.Types.MotorMasterConfigChannel>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterConfig.Types.MotorMasterConfigChannel> Channels {
      get { return channels_; }
    }

    public override bool Equals(object other) {
      return Equals(other as MotorMasterConfig);
    }

    public bool Equals(MotorMasterConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Lists are compared element by element in order, so the same channels in a different order
      // are not equal.
      if(!channels_.Equals(other.channels_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // The list is always hashed, even when empty, because a repeated field has no presence bit.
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
      output.WriteRawMessage(this);
    }

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes one tag-10 record per channel, in list order, before any unknown fields.
      channels_.WriteTo(ref output, _repeated_channels_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      // Each element costs its tag byte, the varint length of its size, and the size itself. For
      // example, a 7-byte channel adds 1 + 1 + 7 = 9 bytes.
      size += channels_.CalculateSize(_repeated_channels_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(MotorMasterConfig other) {
      if (other == null) {
        return;
      }
      // Appends other's channels after the existing ones instead of replacing them or matching
      // them by port. Merging 3 channels into 2 leaves 5.
      channels_.Add(other.channels_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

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
          case 10: {
            // Each tag-10 record adds one new channel, so channels keep their wire order and a
            // later record is never merged into an earlier channel.
            channels_.AddEntriesFrom(ref input, _repeated_channels_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the MotorMasterConfig message type.</summary>
    public static partial class Types {
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class MotorMasterConfigChannel : pb::IMessage<MotorMasterConfigChannel>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<MotorMasterConfigChannel> _parser = new pb::MessageParser<MotorMasterConfigChannel>(() => new MotorMasterConfigChannel());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Presence bits are 1 for port, 2 for enabled, 4 for current_limit and 8 for
        /// speed_change_time.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<MotorMasterConfigChannel> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          // Index 0 must match this channel type's position among the nested types of the
          // MotorMasterConfig descriptor.
          get { return global::DaldeTix.Transport.Devices.Protocol.MotorMasterConfig.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public MotorMasterConfigChannel() {
        }

        public MotorMasterConfigChannel(MotorMasterConfigChannel other) : this() {
          // Copying the bits keeps the clone's presence state identical to the source's.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          enabled_ = other.enabled_;
          currentLimit_ = other.currentLimit_;
          speedChangeTime_ = other.speedChangeTime_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public MotorMasterConfigChannel Clone() {
          return new MotorMasterConfigChannel(this);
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
          // Clears only the presence bit. port_ keeps its value, but Port reads 0 and the field is
          // not written until it is set again.
          _hasBits0 &= ~1;
        }

        public const int EnabledFieldNumber = 2;
        private readonly static bool EnabledDefaultValue = false;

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

        public const int CurrentLimitFieldNumber = 3;
        private readonly static float CurrentLimitDefaultValue = 0F;

        private float currentLimit_;
        public float CurrentLimit {
          get { if ((_hasBits0 & 4) != 0) { return currentLimit_; } else { return CurrentLimitDefaultValue; } }
          set {
            _hasBits0 |= 4;
            currentLimit_ = value;
          }
        }
        /// <summary>Gets whether the "current_limit" field is set</summary>
        public bool HasCurrentLimit {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "current_limit" field</summary>
        public void ClearCurrentLimit() {
          _hasBits0 &= ~4;
        }

        public const int SpeedChangeTimeFieldNumber = 4;
        private readonly static uint SpeedChangeTimeDefaultValue = 0;

        private uint speedChangeTime_;
        public uint SpeedChangeTime {
          get { if ((_hasBits0 & 8) != 0) { return speedChangeTime_; } else { return SpeedChangeTimeDefaultValue; } }
          set {
            _hasBits0 |= 8;
            speedChangeTime_ = value;
          }
        }
        /// <summary>Gets whether the "speed_change_time" field is set</summary>
        public bool HasSpeedChangeTime {
          get { return (_hasBits0 & 8) != 0; }
        }
        /// <summary>Clears the value of the "speed_change_time" field</summary>
        public void ClearSpeedChangeTime() {
          _hasBits0 &= ~8;
        }

        public override bool Equals(object other) {
          return Equals(other as MotorMasterConfigChannel);
        }

        public bool Equals(MotorMasterConfigChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Values are compared through the getters, so an unset port and a port explicitly set to
          // 0 compare equal. The current limit uses bitwise float comparison, so NaN matches NaN
          // with the same bits.
          if (Port != other.Port) return false;
          if (Enabled != other.Enabled) return false;
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(CurrentLimit, other.CurrentLimit)) return false;
          if (SpeedChangeTime != other.SpeedChangeTime) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          // Only set fields add to the hash, combined with XOR.
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasEnabled) hash ^= Enabled.GetHashCode();
          if (HasCurrentLimit) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(CurrentLimit);
          if (HasSpeedChangeTime) hash ^= SpeedChangeTime.GetHashCode();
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
            // Tag 8 is port (field 1, varint), 16 is enabled (field 2, varint), 29 is
            // current_limit (field 3, fixed 32-bit) and 32 is speed_change_time (field 4, varint).
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasEnabled) {
            output.WriteRawTag(16);
            output.WriteBool(Enabled);
          }
          if (HasCurrentLimit) {
            output.WriteRawTag(29);
            output.WriteFloat(CurrentLimit);
          }
          if (HasSpeedChangeTime) {
            output.WriteRawTag(32);
            output.WriteUInt32(SpeedChangeTime);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            // A uint32 varint takes 1 to 5 bytes. Port 5 costs 1 + 1 = 2 bytes and port 300 costs
            // 1 + 2 = 3.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasEnabled) {
            size += 1 + 1;
          }
          if (HasCurrentLimit) {
            // A float is fixed width: one tag byte plus four data bytes.
            size += 1 + 4;
          }
          if (HasSpeedChangeTime) {
            // Same varint rule as port. For example, a speed change time of 1000 costs 1 + 2 = 3
            // bytes.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(SpeedChangeTime);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(MotorMasterConfigChannel other) {
          if (other == null) {
            return;
          }
          // Only fields set in other are copied, so a partial channel update keeps the rest of
          // this channel's settings.
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasEnabled) {
            Enabled = other.Enabled;
          }
          if (other.HasCurrentLimit) {
            CurrentLimit = other.CurrentLimit;
          }
          if (other.HasSpeedChangeTime) {
            SpeedChangeTime = other.SpeedChangeTime;
          }
          // Unknown fields from both channels are combined.
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
        }

        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          // An end-group tag ends this nested message's parse and returns control to the list
          // codec reading it.
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                // A field with an unexpected wire type is kept here. For example, current_limit
                // sent as a varint has tag (3 << 3) | 0 = 24 and does not set CurrentLimit.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                // If the port tag repeats, each read overwrites the last, so the final value on
                // the wire wins.
                Port = input.ReadUInt32();
                break;
              }
              case 16: {
                Enabled = input.ReadBool();
                break;
              }
              case 29: {
                // Reads exactly four bytes for the fixed 32-bit float.
                CurrentLimit = input.ReadFloat();
                break;
              }
              case 32: {
                SpeedChangeTime = input.ReadUInt32();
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
