/*
 * Describes a fault report with three optional fields: an ErrorType code, a port number and a
 * float value. Each field has a presence bit in _hasBits0, so an absent field can be told apart
 * from one set to its default. InternalWriteTo emits only present fields in field-number order,
 * and CalculateSize mirrors it byte for byte. InternalMergeFrom fills fields from the stream and
 * keeps unrecognised tags in _unknownFields so they are written out again. The nested ErrorType
 * enum holds the numeric codes that travel in the first field.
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
  public sealed class ErrorMessage : pb::IMessage<ErrorMessage>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<ErrorMessage> _parser = new pb::MessageParser<ErrorMessage>(() => new ErrorMessage());
    /// <summary>
    /// Unrecognised wire fields kept for re-emission; stays null until one is read.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence flags: bit value 1 for ErrorType, 2 for Port, 4 for Value.
    /// </summary>
    private int _hasBits0;
    public static pb::MessageParser<ErrorMessage> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is picked by index from the reflection descriptor's message list, so the
      // index must follow that list's order.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[28]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ErrorMessage() {
    }

    /// <summary>
    /// Copies presence bits and all three backing fields, so the clone reports the same Has…
    /// results.
    /// </summary>
    public ErrorMessage(ErrorMessage other) : this() {
      _hasBits0 = other._hasBits0;
      errorType_ = other.errorType_;
      port_ = other.port_;
      value_ = other.value_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ErrorMessage Clone() {
      return new ErrorMessage(this);
    }

    public const int ErrorTypeFieldNumber = 1;
    /// <summary>
    /// The default is InitialisationError (1), not a zero value, so an unset ErrorType reads as
    /// InitialisationError; only HasErrorType tells the two apart.
    /// </summary>
    private readonly static global::DaldeTix.Transport.Devices.Protocol.ErrorMessage.Types.ErrorType ErrorTypeDefaultValue = global::DaldeTix.Transport.Devices.Protocol.ErrorMessage.Types.ErrorType.InitialisationError;

    private global::DaldeTix.Transport.Devices.Protocol.ErrorMessage.Types.ErrorType errorType_;
    public global::DaldeTix.Transport.Devices.Protocol.ErrorMessage.Types.ErrorType ErrorType {
      // A clear bit returns the default whatever errorType_ holds, which is why ClearErrorType
      // only resets the bit.
      get { if ((_hasBits0 & 1) != 0) { return errorType_; } else { return ErrorTypeDefaultValue; } }
      set {
        _hasBits0 |= 1;
        errorType_ = value;
      }
    }
    /// <summary>Gets whether the "error_type" field is set</summary>
    public bool HasErrorType {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "error_type" field</summary>
    public void ClearErrorType() {
      _hasBits0 &= ~1;
    }

    public const int PortFieldNumber = 2;
    private readonly static uint PortDefaultValue = 0;

    private uint port_;
    public uint Port {
      // Port uses bit value 2; an unset port reads as 0 and is left out of the output.
      get { if ((_hasBits0 & 2) != 0) { return port_; } else { return PortDefaultValue; } }
      set {
        _hasBits0 |= 2;
        port_ = value;
      }
    }
    /// <summary>Gets whether the "port" field is set</summary>
    public bool HasPort {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "port" field</summary>
    public void ClearPort() {
      _hasBits0 &= ~2;
    }

    public const int ValueFieldNumber = 3;
    private readonly static float ValueDefaultValue = 0F;

    private float value_;
    public float Value {
      // Value uses bit value 4; an unset value reads as 0F and is not written.
      get { if ((_hasBits0 & 4) != 0) { return value_; } else { return ValueDefaultValue; } }
      set {
        _hasBits0 |= 4;
        value_ = value;
      }
    }
    /// <summary>Gets whether the "value" field is set</summary>
    public bool HasValue {
      get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "value" field</summary>
    public void ClearValue() {
      _hasBits0 &= ~4;
    }

    public override bool Equals(object other) {
      return Equals(other as ErrorMessage);
    }

    /// <summary>
    /// Compares through the getters, so an unset field equals one explicitly set to its default
    /// value.
    /// </summary>
    public bool Equals(ErrorMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ErrorType != other.ErrorType) return false;
      if (Port != other.Port) return false;
      // Value is compared by bit pattern: a NaN equals a NaN with identical bits, while 0.0 and
      // -0.0 are unequal.
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(Value, other.Value)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Only present fields are hashed; the float goes through the same bitwise comparer Equals
    /// uses.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (HasErrorType) hash ^= ErrorType.GetHashCode();
      if (HasPort) hash ^= Port.GetHashCode();
      if (HasValue) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(Value);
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
    /// Emits present fields in field order 1, 2, 3 and then any unknown fields; a message with
    /// nothing set writes no bytes.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (HasErrorType) {
        output.WriteRawTag(8);
        // Tag 8 is field 1 as a varint, and the enum goes out as its number, for example
        // DcMasterChannelOvercurrent as varint 301.
        output.WriteEnum((int) ErrorType);
      }
      if (HasPort) {
        output.WriteRawTag(16);
        // Tag 16 is (2 << 3) | 0, field 2 as a varint.
        output.WriteUInt32(Port);
      }
      if (HasValue) {
        // Tag 29 is (3 << 3) | 5: field 3 in the fixed 32-bit wire type, so a float always takes
        // four bytes.
        output.WriteRawTag(29);
        output.WriteFloat(Value);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must match InternalWriteTo exactly, because enclosing messages use this value as their
    /// length prefix.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (HasErrorType) {
        // The enum size depends on its number: InitialisationError (1) needs 1 byte, total 2;
        // MotorMasterChannelOpenLoad (404) needs 2, total 3.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ErrorType);
      }
      if (HasPort) {
        // Tag byte plus varint: port 3 costs 2 bytes, and port 1000 costs 3.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Port);
      }
      if (HasValue) {
        // One tag byte plus four fixed bytes, whatever the float's value.
        size += 1 + 4;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Copies only fields that other has present, through the setters, so their presence bits are
    /// set here too; null leaves this instance unchanged.
    /// </summary>
    public void MergeFrom(ErrorMessage other) {
      if (other == null) {
        return;
      }
      if (other.HasErrorType) {
        ErrorType = other.ErrorType;
      }
      if (other.HasPort) {
        Port = other.Port;
      }
      if (other.HasValue) {
        Value = other.Value;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads until ReadTag returns 0; a field repeated in the stream keeps its last value.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits are the wire type, and 4 is end-group, which none of these fields uses.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // A field arriving with an unexpected wire type, such as field 3 as a varint (tag 24),
            // is not matched by any case and ends up here.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The wire integer is cast without being checked against the enum members, so an
            // unlisted code survives as a plain number and is written back unchanged.
            ErrorType = (global::DaldeTix.Transport.Devices.Protocol.ErrorMessage.Types.ErrorType) input.ReadEnum();
            break;
          }
          case 16: {
            Port = input.ReadUInt32();
            break;
          }
          case 29: {
            // Reads four bytes as a float, in the same fixed width the writer uses.
            Value = input.ReadFloat();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the ErrorMessage message type.</summary>
    public static partial class Types {
      /// <summary>
      /// The numbers fall into groups 1–2, 10–14, 20–23, 301, 401–411 and 501, and no member has
      /// the value 0. The OriginalName attributes keep the upper-case names for the text and JSON
      /// forms.
      /// </summary>
      public enum ErrorType {
        [pbr::OriginalName("INITIALISATION_ERROR")] InitialisationError = 1,
        [pbr::OriginalName("BUFFER_OVERRUN_ERROR_SENDING_PROTOBUF_MESSAGE")] BufferOverrunErrorSendingProtobufMessage = 2,
        [pbr::OriginalName("RESET_ERROR_BROWNOUT")] ResetErrorBrownout = 10,
        [pbr::OriginalName("RESET_ERROR_WATCHDOG")] ResetErrorWatchdog = 11,
        [pbr::OriginalName("RESET_ERROR_EXTERNAL")] ResetErrorExternal = 12,
        [pbr::OriginalName("RESET_ERROR_UPDI")] ResetErrorUpdi = 13,
        [pbr::OriginalName("RESET_ERROR_SOFTWARE")] ResetErrorSoftware = 14,
        [pbr::OriginalName("TEMPERATURE_WARNING_THRESHOLD_REACHED")] TemperatureWarningThresholdReached = 20,
        [pbr::OriginalName("TEMPERATURE_SEVERE_WARNING_THRESHOLD_REACHED")] TemperatureSevereWarningThresholdReached = 21,
        [pbr::OriginalName("TEMPERATURE_ERROR_THRESHOLD_REACHED")] TemperatureErrorThresholdReached = 22,
        [pbr::OriginalName("TEMPERATURE_SHUTDOWN_THRESHOLD_REACHED")] TemperatureShutdownThresholdReached = 23,
        [pbr::OriginalName("DC_MASTER_CHANNEL_OVERCURRENT")] DcMasterChannelOvercurrent = 301,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_UNDERVOLTAGE")] MotorMasterChannelUndervoltage = 401,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_CHARGE_PUMP_UNDERVOLTAGE")] MotorMasterChannelChargePumpUndervoltage = 402,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_OVERCURRENT")] MotorMasterChannelOvercurrent = 403,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_OPEN_LOAD")] MotorMasterChannelOpenLoad = 404,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_CURRENT_REGULATION")] MotorMasterChannelCurrentRegulation = 405,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_CHIP_THERMAL_WARNING")] MotorMasterChannelChipThermalWarning = 406,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_CHIP_THERMAL_SHUTDOWN")] MotorMasterChannelChipThermalShutdown = 407,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_TEMPERATURE_WARNING")] MotorMasterChannelTemperatureWarning = 408,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_TEMPERATURE_SEVERE_WARNING")] MotorMasterChannelTemperatureSevereWarning = 409,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_TEMPERATURE_ERROR")] MotorMasterChannelTemperatureError = 410,
        [pbr::OriginalName("MOTOR_MASTER_CHANNEL_TEMPERATURE_SHUTDOWN")] MotorMasterChannelTemperatureShutdown = 411,
        [pbr::OriginalName("MULTI_MASTER_DC_CHANNEL_OVERCURRENT")] MultiMasterDcChannelOvercurrent = 501,
      }

    }
    #endregion

  }

  #endregion

}

#endregion Designer generated code
