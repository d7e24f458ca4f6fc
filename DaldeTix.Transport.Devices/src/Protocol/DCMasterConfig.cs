/*
 * Defines a Protocol Buffers message that holds a list of channels, each with an optional port
 * number and an optional enabled flag. Reading goes through Parser or MergeFrom(CodedInputStream),
 * which hands control to InternalMergeFrom. Writing goes through WriteTo, which ends in
 * InternalWriteTo, and CalculateSize predicts the byte count of that output. Each channel records
 * in a bit mask which of its two fields were set, so unset fields are left off the wire and read
 * back as defaults. Fields the reader does not know are kept in _unknownFields and written out
 * again, so a round trip preserves them.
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
  public sealed class DCMasterConfig : pb::IMessage<DCMasterConfig>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parsing starts from a fresh empty instance and merges the input into it.
    /// </summary>
    private static readonly pb::MessageParser<DCMasterConfig> _parser = new pb::MessageParser<DCMasterConfig>(() => new DCMasterConfig());
    /// <summary>
    /// Stays null until an unrecognised field is read or merged in. Every use checks for null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<DCMasterConfig> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is found by position in the shared file descriptor, so it depends on the
      // message order there.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[4]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public DCMasterConfig() {
    }

    public DCMasterConfig(DCMasterConfig other) : this() {
      // The list is cloned rather than shared, so adding a channel to the copy leaves the
      // original's list unchanged.
      channels_ = other.channels_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public DCMasterConfig Clone() {
      return new DCMasterConfig(this);
    }

    public const int ChannelsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 shifted left by three, ORed with wire type 2 (length-delimited). Each
    /// channel goes out as its own embedded message under that tag.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.DCMasterConfig.Types.DCMasterConfigChannel> _repeated_channels_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.DCMasterConfig.Types.DCMasterConfigChannel.Parser);
    /// <summary>
    /// The list is readonly and never null, and Channels has no setter. Callers change the contents
    /// in place.
    /// </summary>
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DCMasterConfig.Types.DCMasterConfigChannel> channels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DCMasterConfig.Types.DCMasterConfigChannel>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DCMasterConfig.Types.DCMasterConfigChannel> Channels {
      get { return channels_; }
    }

    public override bool Equals(object other) {
      return Equals(other as DCMasterConfig);
    }

    public bool Equals(DCMasterConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The lists compare element by element, in order.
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

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each element is written as a separate tag-10 record. An empty list writes nothing at all.
      channels_.WriteTo(ref output, _repeated_channels_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      size += channels_.CalculateSize(_repeated_channels_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(DCMasterConfig other) {
      if (other == null) {
        return;
      }
      // Merging appends the other message's channels instead of replacing them, so merging [A]
      // into [B] gives [B, A].
      channels_.Add(other.channels_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group, so parsing stops here and returns to whatever opened
      // the group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // An unrecognised tag is stored with its value rather than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // AddEntriesFrom appends. Every occurrence of tag 10 in the input adds another
            // channel.
            channels_.AddEntriesFrom(ref input, _repeated_channels_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the DCMasterConfig message type.</summary>
    public static partial class Types {
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class DCMasterConfigChannel : pb::IMessage<DCMasterConfigChannel>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<DCMasterConfigChannel> _parser = new pb::MessageParser<DCMasterConfigChannel>(() => new DCMasterConfigChannel());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Bit 1 records that port was set and bit 2 that enabled was set.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<DCMasterConfigChannel> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.DCMasterConfig.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public DCMasterConfigChannel() {
        }

        public DCMasterConfigChannel(DCMasterConfigChannel other) : this() {
          // The mask is copied with the values, so the copy keeps knowing which fields were set.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          enabled_ = other.enabled_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public DCMasterConfigChannel Clone() {
          return new DCMasterConfigChannel(this);
        }

        public const int PortFieldNumber = 1;
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        public uint Port {
          // While bit 1 is clear, the getter returns 0 even if port_ still holds an older value,
          // for example after ClearPort.
          get { if ((_hasBits0 & 1) != 0) { return port_; } else { return PortDefaultValue; } }
          set {
            // Assigning any value, including 0, marks the field as present, so it will be written.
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
          // Only the presence bit is cleared. port_ keeps its value, but the getter hides it.
          _hasBits0 &= ~1;
        }

        public const int EnabledFieldNumber = 2;
        private readonly static bool EnabledDefaultValue = false;

        private bool enabled_;
        public bool Enabled {
          // Reports false while bit 2 is clear, whatever enabled_ holds.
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
          return Equals(other as DCMasterConfigChannel);
        }

        public bool Equals(DCMasterConfigChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // The comparison goes through the getters, so an unset port and a port set to 0 compare
          // equal.
          if (Port != other.Port) return false;
          if (Enabled != other.Enabled) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          // Only set fields contribute to the hash. A set 0 or false adds nothing either, because
          // those values hash to zero.
          if (HasPort) hash ^= Port.GetHashCode();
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
            // Tag 8 is field 1 with wire type 0 (varint).
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasEnabled) {
            // Tag 16 is field 2 with wire type 0. A bool is written as a one-byte varint.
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
            // One tag byte plus the varint length, so port 300 needs a two-byte varint and 3 bytes
            // in all.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasEnabled) {
            // A bool field always costs one tag byte and one value byte.
            size += 1 + 1;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(DCMasterConfigChannel other) {
          if (other == null) {
            return;
          }
          // Only fields set in the other message are copied. Fields it left unset keep this
          // message's values.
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
                // Reading goes through the setter, so a port that arrives on the wire counts as
                // set even when it is 0.
                Port = input.ReadUInt32();
                break;
              }
              case 16: {
                Enabled = input.ReadBool();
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
