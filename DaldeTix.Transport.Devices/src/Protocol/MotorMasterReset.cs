/*
 * Carries a list of port numbers to reset, each wrapped in its own small record, and converts that
 * list to and from the Protocol Buffers binary format. The outer message owns only a repeated
 * field of these records, written as length-prefixed entries under tag 10 and appended to as they
 * are read. Each record keeps one optional port whose presence sits in a bit mask, so a record
 * with no port and one with port 0 are written differently. Unrecognised fields in either message
 * are kept and written back after the known ones.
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
  public sealed class MotorMasterReset : pb::IMessage<MotorMasterReset>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<MotorMasterReset> _parser = new pb::MessageParser<MotorMasterReset>(() => new MotorMasterReset());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<MotorMasterReset> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Resolves the descriptor by index in the shared file descriptor's message list; the index
      // must match the schema's message order.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[11]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MotorMasterReset() {
    }

    public MotorMasterReset(MotorMasterReset other) : this() {
      // Copies the list, so changes to the clone's Resets never show in the source.
      resets_ = other.resets_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MotorMasterReset Clone() {
      return new MotorMasterReset(this);
    }

    public const int ResetsFieldNumber = 1;
    /// <summary>
    /// 10 = (1 &lt;&lt; 3) | 2: field 1, length-delimited, so every reset record travels with its
    /// own length prefix.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.MotorMasterReset.Types.MotorMasterPortReset> _repeated_resets_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.MotorMasterReset.Types.MotorMasterPortReset.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterReset.Types.MotorMasterPortReset> resets_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterReset.Types.MotorMasterPortReset>();
    /// <summary>
    /// Read-only reference to a list that is never null: fill or clear it in place.
    /// </summary>
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MotorMasterReset.Types.MotorMasterPortReset> Resets {
      get { return resets_; }
    }

    public override bool Equals(object other) {
      return Equals(other as MotorMasterReset);
    }

    public bool Equals(MotorMasterReset other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Order matters: resets for ports 1 then 2 do not equal resets for ports 2 then 1.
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

    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      resets_.WriteTo(ref output, _repeated_resets_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      // Sums one tag byte, a length varint and the body for each record. Example: two records with
      // ports 1 and 2 each have a 2-byte body, so the list costs 2 × (1 + 1 + 2) = 8 bytes.
      size += resets_.CalculateSize(_repeated_resets_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(MotorMasterReset other) {
      if (other == null) {
        return;
      }
      // Appends without removing duplicates, so the same port can appear more than once after a
      // merge.
      resets_.Add(other.resets_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // The loop ends when ReadTag returns 0 at the end of the message's bytes; an end-group wire
      // type stops the parse early and hands control back to the caller.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Anything other than tag 10 is kept as an unknown field rather than dropped or
            // rejected.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            resets_.AddEntriesFrom(ref input, _repeated_resets_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the MotorMasterReset message type.</summary>
    public static partial class Types {
      /// <summary>
      /// One reset request; its Port may be absent, which on the wire is not the same as port 0.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class MotorMasterPortReset : pb::IMessage<MotorMasterPortReset>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<MotorMasterPortReset> _parser = new pb::MessageParser<MotorMasterPortReset>(() => new MotorMasterPortReset());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Only bit 1 is used, and it marks Port as set.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<MotorMasterPortReset> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.MotorMasterReset.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public MotorMasterPortReset() {
        }

        public MotorMasterPortReset(MotorMasterPortReset other) : this() {
          // The presence bit is copied with the value, so a clone of an unset record stays unset.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public MotorMasterPortReset Clone() {
          return new MotorMasterPortReset(this);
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
          // The backing value stays but is hidden: Port reads 0 and nothing is written for it.
          _hasBits0 &= ~1;
        }

        public override bool Equals(object other) {
          return Equals(other as MotorMasterPortReset);
        }

        public bool Equals(MotorMasterPortReset other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Compares through the getter, so an unset port and an explicit port 0 count as equal
          // here.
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
          // A port set to 0 is still written, as tag 8 followed by a one-byte varint 0, so the
          // reader sees it as present.
          if (HasPort) {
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
            // Example: Port 7 costs 1 + 1 = 2 bytes; Port 200 needs a two-byte varint and costs 3.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(MotorMasterPortReset other) {
          if (other == null) {
            return;
          }
          // Copies the port only if other has one, and otherwise leaves this record's port
          // untouched.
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
                // Tag 8 = (1 << 3) | 0, a varint. A later tag 8 in the same record replaces the
                // earlier value.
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
