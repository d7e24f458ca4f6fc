/*
 * Defines a request message of six optional settings: five on/off monitoring switches and an
 * unsigned update interval. Each field records whether it was set, using one bit of _hasBits0, so
 * it can be told apart from a field sent as false or 0. Google.Protobuf parses it through Parser,
 * ReadRawMessage and InternalMergeFrom, and serialises it through WriteTo and InternalWriteTo.
 * CalculateSize must agree byte for byte with what is written. Fields the code does not recognise
 * are kept in _unknownFields and sent on again unchanged.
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
  public sealed class RequestMonitoringUpdate : pb::IMessage<RequestMonitoringUpdate>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<RequestMonitoringUpdate> _parser = new pb::MessageParser<RequestMonitoringUpdate>(() => new RequestMonitoringUpdate());
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Bit layout, one per field in field order: 1 monitor_5v, 2 monitor_3v3, 4 monitor_vin, 8
    /// monitor_current, 16 update_interval, 32 monitor_temperature.
    /// </summary>
    private int _hasBits0;
    public static pb::MessageParser<RequestMonitoringUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[1]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public RequestMonitoringUpdate() {
    }

    public RequestMonitoringUpdate(RequestMonitoringUpdate other) : this() {
      // The presence bits have to be copied along with the values; otherwise the copy's getters
      // would report every field as unset and return the defaults.
      _hasBits0 = other._hasBits0;
      monitor5V_ = other.monitor5V_;
      monitor3V3_ = other.monitor3V3_;
      monitorVin_ = other.monitorVin_;
      monitorCurrent_ = other.monitorCurrent_;
      updateInterval_ = other.updateInterval_;
      monitorTemperature_ = other.monitorTemperature_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public RequestMonitoringUpdate Clone() {
      return new RequestMonitoringUpdate(this);
    }

    public const int Monitor5VFieldNumber = 1;
    private readonly static bool Monitor5VDefaultValue = false;

    private bool monitor5V_;
    public bool Monitor5V {
      // Reads through the presence bit: while it is clear, the default of false is returned
      // whatever the backing field holds.
      get { if ((_hasBits0 & 1) != 0) { return monitor5V_; } else { return Monitor5VDefaultValue; } }
      set {
        _hasBits0 |= 1;
        monitor5V_ = value;
      }
    }
    /// <summary>Gets whether the "monitor_5v" field is set</summary>
    public bool HasMonitor5V {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "monitor_5v" field</summary>
    public void ClearMonitor5V() {
      // Clears only the presence bit, leaving monitor5V_ as it was; the field is then skipped when
      // writing and reads as false.
      _hasBits0 &= ~1;
    }

    public const int Monitor3V3FieldNumber = 2;
    private readonly static bool Monitor3V3DefaultValue = false;

    private bool monitor3V3_;
    public bool Monitor3V3 {
      get { if ((_hasBits0 & 2) != 0) { return monitor3V3_; } else { return Monitor3V3DefaultValue; } }
      set {
        _hasBits0 |= 2;
        monitor3V3_ = value;
      }
    }
    /// <summary>Gets whether the "monitor_3v3" field is set</summary>
    public bool HasMonitor3V3 {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "monitor_3v3" field</summary>
    public void ClearMonitor3V3() {
      _hasBits0 &= ~2;
    }

    public const int MonitorVinFieldNumber = 3;
    private readonly static bool MonitorVinDefaultValue = false;

    private bool monitorVin_;
    public bool MonitorVin {
      get { if ((_hasBits0 & 4) != 0) { return monitorVin_; } else { return MonitorVinDefaultValue; } }
      set {
        _hasBits0 |= 4;
        monitorVin_ = value;
      }
    }
    /// <summary>Gets whether the "monitor_vin" field is set</summary>
    public bool HasMonitorVin {
      get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "monitor_vin" field</summary>
    public void ClearMonitorVin() {
      _hasBits0 &= ~4;
    }

    public const int MonitorCurrentFieldNumber = 4;
    private readonly static bool MonitorCurrentDefaultValue = false;

    private bool monitorCurrent_;
    public bool MonitorCurrent {
      get { if ((_hasBits0 & 8) != 0) { return monitorCurrent_; } else { return MonitorCurrentDefaultValue; } }
      set {
        _hasBits0 |= 8;
        monitorCurrent_ = value;
      }
    }
    /// <summary>Gets whether the "monitor_current" field is set</summary>
    public bool HasMonitorCurrent {
      get { return (_hasBits0 & 8) != 0; }
    }
    /// <summary>Clears the value of the "monitor_current" field</summary>
    public void ClearMonitorCurrent() {
      _hasBits0 &= ~8;
    }

    public const int UpdateIntervalFieldNumber = 5;
    private readonly static uint UpdateIntervalDefaultValue = 0;

    private uint updateInterval_;
    public uint UpdateInterval {
      // Uses bit 16, the fifth field; while unset it reads as 0, and the code gives 0 no other
      // meaning.
      get { if ((_hasBits0 & 16) != 0) { return updateInterval_; } else { return UpdateIntervalDefaultValue; } }
      set {
        _hasBits0 |= 16;
        updateInterval_ = value;
      }
    }
    /// <summary>Gets whether the "update_interval" field is set</summary>
    public bool HasUpdateInterval {
      get { return (_hasBits0 & 16) != 0; }
    }
    /// <summary>Clears the value of the "update_interval" field</summary>
    public void ClearUpdateInterval() {
      _hasBits0 &= ~16;
    }

    public const int MonitorTemperatureFieldNumber = 6;
    private readonly static bool MonitorTemperatureDefaultValue = false;

    private bool monitorTemperature_;
    public bool MonitorTemperature {
      get { if ((_hasBits0 & 32) != 0) { return monitorTemperature_; } else { return MonitorTemperatureDefaultValue; } }
      set {
        _hasBits0 |= 32;
        monitorTemperature_ = value;
      }
    }
    /// <summary>Gets whether the "monitor_temperature" field is set</summary>
    public bool HasMonitorTemperature {
      get { return (_hasBits0 & 32) != 0; }
    }
    /// <summary>Clears the value of the "monitor_temperature" field</summary>
    public void ClearMonitorTemperature() {
      _hasBits0 &= ~32;
    }

    public override bool Equals(object other) {
      return Equals(other as RequestMonitoringUpdate);
    }

    public bool Equals(RequestMonitoringUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares values as returned by the getters, so a field that has been cleared compares as
      // its default.
      if (Monitor5V != other.Monitor5V) return false;
      if (Monitor3V3 != other.Monitor3V3) return false;
      if (MonitorVin != other.MonitorVin) return false;
      if (MonitorCurrent != other.MonitorCurrent) return false;
      if (UpdateInterval != other.UpdateInterval) return false;
      if (MonitorTemperature != other.MonitorTemperature) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Each present field's hash is XOR-ed in, starting from 1; unset fields leave the hash
      // unchanged.
      if (HasMonitor5V) hash ^= Monitor5V.GetHashCode();
      if (HasMonitor3V3) hash ^= Monitor3V3.GetHashCode();
      if (HasMonitorVin) hash ^= MonitorVin.GetHashCode();
      if (HasMonitorCurrent) hash ^= MonitorCurrent.GetHashCode();
      if (HasUpdateInterval) hash ^= UpdateInterval.GetHashCode();
      if (HasMonitorTemperature) hash ^= MonitorTemperature.GetHashCode();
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
      // Tags are field number times 8 plus wire type 0 (varint): 8, 16, 24, 32, 40 and 48 for
      // fields 1 to 6.
      if (HasMonitor5V) {
        output.WriteRawTag(8);
        output.WriteBool(Monitor5V);
      }
      if (HasMonitor3V3) {
        output.WriteRawTag(16);
        output.WriteBool(Monitor3V3);
      }
      if (HasMonitorVin) {
        output.WriteRawTag(24);
        output.WriteBool(MonitorVin);
      }
      if (HasMonitorCurrent) {
        output.WriteRawTag(32);
        output.WriteBool(MonitorCurrent);
      }
      if (HasUpdateInterval) {
        // Tag 40 is field 5, varint; an interval of 1000 is written after it as two bytes.
        output.WriteRawTag(40);
        output.WriteUInt32(UpdateInterval);
      }
      if (HasMonitorTemperature) {
        output.WriteRawTag(48);
        output.WriteBool(MonitorTemperature);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (HasMonitor5V) {
        // One tag byte plus one byte for the bool, so each set switch adds 2 bytes whether it is
        // true or false.
        size += 1 + 1;
      }
      if (HasMonitor3V3) {
        size += 1 + 1;
      }
      if (HasMonitorVin) {
        size += 1 + 1;
      }
      if (HasMonitorCurrent) {
        size += 1 + 1;
      }
      if (HasUpdateInterval) {
        // The varint grows with the value: 100 adds 1 + 1 = 2, 1000 adds 1 + 2 = 3 and 4294967295
        // adds 1 + 5 = 6.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(UpdateInterval);
      }
      if (HasMonitorTemperature) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(RequestMonitoringUpdate other) {
      if (other == null) {
        return;
      }
      // Copies only the fields set in the other message; a switch set to false there overwrites
      // true here, because it is present.
      if (other.HasMonitor5V) {
        Monitor5V = other.Monitor5V;
      }
      if (other.HasMonitor3V3) {
        Monitor3V3 = other.Monitor3V3;
      }
      if (other.HasMonitorVin) {
        MonitorVin = other.MonitorVin;
      }
      if (other.HasMonitorCurrent) {
        MonitorCurrent = other.MonitorCurrent;
      }
      if (other.HasUpdateInterval) {
        UpdateInterval = other.UpdateInterval;
      }
      if (other.HasMonitorTemperature) {
        MonitorTemperature = other.MonitorTemperature;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Reads until ReadTag returns 0 at the end of input; if a tag appears twice, the later value
      // wins because each read assigns through the setter.
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unknown tags, and known fields sent with a different wire type, are saved here and
            // appended by InternalWriteTo after the known fields.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            Monitor5V = input.ReadBool();
            break;
          }
          case 16: {
            Monitor3V3 = input.ReadBool();
            break;
          }
          case 24: {
            MonitorVin = input.ReadBool();
            break;
          }
          case 32: {
            MonitorCurrent = input.ReadBool();
            break;
          }
          case 40: {
            // ReadUInt32 takes the varint as an unsigned 32-bit value, so the interval can never
            // be negative.
            UpdateInterval = input.ReadUInt32();
            break;
          }
          case 48: {
            MonitorTemperature = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
