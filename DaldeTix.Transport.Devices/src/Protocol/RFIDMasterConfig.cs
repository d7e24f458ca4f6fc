/*
 * Defines a protobuf message that holds a list of per-port RFID master channel settings. Each
 * channel has optional scalar settings and a receive antenna gain. Parsing starts at the parser or
 * at MergeFrom(CodedInputStream), which leads to InternalMergeFrom; it reads wire tags and sends
 * each one to a field or to the unknown-field set. Writing goes through WriteTo into
 * InternalWriteTo, and CalculateSize has to count exactly the bytes that method emits. Within a
 * channel, one presence bit mask is shared by the getters, setters, Has and Clear members, the
 * writer and merge, so only fields that were explicitly set are written or copied.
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
  /// Top-level message whose only field is the repeated channel list. Its equality, hashing, sizing
  /// and serialization all come down to that list plus any preserved unknown fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class RFIDMasterConfig : pb::IMessage<RFIDMasterConfig>
      , pb::IBufferMessage
  {
    /// <summary>
    /// A single shared parser; its factory lambda gives each parse a fresh empty instance to merge
    /// into.
    /// </summary>
    private static readonly pb::MessageParser<RFIDMasterConfig> _parser = new pb::MessageParser<RFIDMasterConfig>(() => new RFIDMasterConfig());
    /// <summary>
    /// Stays null until an unknown field is read or merged in, which is why every use below checks
    /// for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<RFIDMasterConfig> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // The index selects this message from DevicesReflection's descriptor list, so it has to
      // match that list's order.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[12]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public RFIDMasterConfig() {
    }

    /// <summary>
    /// Copy constructor behind Clone. The channel list is cloned rather than shared, so adding or
    /// removing channels on the copy leaves the source's list unchanged.
    /// </summary>
    public RFIDMasterConfig(RFIDMasterConfig other) : this() {
      channels_ = other.channels_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public RFIDMasterConfig Clone() {
      return new RFIDMasterConfig(this);
    }

    public const int ChannelsFieldNumber = 1;
    /// <summary>
    /// Codec for field 1. Tag 10 is (1 &lt;&lt; 3) | 2: field number 1 with the length-delimited
    /// wire type. Each element is decoded by the channel parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Types.RFIDMasterConfigChannel> _repeated_channels_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Types.RFIDMasterConfigChannel.Parser);
    /// <summary>
    /// Readonly and created with the object, so Channels is never null. Callers change it in place
    /// because there is no setter.
    /// </summary>
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Types.RFIDMasterConfigChannel> channels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Types.RFIDMasterConfigChannel>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Types.RFIDMasterConfigChannel> Channels {
      get { return channels_; }
    }

    public override bool Equals(object other) {
      return Equals(other as RFIDMasterConfig);
    }

    /// <summary>
    /// Equal when both channel lists hold equal channels in the same order and the unknown fields
    /// match. The static Equals call treats two null unknown sets as equal.
    /// </summary>
    public bool Equals(RFIDMasterConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!channels_.Equals(other.channels_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1, XORs in the list's hash, and adds the unknown-field hash only when that set
    /// exists.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      hash ^= channels_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// JSON text meant for debugging, which the DebuggerDisplay attribute shows.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Public write entry point; WriteRawMessage calls back into InternalWriteTo below.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes each channel as tag 10, a length and the channel bytes, then any preserved unknown
    /// fields, so unrecognised data survives a read-write round trip.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      channels_.WriteTo(ref output, _repeated_channels_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must match InternalWriteTo byte for byte. The list codec counts tag, length prefix and body
    /// for each channel, so an empty list with no unknown fields gives 0.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      size += channels_.CalculateSize(_repeated_channels_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Appends the other message's channels after the existing ones instead of replacing them or
    /// matching them by port, so merging the same config twice doubles the list. A null argument is
    /// ignored.
    /// </summary>
    public void MergeFrom(RFIDMasterConfig other) {
      if (other == null) {
        return;
      }
      channels_.Add(other.channels_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Public parse entry point; ReadRawMessage drives InternalMergeFrom.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0, which happens at the end of the input or of the current
    /// length-limited message.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits of a tag are the wire type, and 4 means end group. Returning hands
      // control back to whichever caller opened the group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag other than 10 is kept in the unknown-field set, not discarded, and
            // InternalWriteTo writes it back later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag 10 appends one more channel, so channels spread through the input build up
            // in the order read.
            channels_.AddEntriesFrom(ref input, _repeated_channels_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the RFIDMasterConfig message type.</summary>
    public static partial class Types {
      /// <summary>
      /// Settings for one channel. Every scalar field is optional, and its presence is a bit in
      /// _hasBits0.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class RFIDMasterConfigChannel : pb::IMessage<RFIDMasterConfigChannel>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<RFIDMasterConfigChannel> _parser = new pb::MessageParser<RFIDMasterConfigChannel>(() => new RFIDMasterConfigChannel());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Presence mask: bit 1 Port, 2 Enabled, 4 DebounceTagRemoval, 8 PerformSelfTest, 16
        /// ResetCardPresence, 32 ReceiveAntennaGain. Getters, Has properties, Clear methods, the
        /// writer, the hash and merge all read it.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<RFIDMasterConfigChannel> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public RFIDMasterConfigChannel() {
        }

        /// <summary>
        /// Copies the mask along with the backing fields, so the copy reports the same fields as
        /// set and unset as the source.
        /// </summary>
        public RFIDMasterConfigChannel(RFIDMasterConfigChannel other) : this() {
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          enabled_ = other.enabled_;
          debounceTagRemoval_ = other.debounceTagRemoval_;
          performSelfTest_ = other.performSelfTest_;
          resetCardPresence_ = other.resetCardPresence_;
          receiveAntennaGain_ = other.receiveAntennaGain_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public RFIDMasterConfigChannel Clone() {
          return new RFIDMasterConfigChannel(this);
        }

        public const int PortFieldNumber = 1;
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        public uint Port {
          // With bit 1 clear, the getter returns 0 whatever is stored in port_.
          get { if ((_hasBits0 & 1) != 0) { return port_; } else { return PortDefaultValue; } }
          set {
            // A set always marks the field present, even when the value equals the default, so an
            // explicit 0 is still written.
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
          // Only the bit is cleared. The old value stays in port_ but is hidden by the getter and
          // skipped when writing.
          _hasBits0 &= ~1;
        }

        public const int EnabledFieldNumber = 2;
        private readonly static bool EnabledDefaultValue = false;

        private bool enabled_;
        public bool Enabled {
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

        public const int DebounceTagRemovalFieldNumber = 3;
        private readonly static uint DebounceTagRemovalDefaultValue = 0;

        private uint debounceTagRemoval_;
        public uint DebounceTagRemoval {
          // Unset reads as 0 through the same bit test, so 0 from the getter can mean either
          // absent or set to 0; HasDebounceTagRemoval tells them apart.
          get { if ((_hasBits0 & 4) != 0) { return debounceTagRemoval_; } else { return DebounceTagRemovalDefaultValue; } }
          set {
            _hasBits0 |= 4;
            debounceTagRemoval_ = value;
          }
        }
        /// <summary>Gets whether the "debounce_tag_removal" field is set</summary>
        public bool HasDebounceTagRemoval {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "debounce_tag_removal" field</summary>
        public void ClearDebounceTagRemoval() {
          _hasBits0 &= ~4;
        }

        public const int PerformSelfTestFieldNumber = 4;
        private readonly static bool PerformSelfTestDefaultValue = false;

        private bool performSelfTest_;
        public bool PerformSelfTest {
          get { if ((_hasBits0 & 8) != 0) { return performSelfTest_; } else { return PerformSelfTestDefaultValue; } }
          set {
            _hasBits0 |= 8;
            performSelfTest_ = value;
          }
        }
        /// <summary>Gets whether the "perform_self_test" field is set</summary>
        public bool HasPerformSelfTest {
          get { return (_hasBits0 & 8) != 0; }
        }
        /// <summary>Clears the value of the "perform_self_test" field</summary>
        public void ClearPerformSelfTest() {
          _hasBits0 &= ~8;
        }

        public const int ResetCardPresenceFieldNumber = 5;
        private readonly static bool ResetCardPresenceDefaultValue = false;

        private bool resetCardPresence_;
        public bool ResetCardPresence {
          get { if ((_hasBits0 & 16) != 0) { return resetCardPresence_; } else { return ResetCardPresenceDefaultValue; } }
          set {
            _hasBits0 |= 16;
            resetCardPresence_ = value;
          }
        }
        /// <summary>Gets whether the "reset_card_presence" field is set</summary>
        public bool HasResetCardPresence {
          get { return (_hasBits0 & 16) != 0; }
        }
        /// <summary>Clears the value of the "reset_card_presence" field</summary>
        public void ClearResetCardPresence() {
          _hasBits0 &= ~16;
        }

        public const int ReceiveAntennaGainFieldNumber = 6;
        /// <summary>
        /// When the field is unset, the getter returns _18Db, whose number is 1, not the 0 that an
        /// uninitialised enum field holds.
        /// </summary>
        private readonly static global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain ReceiveAntennaGainDefaultValue = global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain._18Db;

        private global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain receiveAntennaGain_;
        public global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain ReceiveAntennaGain {
          // Bit 32 decides between the stored value and _18Db, so a cleared gain reads as _18Db.
          get { if ((_hasBits0 & 32) != 0) { return receiveAntennaGain_; } else { return ReceiveAntennaGainDefaultValue; } }
          set {
            _hasBits0 |= 32;
            receiveAntennaGain_ = value;
          }
        }
        /// <summary>Gets whether the "receive_antenna_gain" field is set</summary>
        public bool HasReceiveAntennaGain {
          get { return (_hasBits0 & 32) != 0; }
        }
        /// <summary>Clears the value of the "receive_antenna_gain" field</summary>
        public void ClearReceiveAntennaGain() {
          _hasBits0 &= ~32;
        }

        public override bool Equals(object other) {
          return Equals(other as RFIDMasterConfigChannel);
        }

        /// <summary>
        /// Compares through the getters, so an unset field counts as equal to one explicitly set to
        /// its default value. Presence itself is not compared.
        /// </summary>
        public bool Equals(RFIDMasterConfigChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          if (Enabled != other.Enabled) return false;
          if (DebounceTagRemoval != other.DebounceTagRemoval) return false;
          if (PerformSelfTest != other.PerformSelfTest) return false;
          if (ResetCardPresence != other.ResetCardPresence) return false;
          if (ReceiveAntennaGain != other.ReceiveAntennaGain) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        /// <summary>
        /// Only fields whose presence bit is set are XORed into the hash.
        /// </summary>
        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasEnabled) hash ^= Enabled.GetHashCode();
          if (HasDebounceTagRemoval) hash ^= DebounceTagRemoval.GetHashCode();
          if (HasPerformSelfTest) hash ^= PerformSelfTest.GetHashCode();
          if (HasResetCardPresence) hash ^= ResetCardPresence.GetHashCode();
          if (HasReceiveAntennaGain) hash ^= ReceiveAntennaGain.GetHashCode();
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
        /// Writes present fields in field-number order. Each gets a one-byte tag of (field &lt;&lt;
        /// 3) | 0 for varint, for example 48 for field 6, followed by its value. Unset fields
        /// produce no bytes.
        /// </summary>
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (HasPort) {
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasEnabled) {
            output.WriteRawTag(16);
            output.WriteBool(Enabled);
          }
          if (HasDebounceTagRemoval) {
            output.WriteRawTag(24);
            output.WriteUInt32(DebounceTagRemoval);
          }
          if (HasPerformSelfTest) {
            output.WriteRawTag(32);
            output.WriteBool(PerformSelfTest);
          }
          if (HasResetCardPresence) {
            output.WriteRawTag(40);
            output.WriteBool(ResetCardPresence);
          }
          if (HasReceiveAntennaGain) {
            output.WriteRawTag(48);
            // The enum is written as its int value, so a number that is not a declared member is
            // written unchanged.
            output.WriteEnum((int) ReceiveAntennaGain);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        /// <summary>
        /// Each present field costs one tag byte, since field numbers 1 to 6 fit in one byte, plus
        /// its varint. For example, Port = 300 takes two varint bytes, giving 3 in total; each bool
        /// is exactly 1 + 1.
        /// </summary>
        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasEnabled) {
            size += 1 + 1;
          }
          if (HasDebounceTagRemoval) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(DebounceTagRemoval);
          }
          if (HasPerformSelfTest) {
            size += 1 + 1;
          }
          if (HasResetCardPresence) {
            size += 1 + 1;
          }
          if (HasReceiveAntennaGain) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ReceiveAntennaGain);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        /// <summary>
        /// Copies only fields that other has set, overwriting ours and setting our bits. Fields
        /// that other leaves unset keep their current values here. A null argument is ignored.
        /// </summary>
        public void MergeFrom(RFIDMasterConfigChannel other) {
          if (other == null) {
            return;
          }
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasEnabled) {
            Enabled = other.Enabled;
          }
          if (other.HasDebounceTagRemoval) {
            DebounceTagRemoval = other.DebounceTagRemoval;
          }
          if (other.HasPerformSelfTest) {
            PerformSelfTest = other.PerformSelfTest;
          }
          if (other.HasResetCardPresence) {
            ResetCardPresence = other.ResetCardPresence;
          }
          if (other.HasReceiveAntennaGain) {
            ReceiveAntennaGain = other.ReceiveAntennaGain;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          input.ReadRawMessage(this);
        }

        /// <summary>
        /// Same tag loop as the outer message. If a field appears more than once, each case calls
        /// the setter again, so the last value wins.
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
                Enabled = input.ReadBool();
                break;
              }
              case 24: {
                DebounceTagRemoval = input.ReadUInt32();
                break;
              }
              case 32: {
                PerformSelfTest = input.ReadBool();
                break;
              }
              case 40: {
                ResetCardPresence = input.ReadBool();
                break;
              }
              case 48: {
                // ReadEnum returns an int, and the cast keeps numbers outside the declared members
                // instead of rejecting them.
                ReceiveAntennaGain = (global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain) input.ReadEnum();
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the RFIDMasterConfigChannel message type.</summary>
        public static partial class Types {
          /// <summary>
          /// The numbers listed here are what WriteEnum puts on the wire, so renumbering a member
          /// changes the encoding.
          /// </summary>
          public enum AntennaGain {
            [pbr::OriginalName("ANTENNA_GAIN_18DB")] _18Db = 1,
            [pbr::OriginalName("ANTENNA_GAIN_23DB")] _23Db = 2,
            [pbr::OriginalName("ANTENNA_GAIN_18DB_2")] _18Db2 = 3,
            [pbr::OriginalName("ANTENNA_GAIN_23DB_2")] _23Db2 = 4,
            [pbr::OriginalName("ANTENNA_GAIN_33DB")] _33Db = 5,
            [pbr::OriginalName("ANTENNA_GAIN_38DB")] _38Db = 6,
            [pbr::OriginalName("ANTENNA_GAIN_43DB")] _43Db = 7,
            [pbr::OriginalName("ANTENNA_GAIN_48DB")] _48Db = 8,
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
