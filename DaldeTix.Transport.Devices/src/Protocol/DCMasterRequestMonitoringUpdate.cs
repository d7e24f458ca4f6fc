/*
 * Defines a Protocol Buffers request message that holds a list of channels, each with an optional
 * port and an optional update flag, plus an optional top-level update interval. The outer
 * message's bit mask tracks only the interval, while each channel keeps its own two-bit mask for
 * port and update. Parser and MergeFrom(CodedInputStream) read through InternalMergeFrom. WriteTo
 * serialises through InternalWriteTo, with the channels first and the interval after.
 * CalculateSize returns the exact length of that output, and fields this code does not recognise
 * are carried along in _unknownFields.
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
  public sealed class DCMasterRequestMonitoringUpdate : pb::IMessage<DCMasterRequestMonitoringUpdate>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Creates the empty instance that parsing then merges bytes into.
    /// </summary>
    private static readonly pb::MessageParser<DCMasterRequestMonitoringUpdate> _parser = new pb::MessageParser<DCMasterRequestMonitoringUpdate>(() => new DCMasterRequestMonitoringUpdate());
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Bit 1 records whether the update interval was set. The channel list needs no bit, because an
    /// empty list already means absent.
    /// </summary>
    private int _hasBits0;
    public static pb::MessageParser<DCMasterRequestMonitoringUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is taken by index from the shared file descriptor's message types, so it
      // depends on that order.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[6]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public DCMasterRequestMonitoringUpdate() {
    }

    public DCMasterRequestMonitoringUpdate(DCMasterRequestMonitoringUpdate other) : this() {
      // The mask is copied so the clone knows whether its interval was explicitly set.
      _hasBits0 = other._hasBits0;
      // The channel list is cloned, not shared, so edits to one message's list do not reach the
      // other.
      channels_ = other.channels_.Clone();
      updateInterval_ = other.updateInterval_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public DCMasterRequestMonitoringUpdate Clone() {
      return new DCMasterRequestMonitoringUpdate(this);
    }

    public const int ChannelsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 with wire type 2. Each channel is written as a nested, length-prefixed
    /// message.
    /// </summary>
    private static readonly pb::FieldCodec<global::DaldeTix.Transport.Devices.Protocol.DCMasterRequestMonitoringUpdate.Types.DCMasterMonitoringRequestChannel> _repeated_channels_codec
        = pb::FieldCodec.ForMessage(10, global::DaldeTix.Transport.Devices.Protocol.DCMasterRequestMonitoringUpdate.Types.DCMasterMonitoringRequestChannel.Parser);
    /// <summary>
    /// Readonly and never null. Channels exposes only the list itself, so callers add to it in
    /// place.
    /// </summary>
    private readonly pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DCMasterRequestMonitoringUpdate.Types.DCMasterMonitoringRequestChannel> channels_ = new pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DCMasterRequestMonitoringUpdate.Types.DCMasterMonitoringRequestChannel>();
    public pbc::RepeatedField<global::DaldeTix.Transport.Devices.Protocol.DCMasterRequestMonitoringUpdate.Types.DCMasterMonitoringRequestChannel> Channels {
      get { return channels_; }
    }

    public const int UpdateIntervalFieldNumber = 2;
    /// <summary>
    /// An unset interval reads as 0.
    /// </summary>
    private readonly static uint UpdateIntervalDefaultValue = 0;

    private uint updateInterval_;
    public uint UpdateInterval {
      // While bit 1 is clear, the getter returns 0 regardless of what updateInterval_ holds.
      get { if ((_hasBits0 & 1) != 0) { return updateInterval_; } else { return UpdateIntervalDefaultValue; } }
      set {
        // Any assignment, including 0, marks the interval present, so it is written.
        _hasBits0 |= 1;
        updateInterval_ = value;
      }
    }
    /// <summary>Gets whether the "update_interval" field is set</summary>
    public bool HasUpdateInterval {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "update_interval" field</summary>
    public void ClearUpdateInterval() {
      // Clears only the bit. The old value stays in updateInterval_ but is no longer visible.
      _hasBits0 &= ~1;
    }

    public override bool Equals(object other) {
      return Equals(other as DCMasterRequestMonitoringUpdate);
    }

    public bool Equals(DCMasterRequestMonitoringUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Channel lists must match element by element, in order.
      if(!channels_.Equals(other.channels_)) return false;
      // Compared through the getter, so an unset interval equals an interval set to 0.
      if (UpdateInterval != other.UpdateInterval) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      hash ^= channels_.GetHashCode();
      // The interval adds to the hash only when set. A set 0 contributes nothing anyway, since 0
      // hashes to 0.
      if (HasUpdateInterval) hash ^= UpdateInterval.GetHashCode();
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
      // Channels are written first, one tag-10 record each, then the interval if it was set.
      channels_.WriteTo(ref output, _repeated_channels_codec);
      if (HasUpdateInterval) {
        // Tag 16 is field 2 with wire type 0 (varint).
        output.WriteRawTag(16);
        output.WriteUInt32(UpdateInterval);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      size += channels_.CalculateSize(_repeated_channels_codec);
      if (HasUpdateInterval) {
        // One tag byte plus the varint, so an interval of 1000 takes two varint bytes and 3 bytes
        // in all.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(UpdateInterval);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(DCMasterRequestMonitoringUpdate other) {
      if (other == null) {
        return;
      }
      // Channels from the other message are appended, giving [B, A] when [A] is merged into [B].
      channels_.Add(other.channels_);
      // The interval is replaced only when the other message set it. Otherwise this message's
      // value stays.
      if (other.HasUpdateInterval) {
        UpdateInterval = other.UpdateInterval;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 ends a group, so parsing returns to the caller that opened it.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // An unrecognised tag is saved, value and all, for later output.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag-10 record appends one channel. The records need not be adjacent in the
            // input.
            channels_.AddEntriesFrom(ref input, _repeated_channels_codec);
            break;
          }
          case 16: {
            // If the interval appears more than once, the last value read wins.
            UpdateInterval = input.ReadUInt32();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the DCMasterRequestMonitoringUpdate message type.</summary>
    public static partial class Types {
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class DCMasterMonitoringRequestChannel : pb::IMessage<DCMasterMonitoringRequestChannel>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<DCMasterMonitoringRequestChannel> _parser = new pb::MessageParser<DCMasterMonitoringRequestChannel>(() => new DCMasterMonitoringRequestChannel());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Bit 1 flags that port was set and bit 2 flags that update was set.
        /// </summary>
        private int _hasBits0;
        public static pb::MessageParser<DCMasterMonitoringRequestChannel> Parser { get { return _parser; } }

        public static pbr::MessageDescriptor Descriptor {
          get { return global::DaldeTix.Transport.Devices.Protocol.DCMasterRequestMonitoringUpdate.Descriptor.NestedTypes[0]; }
        }

        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        public DCMasterMonitoringRequestChannel() {
        }

        public DCMasterMonitoringRequestChannel(DCMasterMonitoringRequestChannel other) : this() {
          // Copying the mask along with both values preserves which fields count as present.
          _hasBits0 = other._hasBits0;
          port_ = other.port_;
          update_ = other.update_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public DCMasterMonitoringRequestChannel Clone() {
          return new DCMasterMonitoringRequestChannel(this);
        }

        public const int PortFieldNumber = 1;
        private readonly static uint PortDefaultValue = 0;

        private uint port_;
        public uint Port {
          // While bit 1 is clear, the getter gives 0 even if port_ holds a stale value.
          get { if ((_hasBits0 & 1) != 0) { return port_; } else { return PortDefaultValue; } }
          set {
            // Setting the port, even to 0, makes it present, so it is serialised.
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

        public const int UpdateFieldNumber = 2;
        private readonly static bool UpdateDefaultValue = false;

        private bool update_;
        public bool Update {
          // While bit 2 is clear, the getter gives false even if update_ is true from before
          // ClearUpdate.
          get { if ((_hasBits0 & 2) != 0) { return update_; } else { return UpdateDefaultValue; } }
          set {
            _hasBits0 |= 2;
            update_ = value;
          }
        }
        /// <summary>Gets whether the "update" field is set</summary>
        public bool HasUpdate {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "update" field</summary>
        public void ClearUpdate() {
          // Only the presence bit is dropped. update_ keeps its old value but is hidden.
          _hasBits0 &= ~2;
        }

        public override bool Equals(object other) {
          return Equals(other as DCMasterMonitoringRequestChannel);
        }

        public bool Equals(DCMasterMonitoringRequestChannel other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // The getters are compared, so an unset field matches the same field set to its default.
          if (Port != other.Port) return false;
          if (Update != other.Update) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode() {
          int hash = 1;
          if (HasPort) hash ^= Port.GetHashCode();
          // Only set fields feed the hash. Port 0 or update false adds nothing, since both hash to
          // zero.
          if (HasUpdate) hash ^= Update.GetHashCode();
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
            // Tag 8 is field 1 as a varint.
            output.WriteRawTag(8);
            output.WriteUInt32(Port);
          }
          if (HasUpdate) {
            // Tag 16 is field 2 as a varint, and a bool takes one byte.
            output.WriteRawTag(16);
            output.WriteBool(Update);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        public int CalculateSize() {
          int size = 0;
          if (HasPort) {
            // The tag byte plus the port's varint length: 2 bytes for port 7, 3 bytes for port
            // 300.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
          }
          if (HasUpdate) {
            // An update flag always costs exactly two bytes, one for the tag and one for the
            // value.
            size += 1 + 1;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        public void MergeFrom(DCMasterMonitoringRequestChannel other) {
          if (other == null) {
            return;
          }
          // Copies only the fields that the other channel set. Unset ones leave this channel's
          // values untouched.
          if (other.HasPort) {
            Port = other.Port;
          }
          if (other.HasUpdate) {
            Update = other.Update;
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
                // Reading through the setter marks port present even when the wire value is 0.
                Port = input.ReadUInt32();
                break;
              }
              case 16: {
                // A later tag-16 value overwrites an earlier one, so the last flag read wins.
                Update = input.ReadBool();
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
