/*
 * Holds one optional boolean, indicator_show, as a Protocol Buffers message and moves it to and
 * from the wire format. A presence bit in _hasBits0 records whether the value was set, so the
 * getter returns false while the bit is clear and the serializer writes the field only when the
 * bit is set. Parsing runs MergeFrom(CodedInputStream), then ReadRawMessage, then
 * InternalMergeFrom; writing runs WriteTo, then WriteRawMessage, then InternalWriteTo. Fields this
 * message does not recognize are kept in _unknownFields and written back after the known one.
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
  public sealed class IndicatorUpdate : pb::IMessage<IndicatorUpdate>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<IndicatorUpdate> _parser = new pb::MessageParser<IndicatorUpdate>(() => new IndicatorUpdate());
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Bit 1 marks indicator_show as present. The copy constructor, the setter, ClearIndicatorShow
    /// and the serializer all read or change this same bit.
    /// </summary>
    private int _hasBits0;
    public static pb::MessageParser<IndicatorUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 0 must match this message's position in the file descriptor held by
      // DevicesReflection, or reflection and JSON output would use the wrong schema.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[0]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public IndicatorUpdate() {
    }

    public IndicatorUpdate(IndicatorUpdate other) : this() {
      _hasBits0 = other._hasBits0;
      indicatorShow_ = other.indicatorShow_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public IndicatorUpdate Clone() {
      return new IndicatorUpdate(this);
    }

    public const int IndicatorShowFieldNumber = 1;
    private readonly static bool IndicatorShowDefaultValue = false;

    private bool indicatorShow_;
    public bool IndicatorShow {
      get { if ((_hasBits0 & 1) != 0) { return indicatorShow_; } else { return IndicatorShowDefaultValue; } }
      set {
        _hasBits0 |= 1;
        indicatorShow_ = value;
      }
    }
    /// <summary>Gets whether the "indicator_show" field is set</summary>
    public bool HasIndicatorShow {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "indicator_show" field</summary>
    public void ClearIndicatorShow() {
      // Clears only the presence bit. indicatorShow_ keeps its old value, but the getter hides it
      // and returns false until the setter runs again.
      _hasBits0 &= ~1;
    }

    public override bool Equals(object other) {
      return Equals(other as IndicatorUpdate);
    }

    public bool Equals(IndicatorUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Values are compared through the getter, not by presence, so an unset field and one
      // explicitly set to false compare equal.
      if (IndicatorShow != other.IndicatorShow) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      if (HasIndicatorShow) hash ^= IndicatorShow.GetHashCode();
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
      if (HasIndicatorShow) {
        // Tag 8 is field 1 with wire type 0 (varint): (1 << 3) | 0 = 8.
        output.WriteRawTag(8);
        output.WriteBool(IndicatorShow);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (HasIndicatorShow) {
        // One tag byte plus one byte for the bool, so a set field adds 2 to the size.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(IndicatorUpdate other) {
      if (other == null) {
        return;
      }
      if (other.HasIndicatorShow) {
        IndicatorShow = other.IndicatorShow;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 closes a group, so returning here hands control back to the enclosing parser.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any other tag is kept here so it survives a round trip. This includes field 1 sent
            // with a wire type other than varint.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If tag 8 appears more than once, each read overwrites the last, so the final
            // occurrence wins.
            IndicatorShow = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
