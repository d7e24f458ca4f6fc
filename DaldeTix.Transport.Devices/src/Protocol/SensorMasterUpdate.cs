/*
 * Carries a batch of per-port float updates and converts it to and from the protobuf binary wire
 * format. The outer message is only a list of channel updates. Each update has an optional port,
 * an update kind and three float fields named value, minimum and maximum, and the kind is one of
 * three enumerated members. Parsing reads tags in a loop, stores each known field and keeps the
 * rest as unknown data. Writing emits present fields in field-number order and then the unknown
 * data. CalculateSize must agree byte for byte with InternalWriteTo, because the size becomes the
 * length prefix of each nested update in the list.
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
  public sealed class SensorMasterUpdate : pb::IMessage<SensorMasterUpdate>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser. Each parse starts from a fresh, empty instance built by this factory.
    /// </summary>
    private static readonly pb::MessageParser<SensorMasterUpdate> _parser = new pb::MessageParser<SensorMasterUpdate>(() => new SensorMasterUpdate());
    /// <summary>
    /// Fields with unrecognised numbers or wire types end up here. They are re-emitted after the
    /// known fields when the message is written.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<SensorMasterUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[34]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SensorMasterUpdate() {
    }

    public SensorMasterUpdate(SensorMasterUpdate other) : this() {
      // The update list is cloned, so the copy and the original can be appended to independently.
      updates_ = other.updates_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public SensorMasterUpdate Clone() {
      return new SensorMasterUpdate(this);
    }

    public const int UpdatesFieldNumber = 1;
    /// <summary>
    /// Every list element travels as tag 10 (field 1, length-delimited), then its byte count, then
    /// its encoded body.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Types.SensorMasterChannelUpdate> _repeated_updates_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Types.SensorMasterChannelUpdate.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Types.SensorMasterChannelUpdate> updates_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Types.SensorMasterChannelUpdate>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Types.SensorMasterChannelUpdate> Updates {
      get { return updates_; }
    }

    public override bool Equals(object other) {
      return Equals(other as SensorMasterUpdate);
    }

    public bool Equals(SensorMasterUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The lists are compared element by element in order, so the same updates in a different
      // order make the messages unequal.
      if(!updates_.Equals(other.updates_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // The list hash is mixed in unconditionally. For an empty list it is still combined, just
      // like any other list.
      hash ^= updates_.GetHashCode();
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
      // One length-delimited record is written per update, in list order. An empty list writes
      // nothing, so an empty message serializes to zero bytes.
      updates_.WriteTo(ref output, _repeated_updates_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      // Each element costs 1 tag byte, its length as a varint and its own CalculateSize. An
      // element of 19 bytes therefore adds 1 + 1 + 19 = 21.
      size += updates_.CalculateSize(_repeated_updates_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(SensorMasterUpdate other) {
      if (other == null) {
        return;
      }
      // Updates from other are appended after the existing ones. Nothing is deduplicated by port.
      updates_.Add(other.updates_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // The loop runs until ReadTag returns 0, which marks the end of the input or of this
      // message's length limit.
      while ((tag = input.ReadTag()) != 0) {
      // A tag with wire type 4 closes a group, so parsing stops and leaves the rest to the
      // enclosing reader.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unmatched tags are preserved rather than failing the parse.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Field 1 records may appear anywhere in the input, and each one adds one entry.
            updates_.AddEntriesFrom(ref input, _repeated_updates_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the SensorMasterUpdate message type.</summary>
    public static partial class Types {
      /// <summary>
      /// One channel update with five optional fields tracked in _hasBits0: bit 1 is Port, 2 is
      /// UpdateType, 4 is Value, 8 is MinValue and 16 is MaxValue. A getter returns its default
      /// whenever its bit is clear.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class SensorMasterChannelUpdate : pb::IMessage<SensorMasterChannelUpdate>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<SensorMasterChannelUpdate> _parser = new pb::MessageParser<SensorMasterChannelUpdate>(() => new SensorMasterChannelUpdate());
        private pb::UnknownFieldSet _unknownFields;
        private int _hasBits0;
        public static pb::MessageParser<SensorMasterChannelUpdate> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public SensorMasterChannelUpdate() {
        }

        public SensorMasterChannelUpdate(SensorMasterChannelUpdate other) : this() {
          // All five fields are plain values, so copying the mask and the backing fields gives an
          // independent copy. Only the unknown fields need cloning.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          updateType_ = other.updateType_;
          value_ = other.value_;
          minValue_ = other.minValue_;
          maxValue_ = other.maxValue_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public SensorMasterChannelUpdate Clone() {
          return new SensorMasterChannelUpdate(this);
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

        public const int UpdateTypeFieldNumber = 2;
        /// <summary>
        /// When unset, UpdateType reads as Value (numeric 1), not as 0. Use HasUpdateType to tell
        /// an unset field from one explicitly set to Value.
        /// </summary>
        private readonly static global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Types.SensorMasterChannelUpdate.Types.UpdateType UpdateTypeDefaultValue = global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Types.SensorMasterChannelUpdate.Types.UpdateType.Value;

        private global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Types.SensorMasterChannelUpdate.Types.UpdateType updateType_;
        public global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Types.SensorMasterChannelUpdate.Types.UpdateType UpdateType {
          get { if ((_hasBits0 & 2) != 0) { return updateType_; } else { return UpdateTypeDefaultValue; } }
          set {
            _hasBits0 |= 2;
            updateType_ = value;
          }
        }
        /// <summary>Gets whether the "update_type" field is set</summary>
        public bool HasUpdateType {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "update_type" field</summary>
        public void ClearUpdateType() {
          _hasBits0 &= ~2;
        }

        public const int ValueFieldNumber = 3;
        private readonly static float ValueDefaultValue = 0F;

        private float value_;
        public float Value {
          // ClearValue drops only bit 4. The stale value_ stays in place, but this getter returns
          // 0 until Value is assigned again. MinValue and MaxValue behave the same with bits 8 and
          // 16.
          get { if ((_hasBits0 & 4) != 0) { return value_; } else { return ValueDefaultValue; } }
          set {
            _hasBits0 |= 4;
            value_ = value;
          }
        }
        /// <summary>Gets whether the "value" field is set</summary>
        public bool HasValue {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "value" field</summary>
        public void ClearValue() {
          _hasBits0 &= ~4;
        }

        public const int MinValueFieldNumber = 4;
        private readonly static float MinValueDefaultValue = 0F;

        private float minValue_;
        public float MinValue {
          get { if ((_hasBits0 & 8) != 0) { return minValue_; } else { return MinValueDefaultValue; } }
          set {
            _hasBits0 |= 8;
            minValue_ = value;
          }
        }
        /// <summary>Gets whether the "min_value" field is set</summary>
        public bool HasMinValue {
          get { return (_hasBits0 & 8) != 0; }
        }
        /// <summary>Clears the value of the "min_value" field</summary>
        public void ClearMinValue() {
          _hasBits0 &= ~8;
        }

        public const int MaxValueFieldNumber = 5;
        private readonly static float MaxValueDefaultValue = 0F;

        private float maxValue_;
        public float MaxValue {
          get { if ((_hasBits0 & 16) != 0) { return maxValue_; } else { return MaxValueDefaultValue; } }
          set {
            _hasBits0 |= 16;
            maxValue_ = value;
          }
        }
        /// <summary>Gets whether the "max_value" field is set</summary>
        public bool HasMaxValue {
          get { return (_hasBits0 & 16) != 0; }
        }
        /// <summary>Clears the value of the "max_value" field</summary>
        public void ClearMaxValue() {
          _hasBits0 &= ~16;
        }

        public override bool Equals(object other) {
          return Equals(other as SensorMasterChannelUpdate);
        }

        public bool Equals(SensorMasterChannelUpdate other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          // The comparison goes through the getters, so an unset UpdateType equals one explicitly
          // set to Value.
          if (UpdateType != other.UpdateType) return false;
          // Floats are compared by bit pattern rather than with ==. Two NaNs with identical bits
          // therefore count as equal, while 0 and -0 differ.
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(Value, other.Value)) return false;
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(MinValue, other.MinValue)) return false;
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(MaxValue, other.MaxValue)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasUpdateType) hash ^= UpdateType.GetHashCode();
          // The same bitwise comparer is used for hashing, so float fields that Equals treats as
          // equal also hash alike.
          if (HasValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(Value);
          if (HasMinValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(MinValue);
          if (HasMaxValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(MaxValue);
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
          if (HasUpdateType) {
            output.WriteRawTag(16);
            // The enum is written as its int value in varint form. Value, LowThreshold and
            // HighThreshold encode as 1, 2 and 3.
            output.WriteEnum((int) UpdateType);
          }
          if (HasValue) {
            // Tag 29 is field 3 with wire type 5 (fixed 32-bit), and the float follows as 4
            // little-endian bytes. Tags 37 and 45 below are fields 4 and 5 in the same form.
            output.WriteRawTag(29);
            output.WriteFloat(Value);
          }
          if (HasMinValue) {
            output.WriteRawTag(37);
            output.WriteFloat(MinValue);
          }
          if (HasMaxValue) {
            output.WriteRawTag(45);
            output.WriteFloat(MaxValue);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasUpdateType) {
            // For the declared members 1 to 3, the varint is a single byte, so this adds 1 + 1 =
            // 2.
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) UpdateType);
          }
          if (HasValue) {
            // A present float always costs 5 bytes, whatever its value. An update with all five
            // fields set and Port 2 takes 2 + 2 + 5 + 5 + 5 = 19 bytes.
            size += 1 + 4;
          }
          if (HasMinValue) {
            size += 1 + 4;
          }
          if (HasMaxValue) {
            size += 1 + 4;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(SensorMasterChannelUpdate other) {
          if (other == null) {
            return;
          }
          // Only fields present in other overwrite this instance. Merging an update that carries
          // just MinValue leaves Port, UpdateType, Value and MaxValue untouched.
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasUpdateType) {
            UpdateType = other.UpdateType;
          }
          if (other.HasValue) {
            Value = other.Value;
          }
          if (other.HasMinValue) {
            MinValue = other.MinValue;
          }
          if (other.HasMaxValue) {
            MaxValue = other.MaxValue;
          }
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
              case 8: {
                Port = input.ReadUInt32();
                break;
              }
              case 16: {
                // The int read is cast without a range check. A number other than 1, 2 or 3 is
                // stored as is, and HasUpdateType becomes true.
                UpdateType = (global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate.Types.SensorMasterChannelUpdate.Types.UpdateType) input.ReadEnum();
                break;
              }
              case 29: {
                // Repeated occurrences of the same float field overwrite each other, so the last
                // one read wins.
                Value = input.ReadFloat();
                break;
              }
              case 37: {
                MinValue = input.ReadFloat();
                break;
              }
              case 45: {
                MaxValue = input.ReadFloat();
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the SensorMasterChannelUpdate message type.</summary>
        public static partial class Types {
          /// <summary>
          /// The member numbers are the wire values. There is no member for 0, and the field's
          /// unset default is Value (1).
          /// </summary>
          public enum UpdateType {
            [pbr::OriginalName("VALUE")] Value = 1,
            [pbr::OriginalName("LOW_THRESHOLD")] LowThreshold = 2,
            [pbr::OriginalName("HIGH_THRESHOLD")] HighThreshold = 3,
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
