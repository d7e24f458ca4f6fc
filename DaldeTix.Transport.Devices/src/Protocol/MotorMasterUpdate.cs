/*
 * Carries a list of per-port motor commands, each with an optional port, enabled flag, direction
 * and speed, and converts that list to and from the Protocol Buffers binary format. The outer
 * message wraps a repeated field of these commands, written under tag 10 with a length prefix each
 * and appended to while parsing. Each command records in a bit mask which of its four fields were
 * set, so only set fields are written, counted by CalculateSize and copied by MergeFrom. Direction
 * uses a nested enum whose value when unset is Forward rather than zero.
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
  public sealed class MotorMasterUpdate : pb::IMessage<MotorMasterUpdate>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<MotorMasterUpdate> _parser = new pb::MessageParser<MotorMasterUpdate>(() => new MotorMasterUpdate());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<MotorMasterUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index into the shared file descriptor's message list; it must line up with the schema's
      // message order.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[9]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MotorMasterUpdate() {
    }

    public MotorMasterUpdate(MotorMasterUpdate other) : this() {
      // Copies the list, so edits on the clone do not reach the source.
      updates_ = other.updates_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MotorMasterUpdate Clone() {
      return new MotorMasterUpdate(this);
    }

    public const int UpdatesFieldNumber = 1;
    /// <summary>
    /// 10 = (1 &lt;&lt; 3) | 2 marks field 1 as length-delimited, with one entry per port command.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Types.MotorMasterPortUpdate> _repeated_updates_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Types.MotorMasterPortUpdate.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Types.MotorMasterPortUpdate> updates_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Types.MotorMasterPortUpdate>();
    /// <summary>
    /// Getter-only reference to a list that is never null; add or remove commands in place.
    /// </summary>
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Types.MotorMasterPortUpdate> Updates {
      get { return updates_; }
    }

    public override bool Equals(object other) {
      return Equals(other as MotorMasterUpdate);
    }

    public bool Equals(MotorMasterUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares commands pairwise in order, so the same commands in a different order are
      // unequal.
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
      // Commands are written in list order, followed by the kept unknown fields.
      updates_.WriteTo(ref output, _repeated_updates_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      // Must match what InternalWriteTo emits, since an enclosing message uses this value for the
      // length prefix. Example: a command with Port 2, Enabled true, Direction Reverse and Speed
      // 0.5 has a body of 2 + 2 + 2 + 5 = 11 bytes and costs 1 + 1 + 11 = 13 here.
      size += updates_.CalculateSize(_repeated_updates_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(MotorMasterUpdate other) {
      if (other == null) {
        return;
      }
      // Appends and does not combine commands that share a port, so later entries for a port sit
      // after the earlier ones.
      updates_.Add(other.updates_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Runs until ReadTag returns 0 at the end of the bytes; an end-group wire type stops early
      // so the enclosing parser can continue.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Each tag 10 entry parses one command and appends it to the list.
          case 10: {
            updates_.AddEntriesFrom(ref input, _repeated_updates_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the MotorMasterUpdate message type.</summary>
    public static partial class Types {
      /// <summary>
      /// One port's command; every field is optional, and its presence is tracked apart from its
      /// value.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class MotorMasterPortUpdate : pb::IMessage<MotorMasterPortUpdate>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<MotorMasterPortUpdate> _parser = new pb::MessageParser<MotorMasterPortUpdate>(() => new MotorMasterPortUpdate());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Bits 1, 2, 4 and 8 mark Port, Enabled, Direction and Speed as set. Example: setting Port
        /// and Speed gives 1 | 8 = 9, and ClearSpeed brings it back to 1.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<MotorMasterPortUpdate> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public MotorMasterPortUpdate() {
        }

        public MotorMasterPortUpdate(MotorMasterPortUpdate other) : this() {
          // Copies the mask along with the raw values so each field's presence carries over to the
          // clone.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          enabled_ = other.enabled_;
          direction_ = other.direction_;
          speed_ = other.speed_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public MotorMasterPortUpdate Clone() {
          return new MotorMasterPortUpdate(this);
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

        public const int EnabledFieldNumber = 2;
        private readonly static bool EnabledDefaultValue = false;

        private bool enabled_;
        public bool Enabled {
          // Unset reads false, the same as an explicit false, but only an explicit value is
          // written.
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

        public const int DirectionFieldNumber = 3;
        /// <summary>
        /// The enum has no zero member, so the default comes from this field rather than from the
        /// enum's zero value: an unset Direction reads as Forward.
        /// </summary>
        private readonly static global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Types.MotorMasterPortUpdate.Types.MotorDirection DirectionDefaultValue = global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Types.MotorMasterPortUpdate.Types.MotorDirection.Forward;

        private global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Types.MotorMasterPortUpdate.Types.MotorDirection direction_;
        public global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Types.MotorMasterPortUpdate.Types.MotorDirection Direction {
          get { if ((_hasBits0 & 4) != 0) { return direction_; } else { return DirectionDefaultValue; } }
          set {
            _hasBits0 |= 4;
            // Any int cast to the enum is stored as it is, including numbers with no named member.
            direction_ = value;
          }
        }
        /// <summary>Gets whether the "direction" field is set</summary>
        public bool HasDirection {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "direction" field</summary>
        public void ClearDirection() {
          _hasBits0 &= ~4;
        }

        public const int SpeedFieldNumber = 4;
        private readonly static float SpeedDefaultValue = 0F;

        private float speed_;
        public float Speed {
          // Unset reads 0; setting 0 explicitly still marks the field and puts it on the wire.
          get { if ((_hasBits0 & 8) != 0) { return speed_; } else { return SpeedDefaultValue; } }
          set {
            _hasBits0 |= 8;
            speed_ = value;
          }
        }
        /// <summary>Gets whether the "speed" field is set</summary>
        public bool HasSpeed {
          get { return (_hasBits0 & 8) != 0; }
        }
        /// <summary>Clears the value of the "speed" field</summary>
        public void ClearSpeed() {
          _hasBits0 &= ~8;
        }

        public override bool Equals(object other) {
          return Equals(other as MotorMasterPortUpdate);
        }

        public bool Equals(MotorMasterPortUpdate other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          if (Enabled != other.Enabled) return false;
          // Goes through the getters, so an unset Direction equals an explicit Forward.
          if (Direction != other.Direction) return false;
          // Floats are compared bitwise: identical NaN bit patterns are equal, while 0.0 and -0.0
          // are not.
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(Speed, other.Speed)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          // Only fields marked present contribute to the hash.
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasEnabled) hash ^= Enabled.GetHashCode();
          if (HasDirection) hash ^= Direction.GetHashCode();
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
          if (HasEnabled) {
            // 16 = (2 << 3) | 0, a varint holding 0 or 1.
            output.WriteRawTag(16);
            output.WriteBool(Enabled);
          }
          if (HasDirection) {
            // 24 = (3 << 3) | 0; the enum goes out as its integer value, so Forward is written as
            // 1 and Reverse as 2.
            output.WriteRawTag(24);
            output.WriteEnum((int) Direction);
          }
          if (HasSpeed) {
            // 37 = (4 << 3) | 5, a fixed 32-bit float.
            output.WriteRawTag(37);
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
          if (HasEnabled) {
            // A bool is a one-byte varint, so it always costs its tag plus one byte.
            size += 1 + 1;
          }
          if (HasDirection) {
            // Forward and Reverse each fit in a one-byte varint, which gives 2 bytes for the
            // field.
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Direction);
          }
          if (HasSpeed) {
            size += 1 + 4;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(MotorMasterPortUpdate other) {
          if (other == null) {
            return;
          }
          // Copies only the fields set on other; this command keeps its own values for the rest.
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasEnabled) {
            Enabled = other.Enabled;
          }
          if (other.HasDirection) {
            Direction = other.Direction;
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
                // Tags other than 8, 16, 24 and 37 are kept as unknown fields, including a known
                // field number that arrives with a different wire type.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                Port = input.ReadUInt32();
                break;
              }
              case 16: {
                Enabled = input.ReadBool();
                break;
              }
              case 24: {
                // The int that is read is cast without checking it against the named members, so a
                // value such as 3 is kept and written back as 3.
                Direction = (global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate.Types.MotorMasterPortUpdate.Types.MotorDirection) input.ReadEnum();
                break;
              }
              case 37: {
                Speed = input.ReadFloat();
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the MotorMasterPortUpdate message type.</summary>
        public static partial class Types {
          /// <summary>
          /// Named values start at 1; the numbers matter because the integer, not the name, is what
          /// crosses the wire.
          /// </summary>
          public enum MotorDirection {
            [pbr::OriginalName("FORWARD")] Forward = 1,
            [pbr::OriginalName("REVERSE")] Reverse = 2,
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
