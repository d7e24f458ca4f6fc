/*
 * Holds the updates a master sends to the host as a protobuf message built on Google.Protobuf:
 * fourteen sub-message fields, each independently optional, where null means the field is absent.
 * Reading starts at Parser or MergeFrom(CodedInputStream), which hand the bytes to
 * InternalMergeFrom; it walks the tags and fills the matching field. Writing runs the other way,
 * through WriteTo and InternalWriteTo. CalculateSize has to predict exactly the number of bytes
 * InternalWriteTo produces. Tags that this class does not know go into _unknownFields, so they
 * survive a read followed by a write, and they also count in Equals, GetHashCode, Clone and
 * MergeFrom.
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
  /// The fields are not grouped into a oneof, so any number of them, including none, may be set
  /// together. In the debugger the message shows as its JSON diagnostic string.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class ToHostMessage : pb::IMessage<ToHostMessage>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The parser creates an empty message for each parse and merges the input into it, so a parse
    /// result never shares state with another message.
    /// </summary>
    private static readonly pb::MessageParser<ToHostMessage> _parser = new pb::MessageParser<ToHostMessage>(() => new ToHostMessage());
    /// <summary>
    /// Stays null until the first unrecognised tag is read or merged in, and every user checks for
    /// null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ToHostMessage> Parser { get { return _parser; } }

    /// <summary>
    /// Fetches this message's descriptor by its position in the message list of the shared
    /// reflection class, and reflection-based tools such as the JSON formatter use it.
    /// </summary>
    public static pbr::MessageDescriptor Descriptor {
      get { return global::DaldeTix.Transport.Devices.Protocol.DevicesReflection.Descriptor.MessageTypes[41]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// All fourteen fields start as null, so a new message is empty and writes zero bytes.
    /// </summary>
    public ToHostMessage() {
    }

    /// <summary>
    /// Makes a deep copy: each set sub-message is cloned, so later changes to the copy never reach
    /// the original, and a null field stays null.
    /// </summary>
    public ToHostMessage(ToHostMessage other) : this() {
      monitoringUpdate_ = other.monitoringUpdate_ != null ? other.monitoringUpdate_.Clone() : null;
      errorMessage_ = other.errorMessage_ != null ? other.errorMessage_.Clone() : null;
      digitalMasterUpdate_ = other.digitalMasterUpdate_ != null ? other.digitalMasterUpdate_.Clone() : null;
      dcMasterMonitoringUpdate_ = other.dcMasterMonitoringUpdate_ != null ? other.dcMasterMonitoringUpdate_.Clone() : null;
      motorMasterMonitoringUpdate_ = other.motorMasterMonitoringUpdate_ != null ? other.motorMasterMonitoringUpdate_.Clone() : null;
      rfidMasterUpdate_ = other.rfidMasterUpdate_ != null ? other.rfidMasterUpdate_.Clone() : null;
      rfidMasterReaderUpdate_ = other.rfidMasterReaderUpdate_ != null ? other.rfidMasterReaderUpdate_.Clone() : null;
      sensorMasterUpdate_ = other.sensorMasterUpdate_ != null ? other.sensorMasterUpdate_.Clone() : null;
      sensorMasterInputsUpdate_ = other.sensorMasterInputsUpdate_ != null ? other.sensorMasterInputsUpdate_.Clone() : null;
      servoMasterUpdate_ = other.servoMasterUpdate_ != null ? other.servoMasterUpdate_.Clone() : null;
      multiMasterDigitalInputsUpdate_ = other.multiMasterDigitalInputsUpdate_ != null ? other.multiMasterDigitalInputsUpdate_.Clone() : null;
      multiMasterDcMonitoringUpdate_ = other.multiMasterDcMonitoringUpdate_ != null ? other.multiMasterDcMonitoringUpdate_.Clone() : null;
      multiMasterSensorUpdate_ = other.multiMasterSensorUpdate_ != null ? other.multiMasterSensorUpdate_.Clone() : null;
      multiMasterSensorInputsUpdate_ = other.multiMasterSensorInputsUpdate_ != null ? other.multiMasterSensorInputsUpdate_.Clone() : null;
      // Unknown fields are cloned too, which keeps the copy equal to its source under Equals.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ToHostMessage Clone() {
      return new ToHostMessage(this);
    }

    /// <summary>
    /// Field 1 is length-delimited (wire type 2), so its tag is 1 &lt;&lt; 3 | 2 = 10, which fits
    /// in one varint byte.
    /// </summary>
    public const int MonitoringUpdateFieldNumber = 1;
    private global::DaldeTix.Transport.Devices.Protocol.MonitoringUpdate monitoringUpdate_;
    /// <summary>
    /// The setter accepts null without a check, and assigning null clears the field so it is
    /// neither written nor counted in the size.
    /// </summary>
    public global::DaldeTix.Transport.Devices.Protocol.MonitoringUpdate MonitoringUpdate {
      get { return monitoringUpdate_; }
      set {
        monitoringUpdate_ = value;
      }
    }

    /// <summary>
    /// Field 2 gives tag 2 &lt;&lt; 3 | 2 = 18, still one byte.
    /// </summary>
    public const int ErrorMessageFieldNumber = 2;
    private global::DaldeTix.Transport.Devices.Protocol.ErrorMessage errorMessage_;
    public global::DaldeTix.Transport.Devices.Protocol.ErrorMessage ErrorMessage {
      get { return errorMessage_; }
      set {
        errorMessage_ = value;
      }
    }

    /// <summary>
    /// Field 21 gives tag 21 &lt;&lt; 3 | 2 = 170. That is at least 128, so as a varint it takes
    /// two bytes: (170 &amp; 127) | 128 = 170, then 170 &gt;&gt; 7 = 1, which is the pair 170, 1
    /// used by the writer.
    /// </summary>
    public const int DigitalMasterUpdateFieldNumber = 21;
    private global::DaldeTix.Transport.Devices.Protocol.DigitalMasterInputsUpdate digitalMasterUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.DigitalMasterInputsUpdate DigitalMasterUpdate {
      get { return digitalMasterUpdate_; }
      set {
        digitalMasterUpdate_ = value;
      }
    }

    /// <summary>
    /// Field 31 gives tag 250, which encodes as 250, 1 because 250 &amp; 127 = 122, plus 128 is
    /// 250, and 250 &gt;&gt; 7 = 1.
    /// </summary>
    public const int DcMasterMonitoringUpdateFieldNumber = 31;
    private global::DaldeTix.Transport.Devices.Protocol.DCMasterMonitoringUpdate dcMasterMonitoringUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.DCMasterMonitoringUpdate DcMasterMonitoringUpdate {
      get { return dcMasterMonitoringUpdate_; }
      set {
        dcMasterMonitoringUpdate_ = value;
      }
    }

    /// <summary>
    /// Field 41 gives tag 330, which encodes as 202, 2 because 330 &amp; 127 = 74, plus 128 is 202,
    /// and 330 &gt;&gt; 7 = 2.
    /// </summary>
    public const int MotorMasterMonitoringUpdateFieldNumber = 41;
    private global::DaldeTix.Transport.Devices.Protocol.MotorMasterMonitoringUpdate motorMasterMonitoringUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.MotorMasterMonitoringUpdate MotorMasterMonitoringUpdate {
      get { return motorMasterMonitoringUpdate_; }
      set {
        motorMasterMonitoringUpdate_ = value;
      }
    }

    /// <summary>
    /// Field 51 gives tag 410, written as 154, 3. Field 52 below gives tag 418, written as 162, 3.
    /// </summary>
    public const int RfidMasterUpdateFieldNumber = 51;
    private global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate rfidMasterUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate RfidMasterUpdate {
      get { return rfidMasterUpdate_; }
      set {
        rfidMasterUpdate_ = value;
      }
    }

    public const int RfidMasterReaderUpdateFieldNumber = 52;
    private global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate rfidMasterReaderUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate RfidMasterReaderUpdate {
      get { return rfidMasterReaderUpdate_; }
      set {
        rfidMasterReaderUpdate_ = value;
      }
    }

    /// <summary>
    /// Field 61 gives tag 490, written as 234, 3. Field 62 below gives tag 498, written as 242, 3.
    /// </summary>
    public const int SensorMasterUpdateFieldNumber = 61;
    private global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate sensorMasterUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate SensorMasterUpdate {
      get { return sensorMasterUpdate_; }
      set {
        sensorMasterUpdate_ = value;
      }
    }

    public const int SensorMasterInputsUpdateFieldNumber = 62;
    private global::DaldeTix.Transport.Devices.Protocol.SensorMasterInputsUpdate sensorMasterInputsUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.SensorMasterInputsUpdate SensorMasterInputsUpdate {
      get { return sensorMasterInputsUpdate_; }
      set {
        sensorMasterInputsUpdate_ = value;
      }
    }

    /// <summary>
    /// Field 71 gives tag 570, written as 186, 4 because 570 - 512 = 58, plus 128 is 186.
    /// </summary>
    public const int ServoMasterUpdateFieldNumber = 71;
    private global::DaldeTix.Transport.Devices.Protocol.ServoMasterUpdate servoMasterUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.ServoMasterUpdate ServoMasterUpdate {
      get { return servoMasterUpdate_; }
      set {
        servoMasterUpdate_ = value;
      }
    }

    /// <summary>
    /// Fields 81 to 84 give tags 650, 658, 666 and 674, which are written as 138, 146, 154 and 162,
    /// each followed by 5.
    /// </summary>
    public const int MultiMasterDigitalInputsUpdateFieldNumber = 81;
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalInputsUpdate multiMasterDigitalInputsUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalInputsUpdate MultiMasterDigitalInputsUpdate {
      get { return multiMasterDigitalInputsUpdate_; }
      set {
        multiMasterDigitalInputsUpdate_ = value;
      }
    }

    public const int MultiMasterDcMonitoringUpdateFieldNumber = 82;
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCMonitoringUpdate multiMasterDcMonitoringUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCMonitoringUpdate MultiMasterDcMonitoringUpdate {
      get { return multiMasterDcMonitoringUpdate_; }
      set {
        multiMasterDcMonitoringUpdate_ = value;
      }
    }

    public const int MultiMasterSensorUpdateFieldNumber = 83;
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorUpdate multiMasterSensorUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorUpdate MultiMasterSensorUpdate {
      get { return multiMasterSensorUpdate_; }
      set {
        multiMasterSensorUpdate_ = value;
      }
    }

    public const int MultiMasterSensorInputsUpdateFieldNumber = 84;
    private global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorInputsUpdate multiMasterSensorInputsUpdate_;
    public global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorInputsUpdate MultiMasterSensorInputsUpdate {
      get { return multiMasterSensorInputsUpdate_; }
      set {
        multiMasterSensorInputsUpdate_ = value;
      }
    }

    /// <summary>
    /// The as-cast turns any object that is not a ToHostMessage into null, and the typed overload
    /// then returns false for it.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as ToHostMessage);
    }

    /// <summary>
    /// Compares by value. A reference match ends the check early, then each field is compared
    /// through object.Equals, which treats two nulls as equal and one null as unequal before it
    /// calls the sub-message's own Equals.
    /// </summary>
    public bool Equals(ToHostMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(MonitoringUpdate, other.MonitoringUpdate)) return false;
      if (!object.Equals(ErrorMessage, other.ErrorMessage)) return false;
      if (!object.Equals(DigitalMasterUpdate, other.DigitalMasterUpdate)) return false;
      if (!object.Equals(DcMasterMonitoringUpdate, other.DcMasterMonitoringUpdate)) return false;
      if (!object.Equals(MotorMasterMonitoringUpdate, other.MotorMasterMonitoringUpdate)) return false;
      if (!object.Equals(RfidMasterUpdate, other.RfidMasterUpdate)) return false;
      if (!object.Equals(RfidMasterReaderUpdate, other.RfidMasterReaderUpdate)) return false;
      if (!object.Equals(SensorMasterUpdate, other.SensorMasterUpdate)) return false;
      if (!object.Equals(SensorMasterInputsUpdate, other.SensorMasterInputsUpdate)) return false;
      if (!object.Equals(ServoMasterUpdate, other.ServoMasterUpdate)) return false;
      if (!object.Equals(MultiMasterDigitalInputsUpdate, other.MultiMasterDigitalInputsUpdate)) return false;
      if (!object.Equals(MultiMasterDcMonitoringUpdate, other.MultiMasterDcMonitoringUpdate)) return false;
      if (!object.Equals(MultiMasterSensorUpdate, other.MultiMasterSensorUpdate)) return false;
      if (!object.Equals(MultiMasterSensorInputsUpdate, other.MultiMasterSensorInputsUpdate)) return false;
      // Unknown fields count as well, so two messages that differ only in fields this class does
      // not know are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1 and XORs in the hash of every set field and of the unknown fields. Messages that
    /// are equal under Equals have equal sub-hashes and therefore equal results, and an empty
    /// message hashes to 1.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (monitoringUpdate_ != null) hash ^= MonitoringUpdate.GetHashCode();
      if (errorMessage_ != null) hash ^= ErrorMessage.GetHashCode();
      if (digitalMasterUpdate_ != null) hash ^= DigitalMasterUpdate.GetHashCode();
      if (dcMasterMonitoringUpdate_ != null) hash ^= DcMasterMonitoringUpdate.GetHashCode();
      if (motorMasterMonitoringUpdate_ != null) hash ^= MotorMasterMonitoringUpdate.GetHashCode();
      if (rfidMasterUpdate_ != null) hash ^= RfidMasterUpdate.GetHashCode();
      if (rfidMasterReaderUpdate_ != null) hash ^= RfidMasterReaderUpdate.GetHashCode();
      if (sensorMasterUpdate_ != null) hash ^= SensorMasterUpdate.GetHashCode();
      if (sensorMasterInputsUpdate_ != null) hash ^= SensorMasterInputsUpdate.GetHashCode();
      if (servoMasterUpdate_ != null) hash ^= ServoMasterUpdate.GetHashCode();
      if (multiMasterDigitalInputsUpdate_ != null) hash ^= MultiMasterDigitalInputsUpdate.GetHashCode();
      if (multiMasterDcMonitoringUpdate_ != null) hash ^= MultiMasterDcMonitoringUpdate.GetHashCode();
      if (multiMasterSensorUpdate_ != null) hash ^= MultiMasterSensorUpdate.GetHashCode();
      if (multiMasterSensorInputsUpdate_ != null) hash ^= MultiMasterSensorInputsUpdate.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Renders the message as JSON through the library's diagnostic formatter, which is meant for
    /// logs and debugging.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Sends the stream through the buffer-based writer, which calls back into InternalWriteTo
    /// below.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes only the set fields, in ascending field number order. Each one is its tag bytes
    /// followed by the sub-message with its length prefix, and CalculateSize must match this layout
    /// exactly.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (monitoringUpdate_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(MonitoringUpdate);
      }
      if (errorMessage_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(ErrorMessage);
      }
      if (digitalMasterUpdate_ != null) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(DigitalMasterUpdate);
      }
      if (dcMasterMonitoringUpdate_ != null) {
        output.WriteRawTag(250, 1);
        output.WriteMessage(DcMasterMonitoringUpdate);
      }
      if (motorMasterMonitoringUpdate_ != null) {
        output.WriteRawTag(202, 2);
        output.WriteMessage(MotorMasterMonitoringUpdate);
      }
      if (rfidMasterUpdate_ != null) {
        output.WriteRawTag(154, 3);
        output.WriteMessage(RfidMasterUpdate);
      }
      if (rfidMasterReaderUpdate_ != null) {
        output.WriteRawTag(162, 3);
        output.WriteMessage(RfidMasterReaderUpdate);
      }
      if (sensorMasterUpdate_ != null) {
        output.WriteRawTag(234, 3);
        output.WriteMessage(SensorMasterUpdate);
      }
      if (sensorMasterInputsUpdate_ != null) {
        output.WriteRawTag(242, 3);
        output.WriteMessage(SensorMasterInputsUpdate);
      }
      if (servoMasterUpdate_ != null) {
        output.WriteRawTag(186, 4);
        output.WriteMessage(ServoMasterUpdate);
      }
      if (multiMasterDigitalInputsUpdate_ != null) {
        output.WriteRawTag(138, 5);
        output.WriteMessage(MultiMasterDigitalInputsUpdate);
      }
      if (multiMasterDcMonitoringUpdate_ != null) {
        output.WriteRawTag(146, 5);
        output.WriteMessage(MultiMasterDcMonitoringUpdate);
      }
      if (multiMasterSensorUpdate_ != null) {
        output.WriteRawTag(154, 5);
        output.WriteMessage(MultiMasterSensorUpdate);
      }
      if (multiMasterSensorInputsUpdate_ != null) {
        output.WriteRawTag(162, 5);
        output.WriteMessage(MultiMasterSensorInputsUpdate);
      }
      // Unknown fields go after all known ones, in the order they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Adds up the bytes InternalWriteTo will emit. Fields 1 and 2 cost 1 tag byte because their
    /// tags are below 128, and every other field costs 2 because its tag (170 up to 674) is below
    /// 16384. ComputeMessageSize already includes the sub-message's length prefix.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (monitoringUpdate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MonitoringUpdate);
      }
      if (errorMessage_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ErrorMessage);
      }
      if (digitalMasterUpdate_ != null) {
        // For example, a DigitalMasterUpdate whose body is 3 bytes adds 2 + (1 + 3) = 6: the tag
        // bytes 170, 1, a one-byte length, and the body.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DigitalMasterUpdate);
      }
      if (dcMasterMonitoringUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DcMasterMonitoringUpdate);
      }
      if (motorMasterMonitoringUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MotorMasterMonitoringUpdate);
      }
      if (rfidMasterUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RfidMasterUpdate);
      }
      if (rfidMasterReaderUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RfidMasterReaderUpdate);
      }
      if (sensorMasterUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SensorMasterUpdate);
      }
      if (sensorMasterInputsUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SensorMasterInputsUpdate);
      }
      if (servoMasterUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ServoMasterUpdate);
      }
      if (multiMasterDigitalInputsUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterDigitalInputsUpdate);
      }
      if (multiMasterDcMonitoringUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterDcMonitoringUpdate);
      }
      if (multiMasterSensorUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterSensorUpdate);
      }
      if (multiMasterSensorInputsUpdate_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MultiMasterSensorInputsUpdate);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// A null source changes nothing. For each field set in the source, this message creates its
    /// own empty sub-message if it lacks one and then merges into it, so sub-messages are combined
    /// rather than replaced, and fields set only here are kept.
    /// </summary>
    public void MergeFrom(ToHostMessage other) {
      if (other == null) {
        return;
      }
      if (other.monitoringUpdate_ != null) {
        if (monitoringUpdate_ == null) {
          MonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.MonitoringUpdate();
        }
        MonitoringUpdate.MergeFrom(other.MonitoringUpdate);
      }
      if (other.errorMessage_ != null) {
        if (errorMessage_ == null) {
          ErrorMessage = new global::DaldeTix.Transport.Devices.Protocol.ErrorMessage();
        }
        ErrorMessage.MergeFrom(other.ErrorMessage);
      }
      if (other.digitalMasterUpdate_ != null) {
        if (digitalMasterUpdate_ == null) {
          DigitalMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterInputsUpdate();
        }
        DigitalMasterUpdate.MergeFrom(other.DigitalMasterUpdate);
      }
      if (other.dcMasterMonitoringUpdate_ != null) {
        if (dcMasterMonitoringUpdate_ == null) {
          DcMasterMonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.DCMasterMonitoringUpdate();
        }
        DcMasterMonitoringUpdate.MergeFrom(other.DcMasterMonitoringUpdate);
      }
      if (other.motorMasterMonitoringUpdate_ != null) {
        if (motorMasterMonitoringUpdate_ == null) {
          MotorMasterMonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.MotorMasterMonitoringUpdate();
        }
        MotorMasterMonitoringUpdate.MergeFrom(other.MotorMasterMonitoringUpdate);
      }
      if (other.rfidMasterUpdate_ != null) {
        if (rfidMasterUpdate_ == null) {
          RfidMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate();
        }
        RfidMasterUpdate.MergeFrom(other.RfidMasterUpdate);
      }
      if (other.rfidMasterReaderUpdate_ != null) {
        if (rfidMasterReaderUpdate_ == null) {
          RfidMasterReaderUpdate = new global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate();
        }
        RfidMasterReaderUpdate.MergeFrom(other.RfidMasterReaderUpdate);
      }
      if (other.sensorMasterUpdate_ != null) {
        if (sensorMasterUpdate_ == null) {
          SensorMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate();
        }
        SensorMasterUpdate.MergeFrom(other.SensorMasterUpdate);
      }
      if (other.sensorMasterInputsUpdate_ != null) {
        if (sensorMasterInputsUpdate_ == null) {
          SensorMasterInputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.SensorMasterInputsUpdate();
        }
        SensorMasterInputsUpdate.MergeFrom(other.SensorMasterInputsUpdate);
      }
      if (other.servoMasterUpdate_ != null) {
        if (servoMasterUpdate_ == null) {
          ServoMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.ServoMasterUpdate();
        }
        ServoMasterUpdate.MergeFrom(other.ServoMasterUpdate);
      }
      if (other.multiMasterDigitalInputsUpdate_ != null) {
        if (multiMasterDigitalInputsUpdate_ == null) {
          MultiMasterDigitalInputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalInputsUpdate();
        }
        MultiMasterDigitalInputsUpdate.MergeFrom(other.MultiMasterDigitalInputsUpdate);
      }
      if (other.multiMasterDcMonitoringUpdate_ != null) {
        if (multiMasterDcMonitoringUpdate_ == null) {
          MultiMasterDcMonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCMonitoringUpdate();
        }
        MultiMasterDcMonitoringUpdate.MergeFrom(other.MultiMasterDcMonitoringUpdate);
      }
      if (other.multiMasterSensorUpdate_ != null) {
        if (multiMasterSensorUpdate_ == null) {
          MultiMasterSensorUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorUpdate();
        }
        MultiMasterSensorUpdate.MergeFrom(other.MultiMasterSensorUpdate);
      }
      if (other.multiMasterSensorInputsUpdate_ != null) {
        if (multiMasterSensorInputsUpdate_ == null) {
          MultiMasterSensorInputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorInputsUpdate();
        }
        MultiMasterSensorInputsUpdate.MergeFrom(other.MultiMasterSensorInputsUpdate);
      }
      // Unknown fields from both messages are combined, and the result can still be null when
      // neither has any.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads through the buffer-based parser, which drives InternalMergeFrom.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0, which marks the end of the input. Fields already set
    /// before the call are merged into rather than cleared.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 closes a group. The loop returns on it so that the reader of an enclosing
      // group can check the closing tag.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      // Matches on the whole tag value, so a known field number that arrives with an unexpected
      // wire type falls through to default and is kept as unknown instead of being misread.
      switch(tag) {
          default:
            // Copies the unrecognised field into the unknown set, creating that set if it was
            // null.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // When the same field appears more than once, later occurrences merge into the
          // sub-message already there, which matches the protobuf rule for repeated embedded
          // messages.
          case 10: {
            if (monitoringUpdate_ == null) {
              MonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.MonitoringUpdate();
            }
            input.ReadMessage(MonitoringUpdate);
            break;
          }
          case 18: {
            if (errorMessage_ == null) {
              ErrorMessage = new global::DaldeTix.Transport.Devices.Protocol.ErrorMessage();
            }
            input.ReadMessage(ErrorMessage);
            break;
          }
          // The reader sees the decoded varint 170, while the writer emits the two raw bytes 170,
          // 1 for the same tag. The cases that follow use decoded values in the same way.
          case 170: {
            if (digitalMasterUpdate_ == null) {
              DigitalMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.DigitalMasterInputsUpdate();
            }
            input.ReadMessage(DigitalMasterUpdate);
            break;
          }
          case 250: {
            if (dcMasterMonitoringUpdate_ == null) {
              DcMasterMonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.DCMasterMonitoringUpdate();
            }
            input.ReadMessage(DcMasterMonitoringUpdate);
            break;
          }
          // 330 is the decoded tag of field 41, which the writer emits as 202, 2.
          case 330: {
            if (motorMasterMonitoringUpdate_ == null) {
              MotorMasterMonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.MotorMasterMonitoringUpdate();
            }
            input.ReadMessage(MotorMasterMonitoringUpdate);
            break;
          }
          case 410: {
            if (rfidMasterUpdate_ == null) {
              RfidMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.RFIDMasterUpdate();
            }
            input.ReadMessage(RfidMasterUpdate);
            break;
          }
          case 418: {
            if (rfidMasterReaderUpdate_ == null) {
              RfidMasterReaderUpdate = new global::DaldeTix.Transport.Devices.Protocol.RFIDMasterReaderUpdate();
            }
            input.ReadMessage(RfidMasterReaderUpdate);
            break;
          }
          case 490: {
            if (sensorMasterUpdate_ == null) {
              SensorMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.SensorMasterUpdate();
            }
            input.ReadMessage(SensorMasterUpdate);
            break;
          }
          case 498: {
            if (sensorMasterInputsUpdate_ == null) {
              SensorMasterInputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.SensorMasterInputsUpdate();
            }
            input.ReadMessage(SensorMasterInputsUpdate);
            break;
          }
          case 570: {
            if (servoMasterUpdate_ == null) {
              ServoMasterUpdate = new global::DaldeTix.Transport.Devices.Protocol.ServoMasterUpdate();
            }
            input.ReadMessage(ServoMasterUpdate);
            break;
          }
          // Cases 650 to 674 cover the four fields numbered 81 to 84, each with wire type 2.
          case 650: {
            if (multiMasterDigitalInputsUpdate_ == null) {
              MultiMasterDigitalInputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDigitalInputsUpdate();
            }
            input.ReadMessage(MultiMasterDigitalInputsUpdate);
            break;
          }
          case 658: {
            if (multiMasterDcMonitoringUpdate_ == null) {
              MultiMasterDcMonitoringUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterDCMonitoringUpdate();
            }
            input.ReadMessage(MultiMasterDcMonitoringUpdate);
            break;
          }
          case 666: {
            if (multiMasterSensorUpdate_ == null) {
              MultiMasterSensorUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorUpdate();
            }
            input.ReadMessage(MultiMasterSensorUpdate);
            break;
          }
          case 674: {
            if (multiMasterSensorInputsUpdate_ == null) {
              MultiMasterSensorInputsUpdate = new global::DaldeTix.Transport.Devices.Protocol.MultiMasterSensorInputsUpdate();
            }
            input.ReadMessage(MultiMasterSensorInputsUpdate);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
