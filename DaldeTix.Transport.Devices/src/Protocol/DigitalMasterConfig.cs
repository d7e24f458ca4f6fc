/*
 * Defines a protocol buffer message holding a list of channel configurations, each with an
 * optional unsigned port and at most one setup chosen from four nested messages: Unused, Output,
 * Input or LinkedInput. The choice is a oneof, kept as one object in setup_ plus setupCase_ naming
 * its property, so setting any setup replaces the others and setting null clears it. Input and
 * LinkedInput hold an optional debounce value and a Normally enum defaulting to Open. Parsing runs
 * from Parser or MergeFrom(CodedInputStream) into InternalMergeFrom, writing from WriteTo into
 * InternalWriteTo, and unknown fields are kept and written back.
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
  public sealed class DigitalMasterConfig : pb::IMessage<DigitalMasterConfig>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory makes a fresh, empty config for each parse.
    /// </summary>
    private static readonly pb::MessageParser<DigitalMasterConfig> _parser = new pb::MessageParser<DigitalMasterConfig>(() => new DigitalMasterConfig());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<DigitalMasterConfig> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 2 into the devices file's message list; it must match this message's position there
      // for reflection and the diagnostic JSON to describe it.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[2]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public DigitalMasterConfig() {
    }

    /// <summary>
    /// Backs Clone: the channel list is cloned, so adding or removing channels in the copy leaves
    /// the source list alone.
    /// </summary>
    public DigitalMasterConfig(DigitalMasterConfig other) : this() {
      channels_ = other.channels_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public DigitalMasterConfig Clone() {
      return new DigitalMasterConfig(this);
    }

    public const int ChannelsFieldNumber = 1;
    /// <summary>
    /// Field 1 uses tag 10, which is (1 &lt;&lt; 3) | 2: every channel is written as a
    /// length-delimited entry and parsed with DigitalMasterConfigChannel.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel> _repeated_channels_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Parser);
    /// <summary>
    /// Created once and readonly, so Channels is never null; an empty list writes nothing.
    /// </summary>
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel> channels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel> Channels {
      get { return channels_; }
    }

    public override bool Equals(object other) {
      return Equals(other as DigitalMasterConfig);
    }

    public bool Equals(DigitalMasterConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // List equality compares channels pairwise in order, so the same channels listed in another
      // order make the configs unequal.
      if(!channels_.Equals(other.channels_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      hash ^= channels_.GetHashCode();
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
    /// Channels go out in list order, each as tag 10, a length prefix and its body, followed by any
    /// unknown fields.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      channels_.WriteTo(ref output, _repeated_channels_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Has to agree with InternalWriteTo byte for byte. Example: one channel with Port 1 and Output
    /// chosen has a body of 2 + 2 = 4 bytes, so the list adds 1 + 1 + 4 = 6.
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
    /// Appends other's channels after this one's; channels with the same port are not combined, so
    /// duplicates can result, and a null other is ignored.
    /// </summary>
    public void MergeFrom(DigitalMasterConfig other) {
      if (other == null) {
        return;
      }
      channels_.Add(other.channels_);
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
            // Unrecognised tags, including field 1 with a wire type other than 2, are saved as
            // unknown fields so they survive a read and a write.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag 10 adds one parsed channel, so channels arriving under several tags end up
            // in arrival order.
            channels_.AddEntriesFrom(ref input, _repeated_channels_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the DigitalMasterConfig message type.</summary>
    public static partial class Types {
      /// <summary>
      /// The port and the active setup are written in field-number order, and merging or parsing
      /// updates each of them independently of the other.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class DigitalMasterConfigChannel : pb::IMessage<DigitalMasterConfigChannel>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<DigitalMasterConfigChannel> _parser = new pb::MessageParser<DigitalMasterConfigChannel>(() => new DigitalMasterConfigChannel());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Bit 1 marks Port as set; the setup oneof needs no bit, because setupCase_ records
        /// whether a setup was chosen.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<DigitalMasterConfigChannel> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public DigitalMasterConfigChannel() {
        }

        /// <summary>
        /// Copies the port and its bit, then clones only the active setup object, so the copy never
        /// shares a setup message with the source; with no setup the switch matches nothing and the
        /// case stays None.
        /// </summary>
        public DigitalMasterConfigChannel(DigitalMasterConfigChannel other) : this() {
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
          }

          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public DigitalMasterConfigChannel Clone() {
          return new DigitalMasterConfigChannel(this);
        }

        public const int PortFieldNumber = 1;
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        public uint Port {
          // Returns 0 while unset, even if port_ holds an old value, since ClearPort only clears
          // the bit.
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

        public const int UnusedFieldNumber = 2;
        public global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Unused Unused {
          // Yields null unless Unused is the active choice, so reading a case that is not active
          // returns null rather than failing a cast.
          get { return setupCase_ == SetupOneofCase.Unused ? (global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Unused) setup_ : null; }
          set {
            // Assigning a value makes Unused the only choice and drops any other setup; assigning
            // null sets the case to None, which clears whichever setup was active, not only
            // Unused.
            setup_ = value;
            setupCase_ = value == null ? SetupOneofCase.None : SetupOneofCase.Unused;
          }
        }

        public const int OutputFieldNumber = 3;
        /// <summary>
        /// Follows the same rules as Unused: null outside its case, and any assignment replaces the
        /// whole choice or, with null, clears it.
        /// </summary>
        public global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Output Output {
          get { return setupCase_ == SetupOneofCase.Output ? (global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Output) setup_ : null; }
          set {
            setup_ = value;
            setupCase_ = value == null ? SetupOneofCase.None : SetupOneofCase.Output;
          }
        }

        public const int InputFieldNumber = 4;
        public global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input Input {
          get { return setupCase_ == SetupOneofCase.Input ? (global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input) setup_ : null; }
          set {
            setup_ = value;
            setupCase_ = value == null ? SetupOneofCase.None : SetupOneofCase.Input;
          }
        }

        public const int LinkedInputFieldNumber = 5;
        public global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput LinkedInput {
          get { return setupCase_ == SetupOneofCase.LinkedInput ? (global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput) setup_ : null; }
          set {
            setup_ = value;
            setupCase_ = value == null ? SetupOneofCase.None : SetupOneofCase.LinkedInput;
          }
        }

        /// <summary>
        /// The single active setup, stored as object; only the getter named by setupCase_ casts it
        /// back.
        /// </summary>
        private object setup_;
        /// <summary>Enum of possible cases for the "setup" oneof.</summary>
        public enum SetupOneofCase {
          /// <summary>
          /// Apart from None, the case values match the field numbers 2 to 5 of the four setups.
          /// </summary>
          None = 0,
          Unused = 2,
          Output = 3,
          Input = 4,
          LinkedInput = 5,
        }
        private SetupOneofCase setupCase_ = SetupOneofCase.None;
        public SetupOneofCase SetupCase {
          get { return setupCase_; }
        }

        /// <summary>
        /// Resets both parts together, so no getter can return the released setup and writing emits
        /// none.
        /// </summary>
        public void ClearSetup() {
          setupCase_ = SetupOneofCase.None;
          setup_ = null;
        }

        public override bool Equals(object other) {
          return Equals(other as DigitalMasterConfigChannel);
        }

        public bool Equals(DigitalMasterConfigChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Port is compared through the getter, so an unset port equals one set to 0; their
          // hashes also agree, because 0 hashes to 0.
          if (Port != other.Port) return false;
          // Getters outside their case return null, so a channel with Output chosen never equals
          // one with Input chosen, even when both setups are empty.
          if (!object.Equals(Unused, other.Unused)) return false;
          if (!object.Equals(Output, other.Output)) return false;
          if (!object.Equals(Input, other.Input)) return false;
          if (!object.Equals(LinkedInput, other.LinkedInput)) return false;
          if (SetupCase != other.SetupCase) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          if (setupCase_ == SetupOneofCase.Unused) hash ^= Unused.GetHashCode();
          if (setupCase_ == SetupOneofCase.Output) hash ^= Output.GetHashCode();
          if (setupCase_ == SetupOneofCase.Input) hash ^= Input.GetHashCode();
          if (setupCase_ == SetupOneofCase.LinkedInput) hash ^= LinkedInput.GetHashCode();
          // Mixing in the case keeps empty setups apart: an empty Output and an empty Input each
          // hash to 1, and xoring 3 or 4 gives different channel hashes.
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
          // Goes through WriteRawMessage into InternalWriteTo; a parent writing this channel takes
          // the length prefix from CalculateSize, so the two must match.
          output.WriteRawMessage(this);
        }

        /// <summary>
        /// Writes the port only when its bit is set, then at most one setup, since only the branch
        /// matching setupCase_ can run.
        /// </summary>
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (HasPort) {
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (setupCase_ == SetupOneofCase.Unused) {
            // Tags 18, 26, 34 and 42 are fields 2 to 5 with the length-delimited wire type;
            // WriteMessage puts the length prefix before the body.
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
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (setupCase_ == SetupOneofCase.Unused) {
            // An empty setup still costs 2 bytes, one tag byte and a length prefix of 0; every
            // setup tag fits in one byte because the field numbers stay below 16.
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
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(DigitalMasterConfigChannel other) {
          if (other == null) {
            return;
          }
          // Copies the port only when other has it set, so merging a channel without a port keeps
          // this one's.
          if (other.HasPort) {
            Port = other.Port;
          }
          // If other has no setup, no case matches and this channel keeps its current setup.
          switch (other.SetupCase) {
            case SetupOneofCase.Unused:
              // If this channel holds another case, the getter returns null, so a new object is
              // assigned and the old setup is discarded; if the case matches, other's fields merge
              // into the existing object, which anyone holding it will see change.
              if (Unused == null) {
                Unused = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Unused();
              }
              Unused.MergeFrom(other.Unused);
              break;
            case SetupOneofCase.Output:
              if (Output == null) {
                Output = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Output();
              }
              Output.MergeFrom(other.Output);
              break;
            case SetupOneofCase.Input:
              if (Input == null) {
                Input = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input();
              }
              Input.MergeFrom(other.Input);
              break;
            case SetupOneofCase.LinkedInput:
              if (LinkedInput == null) {
                LinkedInput = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput();
              }
              LinkedInput.MergeFrom(other.LinkedInput);
              break;
          }

          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input) {
          // Routes to InternalMergeFrom; merging into a channel that already has values keeps
          // every field the input does not set.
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
              case 18: {
                // Parsing builds into a new object. When the same case is already active, its
                // current contents are merged in first, then the bytes read, and only then is the
                // object assigned. A repeated tag 18 therefore merges, a different setup tag
                // replaces the choice, and the earlier object is left unmodified.
                global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Unused subBuilder = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Unused();
                if (setupCase_ == SetupOneofCase.Unused) {
                  subBuilder.MergeFrom(Unused);
                }
                // ReadMessage reads the length prefix and parses exactly that many bytes into
                // subBuilder, so the nested loop stops at the end of the setup.
                input.ReadMessage(subBuilder);
                Unused = subBuilder;
                break;
              }
              case 26: {
                // Tag 26, the Output setup, follows the same merge-or-replace handling.
                global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Output subBuilder = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Output();
                if (setupCase_ == SetupOneofCase.Output) {
                  subBuilder.MergeFrom(Output);
                }
                input.ReadMessage(subBuilder);
                Output = subBuilder;
                break;
              }
              case 34: {
                // Tag 34, Input, follows the same rule, so an Input arriving after a LinkedInput
                // replaces it rather than merging with it.
                global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input subBuilder = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input();
                if (setupCase_ == SetupOneofCase.Input) {
                  subBuilder.MergeFrom(Input);
                }
                input.ReadMessage(subBuilder);
                Input = subBuilder;
                break;
              }
              case 42: {
                // For tag 42, a second LinkedInput merges field by field: a later Debounce
                // overwrites the earlier one, while an absent Normally keeps the earlier value.
                global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput subBuilder = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput();
                if (setupCase_ == SetupOneofCase.LinkedInput) {
                  subBuilder.MergeFrom(LinkedInput);
                }
                input.ReadMessage(subBuilder);
                LinkedInput = subBuilder;
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the DigitalMasterConfigChannel message type.</summary>
        public static partial class Types {
          /// <summary>
          /// A setup with no fields of its own; choosing it is carried by its tag alone, and any
          /// fields a sender adds are held as unknown fields.
          /// </summary>
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed class Unused : pb::IMessage<Unused>
              , pb::IBufferMessage
          {
            private static readonly pb::MessageParser<Unused> _parser = new pb::MessageParser<Unused>(() => new Unused());
            private pb::UnknownFieldSet _unknownFields;
            public static pb::MessageParser<Unused> Parser { get { return _parser; } }

            public static pbr::MessageDescriptor Descriptor {
              // First nested type of the channel descriptor; indexes 0 to 3 follow the order
              // Unused, Output, Input, LinkedInput.
              get { return global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Descriptor.NestedTypes[0]; }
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
              // Two instances are equal when their unknown fields match; two fresh ones both hold
              // null and are therefore equal.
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
            /// Returns 0 unless unknown fields were kept, which is why an empty setup adds only its
            /// tag and length byte to the channel.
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
              _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
            }

            public void MergeFrom(pb::CodedInputStream input) {
              input.ReadRawMessage(this);
            }

            /// <summary>
            /// With no known fields, every tag except an end-group tag lands in _unknownFields.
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
                }
              }
            }

          }

          /// <summary>
          /// A setup with no fields of its own, handled exactly like Unused; what sets it apart
          /// within a channel is its case value and tag 26.
          /// </summary>
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed class Output : pb::IMessage<Output>
              , pb::IBufferMessage
          {
            private static readonly pb::MessageParser<Output> _parser = new pb::MessageParser<Output>(() => new Output());
            private pb::UnknownFieldSet _unknownFields;
            public static pb::MessageParser<Output> Parser { get { return _parser; } }

            public static pbr::MessageDescriptor Descriptor {
              // Second nested type of the channel descriptor.
              get { return global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Descriptor.NestedTypes[1]; }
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

            /// <summary>
            /// Writes nothing unless unknown fields were kept, so a fresh Output has an empty body.
            /// </summary>
            void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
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

            /// <summary>
            /// Merging only combines unknown fields; a null other is ignored.
            /// </summary>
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
          /// Normally is field 1 and Debounce is field 2, each optional and each sent only once it
          /// has been set.
          /// </summary>
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed class Input : pb::IMessage<Input>
              , pb::IBufferMessage
          {
            private static readonly pb::MessageParser<Input> _parser = new pb::MessageParser<Input>(() => new Input());
            private pb::UnknownFieldSet _unknownFields;
            /// <summary>
            /// Bit 1 marks Normally as set and bit 2 marks Debounce; the Clear methods drop only
            /// their own bit.
            /// </summary>
            private int _hasBits0;
            public static pb::MessageParser<Input> Parser { get { return _parser; } }

            public static pbr::MessageDescriptor Descriptor {
              // Third nested type of the channel descriptor.
              get { return global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Descriptor.NestedTypes[2]; }
            }

            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            public Input() {
            }

            /// <summary>
            /// Copies both values together with the bits, so the copy reports the same fields as
            /// set.
            /// </summary>
            public Input(Input other) : this() {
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
            /// The default is Open, whose enum value is 1, not 0: an unset Normally reads as Open,
            /// so only HasNormally tells an unset field from an explicit Open.
            /// </summary>
            private readonly static global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input.Types.Normally NormallyDefaultValue = global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input.Types.Normally.Open;

            private global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input.Types.Normally normally_;
            public global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input.Types.Normally Normally {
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
              // Drops only the presence bit; normally_ keeps its value, but the getter returns
              // Open until the field is set again.
              _hasBits0 &= ~1;
            }

            public const int DebounceFieldNumber = 2;
            private readonly static uint DebounceDefaultValue = 0;

            private uint debounce_;
            public uint Debounce {
              // Unset reads as 0; HasDebounce tells that apart from an explicit 0.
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
              if (Normally != other.Normally) return false;
              if (Debounce != other.Debounce) return false;
              return Equals(_unknownFields, other._unknownFields);
            }

            public override int GetHashCode() {
              int hash = 1;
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
              if (HasNormally) {
                output.WriteRawTag(8);
                // WriteEnum writes the enum's integer as a varint, so Closed goes out as tag 8
                // followed by the byte 2.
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
                // Open and Closed each fit in one varint byte, so a set Normally costs 2 bytes;
                // Debounce 1000 needs two varint bytes and costs 3.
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
              // Only fields set in other are copied, so merging an Input that has just Debounce
              // keeps this Normally.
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
                    // The integer read is cast straight to Normally, so the field holds whatever
                    // number arrived, including numbers with no named member, and writes it back
                    // unchanged.
                    Normally = (global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input.Types.Normally) input.ReadEnum();
                    break;
                  }
                  case 16: {
                    // A later tag 16 overwrites an earlier one, so the last Debounce on the wire
                    // wins.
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
              /// No member has the value 0, so default(Normally) has no name; the property never
              /// exposes that value while unset, because the getter returns Open.
              /// </summary>
              public enum Normally {
                [pbr::OriginalName("OPEN")] Open = 1,
                [pbr::OriginalName("CLOSED")] Closed = 2,
              }

            }
            #endregion

          }

          /// <summary>
          /// Holds the same two settings as Input with the field numbers swapped: Debounce is field
          /// 1 (tag 8) and Normally is field 2 (tag 16). Bytes written for one type would therefore
          /// land in the wrong fields if parsed as the other.
          /// </summary>
          [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
          public sealed class LinkedInput : pb::IMessage<LinkedInput>
              , pb::IBufferMessage
          {
            private static readonly pb::MessageParser<LinkedInput> _parser = new pb::MessageParser<LinkedInput>(() => new LinkedInput());
            private pb::UnknownFieldSet _unknownFields;
            /// <summary>
            /// Bit 1 marks Debounce and bit 2 marks Normally, the reverse of Input's bit order.
            /// </summary>
            private int _hasBits0;
            public static pb::MessageParser<LinkedInput> Parser { get { return _parser; } }

            public static pbr::MessageDescriptor Descriptor {
              // Fourth nested type of the channel descriptor.
              get { return global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Descriptor.NestedTypes[3]; }
            }

            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            public LinkedInput() {
            }

            /// <summary>
            /// Copies both values and both presence bits, so set and unset fields carry over
            /// unchanged.
            /// </summary>
            public LinkedInput(LinkedInput other) : this() {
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
            /// An unset Normally reads as Open here too, value 1; HasNormally is the only way to
            /// see that it was never set.
            /// </summary>
            private readonly static global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput.Types.Normally NormallyDefaultValue = global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput.Types.Normally.Open;

            private global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput.Types.Normally normally_;
            public global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput.Types.Normally Normally {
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

            void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
              if (HasDebounce) {
                // Tag 8 here carries Debounce, whereas in Input tag 8 carries Normally.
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
                // A set Normally costs 2 bytes, as in Input; Debounce 200 needs a two-byte varint,
                // so it costs 1 + 2 = 3.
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
              // Copies just the fields that other has set, so partial updates leave the rest
              // untouched.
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
                    // Each tag 8 overwrites, so the last Debounce on the wire wins.
                    Debounce = input.ReadUInt32();
                    break;
                  }
                  case 16: {
                    // Cast without a range check, as in Input, so numbers with no named member are
                    // kept as they arrived.
                    Normally = (global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput.Types.Normally) input.ReadEnum();
                    break;
                  }
                }
              }
            }

            #region Nested types
            /// <summary>Container for nested types declared in the LinkedInput message type.</summary>
            public static partial class Types {
              /// <summary>
              /// A separate type from Input's Normally with the same names and values, so
              /// converting between the two takes a cast.
              /// </summary>
              public enum Normally {
                [pbr::OriginalName("OPEN")] Open = 1,
                [pbr::OriginalName("CLOSED")] Closed = 2,
              }

            }
            #endregion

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
