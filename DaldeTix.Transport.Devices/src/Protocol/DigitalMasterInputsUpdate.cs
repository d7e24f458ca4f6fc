/*
 * Bundles a list of per-port digital input readings into one protobuf message. Each entry is a
 * DigitalMasterChannelState holding a port number and an on/off state, and a presence bit tracks
 * whether each field was set. WriteTo and MergeFrom(CodedInputStream) hand control to
 * Google.Protobuf, which calls back into InternalWriteTo and InternalMergeFrom. CalculateSize must
 * predict exactly the bytes InternalWriteTo emits. Unrecognised tags are kept in _unknownFields
 * and written back after the known fields. Parsing and merging both append to the list, so feeding
 * data into a non-empty instance adds entries instead of replacing them.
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
  public sealed class DigitalMasterInputsUpdate : pb::IMessage<DigitalMasterInputsUpdate>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One shared parser for every caller; its factory returns a fresh empty instance each time, so
    /// a parse never reuses or alters an existing object.
    /// </summary>
    private static readonly pb::MessageParser<DigitalMasterInputsUpdate> _parser = new pb::MessageParser<DigitalMasterInputsUpdate>(() => new DigitalMasterInputsUpdate());
    /// <summary>
    /// Collects fields whose tags InternalMergeFrom does not handle; it stays null until the first
    /// one arrives, which is why every use checks for null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<DigitalMasterInputsUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Finds this message's descriptor by its position in the reflection descriptor's message
      // list, so the index has to follow that list's order.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[29]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public DigitalMasterInputsUpdate() {
    }

    /// <summary>
    /// The list is cloned, so the new instance owns its own RepeatedField and adding or removing
    /// entries on one side never changes the other.
    /// </summary>
    public DigitalMasterInputsUpdate(DigitalMasterInputsUpdate other) : this() {
      updates_ = other.updates_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public DigitalMasterInputsUpdate Clone() {
      return new DigitalMasterInputsUpdate(this);
    }

    public const int UpdatesFieldNumber = 1;
    /// <summary>
    /// Codec for field 1: tag 10 is (1 &lt;&lt; 3) | 2, the length-delimited wire type, and each
    /// entry is read with the nested parser. Writing, sizing and parsing all use this one codec, so
    /// they agree on the tag.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.DigitalMasterInputsUpdate.Types.DigitalMasterChannelState> _repeated_updates_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.DigitalMasterInputsUpdate.Types.DigitalMasterChannelState.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DigitalMasterInputsUpdate.Types.DigitalMasterChannelState> updates_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DigitalMasterInputsUpdate.Types.DigitalMasterChannelState>();
    /// <summary>
    /// Only a getter exists: the list is created once, is never null, and callers fill or clear it
    /// in place.
    /// </summary>
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DigitalMasterInputsUpdate.Types.DigitalMasterChannelState> Updates {
      get { return updates_; }
    }

    public override bool Equals(object other) {
      return Equals(other as DigitalMasterInputsUpdate);
    }

    /// <summary>
    /// Lists must match element by element in the same order, so the same entries in a different
    /// order make the messages unequal; unknown fields are compared last.
    /// </summary>
    public bool Equals(DigitalMasterInputsUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!updates_.Equals(other.updates_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1 and XORs in the list hash and, when present, the unknown-field hash, so equal
    /// content gives equal hashes.
    /// </summary>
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
    /// Each entry goes out as tag 10, a varint length and the entry bytes, followed by any kept
    /// unknown fields; an empty list with no unknown fields writes zero bytes.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      updates_.WriteTo(ref output, _repeated_updates_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// The library relies on this count for length prefixes, so it has to match InternalWriteTo
    /// byte for byte; an empty message gives 0.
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
    /// Appends other's entries after the existing ones and combines unknown fields; merging the
    /// same message twice leaves every one of its entries listed twice. A null argument changes
    /// nothing.
    /// </summary>
    public void MergeFrom(DigitalMasterInputsUpdate other) {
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
    /// Reads tags until ReadTag returns 0 at the end of the input or the enclosing length limit.
    /// Each tag 10 adds one entry, so entries scattered through the stream are all collected in
    /// arrival order.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // (tag & 7) is the wire type; 4 is end-group, for example tag 12 is field 1 with wire type
      // 4.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Field 1 arriving with a different wire type, such as tag 8, also lands here, because
            // only the exact tag 10 is matched.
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
    /// <summary>Container for nested types declared in the DigitalMasterInputsUpdate message type.</summary>
    public static partial class Types {
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class DigitalMasterChannelState : pb::IMessage<DigitalMasterChannelState>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<DigitalMasterChannelState> _parser = new pb::MessageParser<DigitalMasterChannelState>(() => new DigitalMasterChannelState());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Presence flags: bit value 1 means Port was assigned and bit value 2 means State was;
        /// getters fall back to the defaults when a bit is clear.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<DigitalMasterChannelState> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.DigitalMasterInputsUpdate.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public DigitalMasterChannelState() {
        }

        /// <summary>
        /// Presence bits and backing fields are copied together; a backing value copied without its
        /// bit stays hidden behind the default.
        /// </summary>
        public DigitalMasterChannelState(DigitalMasterChannelState other) : this() {
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          state_ = other.state_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public DigitalMasterChannelState Clone() {
          return new DigitalMasterChannelState(this);
        }

        public const int PortFieldNumber = 1;
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        public uint Port {
          // With bit 1 clear the getter returns 0 whatever port_ holds, which is why ClearPort
          // only has to drop the bit.
          get { if ((_hasBits0 & 1) != 0) { return port_; } else { return PortDefaultValue; } }
          set {
            // Assigning marks the field present even for 0, so an explicit Port = 0 is written to
            // the wire while an unset port is not.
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
          // Same scheme as Port with bit value 2: an unset State reads as false and is left out of
          // the output.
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
          _hasBits0 &= ~2;
        }

        public override bool Equals(object other) {
          return Equals(other as DigitalMasterChannelState);
        }

        /// <summary>
        /// Compares through the getters, so an unset field and one set to its default (Port 0,
        /// State false) count as equal even though only the second is written out.
        /// </summary>
        public bool Equals(DigitalMasterChannelState other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          if (State != other.State) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          // Only present fields feed the hash; for default values this still agrees with Equals,
          // because 0u and false both hash to 0.
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasState) hash ^= State.GetHashCode();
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
            // Tag 8 is (1 << 3) | 0, field 1 as a varint; tag 16 below is (2 << 3) | 0 for field
            // 2.
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasState) {
            output.WriteRawTag(16);
            output.WriteBool(State);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            // One tag byte plus the varint length of Port: Port 5 needs 1 byte, total 2; Port 300
            // needs 2 bytes, total 3.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasState) {
            // One tag byte plus one value byte, since a bool is always a single varint byte, 0 or
            // 1.
            size += 1 + 1;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        /// <summary>
        /// Copies only the fields that other has present, going through the setters so the presence
        /// bits are set too; fields absent in other never overwrite values here.
        /// </summary>
        public void MergeFrom(DigitalMasterChannelState other) {
          if (other == null) {
            return;
          }
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasState) {
            State = other.State;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
        }

        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          // A second tag 8 or 16 in the same entry overwrites the first, so the last value on the
          // wire wins.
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
                State = input.ReadBool();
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
