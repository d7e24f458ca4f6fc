/*
 * Carries a list of per-port output entries and converts it to and from the protobuf binary wire
 * format. Each entry has an optional port, an unsigned position and a float speed. The outer
 * message holds only the list. Each entry records which of its three fields were set in a bit
 * mask, and only those fields are written. Reading loops over tags, stores known fields and keeps
 * unknown ones. Writing puts present fields in field-number order with unknown data last.
 * CalculateSize must match what InternalWriteTo emits, because that size becomes the length prefix
 * of each entry in the list.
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
  public sealed class ServoMasterOutputsUpdate : pb::IMessage<ServoMasterOutputsUpdate>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser. Its factory supplies an empty instance for every parse.
    /// </summary>
    private static readonly pb::MessageParser<ServoMasterOutputsUpdate> _parser = new pb::MessageParser<ServoMasterOutputsUpdate>(() => new ServoMasterOutputsUpdate());
    /// <summary>
    /// Holds fields this type cannot interpret so they survive a read-write round trip. The field
    /// stays null when none were seen.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ServoMasterOutputsUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[17]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ServoMasterOutputsUpdate() {
    }

    public ServoMasterOutputsUpdate(ServoMasterOutputsUpdate other) : this() {
      // The entry list is cloned rather than shared, so later changes to either message's list do
      // not show in the other.
      updates_ = other.updates_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ServoMasterOutputsUpdate Clone() {
      return new ServoMasterOutputsUpdate(this);
    }

    public const int UpdatesFieldNumber = 1;
    /// <summary>
    /// Entries are encoded as tag 10 (field 1, wire type 2), then a length varint, then the entry's
    /// own bytes.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.ServoMasterOutputsUpdate.Types.ServoMasterPortUpdate> _repeated_updates_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.ServoMasterOutputsUpdate.Types.ServoMasterPortUpdate.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.ServoMasterOutputsUpdate.Types.ServoMasterPortUpdate> updates_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.ServoMasterOutputsUpdate.Types.ServoMasterPortUpdate>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.ServoMasterOutputsUpdate.Types.ServoMasterPortUpdate> Updates {
      get { return updates_; }
    }

    public override bool Equals(object other) {
      return Equals(other as ServoMasterOutputsUpdate);
    }

    public bool Equals(ServoMasterOutputsUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The messages are equal only when both lists hold equal entries in the same order, and
      // their unknown fields also match.
      if(!updates_.Equals(other.updates_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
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
      // Writes every entry in list order and nothing for an empty list. Unknown fields follow.
      updates_.WriteTo(ref output, _repeated_updates_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      // Each entry adds 1 tag byte, a length varint and its body. An entry with Port 1, Position
      // 200 and a speed is 2 + 3 + 5 = 10 bytes, so it adds 1 + 1 + 10 = 12.
      size += updates_.CalculateSize(_repeated_updates_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(ServoMasterOutputsUpdate other) {
      if (other == null) {
        return;
      }
      // Entries are appended, never merged by port. Two entries for the same port can therefore
      // coexist in the list.
      updates_.Add(other.updates_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // The loop stops when ReadTag yields 0, meaning the input or this message's length limit is
      // exhausted.
      while ((tag = input.ReadTag()) != 0) {
      // A wire type of 4 ends a group, so parsing returns to the caller that opened it.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unexpected tags, including a known number with the wrong wire type, are stored as
            // unknown data.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each field-1 record appends one entry, wherever it appears in the input.
            updates_.AddEntriesFrom(ref input, _repeated_updates_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the ServoMasterOutputsUpdate message type.</summary>
    public static partial class Types {
      /// <summary>
      /// One output entry with presence bits 1 for Port, 2 for Position and 4 for Speed. An unset
      /// field reads as 0 through its getter.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class ServoMasterPortUpdate : pb::IMessage<ServoMasterPortUpdate>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<ServoMasterPortUpdate> _parser = new pb::MessageParser<ServoMasterPortUpdate>(() => new ServoMasterPortUpdate());
        private pb::UnknownFieldSet _unknownFields;
        private int _hasBits0;
        public static pb::MessageParser<ServoMasterPortUpdate> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.ServoMasterOutputsUpdate.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public ServoMasterPortUpdate() {
        }

        public ServoMasterPortUpdate(ServoMasterPortUpdate other) : this() {
          // All three fields are values, so copying the mask and backing fields is enough. Only
          // the unknown fields are cloned.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          position_ = other.position_;
          speed_ = other.speed_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public ServoMasterPortUpdate Clone() {
          return new ServoMasterPortUpdate(this);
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

        public const int PositionFieldNumber = 2;
        private readonly static uint PositionDefaultValue = 0;

        private uint position_;
        public uint Position {
          // When bit 2 is clear, this returns 0 even if position_ still holds an older value, for
          // example after ClearPosition.
          get { if ((_hasBits0 & 2) != 0) { return position_; } else { return PositionDefaultValue; } }
          set {
            _hasBits0 |= 2;
            position_ = value;
          }
        }
        /// <summary>Gets whether the "position" field is set</summary>
        public bool HasPosition {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "position" field</summary>
        public void ClearPosition() {
          _hasBits0 &= ~2;
        }

        public const int SpeedFieldNumber = 3;
        private readonly static float SpeedDefaultValue = 0F;

        private float speed_;
        public float Speed {
          get { if ((_hasBits0 & 4) != 0) { return speed_; } else { return SpeedDefaultValue; } }
          set {
            _hasBits0 |= 4;
            speed_ = value;
          }
        }
        /// <summary>Gets whether the "speed" field is set</summary>
        public bool HasSpeed {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "speed" field</summary>
        public void ClearSpeed() {
          _hasBits0 &= ~4;
        }

        public override bool Equals(object other) {
          return Equals(other as ServoMasterPortUpdate);
        }

        public bool Equals(ServoMasterPortUpdate other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          if (Position != other.Position) return false;
          // Speed is compared by bit pattern, so identical NaNs match while 0 and -0 do not. Port
          // and Position compare by value, treating unset and 0 alike.
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(Speed, other.Speed)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasPosition) hash ^= Position.GetHashCode();
          // Hashing Speed with the same bitwise comparer keeps the hash consistent with Equals.
          if (HasSpeed) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(Speed);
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
          if (HasPosition) {
            // Tag 16 is field 2 with the varint wire type. The position follows as a varint, so a
            // position of 200 takes two bytes.
            output.WriteRawTag(16);
            output.WriteUInt32(Position);
          }
          if (HasSpeed) {
            // Tag 29 is field 3 with wire type 5 (fixed 32-bit). The speed is written as 4 bytes
            // regardless of its value.
            output.WriteRawTag(29);
            output.WriteFloat(Speed);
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
          if (HasPosition) {
            // Varint length depends on magnitude: values up to 127 take 1 byte, so Position 100
            // costs 1 + 1 = 2, while 200 costs 1 + 2 = 3.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Position);
          }
          if (HasSpeed) {
            // A fixed 32-bit float always needs 1 tag byte plus 4 data bytes.
            size += 1 + 4;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(ServoMasterPortUpdate other) {
          if (other == null) {
            return;
          }
          if (other.HasPort) {
            Port = other.Port;
          }
          // Each field is taken from other only when set there. Merging an entry with only Speed
          // set keeps this entry's Port and Position.
          if (other.HasPosition) {
            Position = other.Position;
          }
          if (other.HasSpeed) {
            Speed = other.Speed;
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
                // If the same field appears several times, the last value read wins.
                Position = input.ReadUInt32();
                break;
              }
              case 29: {
                // The speed is read as 4 fixed bytes and marks bit 4 present, even when it is 0.
                Speed = input.ReadFloat();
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
