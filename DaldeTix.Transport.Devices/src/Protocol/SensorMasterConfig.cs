/*
 * Defines a configuration message holding a list of per-port channel settings: channel type, low
 * and high float thresholds, a notify flag, a debounce count and a trigger type. The outer
 * SensorMasterConfig only carries that list; each SensorMasterConfigChannel records which of its
 * seven fields are set, using one bit apiece in _hasBits0. Google.Protobuf parses through Parser,
 * ReadRawMessage and InternalMergeFrom, and serialises through WriteTo and InternalWriteTo, with
 * CalculateSize giving the exact byte count up front. Unrecognised fields are kept in
 * _unknownFields at both levels, so they survive being read and written again.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace DaldeTix.Transport.Devices.Protocol {

  #region Messages
  /// <summary>
  /// The debugger shows the JSON-like text from ToString.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class SensorMasterConfig : pb::IMessage<SensorMasterConfig>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<SensorMasterConfig> _parser = new pb::MessageParser<SensorMasterConfig>(() => new SensorMasterConfig());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<SensorMasterConfig> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[13]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SensorMasterConfig() {
    }

    public SensorMasterConfig(SensorMasterConfig other) : this() {
      // Gives the copy its own channel list, so changing the copy's Channels leaves the source's
      // list unchanged.
      channels_ = other.channels_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public SensorMasterConfig Clone() {
      return new SensorMasterConfig(this);
    }

    public const int ChannelsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 (8) OR-ed with wire type 2, so each channel is written as a
    /// length-prefixed sub-message.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel> _repeated_channels_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel> channels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel>();
    /// <summary>
    /// There is no setter; callers change the configuration by editing this one list in place.
    /// </summary>
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel> Channels {
      get { return channels_; }
    }

    public override bool Equals(object other) {
      return Equals(other as SensorMasterConfig);
    }

    public bool Equals(SensorMasterConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Channel lists must match in length, order and content; the same channels in a different
      // order are not equal.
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
      output.WriteRawMessage(this);
    }

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes each channel under tag 10 in list order, then any preserved unknown fields; an
      // empty list produces no bytes for field 1.
      channels_.WriteTo(ref output, _repeated_channels_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      size += channels_.CalculateSize(_repeated_channels_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(SensorMasterConfig other) {
      if (other == null) {
        return;
      }
      // Appends rather than replaces, so merging a config into one that already lists the same
      // ports gives duplicate entries per port.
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
            // Every tag 10 in the input adds one channel, in arrival order; repeated occurrences
            // are never combined.
            channels_.AddEntriesFrom(ref input, _repeated_channels_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the SensorMasterConfig message type.</summary>
    public static partial class Types {
      /// <summary>
      /// Settings for a single port; any field left unset reads as its default and is not written.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class SensorMasterConfigChannel : pb::IMessage<SensorMasterConfigChannel>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<SensorMasterConfigChannel> _parser = new pb::MessageParser<SensorMasterConfigChannel>(() => new SensorMasterConfigChannel());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Bits in field order: 1 port, 2 channel_type, 4 low_threshold, 8 high_threshold, 16
        /// notify_thresholds, 32 debounce_thresholds, 64 trigger_type.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<SensorMasterConfigChannel> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public SensorMasterConfigChannel() {
        }

        /// <summary>
        /// Copies the presence bits along with the values; every field is a plain value, so copying
        /// the values yields a fully separate channel.
        /// </summary>
        public SensorMasterConfigChannel(SensorMasterConfigChannel other) : this() {
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          channelType_ = other.channelType_;
          lowThreshold_ = other.lowThreshold_;
          highThreshold_ = other.highThreshold_;
          notifyThresholds_ = other.notifyThresholds_;
          debounceThresholds_ = other.debounceThresholds_;
          triggerType_ = other.triggerType_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public SensorMasterConfigChannel Clone() {
          return new SensorMasterConfigChannel(this);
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

        public const int ChannelTypeFieldNumber = 2;
        /// <summary>
        /// The enum has no zero member, so an unset channel type reads as Unused (1), not as the
        /// zero a fresh enum field holds.
        /// </summary>
        private readonly static global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Types.ChannelType ChannelTypeDefaultValue = global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Types.ChannelType.Unused;

        private global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Types.ChannelType channelType_;
        public global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Types.ChannelType ChannelType {
          get { if ((_hasBits0 & 2) != 0) { return channelType_; } else { return ChannelTypeDefaultValue; } }
          set {
            _hasBits0 |= 2;
            channelType_ = value;
          }
        }
        /// <summary>Gets whether the "channel_type" field is set</summary>
        public bool HasChannelType {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "channel_type" field</summary>
        public void ClearChannelType() {
          _hasBits0 &= ~2;
        }

        public const int LowThresholdFieldNumber = 3;
        private readonly static float LowThresholdDefaultValue = 0F;

        private float lowThreshold_;
        public float LowThreshold {
          // While bit 4 is clear this reads 0, the same value an explicit 0 would give;
          // HasLowThreshold is the only way to tell them apart.
          get { if ((_hasBits0 & 4) != 0) { return lowThreshold_; } else { return LowThresholdDefaultValue; } }
          set {
            _hasBits0 |= 4;
            lowThreshold_ = value;
          }
        }
        /// <summary>Gets whether the "low_threshold" field is set</summary>
        public bool HasLowThreshold {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "low_threshold" field</summary>
        public void ClearLowThreshold() {
          _hasBits0 &= ~4;
        }

        public const int HighThresholdFieldNumber = 4;
        private readonly static float HighThresholdDefaultValue = 0F;

        private float highThreshold_;
        public float HighThreshold {
          get { if ((_hasBits0 & 8) != 0) { return highThreshold_; } else { return HighThresholdDefaultValue; } }
          set {
            _hasBits0 |= 8;
            highThreshold_ = value;
          }
        }
        /// <summary>Gets whether the "high_threshold" field is set</summary>
        public bool HasHighThreshold {
          get { return (_hasBits0 & 8) != 0; }
        }
        /// <summary>Clears the value of the "high_threshold" field</summary>
        public void ClearHighThreshold() {
          _hasBits0 &= ~8;
        }

        public const int NotifyThresholdsFieldNumber = 5;
        private readonly static bool NotifyThresholdsDefaultValue = false;

        private bool notifyThresholds_;
        public bool NotifyThresholds {
          get { if ((_hasBits0 & 16) != 0) { return notifyThresholds_; } else { return NotifyThresholdsDefaultValue; } }
          set {
            _hasBits0 |= 16;
            notifyThresholds_ = value;
          }
        }
        /// <summary>Gets whether the "notify_thresholds" field is set</summary>
        public bool HasNotifyThresholds {
          get { return (_hasBits0 & 16) != 0; }
        }
        /// <summary>Clears the value of the "notify_thresholds" field</summary>
        public void ClearNotifyThresholds() {
          _hasBits0 &= ~16;
        }

        public const int DebounceThresholdsFieldNumber = 6;
        private readonly static uint DebounceThresholdsDefaultValue = 0;

        private uint debounceThresholds_;
        public uint DebounceThresholds {
          // Unsigned, so a negative count cannot be stored; it reads 0 while unset.
          get { if ((_hasBits0 & 32) != 0) { return debounceThresholds_; } else { return DebounceThresholdsDefaultValue; } }
          set {
            _hasBits0 |= 32;
            debounceThresholds_ = value;
          }
        }
        /// <summary>Gets whether the "debounce_thresholds" field is set</summary>
        public bool HasDebounceThresholds {
          get { return (_hasBits0 & 32) != 0; }
        }
        /// <summary>Clears the value of the "debounce_thresholds" field</summary>
        public void ClearDebounceThresholds() {
          _hasBits0 &= ~32;
        }

        public const int TriggerTypeFieldNumber = 7;
        /// <summary>
        /// An unset trigger type reads as TriggerHigh (1), the first enum member.
        /// </summary>
        private readonly static global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Types.TriggerType TriggerTypeDefaultValue = global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Types.TriggerType.TriggerHigh;

        private global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Types.TriggerType triggerType_;
        public global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Types.TriggerType TriggerType {
          get { if ((_hasBits0 & 64) != 0) { return triggerType_; } else { return TriggerTypeDefaultValue; } }
          set {
            _hasBits0 |= 64;
            triggerType_ = value;
          }
        }
        /// <summary>Gets whether the "trigger_type" field is set</summary>
        public bool HasTriggerType {
          get { return (_hasBits0 & 64) != 0; }
        }
        /// <summary>Clears the value of the "trigger_type" field</summary>
        public void ClearTriggerType() {
          _hasBits0 &= ~64;
        }

        public override bool Equals(object other) {
          return Equals(other as SensorMasterConfigChannel);
        }

        public bool Equals(SensorMasterConfigChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          if (ChannelType != other.ChannelType) return false;
          // Float thresholds are compared bit for bit, so two NaNs with the same bits are equal
          // and 0.0 is not equal to -0.0, unlike the == operator.
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(LowThreshold, other.LowThreshold)) return false;
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(HighThreshold, other.HighThreshold)) return false;
          if (NotifyThresholds != other.NotifyThresholds) return false;
          if (DebounceThresholds != other.DebounceThresholds) return false;
          if (TriggerType != other.TriggerType) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasChannelType) hash ^= ChannelType.GetHashCode();
          // Hashes the float with the same bitwise comparer that Equals uses, so it stays
          // consistent with the float comparison above.
          if (HasLowThreshold) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(LowThreshold);
          if (HasHighThreshold) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(HighThreshold);
          if (HasNotifyThresholds) hash ^= NotifyThresholds.GetHashCode();
          if (HasDebounceThresholds) hash ^= DebounceThresholds.GetHashCode();
          if (HasTriggerType) hash ^= TriggerType.GetHashCode();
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
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasChannelType) {
            output.WriteRawTag(16);
            output.WriteEnum((int) ChannelType);
          }
          if (HasLowThreshold) {
            // Tag 29 is field 3 (24) with wire type 5 (fixed 32-bit), so the float follows as
            // exactly four bytes.
            output.WriteRawTag(29);
            output.WriteFloat(LowThreshold);
          }
          if (HasHighThreshold) {
            // Tag 37 is field 4 (32) with wire type 5, written the same way as the low threshold.
            output.WriteRawTag(37);
            output.WriteFloat(HighThreshold);
          }
          if (HasNotifyThresholds) {
            output.WriteRawTag(40);
            output.WriteBool(NotifyThresholds);
          }
          if (HasDebounceThresholds) {
            output.WriteRawTag(48);
            output.WriteUInt32(DebounceThresholds);
          }
          if (HasTriggerType) {
            // Tag 56 is field 7 with wire type 0; the enum goes out as its number, so TriggerLow
            // writes the byte 2.
            output.WriteRawTag(56);
            output.WriteEnum((int) TriggerType);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            // Every tag here is one byte; a port of 5 adds 1 + 1 = 2 and a port of 200 adds 1 + 2
            // = 3.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasChannelType) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ChannelType);
          }
          if (HasLowThreshold) {
            // A float always takes one tag byte plus four data bytes, whatever its value.
            size += 1 + 4;
          }
          if (HasHighThreshold) {
            size += 1 + 4;
          }
          if (HasNotifyThresholds) {
            size += 1 + 1;
          }
          if (HasDebounceThresholds) {
            // A debounce of 50 adds 1 + 1 = 2 bytes and one of 1000 adds 1 + 2 = 3.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(DebounceThresholds);
          }
          if (HasTriggerType) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) TriggerType);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        /// <summary>
        /// Only fields set in the other channel are copied, so a partial channel can be layered
        /// over a full one to change single settings.
        /// </summary>
        public void MergeFrom(SensorMasterConfigChannel other) {
          if (other == null) {
            return;
          }
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasChannelType) {
            ChannelType = other.ChannelType;
          }
          if (other.HasLowThreshold) {
            LowThreshold = other.LowThreshold;
          }
          if (other.HasHighThreshold) {
            HighThreshold = other.HighThreshold;
          }
          if (other.HasNotifyThresholds) {
            NotifyThresholds = other.NotifyThresholds;
          }
          if (other.HasDebounceThresholds) {
            DebounceThresholds = other.DebounceThresholds;
          }
          if (other.HasTriggerType) {
            TriggerType = other.TriggerType;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
        }

        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
          // An end-group tag (low bits 4) ends this message so the enclosing reader can handle it.
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          switch(tag) {
              default:
                // A known field number arriving with an unexpected wire type, such as a threshold
                // sent as a varint, falls through to here and is kept as unknown.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                Port = input.ReadUInt32();
                break;
              }
              case 16: {
                // The number read is cast with no range check, so a value outside Unused, Input
                // and Output is stored as a plain number rather than rejected.
                ChannelType = (global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Types.ChannelType) input.ReadEnum();
                break;
              }
              case 29: {
                // Reads four little-endian bytes, matching the fixed 32-bit encoding used when
                // writing.
                LowThreshold = input.ReadFloat();
                break;
              }
              case 37: {
                HighThreshold = input.ReadFloat();
                break;
              }
              case 40: {
                NotifyThresholds = input.ReadBool();
                break;
              }
              case 48: {
                DebounceThresholds = input.ReadUInt32();
                break;
              }
              case 56: {
                TriggerType = (global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig.Types.SensorMasterConfigChannel.Types.TriggerType) input.ReadEnum();
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the SensorMasterConfigChannel message type.</summary>
        public static partial class Types {
          /// <summary>
          /// Numbering starts at 1; a channel left unset reads as Unused through its getter
          /// default.
          /// </summary>
          public enum ChannelType {
            [pbr::OriginalName("UNUSED")] Unused = 1,
            [pbr::OriginalName("INPUT")] Input = 2,
            [pbr::OriginalName("OUTPUT")] Output = 3,
          }

          /// <summary>
          /// Also starts at 1, so the getter's default of TriggerHigh stands in whenever the field
          /// is unset.
          /// </summary>
          public enum TriggerType {
            [pbr::OriginalName("TRIGGER_HIGH")] TriggerHigh = 1,
            [pbr::OriginalName("TRIGGER_LOW")] TriggerLow = 2,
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
