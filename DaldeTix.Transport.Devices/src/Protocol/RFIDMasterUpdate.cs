/*
 * Defines a wire message that carries a list of per-port RFID reader reports, each with a port
 * number, a tag-present flag, a card type and the raw tag identifier. Google.Protobuf drives it:
 * Parser creates an empty instance, and ReadRawMessage feeds it to InternalMergeFrom, which fills
 * the list one nested RFIDMasterPortUpdate at a time. Writing runs the other way, through WriteTo
 * and InternalWriteTo, and CalculateSize must give the same byte count. Unrecognised fields are
 * kept in _unknownFields and written back after the known ones, so a message passes through this
 * code without losing data.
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
  /// The debugger shows the JSON-like text from ToString instead of the raw field list.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class RFIDMasterUpdate : pb::IMessage<RFIDMasterUpdate>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared by every parse; its factory returns a fresh, empty message each time, so parsed
    /// instances never share state.
    /// </summary>
    private static readonly pb::MessageParser<RFIDMasterUpdate> _parser = new pb::MessageParser<RFIDMasterUpdate>(() => new RFIDMasterUpdate());
    /// <summary>
    /// Stays null until a tag this message does not recognise is read or merged in; every use
    /// checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<RFIDMasterUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // The index must match where this message sits in the message list that DevicesReflection
      // builds, or reflection and JSON formatting would describe the wrong type.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[32]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public RFIDMasterUpdate() {
    }

    /// <summary>
    /// Gives the copy its own list and unknown-field set, so adding to or removing from the copy's
    /// Updates leaves the source's list unchanged.
    /// </summary>
    public RFIDMasterUpdate(RFIDMasterUpdate other) : this() {
      updates_ = other.updates_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public RFIDMasterUpdate Clone() {
      return new RFIDMasterUpdate(this);
    }

    public const int UpdatesFieldNumber = 1;
    /// <summary>
    /// Wire tag 10 is field 1 shifted left by three bits (8) OR-ed with wire type 2
    /// (length-delimited), so each entry is written as its own length-prefixed sub-message.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Types.RFIDMasterPortUpdate> _repeated_updates_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Types.RFIDMasterPortUpdate.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Types.RFIDMasterPortUpdate> updates_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Types.RFIDMasterPortUpdate>();
    /// <summary>
    /// There is no setter; callers add to, remove from or clear this one list in place.
    /// </summary>
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Types.RFIDMasterPortUpdate> Updates {
      get { return updates_; }
    }

    public override bool Equals(object other) {
      return Equals(other as RFIDMasterUpdate);
    }

    public bool Equals(RFIDMasterUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares element by element and in order, so two messages with the same port reports in a
      // different order are not equal.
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
      // Writes every list entry under tag 10 in list order, then any preserved unknown fields; an
      // empty list writes nothing at all.
      updates_.WriteTo(ref output, _repeated_updates_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      // Must add up exactly what InternalWriteTo emits, because WriteTo sizes its output from
      // this.
      size += updates_.CalculateSize(_repeated_updates_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(RFIDMasterUpdate other) {
      if (other == null) {
        return;
      }
      // Appends the other message's entries instead of replacing the list, so merging the same
      // message twice leaves every port report in the list twice.
      updates_.Add(other.updates_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // Low three bits equal to 4 mark an end-group tag; returning here leaves the enclosing group
      // reader to consume it.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag other than 10, including field 1 sent with the wrong wire type, is stored as
            // an unknown field rather than rejected.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each occurrence of tag 10 adds one more entry; entries spread across the input are
            // all collected in arrival order.
            updates_.AddEntriesFrom(ref input, _repeated_updates_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the RFIDMasterUpdate message type.</summary>
    public static partial class Types {
      /// <summary>
      /// One port's report; all four fields track presence, so an absent field can be told apart
      /// from one set to its default.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class RFIDMasterPortUpdate : pb::IMessage<RFIDMasterPortUpdate>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<RFIDMasterPortUpdate> _parser = new pb::MessageParser<RFIDMasterPortUpdate>(() => new RFIDMasterPortUpdate());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Presence bits for the value fields: 1 is port, 2 is rfid_tag_present, 4 is card_type.
        /// The tag id tracks presence with null instead.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<RFIDMasterPortUpdate> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public RFIDMasterPortUpdate() {
        }

        /// <summary>
        /// Copies the presence bits together with the values; the ByteString reference is shared,
        /// which is harmless because ByteString is immutable.
        /// </summary>
        public RFIDMasterPortUpdate(RFIDMasterPortUpdate other) : this() {
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          rfidTagPresent_ = other.rfidTagPresent_;
          cardType_ = other.cardType_;
          rfidTagId_ = other.rfidTagId_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public RFIDMasterPortUpdate Clone() {
          return new RFIDMasterPortUpdate(this);
        }

        public const int PortFieldNumber = 1;
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        public uint Port {
          // While bit 1 is clear the getter returns 0 whatever port_ holds, so the backing field
          // only counts once the bit is set.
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
          // Only clears the bit; port_ keeps its old value but is hidden by the getter and skipped
          // on write.
          _hasBits0 &= ~1;
        }

        public const int RfidTagPresentFieldNumber = 2;
        private readonly static bool RfidTagPresentDefaultValue = false;

        private bool rfidTagPresent_;
        public bool RfidTagPresent {
          get { if ((_hasBits0 & 2) != 0) { return rfidTagPresent_; } else { return RfidTagPresentDefaultValue; } }
          set {
            _hasBits0 |= 2;
            rfidTagPresent_ = value;
          }
        }
        /// <summary>Gets whether the "rfid_tag_present" field is set</summary>
        public bool HasRfidTagPresent {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "rfid_tag_present" field</summary>
        public void ClearRfidTagPresent() {
          _hasBits0 &= ~2;
        }

        public const int CardTypeFieldNumber = 3;
        /// <summary>
        /// The enum has no zero member, so an unset card type reads as NotComplete (1), not as the
        /// zero a fresh enum field would hold.
        /// </summary>
        private readonly static global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Types.RFIDMasterPortUpdate.Types.CardType CardTypeDefaultValue = global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Types.RFIDMasterPortUpdate.Types.CardType.NotComplete;

        private global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Types.RFIDMasterPortUpdate.Types.CardType cardType_;
        public global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Types.RFIDMasterPortUpdate.Types.CardType CardType {
          get { if ((_hasBits0 & 4) != 0) { return cardType_; } else { return CardTypeDefaultValue; } }
          set {
            _hasBits0 |= 4;
            cardType_ = value;
          }
        }
        /// <summary>Gets whether the "card_type" field is set</summary>
        public bool HasCardType {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "card_type" field</summary>
        public void ClearCardType() {
          _hasBits0 &= ~4;
        }

        public const int RfidTagIdFieldNumber = 4;
        private readonly static pb::ByteString RfidTagIdDefaultValue = pb::ByteString.Empty;

        private pb::ByteString rfidTagId_;
        public pb::ByteString RfidTagId {
          // Null in the backing field means absent; callers then get ByteString.Empty instead of
          // null.
          get { return rfidTagId_ ?? RfidTagIdDefaultValue; }
          set {
            // Null is rejected with an exception here, so the only way to make the field absent is
            // ClearRfidTagId.
            rfidTagId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }
        /// <summary>Gets whether the "rfid_tag_id" field is set</summary>
        public bool HasRfidTagId {
          get { return rfidTagId_ != null; }
        }
        /// <summary>Clears the value of the "rfid_tag_id" field</summary>
        public void ClearRfidTagId() {
          rfidTagId_ = null;
        }

        public override bool Equals(object other) {
          return Equals(other as RFIDMasterPortUpdate);
        }

        public bool Equals(RFIDMasterPortUpdate other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          if (RfidTagPresent != other.RfidTagPresent) return false;
          if (CardType != other.CardType) return false;
          // ByteString equality compares contents, so two separately read tag ids with the same
          // bytes count as equal.
          if (RfidTagId != other.RfidTagId) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          // Only fields that are present add to the hash; each is XOR-ed in, starting from 1.
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasRfidTagPresent) hash ^= RfidTagPresent.GetHashCode();
          if (HasCardType) hash ^= CardType.GetHashCode();
          if (HasRfidTagId) hash ^= RfidTagId.GetHashCode();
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
            // Tag 8 is field 1 with wire type 0 (varint); fields are written in field-number order
            // and only when present.
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasRfidTagPresent) {
            output.WriteRawTag(16);
            output.WriteBool(RfidTagPresent);
          }
          if (HasCardType) {
            output.WriteRawTag(24);
            output.WriteEnum((int) CardType);
          }
          if (HasRfidTagId) {
            // Tag 34 is field 4 (32) with wire type 2, followed by a length prefix and the raw id
            // bytes; an empty id that was set explicitly is still written as a zero-length field.
            output.WriteRawTag(34);
            output.WriteBytes(RfidTagId);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            // Each tag fits in one byte because the field numbers stay below 16; a port of 300
            // takes a 2-byte varint, so this adds 3.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasRfidTagPresent) {
            // One tag byte plus one byte for the bool, which is always encoded as 0 or 1.
            size += 1 + 1;
          }
          if (HasCardType) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) CardType);
          }
          if (HasRfidTagId) {
            // Covers the tag, the length prefix and the bytes: a 7-byte id adds 1 + 1 + 7 = 9.
            size += 1 + pb::CodedOutputStream.ComputeBytesSize(RfidTagId);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(RFIDMasterPortUpdate other) {
          if (other == null) {
            return;
          }
          // Only fields present in the other message overwrite this one; absent fields leave the
          // current values and bits alone.
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasRfidTagPresent) {
            RfidTagPresent = other.RfidTagPresent;
          }
          if (other.HasCardType) {
            CardType = other.CardType;
          }
          if (other.HasRfidTagId) {
            RfidTagId = other.RfidTagId;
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
                RfidTagPresent = input.ReadBool();
                break;
              }
              case 24: {
                // The number read is cast without a range check, so a card type outside the
                // declared list is kept as a plain number and not moved to the unknown fields.
                CardType = (global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate.Types.RFIDMasterPortUpdate.Types.CardType) input.ReadEnum();
                break;
              }
              case 34: {
                RfidTagId = input.ReadBytes();
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the RFIDMasterPortUpdate message type.</summary>
        public static partial class Types {
          /// <summary>
          /// Numbering starts at 1; the value 0 is not a named member, and the getter's default of
          /// NotComplete covers the unset case.
          /// </summary>
          public enum CardType {
            [pbr::OriginalName("NOT_COMPLETE")] NotComplete = 1,
            [pbr::OriginalName("MIFARE_MINI")] MifareMini = 2,
            [pbr::OriginalName("MIFARE_1K")] Mifare1K = 3,
            [pbr::OriginalName("MIFARE_4K")] Mifare4K = 4,
            [pbr::OriginalName("MIFARE_UL")] MifareUl = 5,
            [pbr::OriginalName("MIFARE_PLUS")] MifarePlus = 6,
            [pbr::OriginalName("MIFARE_DESFIRE")] MifareDesfire = 7,
            [pbr::OriginalName("TNP3XXX")] Tnp3Xxx = 8,
            [pbr::OriginalName("ISO_14443_4")] Iso144434 = 9,
            [pbr::OriginalName("ISO_18092")] Iso18092 = 10,
            [pbr::OriginalName("UNKNOWN")] Unknown = 11,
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
