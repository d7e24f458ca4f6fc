/*
 * Bundles many optional command messages into one protobuf envelope of 26 sub-message fields. They
 * cover indicator and monitoring requests plus configuration, update, monitoring and reset
 * messages for the digital, DC, motor, RFID, sensor, servo and multi master families. Each field
 * is a nullable reference, where null means absent, and nothing here limits how many are set at
 * once, so a receiver must check them all. Copying, equality, hashing, writing, sizing and merging
 * walk the fields in ascending field-number order and hand each present sub-message to its own
 * methods. Unrecognised tags are kept in _unknownFields and re-emitted last.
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
  /// The debugger shows the ToString output, a diagnostic JSON rendering, in place of the type
  /// name.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class FromHostMessage : pb::IMessage<FromHostMessage>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One shared parser; its factory returns a fresh empty FromHostMessage for each parse, so
    /// parsing never touches an existing instance.
    /// </summary>
    private static readonly pb::MessageParser<FromHostMessage> _parser = new pb::MessageParser<FromHostMessage>(() => new FromHostMessage());
    /// <summary>
    /// Collects fields whose tags InternalMergeFrom does not list, such as field number 3 or 23;
    /// null until the first such field arrives.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<FromHostMessage> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Resolves this message's descriptor by its position in the reflection descriptor's message
      // list, so the index must follow that list's order.
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[26]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public FromHostMessage() {
    }

    /// <summary>
    /// Copies each present sub-message through its own Clone, and absent ones stay null. The new
    /// envelope never holds the same sub-message objects as the source, so reassigning or editing
    /// one side's sub-messages leaves the other alone.
    /// </summary>
    public FromHostMessage(FromHostMessage other) : this() {
      indicatorUpdate_ = other.indicatorUpdate_ != null ? other.indicatorUpdate_.Clone() : null;
      requestMonitoringUpdate_ = other.requestMonitoringUpdate_ != null ? other.requestMonitoringUpdate_.Clone() : null;
      digitalMasterConfig_ = other.digitalMasterConfig_ != null ? other.digitalMasterConfig_.Clone() : null;
      digitalMasterOutputsUpdate_ = other.digitalMasterOutputsUpdate_ != null ? other.digitalMasterOutputsUpdate_.Clone() : null;
      dcMasterConfig_ = other.dcMasterConfig_ != null ? other.dcMasterConfig_.Clone() : null;
      dcMasterUpdate_ = other.dcMasterUpdate_ != null ? other.dcMasterUpdate_.Clone() : null;
      dcMasterRequestMonitoring_ = other.dcMasterRequestMonitoring_ != null ? other.dcMasterRequestMonitoring_.Clone() : null;
      dcMasterReset_ = other.dcMasterReset_ != null ? other.dcMasterReset_.Clone() : null;
      motorMasterConfig_ = other.motorMasterConfig_ != null ? other.motorMasterConfig_.Clone() : null;
      motorMasterUpdate_ = other.motorMasterUpdate_ != null ? other.motorMasterUpdate_.Clone() : null;
      motorMasterRequestMonitoring_ = other.motorMasterRequestMonitoring_ != null ? other.motorMasterRequestMonitoring_.Clone() : null;
      motorMasterReset_ = other.motorMasterReset_ != null ? other.motorMasterReset_.Clone() : null;
      rfidMasterConfig_ = other.rfidMasterConfig_ != null ? other.rfidMasterConfig_.Clone() : null;
      sensorMasterConfig_ = other.sensorMasterConfig_ != null ? other.sensorMasterConfig_.Clone() : null;
      sensorMasterOutputsUpdate_ = other.sensorMasterOutputsUpdate_ != null ? other.sensorMasterOutputsUpdate_.Clone() : null;
      sensorMasterRequestMonitoring_ = other.sensorMasterRequestMonitoring_ != null ? other.sensorMasterRequestMonitoring_.Clone() : null;
      servoMasterConfig_ = other.servoMasterConfig_ != null ? other.servoMasterConfig_.Clone() : null;
      servoMasterOutputsUpdate_ = other.servoMasterOutputsUpdate_ != null ? other.servoMasterOutputsUpdate_.Clone() : null;
      servoMasterRequestMonitoring_ = other.servoMasterRequestMonitoring_ != null ? other.servoMasterRequestMonitoring_.Clone() : null;
      multiMasterConfig_ = other.multiMasterConfig_ != null ? other.multiMasterConfig_.Clone() : null;
      multiMasterDigitalOutputsUpdate_ = other.multiMasterDigitalOutputsUpdate_ != null ? other.multiMasterDigitalOutputsUpdate_.Clone() : null;
      multiMasterDcUpdate_ = other.multiMasterDcUpdate_ != null ? other.multiMasterDcUpdate_.Clone() : null;
      multiMasterDcRequestMonitoringUpdates_ = other.multiMasterDcRequestMonitoringUpdates_ != null ? other.multiMasterDcRequestMonitoringUpdates_.Clone() : null;
      multiMasterDcReset_ = other.multiMasterDcReset_ != null ? other.multiMasterDcReset_.Clone() : null;
      multiMasterSensorOutputsUpdate_ = other.multiMasterSensorOutputsUpdate_ != null ? other.multiMasterSensorOutputsUpdate_.Clone() : null;
      multiMasterSensorRequestMonitoringUpdate_ = other.multiMasterSensorRequestMonitoringUpdate_ != null ? other.multiMasterSensorRequestMonitoringUpdate_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Same as the copy constructor: the result is a separate envelope whose fields can be
    /// reassigned without affecting this one.
    /// </summary>
    public FromHostMessage Clone() {
      return new FromHostMessage(this);
    }

    /// <summary>
    /// Field 1. Like every field below, this is a plain reference where null means absent, and it
    /// is never checked against the others, so several commands can travel in one message.
    /// </summary>
    public const int IndicatorUpdateFieldNumber = 1;
    private global::DaldeTix.Transport.Devices.Protocol.IndicatorUpdate indicatorUpdate_;
    /// <summary>
    /// The setter keeps the caller's object itself, not a copy, so changes made to it after
    /// assignment are part of what this message writes later; assigning null removes the field.
    /// </summary>
    public global::DaldeTix.Transport.Devices.Protocol.IndicatorUpdate IndicatorUpdate {
      get { return indicatorUpdate_; }
      set {
        indicatorUpdate_ = value;
      }
    }

    /// <summary>
    /// Field 2; together with field 1 it is the only field whose tag fits in a single byte.
    /// </summary>
    public const int RequestMonitoringUpdateFieldNumber = 2;
    private global::DaldeTix.Transport.Devices.Protocol.RequestMonitoringUpdate requestMonitoringUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.RequestMonitoringUpdate RequestMonitoringUpdate {
      get { return requestMonitoringUpdate_; }
      set {
        requestMonitoringUpdate_ = value;
      }
    }

    /// <summary>
    /// Field numbers jump from 2 to 21 and then come in blocks: 21–22, 31–34, 41–44, 51, 61–63,
    /// 71–73 and 81–87. Any number outside these blocks is handled as an unknown field.
    /// </summary>
    public const int DigitalMasterConfigFieldNumber = 21;
    private global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig digitalMasterConfig_;
    public global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig DigitalMasterConfig {
      get { return digitalMasterConfig_; }
      set {
        digitalMasterConfig_ = value;
      }
    }

    public const int DigitalMasterOutputsUpdateFieldNumber = 22;
    private global::DaldeTix.Transport.Devices.Protocol.DigitalMasterOutputsUpdate digitalMasterOutputsUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.DigitalMasterOutputsUpdate DigitalMasterOutputsUpdate {
      get { return digitalMasterOutputsUpdate_; }
      set {
        digitalMasterOutputsUpdate_ = value;
      }
    }

    public const int DcMasterConfigFieldNumber = 31;
    private global::DaldeTix.Transport.Devices.Protocol.DCMasterConfig dcMasterConfig_;
    public global::DaldeTix.Transport.Devices.Protocol.DCMasterConfig DcMasterConfig {
      get { return dcMasterConfig_; }
      set {
        dcMasterConfig_ = value;
      }
    }

    public const int DcMasterUpdateFieldNumber = 32;
    private global::DaldeTix.Transport.Devices.Protocol.DCMasterUpdate dcMasterUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.DCMasterUpdate DcMasterUpdate {
      get { return dcMasterUpdate_; }
      set {
        dcMasterUpdate_ = value;
      }
    }

    public const int DcMasterRequestMonitoringFieldNumber = 33;
    /// <summary>
    /// The property is named DcMasterRequestMonitoring but holds a DCMasterRequestMonitoringUpdate;
    /// lookups by type name and by property name differ here.
    /// </summary>
    private global::DaldeTix.Transport.Devices.Protocol.DCMasterRequestMonitoringUpdate dcMasterRequestMonitoring_;
    public global::DaldeTix.Transport.Devices.Protocol.DCMasterRequestMonitoringUpdate DcMasterRequestMonitoring {
      get { return dcMasterRequestMonitoring_; }
      set {
        dcMasterRequestMonitoring_ = value;
      }
    }

    public const int DcMasterResetFieldNumber = 34;
    private global::DaldeTix.Transport.Devices.Protocol.DCMasterReset dcMasterReset_;
    public global::DaldeTix.Transport.Devices.Protocol.DCMasterReset DcMasterReset {
      get { return dcMasterReset_; }
      set {
        dcMasterReset_ = value;
      }
    }

    public const int MotorMasterConfigFieldNumber = 41;
    private global::DaldeTix.Transport.Devices.Protocol.MotorMasterConfig motorMasterConfig_;
    public global::DaldeTix.Transport.Devices.Protocol.MotorMasterConfig MotorMasterConfig {
      get { return motorMasterConfig_; }
      set {
        motorMasterConfig_ = value;
      }
    }

    public const int MotorMasterUpdateFieldNumber = 42;
    private global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate motorMasterUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate MotorMasterUpdate {
      get { return motorMasterUpdate_; }
      set {
        motorMasterUpdate_ = value;
      }
    }

    public const int MotorMasterRequestMonitoringFieldNumber = 43;
    private global::DaldeTix.Transport.Devices.Protocol.MotorMasterRequestMonitoringUpdate motorMasterRequestMonitoring_;
    public global::DaldeTix.Transport.Devices.Protocol.MotorMasterRequestMonitoringUpdate MotorMasterRequestMonitoring {
      get { return motorMasterRequestMonitoring_; }
      set {
        motorMasterRequestMonitoring_ = value;
      }
    }

    public const int MotorMasterResetFieldNumber = 44;
    private global::DaldeTix.Transport.Devices.Protocol.MotorMasterReset motorMasterReset_;
    public global::DaldeTix.Transport.Devices.Protocol.MotorMasterReset MotorMasterReset {
      get { return motorMasterReset_; }
      set {
        motorMasterReset_ = value;
      }
    }

    public const int RfidMasterConfigFieldNumber = 51;
    private global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig rfidMasterConfig_;
    public global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig RfidMasterConfig {
      get { return rfidMasterConfig_; }
      set {
        rfidMasterConfig_ = value;
      }
    }

    /// <summary>
    /// Field numbers 52 to 60 are not handled, so the sensor block starts at 61; a field with one
    /// of the skipped numbers is kept as unknown data.
    /// </summary>
    public const int SensorMasterConfigFieldNumber = 61;
    private global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig sensorMasterConfig_;
    public global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig SensorMasterConfig {
      get { return sensorMasterConfig_; }
      set {
        sensorMasterConfig_ = value;
      }
    }

    public const int SensorMasterOutputsUpdateFieldNumber = 62;
    private global::DaldeTix.Transport.Devices.Protocol.SensorMasterOutputsUpdate sensorMasterOutputsUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.SensorMasterOutputsUpdate SensorMasterOutputsUpdate {
      get { return sensorMasterOutputsUpdate_; }
      set {
        sensorMasterOutputsUpdate_ = value;
      }
    }

    public const int SensorMasterRequestMonitoringFieldNumber = 63;
    private global::DaldeTix.Transport.Devices.Protocol.SensorMasterRequestMonitoringUpdate sensorMasterRequestMonitoring_;
    public global::DaldeTix.Transport.Devices.Protocol.SensorMasterRequestMonitoringUpdate SensorMasterRequestMonitoring {
      get { return sensorMasterRequestMonitoring_; }
      set {
        sensorMasterRequestMonitoring_ = value;
      }
    }

    public const int ServoMasterConfigFieldNumber = 71;
    private global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig servoMasterConfig_;
    public global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig ServoMasterConfig {
      get { return servoMasterConfig_; }
      set {
        servoMasterConfig_ = value;
      }
    }

    public const int ServoMasterOutputsUpdateFieldNumber = 72;
    private global::DaldeTix.Transport.Devices.Protocol.ServoMasterOutputsUpdate servoMasterOutputsUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.ServoMasterOutputsUpdate ServoMasterOutputsUpdate {
      get { return servoMasterOutputsUpdate_; }
      set {
        servoMasterOutputsUpdate_ = value;
      }
    }

    public const int ServoMasterRequestMonitoringFieldNumber = 73;
    private global::DaldeTix.Transport.Devices.Protocol.ServoMasterRequestMonitoringUpdate servoMasterRequestMonitoring_;
    public global::DaldeTix.Transport.Devices.Protocol.ServoMasterRequestMonitoringUpdate ServoMasterRequestMonitoring {
      get { return servoMasterRequestMonitoring_; }
      set {
        servoMasterRequestMonitoring_ = value;
      }
    }

    public const int MultiMasterConfigFieldNumber = 81;
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig multiMasterConfig_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig MultiMasterConfig {
      get { return multiMasterConfig_; }
      set {
        multiMasterConfig_ = value;
      }
    }

    public const int MultiMasterDigitalOutputsUpdateFieldNumber = 82;
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalOutputsUpdate multiMasterDigitalOutputsUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalOutputsUpdate MultiMasterDigitalOutputsUpdate {
      get { return multiMasterDigitalOutputsUpdate_; }
      set {
        multiMasterDigitalOutputsUpdate_ = value;
      }
    }

    public const int MultiMasterDcUpdateFieldNumber = 83;
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCUpdate multiMasterDcUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCUpdate MultiMasterDcUpdate {
      get { return multiMasterDcUpdate_; }
      set {
        multiMasterDcUpdate_ = value;
      }
    }

    public const int MultiMasterDcRequestMonitoringUpdatesFieldNumber = 84;
    /// <summary>
    /// The property name is plural, but it holds a single MultiMasterDCRequestMonitoringUpdate
    /// message, not a list.
    /// </summary>
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCRequestMonitoringUpdate multiMasterDcRequestMonitoringUpdates_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCRequestMonitoringUpdate MultiMasterDcRequestMonitoringUpdates {
      get { return multiMasterDcRequestMonitoringUpdates_; }
      set {
        multiMasterDcRequestMonitoringUpdates_ = value;
      }
    }

    public const int MultiMasterDcResetFieldNumber = 85;
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCReset multiMasterDcReset_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCReset MultiMasterDcReset {
      get { return multiMasterDcReset_; }
      set {
        multiMasterDcReset_ = value;
      }
    }

    public const int MultiMasterSensorOutputsUpdateFieldNumber = 86;
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorOutputsUpdate multiMasterSensorOutputsUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorOutputsUpdate MultiMasterSensorOutputsUpdate {
      get { return multiMasterSensorOutputsUpdate_; }
      set {
        multiMasterSensorOutputsUpdate_ = value;
      }
    }

    public const int MultiMasterSensorRequestMonitoringUpdateFieldNumber = 87;
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorRequestMonitoringUpdate multiMasterSensorRequestMonitoringUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorRequestMonitoringUpdate MultiMasterSensorRequestMonitoringUpdate {
      get { return multiMasterSensorRequestMonitoringUpdate_; }
      set {
        multiMasterSensorRequestMonitoringUpdate_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as FromHostMessage);
    }

    /// <summary>
    /// Compares every sub-message with object.Equals: two nulls match, a null against a present
    /// message does not, and two present ones compare through their own Equals. It stops at the
    /// first mismatch and ends with the unknown fields, so an extra unrecognised field makes two
    /// otherwise equal messages differ.
    /// </summary>
    public bool Equals(FromHostMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(IndicatorUpdate, other.IndicatorUpdate)) return false;
      if (!object.Equals(RequestMonitoringUpdate, other.RequestMonitoringUpdate)) return false;
      if (!object.Equals(DigitalMasterConfig, other.DigitalMasterConfig)) return false;
      if (!object.Equals(DigitalMasterOutputsUpdate, other.DigitalMasterOutputsUpdate)) return false;
      if (!object.Equals(DcMasterConfig, other.DcMasterConfig)) return false;
      if (!object.Equals(DcMasterUpdate, other.DcMasterUpdate)) return false;
      if (!object.Equals(DcMasterRequestMonitoring, other.DcMasterRequestMonitoring)) return false;
      if (!object.Equals(DcMasterReset, other.DcMasterReset)) return false;
      if (!object.Equals(MotorMasterConfig, other.MotorMasterConfig)) return false;
      if (!object.Equals(MotorMasterUpdate, other.MotorMasterUpdate)) return false;
      if (!object.Equals(MotorMasterRequestMonitoring, other.MotorMasterRequestMonitoring)) return false;
      if (!object.Equals(MotorMasterReset, other.MotorMasterReset)) return false;
      if (!object.Equals(RfidMasterConfig, other.RfidMasterConfig)) return false;
      if (!object.Equals(SensorMasterConfig, other.SensorMasterConfig)) return false;
      if (!object.Equals(SensorMasterOutputsUpdate, other.SensorMasterOutputsUpdate)) return false;
      if (!object.Equals(SensorMasterRequestMonitoring, other.SensorMasterRequestMonitoring)) return false;
      if (!object.Equals(ServoMasterConfig, other.ServoMasterConfig)) return false;
      if (!object.Equals(ServoMasterOutputsUpdate, other.ServoMasterOutputsUpdate)) return false;
      if (!object.Equals(ServoMasterRequestMonitoring, other.ServoMasterRequestMonitoring)) return false;
      if (!object.Equals(MultiMasterConfig, other.MultiMasterConfig)) return false;
      if (!object.Equals(MultiMasterDigitalOutputsUpdate, other.MultiMasterDigitalOutputsUpdate)) return false;
      if (!object.Equals(MultiMasterDcUpdate, other.MultiMasterDcUpdate)) return false;
      if (!object.Equals(MultiMasterDcRequestMonitoringUpdates, other.MultiMasterDcRequestMonitoringUpdates)) return false;
      if (!object.Equals(MultiMasterDcReset, other.MultiMasterDcReset)) return false;
      if (!object.Equals(MultiMasterSensorOutputsUpdate, other.MultiMasterSensorOutputsUpdate)) return false;
      if (!object.Equals(MultiMasterSensorRequestMonitoringUpdate, other.MultiMasterSensorRequestMonitoringUpdate)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// XORs in the hash of each present sub-message and of any unknown fields; absent fields add
    /// nothing.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (indicatorUpdate_ != null) hash ^= IndicatorUpdate.GetHashCode();
      if (requestMonitoringUpdate_ != null) hash ^= RequestMonitoringUpdate.GetHashCode();
      if (digitalMasterConfig_ != null) hash ^= DigitalMasterConfig.GetHashCode();
      if (digitalMasterOutputsUpdate_ != null) hash ^= DigitalMasterOutputsUpdate.GetHashCode();
      if (dcMasterConfig_ != null) hash ^= DcMasterConfig.GetHashCode();
      if (dcMasterUpdate_ != null) hash ^= DcMasterUpdate.GetHashCode();
      if (dcMasterRequestMonitoring_ != null) hash ^= DcMasterRequestMonitoring.GetHashCode();
      if (dcMasterReset_ != null) hash ^= DcMasterReset.GetHashCode();
      if (motorMasterConfig_ != null) hash ^= MotorMasterConfig.GetHashCode();
      if (motorMasterUpdate_ != null) hash ^= MotorMasterUpdate.GetHashCode();
      if (motorMasterRequestMonitoring_ != null) hash ^= MotorMasterRequestMonitoring.GetHashCode();
      if (motorMasterReset_ != null) hash ^= MotorMasterReset.GetHashCode();
      if (rfidMasterConfig_ != null) hash ^= RfidMasterConfig.GetHashCode();
      if (sensorMasterConfig_ != null) hash ^= SensorMasterConfig.GetHashCode();
      if (sensorMasterOutputsUpdate_ != null) hash ^= SensorMasterOutputsUpdate.GetHashCode();
      if (sensorMasterRequestMonitoring_ != null) hash ^= SensorMasterRequestMonitoring.GetHashCode();
      if (servoMasterConfig_ != null) hash ^= ServoMasterConfig.GetHashCode();
      if (servoMasterOutputsUpdate_ != null) hash ^= ServoMasterOutputsUpdate.GetHashCode();
      if (servoMasterRequestMonitoring_ != null) hash ^= ServoMasterRequestMonitoring.GetHashCode();
      if (multiMasterConfig_ != null) hash ^= MultiMasterConfig.GetHashCode();
      if (multiMasterDigitalOutputsUpdate_ != null) hash ^= MultiMasterDigitalOutputsUpdate.GetHashCode();
      if (multiMasterDcUpdate_ != null) hash ^= MultiMasterDcUpdate.GetHashCode();
      if (multiMasterDcRequestMonitoringUpdates_ != null) hash ^= MultiMasterDcRequestMonitoringUpdates.GetHashCode();
      if (multiMasterDcReset_ != null) hash ^= MultiMasterDcReset.GetHashCode();
      if (multiMasterSensorOutputsUpdate_ != null) hash ^= MultiMasterSensorOutputsUpdate.GetHashCode();
      if (multiMasterSensorRequestMonitoringUpdate_ != null) hash ^= MultiMasterSensorRequestMonitoringUpdate.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Diagnostic JSON for logging and the debugger view, not a wire format.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Hands the stream to the library, which calls back into InternalWriteTo through
    /// IBufferMessage.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes each present sub-message as its raw tag bytes, a varint length and the sub-message
    /// body, in ascending field number, then the unknown fields. With nothing set it writes zero
    /// bytes.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (indicatorUpdate_ != null) {
        // Tag 10 is (1 << 3) | 2, field 1 with the length-delimited wire type, small enough for
        // one byte; field 2 below gives (2 << 3) | 2 = 18.
        output.WriteRawTag(10);
        output.WriteMessage(IndicatorUpdate);
      }
      if (requestMonitoringUpdate_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(RequestMonitoringUpdate);
      }
      if (digitalMasterConfig_ != null) {
        // Field 21 gives tag (21 << 3) | 2 = 170, which is over 127, so it is written as a
        // two-byte varint. The low seven bits 42 plus the continuation bit 128 make 170, and 170
        // >> 7 = 1 is the second byte.
        output.WriteRawTag(170, 1);
        output.WriteMessage(DigitalMasterConfig);
      }
      if (digitalMasterOutputsUpdate_ != null) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(DigitalMasterOutputsUpdate);
      }
      if (dcMasterConfig_ != null) {
        output.WriteRawTag(250, 1);
        output.WriteMessage(DcMasterConfig);
      }
      if (dcMasterUpdate_ != null) {
        // Field 32 gives tag 258, whose low seven bits are 2, so the first byte is 2 + 128 = 130
        // and the second is 258 >> 7 = 2.
        output.WriteRawTag(130, 2);
        output.WriteMessage(DcMasterUpdate);
      }
      if (dcMasterRequestMonitoring_ != null) {
        output.WriteRawTag(138, 2);
        output.WriteMessage(DcMasterRequestMonitoring);
      }
      if (dcMasterReset_ != null) {
        output.WriteRawTag(146, 2);
        output.WriteMessage(DcMasterReset);
      }
      if (motorMasterConfig_ != null) {
        // Field 41 gives tag 330; 330 & 127 = 74, plus 128 makes 202, and 330 >> 7 = 2.
        output.WriteRawTag(202, 2);
        output.WriteMessage(MotorMasterConfig);
      }
      if (motorMasterUpdate_ != null) {
        output.WriteRawTag(210, 2);
        output.WriteMessage(MotorMasterUpdate);
      }
      if (motorMasterRequestMonitoring_ != null) {
        output.WriteRawTag(218, 2);
        output.WriteMessage(MotorMasterRequestMonitoring);
      }
      if (motorMasterReset_ != null) {
        output.WriteRawTag(226, 2);
        output.WriteMessage(MotorMasterReset);
      }
      if (rfidMasterConfig_ != null) {
        // Field 51 gives tag 410; its low seven bits 26 plus 128 make 154, and 410 >> 7 = 3.
        output.WriteRawTag(154, 3);
        output.WriteMessage(RfidMasterConfig);
      }
      if (sensorMasterConfig_ != null) {
        output.WriteRawTag(234, 3);
        output.WriteMessage(SensorMasterConfig);
      }
      if (sensorMasterOutputsUpdate_ != null) {
        output.WriteRawTag(242, 3);
        output.WriteMessage(SensorMasterOutputsUpdate);
      }
      if (sensorMasterRequestMonitoring_ != null) {
        output.WriteRawTag(250, 3);
        output.WriteMessage(SensorMasterRequestMonitoring);
      }
      if (servoMasterConfig_ != null) {
        output.WriteRawTag(186, 4);
        output.WriteMessage(ServoMasterConfig);
      }
      if (servoMasterOutputsUpdate_ != null) {
        output.WriteRawTag(194, 4);
        output.WriteMessage(ServoMasterOutputsUpdate);
      }
      if (servoMasterRequestMonitoring_ != null) {
        output.WriteRawTag(202, 4);
        output.WriteMessage(ServoMasterRequestMonitoring);
      }
      if (multiMasterConfig_ != null) {
        // Field 81 gives tag 650; 10 + 128 = 138 and 650 >> 7 = 5. Each following field up to 87
        // adds 8 to the first byte, giving 146, 154 and so on.
        output.WriteRawTag(138, 5);
        output.WriteMessage(MultiMasterConfig);
      }
      if (multiMasterDigitalOutputsUpdate_ != null) {
        output.WriteRawTag(146, 5);
        output.WriteMessage(MultiMasterDigitalOutputsUpdate);
      }
      if (multiMasterDcUpdate_ != null) {
        output.WriteRawTag(154, 5);
        output.WriteMessage(MultiMasterDcUpdate);
      }
      if (multiMasterDcRequestMonitoringUpdates_ != null) {
        output.WriteRawTag(162, 5);
        output.WriteMessage(MultiMasterDcRequestMonitoringUpdates);
      }
      if (multiMasterDcReset_ != null) {
        output.WriteRawTag(170, 5);
        output.WriteMessage(MultiMasterDcReset);
      }
      if (multiMasterSensorOutputsUpdate_ != null) {
        output.WriteRawTag(178, 5);
        output.WriteMessage(MultiMasterSensorOutputsUpdate);
      }
      if (multiMasterSensorRequestMonitoringUpdate_ != null) {
        output.WriteRawTag(186, 5);
        output.WriteMessage(MultiMasterSensorRequestMonitoringUpdate);
      }
      // Unknown fields always go after every known field, whatever position they had in the parsed
      // input.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Returns the exact byte count InternalWriteTo produces; enclosing writers use it for length
    /// prefixes, so any change to one method must be made to the other.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (indicatorUpdate_ != null) {
        // One byte for tag 10 plus ComputeMessageSize, which counts the varint length prefix and
        // the sub-message's own CalculateSize.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(IndicatorUpdate);
      }
      if (requestMonitoringUpdate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RequestMonitoringUpdate);
      }
      if (digitalMasterConfig_ != null) {
        // Every tag from field 21 to 87 (170 up to 698) lies between 128 and 16383, so each takes
        // exactly two bytes.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DigitalMasterConfig);
      }
      if (digitalMasterOutputsUpdate_ != null) {
        // Example: a DigitalMasterOutputsUpdate holding one entry with Port 5 and State true has
        // an entry body of 2 + 2 = 4 bytes and an outer body of 1 tag + 1 length + 4 = 6. This
        // field then adds 2 + (1 + 6) = 9 bytes; with an empty list it adds 2 + 1 = 3.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DigitalMasterOutputsUpdate);
      }
      if (dcMasterConfig_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DcMasterConfig);
      }
      if (dcMasterUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DcMasterUpdate);
      }
      if (dcMasterRequestMonitoring_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DcMasterRequestMonitoring);
      }
      if (dcMasterReset_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DcMasterReset);
      }
      if (motorMasterConfig_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MotorMasterConfig);
      }
      if (motorMasterUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MotorMasterUpdate);
      }
      if (motorMasterRequestMonitoring_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MotorMasterRequestMonitoring);
      }
      if (motorMasterReset_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MotorMasterReset);
      }
      if (rfidMasterConfig_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RfidMasterConfig);
      }
      if (sensorMasterConfig_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SensorMasterConfig);
      }
      if (sensorMasterOutputsUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SensorMasterOutputsUpdate);
      }
      if (sensorMasterRequestMonitoring_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SensorMasterRequestMonitoring);
      }
      if (servoMasterConfig_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ServoMasterConfig);
      }
      if (servoMasterOutputsUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ServoMasterOutputsUpdate);
      }
      if (servoMasterRequestMonitoring_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ServoMasterRequestMonitoring);
      }
      if (multiMasterConfig_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterConfig);
      }
      if (multiMasterDigitalOutputsUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterDigitalOutputsUpdate);
      }
      if (multiMasterDcUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterDcUpdate);
      }
      if (multiMasterDcRequestMonitoringUpdates_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterDcRequestMonitoringUpdates);
      }
      if (multiMasterDcReset_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterDcReset);
      }
      if (multiMasterSensorOutputsUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterSensorOutputsUpdate);
      }
      if (multiMasterSensorRequestMonitoringUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterSensorRequestMonitoringUpdate);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Merges field by field. For each sub-message other has, one is created here if absent and
    /// other's content is merged into it, so values already present here survive unless other sets
    /// them too. A null other is ignored.
    /// </summary>
    public void MergeFrom(FromHostMessage other) {
      if (other == null) {
        return;
      }
      if (other.indicatorUpdate_ != null) {
        if (indicatorUpdate_ == null) {
          // Creating a fresh instance first means other's IndicatorUpdate object itself is never
          // stored in this message.
          IndicatorUpdate = new global::DaldeTix.Transport.Devices.Protocol.IndicatorUpdate();
        }
        IndicatorUpdate.MergeFrom(other.IndicatorUpdate);
      }
      if (other.requestMonitoringUpdate_ != null) {
        if (requestMonitoringUpdate_ == null) {
          RequestMonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.RequestMonitoringUpdate();
        }
        RequestMonitoringUpdate.MergeFrom(other.RequestMonitoringUpdate);
      }
      if (other.digitalMasterConfig_ != null) {
        if (digitalMasterConfig_ == null) {
          DigitalMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig();
        }
        DigitalMasterConfig.MergeFrom(other.DigitalMasterConfig);
      }
      if (other.digitalMasterOutputsUpdate_ != null) {
        if (digitalMasterOutputsUpdate_ == null) {
          // Merging into a DigitalMasterOutputsUpdate appends other's Updates after any entries
          // already here, so repeated merges keep growing that list.
          DigitalMasterOutputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterOutputsUpdate();
        }
        DigitalMasterOutputsUpdate.MergeFrom(other.DigitalMasterOutputsUpdate);
      }
      if (other.dcMasterConfig_ != null) {
        if (dcMasterConfig_ == null) {
          DcMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.DCMasterConfig();
        }
        DcMasterConfig.MergeFrom(other.DcMasterConfig);
      }
      if (other.dcMasterUpdate_ != null) {
        if (dcMasterUpdate_ == null) {
          DcMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.DCMasterUpdate();
        }
        DcMasterUpdate.MergeFrom(other.DcMasterUpdate);
      }
      if (other.dcMasterRequestMonitoring_ != null) {
        if (dcMasterRequestMonitoring_ == null) {
          DcMasterRequestMonitoring = new global::DaldeTix.Transport.Devices.Protocol.DCMasterRequestMonitoringUpdate();
        }
        DcMasterRequestMonitoring.MergeFrom(other.DcMasterRequestMonitoring);
      }
      if (other.dcMasterReset_ != null) {
        if (dcMasterReset_ == null) {
          DcMasterReset = new global::DaldeTix.Transport.Devices.Protocol.DCMasterReset();
        }
        DcMasterReset.MergeFrom(other.DcMasterReset);
      }
      if (other.motorMasterConfig_ != null) {
        if (motorMasterConfig_ == null) {
          MotorMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.MotorMasterConfig();
        }
        MotorMasterConfig.MergeFrom(other.MotorMasterConfig);
      }
      if (other.motorMasterUpdate_ != null) {
        if (motorMasterUpdate_ == null) {
          MotorMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate();
        }
        MotorMasterUpdate.MergeFrom(other.MotorMasterUpdate);
      }
      if (other.motorMasterRequestMonitoring_ != null) {
        if (motorMasterRequestMonitoring_ == null) {
          MotorMasterRequestMonitoring = new global::DaldeTix.Transport.Devices.Protocol.MotorMasterRequestMonitoringUpdate();
        }
        MotorMasterRequestMonitoring.MergeFrom(other.MotorMasterRequestMonitoring);
      }
      if (other.motorMasterReset_ != null) {
        if (motorMasterReset_ == null) {
          MotorMasterReset = new global::DaldeTix.Transport.Devices.Protocol.MotorMasterReset();
        }
        MotorMasterReset.MergeFrom(other.MotorMasterReset);
      }
      if (other.rfidMasterConfig_ != null) {
        if (rfidMasterConfig_ == null) {
          RfidMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig();
        }
        RfidMasterConfig.MergeFrom(other.RfidMasterConfig);
      }
      if (other.sensorMasterConfig_ != null) {
        if (sensorMasterConfig_ == null) {
          SensorMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig();
        }
        SensorMasterConfig.MergeFrom(other.SensorMasterConfig);
      }
      if (other.sensorMasterOutputsUpdate_ != null) {
        if (sensorMasterOutputsUpdate_ == null) {
          SensorMasterOutputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.SensorMasterOutputsUpdate();
        }
        SensorMasterOutputsUpdate.MergeFrom(other.SensorMasterOutputsUpdate);
      }
      if (other.sensorMasterRequestMonitoring_ != null) {
        if (sensorMasterRequestMonitoring_ == null) {
          SensorMasterRequestMonitoring = new global::DaldeTix.Transport.Devices.Protocol.SensorMasterRequestMonitoringUpdate();
        }
        SensorMasterRequestMonitoring.MergeFrom(other.SensorMasterRequestMonitoring);
      }
      if (other.servoMasterConfig_ != null) {
        if (servoMasterConfig_ == null) {
          ServoMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig();
        }
        ServoMasterConfig.MergeFrom(other.ServoMasterConfig);
      }
      if (other.servoMasterOutputsUpdate_ != null) {
        if (servoMasterOutputsUpdate_ == null) {
          ServoMasterOutputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.ServoMasterOutputsUpdate();
        }
        ServoMasterOutputsUpdate.MergeFrom(other.ServoMasterOutputsUpdate);
      }
      if (other.servoMasterRequestMonitoring_ != null) {
        if (servoMasterRequestMonitoring_ == null) {
          ServoMasterRequestMonitoring = new global::DaldeTix.Transport.Devices.Protocol.ServoMasterRequestMonitoringUpdate();
        }
        ServoMasterRequestMonitoring.MergeFrom(other.ServoMasterRequestMonitoring);
      }
      if (other.multiMasterConfig_ != null) {
        if (multiMasterConfig_ == null) {
          MultiMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig();
        }
        MultiMasterConfig.MergeFrom(other.MultiMasterConfig);
      }
      if (other.multiMasterDigitalOutputsUpdate_ != null) {
        if (multiMasterDigitalOutputsUpdate_ == null) {
          MultiMasterDigitalOutputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalOutputsUpdate();
        }
        MultiMasterDigitalOutputsUpdate.MergeFrom(other.MultiMasterDigitalOutputsUpdate);
      }
      if (other.multiMasterDcUpdate_ != null) {
        if (multiMasterDcUpdate_ == null) {
          MultiMasterDcUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCUpdate();
        }
        MultiMasterDcUpdate.MergeFrom(other.MultiMasterDcUpdate);
      }
      if (other.multiMasterDcRequestMonitoringUpdates_ != null) {
        if (multiMasterDcRequestMonitoringUpdates_ == null) {
          MultiMasterDcRequestMonitoringUpdates = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCRequestMonitoringUpdate();
        }
        MultiMasterDcRequestMonitoringUpdates.MergeFrom(other.MultiMasterDcRequestMonitoringUpdates);
      }
      if (other.multiMasterDcReset_ != null) {
        if (multiMasterDcReset_ == null) {
          MultiMasterDcReset = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCReset();
        }
        MultiMasterDcReset.MergeFrom(other.MultiMasterDcReset);
      }
      if (other.multiMasterSensorOutputsUpdate_ != null) {
        if (multiMasterSensorOutputsUpdate_ == null) {
          MultiMasterSensorOutputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorOutputsUpdate();
        }
        MultiMasterSensorOutputsUpdate.MergeFrom(other.MultiMasterSensorOutputsUpdate);
      }
      if (other.multiMasterSensorRequestMonitoringUpdate_ != null) {
        if (multiMasterSensorRequestMonitoringUpdate_ == null) {
          MultiMasterSensorRequestMonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorRequestMonitoringUpdate();
        }
        MultiMasterSensorRequestMonitoringUpdate.MergeFrom(other.MultiMasterSensorRequestMonitoringUpdate);
      }
      // Unknown fields from other are added to those this instance already holds.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      // The library reads from the stream and calls InternalMergeFrom; data is merged into the
      // current contents, not used to replace them.
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of the input or of the enclosing length limit.
    /// Case labels are the decoded tag values, e.g. 258 for field 32, which the writer emits as
    /// bytes 130, 2.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // (tag & 7) is the wire type; 4 means end-group, which no field here uses.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unlisted tags, and listed field numbers arriving with a wire type other than 2, land
            // here and are written out again on the next write.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Creating the sub-message only when it is absent means a field that occurs twice in
            // the stream is merged into one instance, not replaced. Later occurrences add to or
            // overwrite individual fields of the first.
            if (indicatorUpdate_ == null) {
              IndicatorUpdate = new global::DaldeTix.Transport.Devices.Protocol.IndicatorUpdate();
            }
            // ReadMessage reads the length prefix and parses the sub-message within that limit, so
            // it cannot read past its own bytes.
            input.ReadMessage(IndicatorUpdate);
            break;
          }
          case 18: {
            if (requestMonitoringUpdate_ == null) {
              RequestMonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.RequestMonitoringUpdate();
            }
            input.ReadMessage(RequestMonitoringUpdate);
            break;
          }
          // 170 = (21 << 3) | 2, the same number the writer sends as bytes 170, 1.
          case 170: {
            if (digitalMasterConfig_ == null) {
              DigitalMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig();
            }
            input.ReadMessage(DigitalMasterConfig);
            break;
          }
          case 178: {
            if (digitalMasterOutputsUpdate_ == null) {
              DigitalMasterOutputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterOutputsUpdate();
            }
            // For this field a second occurrence appends its entries to the list already parsed.
            input.ReadMessage(DigitalMasterOutputsUpdate);
            break;
          }
          case 250: {
            if (dcMasterConfig_ == null) {
              DcMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.DCMasterConfig();
            }
            input.ReadMessage(DcMasterConfig);
            break;
          }
          // 258 = (32 << 3) | 2; the DC block continues at steps of 8 up to 274 for field 34.
          case 258: {
            if (dcMasterUpdate_ == null) {
              DcMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.DCMasterUpdate();
            }
            input.ReadMessage(DcMasterUpdate);
            break;
          }
          case 266: {
            if (dcMasterRequestMonitoring_ == null) {
              DcMasterRequestMonitoring = new global::DaldeTix.Transport.Devices.Protocol.DCMasterRequestMonitoringUpdate();
            }
            input.ReadMessage(DcMasterRequestMonitoring);
            break;
          }
          case 274: {
            if (dcMasterReset_ == null) {
              DcMasterReset = new global::DaldeTix.Transport.Devices.Protocol.DCMasterReset();
            }
            input.ReadMessage(DcMasterReset);
            break;
          }
          // 330 = (41 << 3) | 2, start of the motor block, which runs to 354 for field 44.
          case 330: {
            if (motorMasterConfig_ == null) {
              MotorMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.MotorMasterConfig();
            }
            input.ReadMessage(MotorMasterConfig);
            break;
          }
          case 338: {
            if (motorMasterUpdate_ == null) {
              MotorMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.MotorMasterUpdate();
            }
            input.ReadMessage(MotorMasterUpdate);
            break;
          }
          case 346: {
            if (motorMasterRequestMonitoring_ == null) {
              MotorMasterRequestMonitoring = new global::DaldeTix.Transport.Devices.Protocol.MotorMasterRequestMonitoringUpdate();
            }
            input.ReadMessage(MotorMasterRequestMonitoring);
            break;
          }
          case 354: {
            if (motorMasterReset_ == null) {
              MotorMasterReset = new global::DaldeTix.Transport.Devices.Protocol.MotorMasterReset();
            }
            input.ReadMessage(MotorMasterReset);
            break;
          }
          // 410 = (51 << 3) | 2, the only RFID field; tags for fields 52 to 60 go to the
          // unknown-field branch.
          case 410: {
            if (rfidMasterConfig_ == null) {
              RfidMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.RFIDMasterConfig();
            }
            input.ReadMessage(RfidMasterConfig);
            break;
          }
          // 490 = (61 << 3) | 2, start of the sensor block, which runs to 506 for field 63.
          case 490: {
            if (sensorMasterConfig_ == null) {
              SensorMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.SensorMasterConfig();
            }
            input.ReadMessage(SensorMasterConfig);
            break;
          }
          case 498: {
            if (sensorMasterOutputsUpdate_ == null) {
              SensorMasterOutputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.SensorMasterOutputsUpdate();
            }
            input.ReadMessage(SensorMasterOutputsUpdate);
            break;
          }
          case 506: {
            if (sensorMasterRequestMonitoring_ == null) {
              SensorMasterRequestMonitoring = new global::DaldeTix.Transport.Devices.Protocol.SensorMasterRequestMonitoringUpdate();
            }
            input.ReadMessage(SensorMasterRequestMonitoring);
            break;
          }
          // 570 = (71 << 3) | 2, start of the servo block, which runs to 586 for field 73.
          case 570: {
            if (servoMasterConfig_ == null) {
              ServoMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.ServoMasterConfig();
            }
            input.ReadMessage(ServoMasterConfig);
            break;
          }
          case 578: {
            if (servoMasterOutputsUpdate_ == null) {
              ServoMasterOutputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.ServoMasterOutputsUpdate();
            }
            input.ReadMessage(ServoMasterOutputsUpdate);
            break;
          }
          case 586: {
            if (servoMasterRequestMonitoring_ == null) {
              ServoMasterRequestMonitoring = new global::DaldeTix.Transport.Devices.Protocol.ServoMasterRequestMonitoringUpdate();
            }
            input.ReadMessage(ServoMasterRequestMonitoring);
            break;
          }
          // 650 = (81 << 3) | 2; fields 81 to 87 follow at steps of 8.
          case 650: {
            if (multiMasterConfig_ == null) {
              MultiMasterConfig = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterConfig();
            }
            input.ReadMessage(MultiMasterConfig);
            break;
          }
          case 658: {
            if (multiMasterDigitalOutputsUpdate_ == null) {
              MultiMasterDigitalOutputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalOutputsUpdate();
            }
            input.ReadMessage(MultiMasterDigitalOutputsUpdate);
            break;
          }
          case 666: {
            if (multiMasterDcUpdate_ == null) {
              MultiMasterDcUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCUpdate();
            }
            input.ReadMessage(MultiMasterDcUpdate);
            break;
          }
          case 674: {
            if (multiMasterDcRequestMonitoringUpdates_ == null) {
              MultiMasterDcRequestMonitoringUpdates = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCRequestMonitoringUpdate();
            }
            input.ReadMessage(MultiMasterDcRequestMonitoringUpdates);
            break;
          }
          case 682: {
            if (multiMasterDcReset_ == null) {
              MultiMasterDcReset = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCReset();
            }
            input.ReadMessage(MultiMasterDcReset);
            break;
          }
          case 690: {
            if (multiMasterSensorOutputsUpdate_ == null) {
              MultiMasterSensorOutputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorOutputsUpdate();
            }
            input.ReadMessage(MultiMasterSensorOutputsUpdate);
            break;
          }
          // 698 = (87 << 3) | 2, the highest field handled; anything above it is kept as unknown
          // data.
          case 698: {
            if (multiMasterSensorRequestMonitoringUpdate_ == null) {
              MultiMasterSensorRequestMonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorRequestMonitoringUpdate();
            }
            input.ReadMessage(MultiMasterSensorRequestMonitoringUpdate);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
