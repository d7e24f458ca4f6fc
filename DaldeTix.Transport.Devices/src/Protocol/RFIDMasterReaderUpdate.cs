/*
 * Defines a protobuf message that carries a list of per-port status reports from an RFID master.
 * Each report can name a port, say whether its reader is online, and give a firmware version and a
 * reader error. Parsing enters through the parser or MergeFrom(CodedInputStream) and reaches
 * InternalMergeFrom, which routes each wire tag to a field or to the unknown-field set. Writing
 * goes through WriteTo into InternalWriteTo, and CalculateSize has to count the same bytes. In
 * each report, one presence mask links the getters, Has and Clear members, the writer, the hash
 * and merging, so only fields that were explicitly set travel on the wire.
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
  /// Outer message whose single field is the repeated list of port updates; it has no optional
  /// fields and no defaults of its own.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class RFIDMasterReaderUpdate : pb::IMessage<RFIDMasterReaderUpdate>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser shared by all callers; each parse starts from a new empty message.
    /// </summary>
    private static readonly pb::MessageParser<RFIDMasterReaderUpdate> _parser = new pb::MessageParser<RFIDMasterReaderUpdate>(() => new RFIDMasterReaderUpdate());
    /// <summary>
    /// Stays null until an unrecognised field arrives, so writing, sizing and hashing all check it
    /// first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<RFIDMasterReaderUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Picks this message from DevicesReflection's descriptor list by position, so the index has
      // to follow that list's order.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[33]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public RFIDMasterReaderUpdate() {
    }

    /// <summary>
    /// Clones the update list instead of sharing it, so changes to the copy's list don't show up in
    /// the source.
    /// </summary>
    public RFIDMasterReaderUpdate(RFIDMasterReaderUpdate other) : this() {
      updates_ = other.updates_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public RFIDMasterReaderUpdate Clone() {
      return new RFIDMasterReaderUpdate(this);
    }

    public const int UpdatesFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 with wire type 2 (length-delimited), and each element is decoded with the
    /// port update parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate> _repeated_updates_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Parser);
    /// <summary>
    /// Created once and never replaced, so Updates is never null. Entries are added and removed on
    /// this list directly.
    /// </summary>
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate> updates_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate> Updates {
      get { return updates_; }
    }

    public override bool Equals(object other) {
      return Equals(other as RFIDMasterReaderUpdate);
    }

    /// <summary>
    /// Equal when both lists hold equal port updates in the same order and the unknown fields
    /// match, where two nulls count as a match.
    /// </summary>
    public bool Equals(RFIDMasterReaderUpdate other) {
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
    /// Each update is written as tag 10, a length prefix and its own bytes, and preserved unknown
    /// fields follow.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      updates_.WriteTo(ref output, _repeated_updates_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Has to agree with InternalWriteTo. An empty list with no unknown fields sizes to 0.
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
    /// Appends the other message's updates rather than replacing entries for the same port, so
    /// several updates for one port can sit side by side. A null argument is ignored.
    /// </summary>
    public void MergeFrom(RFIDMasterReaderUpdate other) {
      if (other == null) {
        return;
      }
      updates_.Add(other.updates_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // The loop ends when ReadTag returns 0 at the end of input or of the enclosing length limit.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks an end group; returning here lets the caller that opened the group
      // finish it.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognised tags are kept in the unknown-field set so that writing the message
            // again reproduces them.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag 10 adds one update, in the order the updates appear in the input.
            updates_.AddEntriesFrom(ref input, _repeated_updates_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the RFIDMasterReaderUpdate message type.</summary>
    public static partial class Types {
      /// <summary>
      /// One port's status report. All four fields are optional and tracked by bits in _hasBits0.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class RFIDMasterReaderPortUpdate : pb::IMessage<RFIDMasterReaderPortUpdate>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<RFIDMasterReaderPortUpdate> _parser = new pb::MessageParser<RFIDMasterReaderPortUpdate>(() => new RFIDMasterReaderPortUpdate());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Presence mask: bit 1 Port, 2 ReaderOnline, 4 ReaderFirmwareVersion, 8
        /// ReaderErrorMessage.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<RFIDMasterReaderPortUpdate> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public RFIDMasterReaderPortUpdate() {
        }

        /// <summary>
        /// Copies the mask first, so Has properties on the copy answer the same as on the source.
        /// </summary>
        public RFIDMasterReaderPortUpdate(RFIDMasterReaderPortUpdate other) : this() {
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          readerOnline_ = other.readerOnline_;
          readerFirmwareVersion_ = other.readerFirmwareVersion_;
          readerErrorMessage_ = other.readerErrorMessage_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public RFIDMasterReaderPortUpdate Clone() {
          return new RFIDMasterReaderPortUpdate(this);
        }

        public const int PortFieldNumber = 1;
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        public uint Port {
          // With bit 1 clear, the getter returns 0 without reading port_, so port 0 and a missing
          // port look alike unless HasPort is checked.
          get { if ((_hasBits0 & 1) != 0) { return port_; } else { return PortDefaultValue; } }
          set {
            // Setting marks the field present even for a default value, so an explicit 0 or false
            // is still written and merged.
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
          // Clearing drops only the bit; port_ keeps its old value but is no longer read or
          // written.
          _hasBits0 &= ~1;
        }

        public const int ReaderOnlineFieldNumber = 2;
        private readonly static bool ReaderOnlineDefaultValue = false;

        private bool readerOnline_;
        public bool ReaderOnline {
          get { if ((_hasBits0 & 2) != 0) { return readerOnline_; } else { return ReaderOnlineDefaultValue; } }
          set {
            _hasBits0 |= 2;
            readerOnline_ = value;
          }
        }
        /// <summary>Gets whether the "reader_online" field is set</summary>
        public bool HasReaderOnline {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "reader_online" field</summary>
        public void ClearReaderOnline() {
          _hasBits0 &= ~2;
        }

        public const int ReaderFirmwareVersionFieldNumber = 3;
        /// <summary>
        /// When the field is unset, the getter returns V00, the member numbered 1.
        /// </summary>
        private readonly static global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Types.FirwmareVersion ReaderFirmwareVersionDefaultValue = global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Types.FirwmareVersion.V00;

        private global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Types.FirwmareVersion readerFirmwareVersion_;
        public global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Types.FirwmareVersion ReaderFirmwareVersion {
          // Bit 4 decides between the stored version and V00, so the getter never returns the 0 of
          // an uninitialised enum field.
          get { if ((_hasBits0 & 4) != 0) { return readerFirmwareVersion_; } else { return ReaderFirmwareVersionDefaultValue; } }
          set {
            _hasBits0 |= 4;
            readerFirmwareVersion_ = value;
          }
        }
        /// <summary>Gets whether the "reader_firmware_version" field is set</summary>
        public bool HasReaderFirmwareVersion {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "reader_firmware_version" field</summary>
        public void ClearReaderFirmwareVersion() {
          _hasBits0 &= ~4;
        }

        public const int ReaderErrorMessageFieldNumber = 4;
        /// <summary>
        /// When the field is unset, the getter returns the first ReaderError member, so
        /// HasReaderErrorMessage is the only way to tell whether a report carries an error at all.
        /// </summary>
        private readonly static global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Types.ReaderError ReaderErrorMessageDefaultValue = global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Types.ReaderError.CounterfeitChip;

        private global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Types.ReaderError readerErrorMessage_;
        public global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Types.ReaderError ReaderErrorMessage {
          // Reads through bit 8. After ClearReaderErrorMessage the getter falls back to the
          // declared default even though readerErrorMessage_ still holds the old value.
          get { if ((_hasBits0 & 8) != 0) { return readerErrorMessage_; } else { return ReaderErrorMessageDefaultValue; } }
          set {
            _hasBits0 |= 8;
            readerErrorMessage_ = value;
          }
        }
        /// <summary>Gets whether the "reader_error_message" field is set</summary>
        public bool HasReaderErrorMessage {
          get { return (_hasBits0 & 8) != 0; }
        }
        /// <summary>Clears the value of the "reader_error_message" field</summary>
        public void ClearReaderErrorMessage() {
          _hasBits0 &= ~8;
        }

        public override bool Equals(object other) {
          return Equals(other as RFIDMasterReaderPortUpdate);
        }

        /// <summary>
        /// Compares effective values through the getters, so an unset field and one set to its
        /// default compare equal; presence bits are not compared.
        /// </summary>
        public bool Equals(RFIDMasterReaderPortUpdate other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          if (ReaderOnline != other.ReaderOnline) return false;
          if (ReaderFirmwareVersion != other.ReaderFirmwareVersion) return false;
          if (ReaderErrorMessage != other.ReaderErrorMessage) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        /// <summary>
        /// Only fields whose presence bit is set contribute to the hash.
        /// </summary>
        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasReaderOnline) hash ^= ReaderOnline.GetHashCode();
          if (HasReaderFirmwareVersion) hash ^= ReaderFirmwareVersion.GetHashCode();
          if (HasReaderErrorMessage) hash ^= ReaderErrorMessage.GetHashCode();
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
        /// Present fields go out in field-number order with one-byte varint tags: 8, 16, 24 and 32
        /// are fields 1 to 4 shifted left by 3 with wire type 0.
        /// </summary>
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (HasPort) {
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasReaderOnline) {
            output.WriteRawTag(16);
            output.WriteBool(ReaderOnline);
          }
          if (HasReaderFirmwareVersion) {
            output.WriteRawTag(24);
            // Enums are written as their int value, so a number with no matching member still
            // round-trips.
            output.WriteEnum((int) ReaderFirmwareVersion);
          }
          if (HasReaderErrorMessage) {
            output.WriteRawTag(32);
            output.WriteEnum((int) ReaderErrorMessage);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        /// <summary>
        /// One tag byte per present field plus its varint. For example, Port = 5 costs 1 + 1 = 2,
        /// and ReaderOnline always costs 2.
        /// </summary>
        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasReaderOnline) {
            size += 1 + 1;
          }
          if (HasReaderFirmwareVersion) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ReaderFirmwareVersion);
          }
          if (HasReaderErrorMessage) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ReaderErrorMessage);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        /// <summary>
        /// Only fields that other has set overwrite ours and set our bits; fields it leaves unset
        /// keep their current values. A null argument is ignored.
        /// </summary>
        public void MergeFrom(RFIDMasterReaderPortUpdate other) {
          if (other == null) {
            return;
          }
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasReaderOnline) {
            ReaderOnline = other.ReaderOnline;
          }
          if (other.HasReaderFirmwareVersion) {
            ReaderFirmwareVersion = other.ReaderFirmwareVersion;
          }
          if (other.HasReaderErrorMessage) {
            ReaderErrorMessage = other.ReaderErrorMessage;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
        }

        /// <summary>
        /// Each case calls the setter, so a repeated tag overwrites the earlier value and sets its
        /// presence bit.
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
                ReaderOnline = input.ReadBool();
                break;
              }
              case 24: {
                // The int from ReadEnum is cast directly, so an undeclared number is stored as is
                // rather than rejected.
                ReaderFirmwareVersion = (global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Types.FirwmareVersion) input.ReadEnum();
                break;
              }
              case 32: {
                ReaderErrorMessage = (global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate.Types.RFIDMasterReaderPortUpdate.Types.ReaderError) input.ReadEnum();
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the RFIDMasterReaderPortUpdate message type.</summary>
        public static partial class Types {
          /// <summary>
          /// The numbers 1 to 4 are the values written on the wire; changing them changes what
          /// existing data decodes to.
          /// </summary>
          public enum FirwmareVersion {
            [pbr::OriginalName("V0_0")] V00 = 1,
            [pbr::OriginalName("V1_0")] V10 = 2,
            [pbr::OriginalName("V2_0")] V20 = 3,
            [pbr::OriginalName("CLONE_CHIP")] CloneChip = 4,
          }

          /// <summary>
          /// Numbered from 1. The first member also serves as the getter's value when no error was
          /// set.
          /// </summary>
          public enum ReaderError {
            [pbr::OriginalName("COUNTERFEIT_CHIP")] CounterfeitChip = 1,
            [pbr::OriginalName("UNKNOWN_CHIP")] UnknownChip = 2,
            [pbr::OriginalName("FIRMWARE_CRC_FAILED")] FirmwareCrcFailed = 3,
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
