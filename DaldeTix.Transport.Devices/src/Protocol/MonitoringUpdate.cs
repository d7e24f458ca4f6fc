/*
 * Carries five optional float readings (voltage_5v, voltage_3v3, voltage_vin, current and
 * temperature) as a Protocol Buffers message. Each reading has its own bit in _hasBits0, and that
 * bit alone decides four things: whether the getter returns the stored value or 0F, and whether
 * the field is hashed, sized and written. Input read through MergeFrom(CodedInputStream) reaches
 * InternalMergeFrom, which sets each field from its tag. Output from WriteTo passes through
 * InternalWriteTo in field-number order, followed by any unknown fields that were preserved.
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
  public sealed class MonitoringUpdate : pb::IMessage<MonitoringUpdate>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<MonitoringUpdate> _parser = new pb::MessageParser<MonitoringUpdate>(() => new MonitoringUpdate());
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence bits are 1 for voltage_5v, 2 for voltage_3v3, 4 for voltage_vin, 8 for current and
    /// 16 for temperature. Each setter ORs its bit in, and each Clear method ANDs it out.
    /// </summary>
    private int _hasBits0;
    public static pb::MessageParser<MonitoringUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 27 must match this message's position among the message types of the
      // DevicesReflection file descriptor.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[27]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MonitoringUpdate() {
    }

    public MonitoringUpdate(MonitoringUpdate other) : this() {
      // Copying the bits together with the raw values keeps presence the same in the clone. Values
      // hidden by an earlier Clear are copied too.
      _hasBits0 = other._hasBits0;
      voltage5V_ = other.voltage5V_;
      voltage3V3_ = other.voltage3V3_;
      voltageVin_ = other.voltageVin_;
      current_ = other.current_;
      temperature_ = other.temperature_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MonitoringUpdate Clone() {
      return new MonitoringUpdate(this);
    }

    public const int Voltage5VFieldNumber = 1;
    private readonly static float Voltage5VDefaultValue = 0F;

    private float voltage5V_;
    public float Voltage5V {
      // While bit 1 is clear, the getter returns 0F even if voltage5V_ still holds a value left
      // behind by ClearVoltage5V.
      get { if ((_hasBits0 & 1) != 0) { return voltage5V_; } else { return Voltage5VDefaultValue; } }
      set {
        _hasBits0 |= 1;
        voltage5V_ = value;
      }
    }
    /// <summary>Gets whether the "voltage_5v" field is set</summary>
    public bool HasVoltage5V {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "voltage_5v" field</summary>
    public void ClearVoltage5V() {
      _hasBits0 &= ~1;
    }

    public const int Voltage3V3FieldNumber = 2;
    private readonly static float Voltage3V3DefaultValue = 0F;

    private float voltage3V3_;
    public float Voltage3V3 {
      get { if ((_hasBits0 & 2) != 0) { return voltage3V3_; } else { return Voltage3V3DefaultValue; } }
      set {
        _hasBits0 |= 2;
        voltage3V3_ = value;
      }
    }
    /// <summary>Gets whether the "voltage_3v3" field is set</summary>
    public bool HasVoltage3V3 {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "voltage_3v3" field</summary>
    public void ClearVoltage3V3() {
      _hasBits0 &= ~2;
    }

    public const int VoltageVinFieldNumber = 3;
    private readonly static float VoltageVinDefaultValue = 0F;

    private float voltageVin_;
    public float VoltageVin {
      get { if ((_hasBits0 & 4) != 0) { return voltageVin_; } else { return VoltageVinDefaultValue; } }
      set {
        _hasBits0 |= 4;
        voltageVin_ = value;
      }
    }
    /// <summary>Gets whether the "voltage_vin" field is set</summary>
    public bool HasVoltageVin {
      get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "voltage_vin" field</summary>
    public void ClearVoltageVin() {
      _hasBits0 &= ~4;
    }

    public const int CurrentFieldNumber = 4;
    private readonly static float CurrentDefaultValue = 0F;

    private float current_;
    public float Current {
      get { if ((_hasBits0 & 8) != 0) { return current_; } else { return CurrentDefaultValue; } }
      set {
        _hasBits0 |= 8;
        current_ = value;
      }
    }
    /// <summary>Gets whether the "current" field is set</summary>
    public bool HasCurrent {
      get { return (_hasBits0 & 8) != 0; }
    }
    /// <summary>Clears the value of the "current" field</summary>
    public void ClearCurrent() {
      _hasBits0 &= ~8;
    }

    public const int TemperatureFieldNumber = 5;
    private readonly static float TemperatureDefaultValue = 0F;

    private float temperature_;
    public float Temperature {
      get { if ((_hasBits0 & 16) != 0) { return temperature_; } else { return TemperatureDefaultValue; } }
      set {
        _hasBits0 |= 16;
        temperature_ = value;
      }
    }
    /// <summary>Gets whether the "temperature" field is set</summary>
    public bool HasTemperature {
      get { return (_hasBits0 & 16) != 0; }
    }
    /// <summary>Clears the value of the "temperature" field</summary>
    public void ClearTemperature() {
      _hasBits0 &= ~16;
    }

    public override bool Equals(object other) {
      return Equals(other as MonitoringUpdate);
    }

    public bool Equals(MonitoringUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Floats are compared by bit pattern, so two NaN readings with the same bits are equal while
      // 0F and -0F are not. Only the getter values are compared, not presence.
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(Voltage5V, other.Voltage5V)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(Voltage3V3, other.Voltage3V3)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(VoltageVin, other.VoltageVin)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(Current, other.Current)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(Temperature, other.Temperature)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Only set fields add to the hash. XOR makes the result independent of the order in which
      // the fields are combined.
      if (HasVoltage5V) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(Voltage5V);
      if (HasVoltage3V3) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(Voltage3V3);
      if (HasVoltageVin) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(VoltageVin);
      if (HasCurrent) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(Current);
      if (HasTemperature) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(Temperature);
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
      if (HasVoltage5V) {
        // Tags 13, 21, 29, 37 and 45 are fields 1 to 5 with wire type 5 (fixed 32-bit). For
        // example, temperature is (5 << 3) | 5 = 45.
        output.WriteRawTag(13);
        output.WriteFloat(Voltage5V);
      }
      if (HasVoltage3V3) {
        output.WriteRawTag(21);
        output.WriteFloat(Voltage3V3);
      }
      if (HasVoltageVin) {
        output.WriteRawTag(29);
        output.WriteFloat(VoltageVin);
      }
      if (HasCurrent) {
        output.WriteRawTag(37);
        output.WriteFloat(Current);
      }
      if (HasTemperature) {
        output.WriteRawTag(45);
        output.WriteFloat(Temperature);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (HasVoltage5V) {
        // Each set float costs one tag byte plus four fixed data bytes. With all five set, that is
        // 25 bytes before unknown fields.
        size += 1 + 4;
      }
      if (HasVoltage3V3) {
        size += 1 + 4;
      }
      if (HasVoltageVin) {
        size += 1 + 4;
      }
      if (HasCurrent) {
        size += 1 + 4;
      }
      if (HasTemperature) {
        size += 1 + 4;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(MonitoringUpdate other) {
      if (other == null) {
        return;
      }
      // Only fields set in other overwrite this message. A reading other never set leaves the
      // current value and its presence bit untouched, so merging an update that holds only
      // temperature changes nothing else.
      if (other.HasVoltage5V) {
        Voltage5V = other.Voltage5V;
      }
      if (other.HasVoltage3V3) {
        Voltage3V3 = other.Voltage3V3;
      }
      if (other.HasVoltageVin) {
        VoltageVin = other.VoltageVin;
      }
      if (other.HasCurrent) {
        Current = other.Current;
      }
      if (other.HasTemperature) {
        Temperature = other.Temperature;
      }
      // Unknown fields from both messages are combined rather than replaced.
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
            // A reading sent with an unexpected wire type matches no case and lands here instead
            // of in its property. For example, field 1 sent as a varint has tag 8 and does not
            // reach Voltage5V.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 13: {
            // ReadFloat consumes exactly four little-endian bytes. If the tag repeats, the later
            // value overwrites the earlier one, so the last reading on the wire wins.
            Voltage5V = input.ReadFloat();
            break;
          }
          case 21: {
            Voltage3V3 = input.ReadFloat();
            break;
          }
          case 29: {
            VoltageVin = input.ReadFloat();
            break;
          }
          case 37: {
            Current = input.ReadFloat();
            break;
          }
          case 45: {
            Temperature = input.ReadFloat();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
