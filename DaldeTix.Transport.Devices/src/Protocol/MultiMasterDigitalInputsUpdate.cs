/*
 * Defines a wire message that carries a list of digital channel states, where each entry holds an
 * optional port, an optional boolean state and two optional unsigned values named MatrixKeyX and
 * MatrixKeyY. The outer message owns a RepeatedField of MultiMasterDigitalChannelState and writes
 * it as field 1, framing each entry as a length-prefixed block. Each entry tracks presence with
 * four bits of _hasBits0 (1, 2, 4 and 8 for fields 1 to 4). The bits decide what is written,
 * sized, hashed and merged, while getters fall back to 0 or false when a bit is clear.
 * Unrecognised fields are kept and written back after the known ones.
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
  public sealed class MultiMasterDigitalInputsUpdate : pb::IMessage<MultiMasterDigitalInputsUpdate>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<MultiMasterDigitalInputsUpdate> _parser = new pb::MessageParser<MultiMasterDigitalInputsUpdate>(() => new MultiMasterDigitalInputsUpdate());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<MultiMasterDigitalInputsUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is taken by position from the DevicesReflection file descriptor's message
      // list, so the index has to follow that list's order.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[37]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MultiMasterDigitalInputsUpdate() {
    }

    /// <summary>
    /// The updates list is cloned rather than shared, so edits to the copy's list stay local to the
    /// copy.
    /// </summary>
    public MultiMasterDigitalInputsUpdate(MultiMasterDigitalInputsUpdate other) : this() {
      updates_ = other.updates_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MultiMasterDigitalInputsUpdate Clone() {
      return new MultiMasterDigitalInputsUpdate(this);
    }

    public const int UpdatesFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1, length-delimited: (1 &lt;&lt; 3) | 2 = 10.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalInputsUpdate.Types.MultiMasterDigitalChannelState> _repeated_updates_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalInputsUpdate.Types.MultiMasterDigitalChannelState.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalInputsUpdate.Types.MultiMasterDigitalChannelState> updates_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalInputsUpdate.Types.MultiMasterDigitalChannelState>();
    /// <summary>
    /// The property has no setter, so callers edit the list in place. Entries stay in insertion or
    /// wire order, and two entries for the same port are both kept.
    /// </summary>
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalInputsUpdate.Types.MultiMasterDigitalChannelState> Updates {
      get { return updates_; }
    }

    public override bool Equals(object other) {
      return Equals(other as MultiMasterDigitalInputsUpdate);
    }

    /// <summary>
    /// Equal only when both lists hold equal entries in the same order and the unknown fields
    /// match.
    /// </summary>
    public bool Equals(MultiMasterDigitalInputsUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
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

    /// <summary>
    /// Writes each entry as tag 10, a length and the entry bytes, then the unknown fields. An empty
    /// list writes nothing.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      updates_.WriteTo(ref output, _repeated_updates_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// For one entry with Port = 3, State = true and MatrixKeyX = 200, the entry is 2 + 2 + 3 = 7
    /// bytes, so the list adds 1 tag byte + 1 length byte + 7 = 9 bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      size += updates_.CalculateSize(_repeated_updates_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Appends the other message's entries after the current ones; it never replaces or merges
    /// entries by port. A null argument is ignored.
    /// </summary>
    public void MergeFrom(MultiMasterDigitalInputsUpdate other) {
      if (other == null) {
        return;
      }
      updates_.Add(other.updates_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads until ReadTag returns 0. Each tag 10 appends one entry, and other tags are kept in
    /// _unknownFields so a rewrite reproduces them.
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
          case 10: {
            updates_.AddEntriesFrom(ref input, _repeated_updates_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the MultiMasterDigitalInputsUpdate message type.</summary>
    public static partial class Types {
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class MultiMasterDigitalChannelState : pb::IMessage<MultiMasterDigitalChannelState>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<MultiMasterDigitalChannelState> _parser = new pb::MessageParser<MultiMasterDigitalChannelState>(() => new MultiMasterDigitalChannelState());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Bit 1 marks Port, bit 2 State, bit 4 MatrixKeyX and bit 8 MatrixKeyY. For example, a
        /// value of 5 means Port and MatrixKeyX are present.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<MultiMasterDigitalChannelState> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalInputsUpdate.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public MultiMasterDigitalChannelState() {
        }

        public MultiMasterDigitalChannelState(MultiMasterDigitalChannelState other) : this() {
          // The presence bits are copied together with all four stored values, so the copy reports
          // exactly the same fields as present.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          state_ = other.state_;
          matrixKeyX_ = other.matrixKeyX_;
          matrixKeyY_ = other.matrixKeyY_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public MultiMasterDigitalChannelState Clone() {
          return new MultiMasterDigitalChannelState(this);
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

        public const int StateFieldNumber = 2;
        private readonly static bool StateDefaultValue = false;

        private bool state_;
        public bool State {
          // While bit 2 is clear the getter returns false, so a missing state reads the same as an
          // explicit false.
          get { if ((_hasBits0 & 2) != 0) { return state_; } else { return StateDefaultValue; } }
          set {
            _hasBits0 |= 2;
            state_ = value;
          }
        }
        /// <summary>Gets whether the "state" field is set</summary>
        public bool HasState {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "state" field</summary>
        public void ClearState() {
          // Only the presence bit is dropped; state_ keeps its old value, but the getter stops
          // returning it.
          _hasBits0 &= ~2;
        }

        public const int MatrixKeyXFieldNumber = 3;
        private readonly static uint MatrixKeyXDefaultValue = 0;

        private uint matrixKeyX_;
        public uint MatrixKeyX {
          // While bit 4 is clear the getter returns 0; the setter marks the field present even
          // when given 0.
          get { if ((_hasBits0 & 4) != 0) { return matrixKeyX_; } else { return MatrixKeyXDefaultValue; } }
          set {
            _hasBits0 |= 4;
            matrixKeyX_ = value;
          }
        }
        /// <summary>Gets whether the "matrix_key_x" field is set</summary>
        public bool HasMatrixKeyX {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "matrix_key_x" field</summary>
        public void ClearMatrixKeyX() {
          _hasBits0 &= ~4;
        }

        public const int MatrixKeyYFieldNumber = 4;
        private readonly static uint MatrixKeyYDefaultValue = 0;

        private uint matrixKeyY_;
        public uint MatrixKeyY {
          get { if ((_hasBits0 & 8) != 0) { return matrixKeyY_; } else { return MatrixKeyYDefaultValue; } }
          set {
            _hasBits0 |= 8;
            matrixKeyY_ = value;
          }
        }
        /// <summary>Gets whether the "matrix_key_y" field is set</summary>
        public bool HasMatrixKeyY {
          get { return (_hasBits0 & 8) != 0; }
        }
        /// <summary>Clears the value of the "matrix_key_y" field</summary>
        public void ClearMatrixKeyY() {
          _hasBits0 &= ~8;
        }

        public override bool Equals(object other) {
          return Equals(other as MultiMasterDigitalChannelState);
        }

        public bool Equals(MultiMasterDigitalChannelState other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // All four fields are compared through their getters, so an unset field equals one
          // explicitly set to its default of 0 or false.
          if (Port != other.Port) return false;
          if (State != other.State) return false;
          if (MatrixKeyX != other.MatrixKeyX) return false;
          if (MatrixKeyY != other.MatrixKeyY) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          // Only present fields are mixed into the hash, each by XOR onto the starting value of 1.
          if (HasState) hash ^= State.GetHashCode();
          if (HasMatrixKeyX) hash ^= MatrixKeyX.GetHashCode();
          if (HasMatrixKeyY) hash ^= MatrixKeyY.GetHashCode();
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
        /// Fields are written in field-number order with varint tags 8, 16, 24 and 32, since (n
        /// &lt;&lt; 3) | 0 gives those values for n = 1 to 4. Each field is written only when its
        /// presence bit is set.
        /// </summary>
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (HasPort) {
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasState) {
            output.WriteRawTag(16);
            // A boolean is written as a one-byte varint, 1 for true and 0 for false.
            output.WriteBool(State);
          }
          if (HasMatrixKeyX) {
            output.WriteRawTag(24);
            output.WriteUInt32(MatrixKeyX);
          }
          if (HasMatrixKeyY) {
            output.WriteRawTag(32);
            output.WriteUInt32(MatrixKeyY);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        /// <summary>
        /// Must match InternalWriteTo byte for byte. With only MatrixKeyY = 127 set, the size is 1
        /// + 1 = 2 bytes; with MatrixKeyY = 128 it is 1 + 2 = 3, because the varint needs a second
        /// byte.
        /// </summary>
        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasState) {
            // A boolean always costs one tag byte plus one value byte.
            size += 1 + 1;
          }
          if (HasMatrixKeyX) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(MatrixKeyX);
          }
          if (HasMatrixKeyY) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(MatrixKeyY);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        /// <summary>
        /// Each of the four fields is copied only when the other entry has it set. A present State
        /// of false therefore overwrites a true here, while an absent one leaves it alone.
        /// </summary>
        public void MergeFrom(MultiMasterDigitalChannelState other) {
          if (other == null) {
            return;
          }
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasState) {
            State = other.State;
          }
          if (other.HasMatrixKeyX) {
            MatrixKeyX = other.MatrixKeyX;
          }
          if (other.HasMatrixKeyY) {
            MatrixKeyY = other.MatrixKeyY;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
        }

        /// <summary>
        /// Tags 8, 16, 24 and 32 fill fields 1 to 4 through their setters, which marks each one
        /// present. A repeated tag overwrites the earlier value.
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
                // ReadBool decodes a varint and treats any nonzero value as true.
                State = input.ReadBool();
                break;
              }
              case 24: {
                MatrixKeyX = input.ReadUInt32();
                break;
              }
              case 32: {
                // Tag 32 is field 4 as a varint; a value of 0 read here still sets bit 8, so it is
                // written back on the next write.
                MatrixKeyY = input.ReadUInt32();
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
