/*
 * Holds Protocol Buffers message classes for a configuration made of three lists of channel
 * entries: digital, DC and sensor channels, each entry carrying a port number and its own
 * settings. Parsing enters through a class's static Parser or MergeFrom(CodedInputStream), which
 * hands control to InternalMergeFrom; that loop dispatches on wire tags, fills fields, and keeps
 * any unrecognised field in _unknownFields. Writing goes the other way through WriteTo into
 * InternalWriteTo, with CalculateSize giving the exact byte count for the same fields in the same
 * order. Scalar fields track presence with a bit mask in _hasBits0, and the digital channel keeps
 * exactly one of five setup variants in one shared slot.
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
  /// The top-level message holds only three repeated message fields plus unknown fields, so it has
  /// no presence bits. An empty list and an absent field are the same thing here, and an empty list
  /// writes no bytes at all.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class MultiMasterConfig : pb::IMessage<MultiMasterConfig>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser per type, created once and shared. Its factory builds an empty instance, which
    /// the parse then fills through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<MultiMasterConfig> _parser = new pb::MessageParser<MultiMasterConfig>(() => new MultiMasterConfig());
    /// <summary>
    /// Stays null until a field with an unrecognised tag is read or merged in. Every member that
    /// uses it checks for null first, so a message that never saw an unknown field pays nothing for
    /// it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<MultiMasterConfig> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Finds this message's descriptor by its position in the MessageTypes list of the file
      // descriptor exposed by DevicesReflection. The index must match where the message sits in
      // that descriptor, or reflection and JSON formatting would describe the wrong type.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[19]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MultiMasterConfig() {
    }

    /// <summary>
    /// Each list is cloned rather than shared, so appending to or removing from a list on one
    /// instance afterwards leaves the other instance's lists unchanged.
    /// </summary>
    public MultiMasterConfig(MultiMasterConfig other) : this() {
      digitalChannels_ = other.digitalChannels_.Clone();
      dcChannels_ = other.dcChannels_.Clone();
      sensorChannels_ = other.sensorChannels_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MultiMasterConfig Clone() {
      return new MultiMasterConfig(this);
    }

    public const int DigitalChannelsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 with wire type 2 (length-delimited), computed as (1 &lt;&lt; 3) | 2. The
    /// codec pairs that tag with the element parser, so each list entry is written and read as its
    /// own embedded message.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel> _repeated_digitalChannels_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Parser);
    /// <summary>
    /// Readonly and never null. Callers change the list that DigitalChannels returns in place,
    /// because the property has no setter.
    /// </summary>
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel> digitalChannels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel> DigitalChannels {
      get { return digitalChannels_; }
    }

    public const int DcChannelsFieldNumber = 2;
    /// <summary>
    /// Tag 18 is (2 &lt;&lt; 3) | 2: field 2, length-delimited, one embedded DC channel message per
    /// occurrence.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDCConfigChannel> _repeated_dcChannels_codec
        = pb::FieldCodec.ForMessage(18, global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDCConfigChannel.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDCConfigChannel> dcChannels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDCConfigChannel>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDCConfigChannel> DcChannels {
      get { return dcChannels_; }
    }

    public const int SensorChannelsFieldNumber = 3;
    /// <summary>
    /// Tag 26 is (3 &lt;&lt; 3) | 2: field 3, length-delimited, one embedded sensor channel message
    /// per occurrence.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel> _repeated_sensorChannels_codec
        = pb::FieldCodec.ForMessage(26, global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Parser);
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel> sensorChannels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel> SensorChannels {
      get { return sensorChannels_; }
    }

    public override bool Equals(object other) {
      return Equals(other as MultiMasterConfig);
    }

    /// <summary>
    /// Lists compare element by element in order, so the same channels in a different order make
    /// two configs unequal. Unknown fields also take part, so two configs that differ only in a
    /// field this code does not recognise are not equal.
    /// </summary>
    public bool Equals(MultiMasterConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!digitalChannels_.Equals(other.digitalChannels_)) return false;
      if(!dcChannels_.Equals(other.dcChannels_)) return false;
      if(!sensorChannels_.Equals(other.sensorChannels_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      // Starts at 1 and XORs in each list's hash and, when present, the unknown fields' hash.
      // Equal messages give equal lists and so equal hashes.
      int hash = 1;
      hash ^= digitalChannels_.GetHashCode();
      hash ^= dcChannels_.GetHashCode();
      hash ^= sensorChannels_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      // Produces a JSON rendering meant for logs and debugging, which is also what the
      // DebuggerDisplay attribute on the class shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the stream to the buffer-based write path, which calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields go out in field-number order, and each list element is written as its tag followed
      // by a length-prefixed body. Unknown fields come last, so bytes for fields this code does
      // not recognise, read from another sender, are passed on unchanged.
      digitalChannels_.WriteTo(ref output, _repeated_digitalChannels_codec);
      dcChannels_.WriteTo(ref output, _repeated_dcChannels_codec);
      sensorChannels_.WriteTo(ref output, _repeated_sensorChannels_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      // Must add up exactly what InternalWriteTo emits, field by field. Callers use it to size
      // buffers and length prefixes, so adding a field to one method and not the other would
      // corrupt the output.
      int size = 0;
      size += digitalChannels_.CalculateSize(_repeated_digitalChannels_codec);
      size += dcChannels_.CalculateSize(_repeated_dcChannels_codec);
      size += sensorChannels_.CalculateSize(_repeated_sensorChannels_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(MultiMasterConfig other) {
      // A null source is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Merging appends rather than replaces. Merging a config with two digital channels into one
      // that has three gives five, and entries with the same port are kept as separate elements.
      digitalChannels_.Add(other.digitalChannels_);
      dcChannels_.Add(other.dcChannels_);
      sensorChannels_.Add(other.sensorChannels_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      // Reads fields from the stream into this instance on top of its current state. Lists already
      // filled are appended to, not reset.
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 once the current message's bytes are used up, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group. Returning here lets an enclosing group parse see the
      // end marker instead of this loop treating it as a field.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag not matched below, including a known field number sent with an unexpected
            // wire type, is kept verbatim in _unknownFields, so it is written back out later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each occurrence of tag 10 adds one channel, so the list grows in the order the
            // entries appear in the stream.
            digitalChannels_.AddEntriesFrom(ref input, _repeated_digitalChannels_codec);
            break;
          }
          case 18: {
            dcChannels_.AddEntriesFrom(ref input, _repeated_dcChannels_codec);
            break;
          }
          case 26: {
            sensorChannels_.AddEntriesFrom(ref input, _repeated_sensorChannels_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the MultiMasterConfig message type.</summary>
    public static partial class Types {
      /// <summary>
      /// One digital channel: an optional Port plus a oneof named setup, which holds at most one of
      /// five variant messages that describe how the channel is used.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class MultiMasterDigitalConfigChannel : pb::IMessage<MultiMasterDigitalConfigChannel>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<MultiMasterDigitalConfigChannel> _parser = new pb::MessageParser<MultiMasterDigitalConfigChannel>(() => new MultiMasterDigitalConfigChannel());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Presence bits for the scalar fields of this message. Only bit 1 (Port) is used here; the
        /// oneof tracks its own state in setupCase_.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<MultiMasterDigitalConfigChannel> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public MultiMasterDigitalConfigChannel() {
        }

        public MultiMasterDigitalConfigChannel(MultiMasterDigitalConfigChannel other) : this() {
          // The oneof is copied by cloning only the active variant and assigning it through its
          // public setter, which also sets setupCase_. When SetupCase is None, nothing is assigned
          // and the copy stays None.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          switch (other.SetupCase) {
            case SetupOneofCase.Unused:
              Unused = other.Unused.Clone();
              break;
            case SetupOneofCase.Output:
              Output = other.Output.Clone();
              break;
            case SetupOneofCase.Input:
              Input = other.Input.Clone();
              break;
            case SetupOneofCase.LinkedInput:
              LinkedInput = other.LinkedInput.Clone();
              break;
            case SetupOneofCase.MatrixKeypadInput:
              MatrixKeypadInput = other.MatrixKeypadInput.Clone();
              break;
          }

          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public MultiMasterDigitalConfigChannel Clone() {
          return new MultiMasterDigitalConfigChannel(this);
        }

        public const int PortFieldNumber = 1;
        /// <summary>
        /// Port has no set value of its own, so readers see 0 until it is assigned.
        /// </summary>
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        public uint Port {
          // Returns 0 while bit 1 is clear, even if port_ still holds an earlier value after
          // ClearPort. An unset Port and a Port set to 0 therefore read the same; only HasPort
          // tells them apart, and only a set Port is written.
          get { if ((_hasBits0 & 1) != 0) { return port_; } else { return PortDefaultValue; } }
          set {
            // Any assignment, including 0, marks the field present, so it will be serialised.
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
          // Only clears the presence bit. port_ keeps its old value, but the getter hides it from
          // then on.
          _hasBits0 &= ~1;
        }

        public const int UnusedFieldNumber = 2;
        /// <summary>
        /// Returns null unless Unused is the active case. Assigning a non-null value replaces
        /// whatever variant was there; assigning null clears the whole oneof, even when a different
        /// variant was active.
        /// </summary>
        public global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Unused Unused {
          get { return setupCase_ == SetupOneofCase.Unused ? (global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Unused) setup_ : null; }
          set {
            setup_ = value;
            setupCase_ = value == null ? SetupOneofCase.None : SetupOneofCase.Unused;
          }
        }

        public const int OutputFieldNumber = 3;
        /// <summary>
        /// Same pattern as Unused. Setting Output drops any other active variant, since all five
        /// share setup_.
        /// </summary>
        public global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Output Output {
          get { return setupCase_ == SetupOneofCase.Output ? (global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Output) setup_ : null; }
          set {
            setup_ = value;
            setupCase_ = value == null ? SetupOneofCase.None : SetupOneofCase.Output;
          }
        }

        public const int InputFieldNumber = 4;
        /// <summary>
        /// Returns the Input settings only while Input is the active case; otherwise null, even if
        /// Input was set earlier and then replaced.
        /// </summary>
        public global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input Input {
          get { return setupCase_ == SetupOneofCase.Input ? (global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input) setup_ : null; }
          set {
            setup_ = value;
            setupCase_ = value == null ? SetupOneofCase.None : SetupOneofCase.Input;
          }
        }

        public const int LinkedInputFieldNumber = 5;
        /// <summary>
        /// Assigning LinkedInput switches setupCase_ to LinkedInput and discards any other variant
        /// held in setup_.
        /// </summary>
        public global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput LinkedInput {
          get { return setupCase_ == SetupOneofCase.LinkedInput ? (global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput) setup_ : null; }
          set {
            setup_ = value;
            setupCase_ = value == null ? SetupOneofCase.None : SetupOneofCase.LinkedInput;
          }
        }

        public const int MatrixKeypadInputFieldNumber = 6;
        /// <summary>
        /// Same behaviour as the other variants. After a MatrixKeypadInput is assigned, the Input,
        /// Output, LinkedInput and Unused getters all return null.
        /// </summary>
        public global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.MatrixKeypadInput MatrixKeypadInput {
          get { return setupCase_ == SetupOneofCase.MatrixKeypadInput ? (global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.MatrixKeypadInput) setup_ : null; }
          set {
            setup_ = value;
            setupCase_ = value == null ? SetupOneofCase.None : SetupOneofCase.MatrixKeypadInput;
          }
        }

        /// <summary>
        /// A single storage slot shared by all five variants. Its runtime type always matches
        /// setupCase_, because every setter and ClearSetup update both together, and that keeps the
        /// casts in the getters valid.
        /// </summary>
        private object setup_;
        /// <summary>Enum of possible cases for the "setup" oneof.</summary>
        public enum SetupOneofCase {
          /// <summary>
          /// Each case value equals the field number of its variant, 2 to 6. There is no case 1
          /// because field 1 is Port, which sits outside the oneof.
          /// </summary>
          None = 0,
          Unused = 2,
          Output = 3,
          Input = 4,
          LinkedInput = 5,
          MatrixKeypadInput = 6,
        }
        private SetupOneofCase setupCase_ = SetupOneofCase.None;
        public SetupOneofCase SetupCase {
          get { return setupCase_; }
        }

        public void ClearSetup() {
          // Resets both the case and the slot, so none of the variant getters return a value
          // afterwards.
          setupCase_ = SetupOneofCase.None;
          setup_ = null;
        }

        public override bool Equals(object other) {
          return Equals(other as MultiMasterDigitalConfigChannel);
        }

        public bool Equals(MultiMasterDigitalConfigChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Port is compared by value, not by presence. Each variant getter yields null unless
          // that variant is active, so two channels match on the oneof only when the same variant
          // is active with equal contents, or when both are None.
          if (Port != other.Port) return false;
          if (!object.Equals(Unused, other.Unused)) return false;
          if (!object.Equals(Output, other.Output)) return false;
          if (!object.Equals(Input, other.Input)) return false;
          if (!object.Equals(LinkedInput, other.LinkedInput)) return false;
          if (!object.Equals(MatrixKeypadInput, other.MatrixKeypadInput)) return false;
          if (SetupCase != other.SetupCase) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          // Only the active variant contributes, and the case number is XORed in as well, so the
          // same contents under different cases tend to hash apart.
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          if (setupCase_ == SetupOneofCase.Unused) hash ^= Unused.GetHashCode();
          if (setupCase_ == SetupOneofCase.Output) hash ^= Output.GetHashCode();
          if (setupCase_ == SetupOneofCase.Input) hash ^= Input.GetHashCode();
          if (setupCase_ == SetupOneofCase.LinkedInput) hash ^= LinkedInput.GetHashCode();
          if (setupCase_ == SetupOneofCase.MatrixKeypadInput) hash ^= MatrixKeypadInput.GetHashCode();
          hash ^= (int) setupCase_;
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
          // Tag 8 is field 1 with wire type 0 (varint). At most one of the five variant blocks
          // runs. Example: Port 3 with an Input whose Debounce is 50 writes the bytes 08 03, then
          // 22 02 10 32, where 22 is tag 34 and 02 is the body length.
          if (HasPort) {
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          // Tags 18, 26, 34, 42 and 50 are fields 2 to 6 with wire type 2. Each variant is written
          // as tag, length and body. An empty variant such as Unused becomes just its tag and a
          // zero length.
          if (setupCase_ == SetupOneofCase.Unused) {
            output.WriteRawTag(18);
            output.WriteMessage(Unused);
          }
          if (setupCase_ == SetupOneofCase.Output) {
            output.WriteRawTag(26);
            output.WriteMessage(Output);
          }
          if (setupCase_ == SetupOneofCase.Input) {
            output.WriteRawTag(34);
            output.WriteMessage(Input);
          }
          if (setupCase_ == SetupOneofCase.LinkedInput) {
            output.WriteRawTag(42);
            output.WriteMessage(LinkedInput);
          }
          if (setupCase_ == SetupOneofCase.MatrixKeypadInput) {
            output.WriteRawTag(50);
            output.WriteMessage(MatrixKeypadInput);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          // For the channel in the write example: 1 tag byte plus 1 byte for port 3, then 1 tag
          // byte plus ComputeMessageSize(Input), which is 1 length byte plus its 2-byte body. That
          // is 6 bytes in total.
          if (HasPort) {
            // ComputeUInt32Size counts varint bytes: 1 for values below 128, 2 below 16384, and so
            // on up to 5. Port 300 therefore costs 1 + 2 = 3 bytes.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (setupCase_ == SetupOneofCase.Unused) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(Unused);
          }
          if (setupCase_ == SetupOneofCase.Output) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(Output);
          }
          if (setupCase_ == SetupOneofCase.Input) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(Input);
          }
          if (setupCase_ == SetupOneofCase.LinkedInput) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(LinkedInput);
          }
          if (setupCase_ == SetupOneofCase.MatrixKeypadInput) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(MatrixKeypadInput);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(MultiMasterDigitalConfigChannel other) {
          if (other == null) {
            return;
          }
          // Only a Port that is set in the source overwrites this one, so merging from a channel
          // with no port keeps the local value.
          if (other.HasPort) {
            Port = other.Port;
          }
          // If the source has the same variant, it is merged into the existing one. If it has a
          // different variant, the local getter returns null, so a new empty instance replaces the
          // current variant before the merge. If the source is None, the local setup stays as it
          // was.
          switch (other.SetupCase) {
            case SetupOneofCase.Unused:
              if (Unused == null) {
                Unused = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Unused();
              }
              Unused.MergeFrom(other.Unused);
              break;
            case SetupOneofCase.Output:
              if (Output == null) {
                Output = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Output();
              }
              Output.MergeFrom(other.Output);
              break;
            case SetupOneofCase.Input:
              if (Input == null) {
                Input = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input();
              }
              Input.MergeFrom(other.Input);
              break;
            case SetupOneofCase.LinkedInput:
              if (LinkedInput == null) {
                LinkedInput = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput();
              }
              LinkedInput.MergeFrom(other.LinkedInput);
              break;
            case SetupOneofCase.MatrixKeypadInput:
              if (MatrixKeypadInput == null) {
                MatrixKeypadInput = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.MatrixKeypadInput();
              }
              MatrixKeypadInput.MergeFrom(other.MatrixKeypadInput);
              break;
          }

          // Unknown fields from both sides are combined rather than replaced.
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
                // The setter marks Port present. If tag 8 appears more than once, the last value
                // read wins.
                Port = input.ReadUInt32();
                break;
              }
              case 18: {
                // A fresh instance is filled from the stream and then assigned. If Unused was
                // already active, its contents are merged in first, so repeated occurrences of the
                // same variant combine, while any other active variant is discarded by the
                // assignment.
                global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Unused subBuilder = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Unused();
                if (setupCase_ == SetupOneofCase.Unused) {
                  subBuilder.MergeFrom(Unused);
                }
                // ReadMessage reads the length prefix and parses exactly that many bytes into
                // subBuilder, using the nested class's own InternalMergeFrom.
                input.ReadMessage(subBuilder);
                Unused = subBuilder;
                break;
              }
              case 26: {
                // As with Unused: an existing Output is carried into the new instance before
                // reading, so fields from several tag-26 occurrences accumulate.
                global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Output subBuilder = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Output();
                if (setupCase_ == SetupOneofCase.Output) {
                  subBuilder.MergeFrom(Output);
                }
                input.ReadMessage(subBuilder);
                Output = subBuilder;
                break;
              }
              case 34: {
                // If Input is already active, its Normally and Debounce values are copied in
                // first. Values present in the new bytes then override them, and values absent
                // from the new bytes survive.
                global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input subBuilder = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input();
                if (setupCase_ == SetupOneofCase.Input) {
                  subBuilder.MergeFrom(Input);
                }
                input.ReadMessage(subBuilder);
                Input = subBuilder;
                break;
              }
              case 42: {
                // The same merge-then-read step for LinkedInput. Bytes for another variant that
                // came earlier in the stream are dropped when LinkedInput is assigned.
                global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput subBuilder = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput();
                if (setupCase_ == SetupOneofCase.LinkedInput) {
                  subBuilder.MergeFrom(LinkedInput);
                }
                input.ReadMessage(subBuilder);
                LinkedInput = subBuilder;
                break;
              }
              case 50: {
                // The same merge-then-read step for MatrixKeypadInput, so a later occurrence
                // carrying only NumColumns keeps the NumRows read earlier.
                global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.MatrixKeypadInput subBuilder = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.MatrixKeypadInput();
                if (setupCase_ == SetupOneofCase.MatrixKeypadInput) {
                  subBuilder.MergeFrom(MatrixKeypadInput);
                }
                input.ReadMessage(subBuilder);
                MatrixKeypadInput = subBuilder;
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the MultiMasterDigitalConfigChannel message type.</summary>
        public static partial class Types {
          /// <summary>
          /// Carries no fields of its own; being the active variant is its whole meaning. On the
          /// wire it is just tag 18 followed by length 0, unless unknown fields were kept.
          /// </summary>
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed class Unused : pb::IMessage<Unused>
              , pb::IBufferMessage
          {
            private static readonly pb::MessageParser<Unused> _parser = new pb::MessageParser<Unused>(() => new Unused());
            private pb::UnknownFieldSet _unknownFields;
            public static pb::MessageParser<Unused> Parser { get { return _parser; } }

            public static pbr::MessageDescriptor Descriptor {
              // Finds the descriptor by position among the digital channel's nested types; this
              // one is first.
              get { return global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Descriptor.NestedTypes[0]; }
            }

            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            public Unused() {
            }

            public Unused(Unused other) : this() {
              _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
            }

            public Unused Clone() {
              return new Unused(this);
            }

            public override bool Equals(object other) {
              return Equals(other as Unused);
            }

            public bool Equals(Unused other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              // With no fields, equality rests only on unknown fields, so two freshly made
              // instances compare equal.
              return Equals(_unknownFields, other._unknownFields);
            }

            public override int GetHashCode() {
              int hash = 1;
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
              if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
              }
            }

            /// <summary>
            /// Returns 0 for an empty instance, so ComputeMessageSize counts just the 1-byte zero
            /// length, and the parent adds 1 tag byte: 2 bytes in all.
            /// </summary>
            public int CalculateSize() {
              int size = 0;
              if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
              }
              return size;
            }

            public void MergeFrom(Unused other) {
              if (other == null) {
                return;
              }
              // The only state to merge is the unknown-field set.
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
                    // Every tag read here is unknown by definition, so the whole body, if any, is
                    // kept and written back unchanged.
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                }
              }
            }

          }

          /// <summary>
          /// Same empty shape as Unused. Its only meaning comes from being stored under the Output
          /// case, tag 26, in the parent.
          /// </summary>
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed class Output : pb::IMessage<Output>
              , pb::IBufferMessage
          {
            private static readonly pb::MessageParser<Output> _parser = new pb::MessageParser<Output>(() => new Output());
            private pb::UnknownFieldSet _unknownFields;
            public static pb::MessageParser<Output> Parser { get { return _parser; } }

            public static pbr::MessageDescriptor Descriptor {
              // The second nested type of the digital channel's descriptor.
              get { return global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Descriptor.NestedTypes[1]; }
            }

            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            public Output() {
            }

            public Output(Output other) : this() {
              _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
            }

            public Output Clone() {
              return new Output(this);
            }

            public override bool Equals(object other) {
              return Equals(other as Output);
            }

            public bool Equals(Output other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              return Equals(_unknownFields, other._unknownFields);
            }

            public override int GetHashCode() {
              int hash = 1;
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
              // Writes nothing for an empty instance, so the parent emits only its tag and a zero
              // length.
              if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
              }
            }

            public int CalculateSize() {
              int size = 0;
              if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
              }
              return size;
            }

            public void MergeFrom(Output other) {
              if (other == null) {
                return;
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
                }
              }
            }

          }

          /// <summary>
          /// Settings for a plain digital input: a Normally enum (bit 1) and a Debounce count (bit
          /// 2), both optional with their own presence bits.
          /// </summary>
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed class Input : pb::IMessage<Input>
              , pb::IBufferMessage
          {
            private static readonly pb::MessageParser<Input> _parser = new pb::MessageParser<Input>(() => new Input());
            private pb::UnknownFieldSet _unknownFields;
            private int _hasBits0;
            public static pb::MessageParser<Input> Parser { get { return _parser; } }

            public static pbr::MessageDescriptor Descriptor {
              get { return global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Descriptor.NestedTypes[2]; }
            }

            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            public Input() {
            }

            public Input(Input other) : this() {
              // Presence bits are copied together with the raw values, so the clone reports the
              // same HasNormally and HasDebounce as the source.
              _hasBits0 = other._hasBits0;
              normally_ = other.normally_;
              debounce_ = other.debounce_;
              _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
            }

            public Input Clone() {
              return new Input(this);
            }

            public const int NormallyFieldNumber = 1;
            /// <summary>
            /// An unset Normally reads as Open. The raw field normally_ starts at 0, which is not a
            /// declared member, and the getter's fallback hides that value.
            /// </summary>
            private readonly static global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input.Types.Normally NormallyDefaultValue = global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input.Types.Normally.Open;

            private global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input.Types.Normally normally_;
            public global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input.Types.Normally Normally {
              // With bit 1 clear this returns Open, so an input whose Normally was never sent
              // behaves exactly like one sent as Open, except for HasNormally.
              get { if ((_hasBits0 & 1) != 0) { return normally_; } else { return NormallyDefaultValue; } }
              set {
                _hasBits0 |= 1;
                normally_ = value;
              }
            }
            /// <summary>Gets whether the "normally" field is set</summary>
            public bool HasNormally {
              get { return (_hasBits0 & 1) != 0; }
            }
            /// <summary>Clears the value of the "normally" field</summary>
            public void ClearNormally() {
              // Clears presence only. The stored enum value stays, but the getter returns Open
              // again and the field is no longer written.
              _hasBits0 &= ~1;
            }

            public const int DebounceFieldNumber = 2;
            private readonly static uint DebounceDefaultValue = 0;

            private uint debounce_;
            public uint Debounce {
              // Uses bit 2 (value 2) of the mask. Unset, it reads as 0.
              get { if ((_hasBits0 & 2) != 0) { return debounce_; } else { return DebounceDefaultValue; } }
              set {
                _hasBits0 |= 2;
                debounce_ = value;
              }
            }
            /// <summary>Gets whether the "debounce" field is set</summary>
            public bool HasDebounce {
              get { return (_hasBits0 & 2) != 0; }
            }
            /// <summary>Clears the value of the "debounce" field</summary>
            public void ClearDebounce() {
              _hasBits0 &= ~2;
            }

            public override bool Equals(object other) {
              return Equals(other as Input);
            }

            public bool Equals(Input other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              // Compares getter results, so an unset Normally equals one set to Open, and an unset
              // Debounce equals one set to 0.
              if (Normally != other.Normally) return false;
              if (Debounce != other.Debounce) return false;
              return Equals(_unknownFields, other._unknownFields);
            }

            public override int GetHashCode() {
              int hash = 1;
              // Only present fields feed the hash, each XORed into a start value of 1.
              if (HasNormally) hash ^= Normally.GetHashCode();
              if (HasDebounce) hash ^= Debounce.GetHashCode();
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
              // Presence, not value, decides what is written, so a Normally explicitly set to Open
              // still goes out as 08 01, and Debounce 0 as 10 00. Tag 8 is field 1 varint; tag 16
              // is field 2 varint.
              if (HasNormally) {
                output.WriteRawTag(8);
                output.WriteEnum((int) Normally);
              }
              if (HasDebounce) {
                output.WriteRawTag(16);
                output.WriteUInt32(Debounce);
              }
              if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
              }
            }

            public int CalculateSize() {
              int size = 0;
              if (HasNormally) {
                // Enum values are sized as varints. Open (1) and Closed (2) each take 1 byte, so 2
                // bytes with the tag.
                size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Normally);
              }
              if (HasDebounce) {
                size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Debounce);
              }
              if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
              }
              return size;
            }

            public void MergeFrom(Input other) {
              if (other == null) {
                return;
              }
              // Only fields present in the source are copied, so merging an Input that has just
              // Debounce keeps the local Normally.
              if (other.HasNormally) {
                Normally = other.Normally;
              }
              if (other.HasDebounce) {
                Debounce = other.Debounce;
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
                    // ReadEnum returns the raw integer and the cast does not check it, so a value
                    // other than 1 or 2 is stored as-is, marks the field present, and is written
                    // back unchanged.
                    Normally = (global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input.Types.Normally) input.ReadEnum();
                    break;
                  }
                  case 16: {
                    Debounce = input.ReadUInt32();
                    break;
                  }
                }
              }
            }

            #region Nested types
            /// <summary>Container for nested types declared in the Input message type.</summary>
            public static partial class Types {
              /// <summary>
              /// Numbering starts at 1. The OriginalName attributes keep the schema's upper-case
              /// names for JSON and text output.
              /// </summary>
              public enum Normally {
                [pbr::OriginalName("OPEN")] Open = 1,
                [pbr::OriginalName("CLOSED")] Closed = 2,
              }

            }
            #endregion

          }

          /// <summary>
          /// Holds the same data as Input, but with the field numbers swapped: Debounce is field 1
          /// (tag 8) and Normally is field 2 (tag 16). Bytes written by an Input and read as a
          /// LinkedInput would have the two values trade places.
          /// </summary>
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed class LinkedInput : pb::IMessage<LinkedInput>
              , pb::IBufferMessage
          {
            private static readonly pb::MessageParser<LinkedInput> _parser = new pb::MessageParser<LinkedInput>(() => new LinkedInput());
            private pb::UnknownFieldSet _unknownFields;
            private int _hasBits0;
            public static pb::MessageParser<LinkedInput> Parser { get { return _parser; } }

            public static pbr::MessageDescriptor Descriptor {
              get { return global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Descriptor.NestedTypes[3]; }
            }

            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            public LinkedInput() {
            }

            public LinkedInput(LinkedInput other) : this() {
              // Copies the mask along with both raw values, so the clone keeps both values and
              // their presence.
              _hasBits0 = other._hasBits0;
              debounce_ = other.debounce_;
              normally_ = other.normally_;
              _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
            }

            public LinkedInput Clone() {
              return new LinkedInput(this);
            }

            public const int DebounceFieldNumber = 1;
            private readonly static uint DebounceDefaultValue = 0;

            private uint debounce_;
            public uint Debounce {
              // Debounce here is bit 1 and reads as 0 while unset.
              get { if ((_hasBits0 & 1) != 0) { return debounce_; } else { return DebounceDefaultValue; } }
              set {
                _hasBits0 |= 1;
                debounce_ = value;
              }
            }
            /// <summary>Gets whether the "debounce" field is set</summary>
            public bool HasDebounce {
              get { return (_hasBits0 & 1) != 0; }
            }
            /// <summary>Clears the value of the "debounce" field</summary>
            public void ClearDebounce() {
              _hasBits0 &= ~1;
            }

            public const int NormallyFieldNumber = 2;
            /// <summary>
            /// As in Input, an unset Normally reads as Open. This is a separate enum type from
            /// Input's, so values move between the two only with a cast.
            /// </summary>
            private readonly static global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput.Types.Normally NormallyDefaultValue = global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput.Types.Normally.Open;

            private global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput.Types.Normally normally_;
            public global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput.Types.Normally Normally {
              // Bit 2 guards Normally here, the reverse of Input's layout.
              get { if ((_hasBits0 & 2) != 0) { return normally_; } else { return NormallyDefaultValue; } }
              set {
                _hasBits0 |= 2;
                normally_ = value;
              }
            }
            /// <summary>Gets whether the "normally" field is set</summary>
            public bool HasNormally {
              get { return (_hasBits0 & 2) != 0; }
            }
            /// <summary>Clears the value of the "normally" field</summary>
            public void ClearNormally() {
              _hasBits0 &= ~2;
            }

            public override bool Equals(object other) {
              return Equals(other as LinkedInput);
            }

            public bool Equals(LinkedInput other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              // Compares by value through the getters, so presence alone never makes two instances
              // unequal.
              if (Debounce != other.Debounce) return false;
              if (Normally != other.Normally) return false;
              return Equals(_unknownFields, other._unknownFields);
            }

            public override int GetHashCode() {
              int hash = 1;
              if (HasDebounce) hash ^= Debounce.GetHashCode();
              if (HasNormally) hash ^= Normally.GetHashCode();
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
            /// Debounce is written first because it is field 1 here. A Debounce of 20 with Normally
            /// Closed gives 08 14 10 02.
            /// </summary>
            void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
              if (HasDebounce) {
                output.WriteRawTag(8);
                output.WriteUInt32(Debounce);
              }
              if (HasNormally) {
                output.WriteRawTag(16);
                output.WriteEnum((int) Normally);
              }
              if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
              }
            }

            public int CalculateSize() {
              int size = 0;
              if (HasDebounce) {
                size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Debounce);
              }
              if (HasNormally) {
                // 1 tag byte plus 1 varint byte for either declared member.
                size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Normally);
              }
              if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
              }
              return size;
            }

            public void MergeFrom(LinkedInput other) {
              if (other == null) {
                return;
              }
              // Fields absent in the source leave the local values untouched.
              if (other.HasDebounce) {
                Debounce = other.Debounce;
              }
              if (other.HasNormally) {
                Normally = other.Normally;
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
                    Debounce = input.ReadUInt32();
                    break;
                  }
                  case 16: {
                    // As in Input, an out-of-range integer is stored unchecked and round-trips
                    // unchanged.
                    Normally = (global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput.Types.Normally) input.ReadEnum();
                    break;
                  }
                }
              }
            }

            #region Nested types
            /// <summary>Container for nested types declared in the LinkedInput message type.</summary>
            public static partial class Types {
              /// <summary>
              /// A separate enum type from Input.Types.Normally, with the same members and numbers.
              /// </summary>
              public enum Normally {
                [pbr::OriginalName("OPEN")] Open = 1,
                [pbr::OriginalName("CLOSED")] Closed = 2,
              }

            }
            #endregion

          }

          /// <summary>
          /// Settings for a matrix keypad: a row count, a column count and a debounce value, with
          /// presence bits 1, 2 and 4.
          /// </summary>
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed class MatrixKeypadInput : pb::IMessage<MatrixKeypadInput>
              , pb::IBufferMessage
          {
            private static readonly pb::MessageParser<MatrixKeypadInput> _parser = new pb::MessageParser<MatrixKeypadInput>(() => new MatrixKeypadInput());
            private pb::UnknownFieldSet _unknownFields;
            private int _hasBits0;
            public static pb::MessageParser<MatrixKeypadInput> Parser { get { return _parser; } }

            public static pbr::MessageDescriptor Descriptor {
              get { return global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Descriptor.NestedTypes[4]; }
            }

            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            public MatrixKeypadInput() {
            }

            public MatrixKeypadInput(MatrixKeypadInput other) : this() {
              // Copies the mask and all three raw values, including any value left in a field that
              // was later cleared.
              _hasBits0 = other._hasBits0;
              numRows_ = other.numRows_;
              numColumns_ = other.numColumns_;
              debounce_ = other.debounce_;
              _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
            }

            public MatrixKeypadInput Clone() {
              return new MatrixKeypadInput(this);
            }

            public const int NumRowsFieldNumber = 1;
            private readonly static uint NumRowsDefaultValue = 0;

            private uint numRows_;
            public uint NumRows {
              // Reads as 0 until set. This code does not check the value against any limit.
              get { if ((_hasBits0 & 1) != 0) { return numRows_; } else { return NumRowsDefaultValue; } }
              set {
                _hasBits0 |= 1;
                numRows_ = value;
              }
            }
            /// <summary>Gets whether the "num_rows" field is set</summary>
            public bool HasNumRows {
              get { return (_hasBits0 & 1) != 0; }
            }
            /// <summary>Clears the value of the "num_rows" field</summary>
            public void ClearNumRows() {
              _hasBits0 &= ~1;
            }

            public const int NumColumnsFieldNumber = 2;
            private readonly static uint NumColumnsDefaultValue = 0;

            private uint numColumns_;
            public uint NumColumns {
              // Bit 2 of the mask; unset reads as 0, the same as a zero column count, apart from
              // HasNumColumns.
              get { if ((_hasBits0 & 2) != 0) { return numColumns_; } else { return NumColumnsDefaultValue; } }
              set {
                _hasBits0 |= 2;
                numColumns_ = value;
              }
            }
            /// <summary>Gets whether the "num_columns" field is set</summary>
            public bool HasNumColumns {
              get { return (_hasBits0 & 2) != 0; }
            }
            /// <summary>Clears the value of the "num_columns" field</summary>
            public void ClearNumColumns() {
              _hasBits0 &= ~2;
            }

            public const int DebounceFieldNumber = 3;
            private readonly static uint DebounceDefaultValue = 0;

            private uint debounce_;
            public uint Debounce {
              // Bit 4 is the third presence flag, following 1 and 2.
              get { if ((_hasBits0 & 4) != 0) { return debounce_; } else { return DebounceDefaultValue; } }
              set {
                _hasBits0 |= 4;
                debounce_ = value;
              }
            }
            /// <summary>Gets whether the "debounce" field is set</summary>
            public bool HasDebounce {
              get { return (_hasBits0 & 4) != 0; }
            }
            /// <summary>Clears the value of the "debounce" field</summary>
            public void ClearDebounce() {
              _hasBits0 &= ~4;
            }

            public override bool Equals(object other) {
              return Equals(other as MatrixKeypadInput);
            }

            public bool Equals(MatrixKeypadInput other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              // All three counts are compared through their getters, then the unknown fields.
              if (NumRows != other.NumRows) return false;
              if (NumColumns != other.NumColumns) return false;
              if (Debounce != other.Debounce) return false;
              return Equals(_unknownFields, other._unknownFields);
            }

            public override int GetHashCode() {
              int hash = 1;
              // A zero count adds nothing to the hash even when present, since a uint 0 hashes to
              // 0.
              if (HasNumRows) hash ^= NumRows.GetHashCode();
              if (HasNumColumns) hash ^= NumColumns.GetHashCode();
              if (HasDebounce) hash ^= Debounce.GetHashCode();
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
            /// Fields go out in order 1 to 3 as varints. NumRows 4 and NumColumns 3 with no
            /// Debounce give 08 04 10 03.
            /// </summary>
            void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
              if (HasNumRows) {
                output.WriteRawTag(8);
                output.WriteUInt32(NumRows);
              }
              if (HasNumColumns) {
                output.WriteRawTag(16);
                output.WriteUInt32(NumColumns);
              }
              if (HasDebounce) {
                output.WriteRawTag(24);
                output.WriteUInt32(Debounce);
              }
              if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
              }
            }

            public int CalculateSize() {
              int size = 0;
              if (HasNumRows) {
                size += 1 + pb::CodedOutputStream.ComputeUInt32Size(NumRows);
              }
              if (HasNumColumns) {
                size += 1 + pb::CodedOutputStream.ComputeUInt32Size(NumColumns);
              }
              if (HasDebounce) {
                // Each present field costs 1 tag byte plus its varint length; a Debounce of 200
                // takes 2 bytes, so 3 with the tag.
                size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Debounce);
              }
              if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
              }
              return size;
            }

            public void MergeFrom(MatrixKeypadInput other) {
              if (other == null) {
                return;
              }
              // Each of the three counts is copied only when the source has it set.
              if (other.HasNumRows) {
                NumRows = other.NumRows;
              }
              if (other.HasNumColumns) {
                NumColumns = other.NumColumns;
              }
              if (other.HasDebounce) {
                Debounce = other.Debounce;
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
                    // A repeated tag overwrites the earlier value; the last one read wins.
                    NumRows = input.ReadUInt32();
                    break;
                  }
                  case 16: {
                    NumColumns = input.ReadUInt32();
                    break;
                  }
                  case 24: {
                    Debounce = input.ReadUInt32();
                    break;
                  }
                }
              }
            }

          }

        }
        #endregion

      }

      /// <summary>
      /// One DC channel: an optional Port and an optional Enabled flag, with presence bits 1 and 2.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class MultiMasterDCConfigChannel : pb::IMessage<MultiMasterDCConfigChannel>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<MultiMasterDCConfigChannel> _parser = new pb::MessageParser<MultiMasterDCConfigChannel>(() => new MultiMasterDCConfigChannel());
        private pb::UnknownFieldSet _unknownFields;
        private int _hasBits0;
        public static pb::MessageParser<MultiMasterDCConfigChannel> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Descriptor.NestedTypes[1]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public MultiMasterDCConfigChannel() {
        }

        public MultiMasterDCConfigChannel(MultiMasterDCConfigChannel other) : this() {
          // Copies presence along with the raw values, so an explicit false in Enabled stays
          // distinguishable from an unset flag in the clone.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          enabled_ = other.enabled_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public MultiMasterDCConfigChannel Clone() {
          return new MultiMasterDCConfigChannel(this);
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
        /// <summary>
        /// An unset flag reads as false, the same as a disabled channel; only HasEnabled tells them
        /// apart.
        /// </summary>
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

        public override bool Equals(object other) {
          return Equals(other as MultiMasterDCConfigChannel);
        }

        public bool Equals(MultiMasterDCConfigChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          // Compares the getter values, so an unset Enabled equals an explicit false.
          if (Enabled != other.Enabled) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          // Only present fields feed the hash.
          if (HasEnabled) hash ^= Enabled.GetHashCode();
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
            // A bool is a one-byte varint under tag 16 (field 2, wire type 0). An explicit false
            // is still written, as 10 00.
            output.WriteRawTag(16);
            output.WriteBool(Enabled);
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
            // A bool always takes exactly 1 byte, plus 1 for the tag.
            size += 1 + 1;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(MultiMasterDCConfigChannel other) {
          if (other == null) {
            return;
          }
          // Port and Enabled merge independently: each one is overwritten only if the source has
          // it set.
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasEnabled) {
            Enabled = other.Enabled;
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
                // ReadBool treats any non-zero varint as true and marks the field present.
                Enabled = input.ReadBool();
                break;
              }
            }
          }
        }

      }

      /// <summary>
      /// One sensor channel: port, channel type, two float thresholds, a debounce value and a
      /// trigger type, each optional, with presence bits 1, 2, 4, 8, 16 and 32 in that order.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class MultiMasterSensorConfigChannel : pb::IMessage<MultiMasterSensorConfigChannel>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<MultiMasterSensorConfigChannel> _parser = new pb::MessageParser<MultiMasterSensorConfigChannel>(() => new MultiMasterSensorConfigChannel());
        private pb::UnknownFieldSet _unknownFields;
        private int _hasBits0;
        public static pb::MessageParser<MultiMasterSensorConfigChannel> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Descriptor.NestedTypes[2]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public MultiMasterSensorConfigChannel() {
        }

        public MultiMasterSensorConfigChannel(MultiMasterSensorConfigChannel other) : this() {
          // Copies all six raw values and the mask, so the clone keeps both the data and the
          // presence state.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          channelType_ = other.channelType_;
          lowThreshold_ = other.lowThreshold_;
          highThreshold_ = other.highThreshold_;
          debounceThresholds_ = other.debounceThresholds_;
          triggerType_ = other.triggerType_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public MultiMasterSensorConfigChannel Clone() {
          return new MultiMasterSensorConfigChannel(this);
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

        public const int ChannelTypeFieldNumber = 2;
        /// <summary>
        /// An unset ChannelType reads as Unused (1), not as the raw 0 held in channelType_.
        /// </summary>
        private readonly static global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.ChannelType ChannelTypeDefaultValue = global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.ChannelType.Unused;

        private global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.ChannelType channelType_;
        public global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.ChannelType ChannelType {
          // Bit 2 guards the channel type. With it clear, the getter returns Unused whatever
          // channelType_ holds.
          get { if ((_hasBits0 & 2) != 0) { return channelType_; } else { return ChannelTypeDefaultValue; } }
          set {
            _hasBits0 |= 2;
            channelType_ = value;
          }
        }
        /// <summary>Gets whether the "channel_type" field is set</summary>
        public bool HasChannelType {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "channel_type" field</summary>
        public void ClearChannelType() {
          _hasBits0 &= ~2;
        }

        public const int LowThresholdFieldNumber = 3;
        private readonly static float LowThresholdDefaultValue = 0F;

        private float lowThreshold_;
        public float LowThreshold {
          // Reads as 0 while unset. Bit 4 records whether the float was assigned, because 0 is
          // also a valid threshold.
          get { if ((_hasBits0 & 4) != 0) { return lowThreshold_; } else { return LowThresholdDefaultValue; } }
          set {
            _hasBits0 |= 4;
            lowThreshold_ = value;
          }
        }
        /// <summary>Gets whether the "low_threshold" field is set</summary>
        public bool HasLowThreshold {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "low_threshold" field</summary>
        public void ClearLowThreshold() {
          _hasBits0 &= ~4;
        }

        public const int HighThresholdFieldNumber = 4;
        private readonly static float HighThresholdDefaultValue = 0F;

        private float highThreshold_;
        public float HighThreshold {
          // Bit 8 for the high threshold. As with the low one, an unset value and 0 read the same.
          get { if ((_hasBits0 & 8) != 0) { return highThreshold_; } else { return HighThresholdDefaultValue; } }
          set {
            _hasBits0 |= 8;
            highThreshold_ = value;
          }
        }
        /// <summary>Gets whether the "high_threshold" field is set</summary>
        public bool HasHighThreshold {
          get { return (_hasBits0 & 8) != 0; }
        }
        /// <summary>Clears the value of the "high_threshold" field</summary>
        public void ClearHighThreshold() {
          _hasBits0 &= ~8;
        }

        /// <summary>
        /// Field number 6. This message declares no field 5, so data sent under field 5 ends up in
        /// unknown fields and is written back unchanged.
        /// </summary>
        public const int DebounceThresholdsFieldNumber = 6;
        private readonly static uint DebounceThresholdsDefaultValue = 0;

        private uint debounceThresholds_;
        public uint DebounceThresholds {
          // Bit 16 is the fifth presence flag. Unset, it reads as 0.
          get { if ((_hasBits0 & 16) != 0) { return debounceThresholds_; } else { return DebounceThresholdsDefaultValue; } }
          set {
            _hasBits0 |= 16;
            debounceThresholds_ = value;
          }
        }
        /// <summary>Gets whether the "debounce_thresholds" field is set</summary>
        public bool HasDebounceThresholds {
          get { return (_hasBits0 & 16) != 0; }
        }
        /// <summary>Clears the value of the "debounce_thresholds" field</summary>
        public void ClearDebounceThresholds() {
          _hasBits0 &= ~16;
        }

        public const int TriggerTypeFieldNumber = 7;
        /// <summary>
        /// An unset TriggerType reads as TriggerHigh (1).
        /// </summary>
        private readonly static global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.TriggerType TriggerTypeDefaultValue = global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.TriggerType.TriggerHigh;

        private global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.TriggerType triggerType_;
        public global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.TriggerType TriggerType {
          get { if ((_hasBits0 & 32) != 0) { return triggerType_; } else { return TriggerTypeDefaultValue; } }
          set {
            _hasBits0 |= 32;
            triggerType_ = value;
          }
        }
        /// <summary>Gets whether the "trigger_type" field is set</summary>
        public bool HasTriggerType {
          get { return (_hasBits0 & 32) != 0; }
        }
        /// <summary>Clears the value of the "trigger_type" field</summary>
        public void ClearTriggerType() {
          _hasBits0 &= ~32;
        }

        public override bool Equals(object other) {
          return Equals(other as MultiMasterSensorConfigChannel);
        }

        public bool Equals(MultiMasterSensorConfigChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Port != other.Port) return false;
          if (ChannelType != other.ChannelType) return false;
          // Floats are compared by bit pattern, so two NaN thresholds with the same bits are
          // equal, while 0.0 and -0.0 are not.
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(LowThreshold, other.LowThreshold)) return false;
          if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(HighThreshold, other.HighThreshold)) return false;
          if (DebounceThresholds != other.DebounceThresholds) return false;
          if (TriggerType != other.TriggerType) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          if (HasChannelType) hash ^= ChannelType.GetHashCode();
          // Uses the same bitwise comparer for hashing as Equals does, so values that compare
          // equal also hash equally.
          if (HasLowThreshold) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(LowThreshold);
          if (HasHighThreshold) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(HighThreshold);
          if (HasDebounceThresholds) hash ^= DebounceThresholds.GetHashCode();
          if (HasTriggerType) hash ^= TriggerType.GetHashCode();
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
            // Tag 8 is field 1 varint and tag 16 is field 2 varint; the ChannelType is written as
            // its integer value.
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasChannelType) {
            output.WriteRawTag(16);
            output.WriteEnum((int) ChannelType);
          }
          if (HasLowThreshold) {
            // Tag 29 is (3 << 3) | 5 and tag 37 is (4 << 3) | 5: wire type 5 is a fixed 4-byte
            // little-endian float, not a varint.
            output.WriteRawTag(29);
            output.WriteFloat(LowThreshold);
          }
          if (HasHighThreshold) {
            output.WriteRawTag(37);
            output.WriteFloat(HighThreshold);
          }
          if (HasDebounceThresholds) {
            // Tag 48 is (6 << 3) | 0 and tag 56 is (7 << 3) | 0, both varints.
            output.WriteRawTag(48);
            output.WriteUInt32(DebounceThresholds);
          }
          if (HasTriggerType) {
            output.WriteRawTag(56);
            output.WriteEnum((int) TriggerType);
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
          if (HasChannelType) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ChannelType);
          }
          if (HasLowThreshold) {
            // A float always takes 4 bytes plus a 1-byte tag, whatever its value. Setting both
            // thresholds adds exactly 10 bytes.
            size += 1 + 4;
          }
          if (HasHighThreshold) {
            size += 1 + 4;
          }
          if (HasDebounceThresholds) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(DebounceThresholds);
          }
          if (HasTriggerType) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) TriggerType);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(MultiMasterSensorConfigChannel other) {
          if (other == null) {
            return;
          }
          // Each of the six fields is copied only when present in the source, so a partial channel
          // updates just the fields it carries.
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasChannelType) {
            ChannelType = other.ChannelType;
          }
          if (other.HasLowThreshold) {
            LowThreshold = other.LowThreshold;
          }
          if (other.HasHighThreshold) {
            HighThreshold = other.HighThreshold;
          }
          if (other.HasDebounceThresholds) {
            DebounceThresholds = other.DebounceThresholds;
          }
          if (other.HasTriggerType) {
            TriggerType = other.TriggerType;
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
                // The enum is cast from the raw integer without checking, so an undeclared value
                // is kept and round-trips.
                ChannelType = (global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.ChannelType) input.ReadEnum();
                break;
              }
              case 29: {
                // ReadFloat consumes 4 bytes, matching wire type 5 under tags 29 and 37.
                LowThreshold = input.ReadFloat();
                break;
              }
              case 37: {
                HighThreshold = input.ReadFloat();
                break;
              }
              case 48: {
                DebounceThresholds = input.ReadUInt32();
                break;
              }
              case 56: {
                // Same unchecked cast as ChannelType. An unset TriggerType still reads as
                // TriggerHigh.
                TriggerType = (global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.TriggerType) input.ReadEnum();
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the MultiMasterSensorConfigChannel message type.</summary>
        public static partial class Types {
          /// <summary>
          /// Numbering starts at 1; Unused (1) is also the value an unset ChannelType reads as.
          /// </summary>
          public enum ChannelType {
            [pbr::OriginalName("UNUSED")] Unused = 1,
            [pbr::OriginalName("INPUT")] Input = 2,
            [pbr::OriginalName("OUTPUT")] Output = 3,
          }

          /// <summary>
          /// TriggerHigh (1) is the value read when no trigger type was set.
          /// </summary>
          public enum TriggerType {
            [pbr::OriginalName("TRIGGER_HIGH")] TriggerHigh = 1,
            [pbr::OriginalName("TRIGGER_LOW")] TriggerLow = 2,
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
