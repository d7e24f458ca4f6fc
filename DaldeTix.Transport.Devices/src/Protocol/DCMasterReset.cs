/*
 * Defines a protocol buffer message that carries a list of port resets, where each entry is a
 * nested message with one optional unsigned port number. Both types plug into Google.Protobuf. The
 * static Parser creates instances, and parsing runs from MergeFrom(CodedInputStream) into
 * InternalMergeFrom. Writing runs from WriteTo into InternalWriteTo, and CalculateSize gives the
 * byte count that writing will produce. Fields the code does not recognise are kept in
 * _unknownFields and written back after the known fields, so a message that is read and re-sent
 * keeps them.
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
  public sealed class DCMasterReset : pb::IMessage<DCMasterReset>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser; its factory hands each parse a fresh, empty message, so parses never share
    /// state.
    /// </summary>
    private static readonly pb::MessageParser<DCMasterReset> _parser = new pb::MessageParser<DCMasterReset>(() => new DCMasterReset());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<DCMasterReset> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 7 into the devices file's message list; it must match this message's position there,
      // or reflection and the diagnostic JSON will describe the wrong type.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[7]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public DCMasterReset() {
    }

    /// <summary>
    /// Backs Clone: the list is cloned, so adding or removing resets in the copy leaves the
    /// source's list alone, and unknown fields are copied as well.
    /// </summary>
    public DCMasterReset(DCMasterReset other) : this() {
      resets_ = other.resets_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public DCMasterReset Clone() {
      return new DCMasterReset(this);
    }

    public const int ResetsFieldNumber = 1;
    /// <summary>
    /// Field 1 uses tag 10, which is (1 &lt;&lt; 3) | 2, the length-delimited wire type; every
    /// entry is written under this tag and parsed with the nested type's Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.DCMasterReset.Types.DCMasterPortReset> _repeated_resets_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.DCMasterReset.Types.DCMasterPortReset.Parser);
    /// <summary>
    /// Readonly and created with the message, so Resets is never null; callers change its contents
    /// instead of replacing it.
    /// </summary>
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DCMasterReset.Types.DCMasterPortReset> resets_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DCMasterReset.Types.DCMasterPortReset>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DCMasterReset.Types.DCMasterPortReset> Resets {
      get { return resets_; }
    }

    public override bool Equals(object other) {
      return Equals(other as DCMasterReset);
    }

    public bool Equals(DCMasterReset other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // List equality compares entries pairwise in order, so the same resets in a different order
      // make two messages unequal.
      if(!resets_.Equals(other.resets_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      hash ^= resets_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Goes through WriteRawMessage into InternalWriteTo; CalculateSize has to agree with that
    /// method, because a parent writes the length prefix from it.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Each entry goes out as tag 10, a length prefix and its body, followed by any unknown fields;
    /// an empty list writes no bytes at all.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      resets_.WriteTo(ref output, _repeated_resets_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Mirrors InternalWriteTo. Example: one entry with Port 5 has a body of tag byte plus one
    /// varint byte, 2 bytes, so the list adds 1 + 1 + 2 = 4.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      size += resets_.CalculateSize(_repeated_resets_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Appends other's entries after the current ones rather than replacing them, so the same port
    /// can appear twice; a null other changes nothing.
    /// </summary>
    public void MergeFrom(DCMasterReset other) {
      if (other == null) {
        return;
      }
      resets_.Add(other.resets_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 when the input, or the current length-delimited entry, is used up, which
      // ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Every other tag, including field 1 sent with a different wire type, is kept as an
            // unknown field instead of being rejected.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Reads one length-delimited entry per tag and appends it, so entries arriving under
            // several tags accumulate in arrival order.
            resets_.AddEntriesFrom(ref input, _repeated_resets_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the DCMasterReset message type.</summary>
    public static partial class Types {
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class DCMasterPortReset : pb::IMessage<DCMasterPortReset>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<DCMasterPortReset> _parser = new pb::MessageParser<DCMasterPortReset>(() => new DCMasterPortReset());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Bit 1 records whether Port was set; the getter, HasPort, ClearPort, writing, sizing and
        /// hashing all test it.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<DCMasterPortReset> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.DCMasterReset.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public DCMasterPortReset() {
        }

        public DCMasterPortReset(DCMasterPortReset other) : this() {
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public DCMasterPortReset Clone() {
          return new DCMasterPortReset(this);
        }

        public const int PortFieldNumber = 1;
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        public uint Port {
          // While the bit is clear this returns 0 even if port_ still holds an older value,
          // because ClearPort only clears the bit.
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

        public override bool Equals(object other) {
          return Equals(other as DCMasterPortReset);
        }

        public bool Equals(DCMasterPortReset other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Compared through the getter, so an unset port equals one set to 0; the hashes agree
          // too, since 0 hashes to 0.
          if (Port != other.Port) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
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
            // Tag 8 is field 1 with the varint wire type; the port is written whenever its bit is
            // set, even when the value is 0.
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            // One tag byte plus the varint: Port 127 needs 1 byte and Port 300 needs 2, so the
            // field costs 2 or 3 bytes.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(DCMasterPortReset other) {
          if (other == null) {
            return;
          }
          // Only a port that other has set is copied, so merging an entry without a port keeps the
          // current one.
          if (other.HasPort) {
            Port = other.Port;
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
                // Each tag 8 overwrites the port, so if the field appears more than once the last
                // value wins.
                Port = input.ReadUInt32();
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
