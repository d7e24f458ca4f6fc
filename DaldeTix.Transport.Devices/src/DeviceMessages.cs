/*
 * Builds the FromHostMessage objects that the host sends to a device master: one configuration
 * message per device type, plus single-port commands for outputs, motors and servos. Config walks
 * every port the type exposes, using DeviceTypes.Ports or the MultiPortLayout groups, and looks up
 * each port's role in the given dictionary. Every port therefore gets a channel, and ports missing
 * from the dictionary go out as disabled or unused. The Digital and Multi digital channels share
 * one generic builder, which receives factory and setter delegates for the different generated
 * channel types. The output builders keep no state, and SetOutput passes DC ports to SetLevel as 0
 * or 1.
 */
using DaldeTix.Transport.Devices.Protocol;

namespace DaldeTix.Transport.Devices;

/// <summary>
/// Baut die konkreten FromHost-Nachrichten für Konfiguration und Ausgabe-Control.
/// </summary>
public static class DeviceMessages
{
    /// <summary>Die Master-Konfiguration — alle nicht genannten Ports sind deaktiviert.</summary>
    /// <param name="firmwareMajor">Hauptversion der Master-Firmware. Unter 2 werden zusätzlich die
    /// Kompatibilitätsflags für ältere Firmware gesetzt.</param>
    public static FromHostMessage? Config(DeviceType type, IReadOnlyDictionary<int, PortRole> ports, int firmwareMajor = 2)
    {
        // Only the listed device types produce a configuration; any other type falls through to
        // the default branch and returns null instead of throwing, so callers must handle a null
        // result.
        switch (type)
        {
            case DeviceType.Digital:
            {
                var m = new DigitalMasterConfig();
                // DigitalChannels is a lazy iterator, so the role lookups and setter calls run
                // while Add enumerates it. The dictionary lookup returns null for ports without an
                // entry, and the builder turns those into Unused channels.
                m.Channels.Add(DigitalChannels(DeviceTypes.Ports(type), p => ports.GetValueOrDefault(p),
                    p => new DigitalMasterConfig.Types.DigitalMasterConfigChannel { Port = (uint)p },
                    (c, input) => c.LinkedInput = new DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput
                    {
                        Normally = input.NormallyOpen ? DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput.Types.Normally.Open
                            : DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.LinkedInput.Types.Normally.Closed,
                        Debounce = input.DebounceMs
                    },
                    (c, input) => c.Input = new DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input
                    {
                        Normally = input.NormallyOpen ? DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input.Types.Normally.Open
                            : DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Input.Types.Normally.Closed,
                        Debounce = input.DebounceMs
                    },
                    c => c.Output = new DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Output(),
                    c => c.Unused = new DigitalMasterConfig.Types.DigitalMasterConfigChannel.Types.Unused()));
                // Each case wraps its finished config in the FromHostMessage property matching the
                // device type.
                return new FromHostMessage { DigitalMasterConfig = m };
            }
            case DeviceType.Dc:
            {
                var m = new DCMasterConfig();
                // A DC channel is enabled for any non-null role, whatever its concrete type; only
                // a missing entry disables it.
                foreach (int port in DeviceTypes.Ports(type))
                {
                    m.Channels.Add(new DCMasterConfig.Types.DCMasterConfigChannel
                    {
                        Port = (uint)port,
                        Enabled = ports.GetValueOrDefault(port) is not null
                    });
                }
                return new FromHostMessage { DcMasterConfig = m };
            }
            case DeviceType.Motor:
            {
                var m = new MotorMasterConfig();
                foreach (int port in DeviceTypes.Ports(type))
                {
                    var channel = new MotorMasterConfig.Types.MotorMasterConfigChannel
                    {
                        Port = (uint)port,
                        Enabled = ports.GetValueOrDefault(port) is not null
                    };

                    // Any assigned role enables the motor channel, but only a MotorRole supplies
                    // SpeedChangeTime; other roles leave that field at its default.
                    if (ports.GetValueOrDefault(port) is MotorRole motor)
                    {
                        channel.SpeedChangeTime = motor.AccelerationTimeMs;
                    }

                    m.Channels.Add(channel);
                }
                return new FromHostMessage { MotorMasterConfig = m };
            }
            case DeviceType.Rfid:
            {
                var m = new RFIDMasterConfig();
                foreach (int port in DeviceTypes.Ports(type))
                {
                    var channel = new RFIDMasterConfig.Types.RFIDMasterConfigChannel { Port = (uint)port };

                    // For RFID, only an RfidReaderRole enables the channel; any other role, or
                    // none, ends in the else branch and disables it.
                    if (ports.GetValueOrDefault(port) is RfidReaderRole reader)
                    {
                        channel.Enabled = true;
                        channel.DebounceTagRemoval = reader.DebounceMs;
                        // AntennaGain returns null for levels outside 1..5. For example, level 0
                        // or 7 leaves ReceiveAntennaGain at its default instead of setting it.
                        if (AntennaGain(reader.AntennaGain) is { } gain) channel.ReceiveAntennaGain = gain;
                        // With the default firmwareMajor of 2 this flag stays unset; passing 1
                        // sets ResetCardPresence on every enabled reader channel.
                        if (firmwareMajor < 2) channel.ResetCardPresence = true;
                    }
                    else
                    {
                        channel.Enabled = false;
                    }

                    m.Channels.Add(channel);
                }
                return new FromHostMessage { RfidMasterConfig = m };
            }
            case DeviceType.Sensor:
            {
                var m = new SensorMasterConfig();
                foreach (int port in DeviceTypes.Ports(type))
                {
                    // Each sensor channel starts as Unused, and only the two role cases below
                    // change it. Null or any other role type leaves the port unused.
                    var ch = new SensorMasterConfig.Types.SensorMasterConfigChannel { Port = (uint)port, ChannelType = SensorMasterConfig.Types.SensorMasterConfigChannel.Types.ChannelType.Unused };
                    switch (ports.GetValueOrDefault(port))
                    {
                        case SensorInputRole i:
                            ch.ChannelType = SensorMasterConfig.Types.SensorMasterConfigChannel.Types.ChannelType.Input;
                            ch.LowThreshold = i.LowThreshold;
                            ch.HighThreshold = i.HighThreshold;
                            ch.DebounceThresholds = i.DebounceMs;
                            // The trigger level is the opposite of the resting level. NormallyLow
                            // true selects TriggerHigh, and false selects TriggerLow.
                            ch.TriggerType = i.NormallyLow ? SensorMasterConfig.Types.SensorMasterConfigChannel.Types.TriggerType.TriggerHigh : SensorMasterConfig.Types.SensorMasterConfigChannel.Types.TriggerType.TriggerLow;
                            // NotifyThresholds is only set for firmware major versions below 2,
                            // for example 1. For 2 and above the field keeps its default.
                            if (firmwareMajor < 2) ch.NotifyThresholds = true;
                            break;
                        case DigitalOutputRole:
                            ch.ChannelType = SensorMasterConfig.Types.SensorMasterConfigChannel.Types.ChannelType.Output;
                            break;
                    }
                    m.Channels.Add(ch);
                }
                return new FromHostMessage { SensorMasterConfig = m };
            }
            case DeviceType.Servo:
            {
                var m = new ServoMasterConfig();
                foreach (int port in DeviceTypes.Ports(type))
                {
                    // Unlike DC and motor channels, a servo channel is enabled only when its role
                    // is a ServoRole; other role types leave it disabled.
                    var ch = new ServoMasterConfig.Types.ServoMasterConfigChannel { Port = (uint)port, Enabled = ports.GetValueOrDefault(port) is ServoRole };
                    // ConstantTime true selects ConstantMovement, otherwise ConstantRotation.
                    // Voltage and Easing are copied unchanged from the role.
                    if (ports.GetValueOrDefault(port) is ServoRole servo) { ch.OutputVoltage = servo.Voltage; ch.SpeedType = servo.ConstantTime ? ServoMasterConfig.Types.ServoMasterConfigChannel.Types.SpeedType.ConstantMovement : ServoMasterConfig.Types.ServoMasterConfigChannel.Types.SpeedType.ConstantRotation; ch.Easing = servo.Easing; }
                    m.Channels.Add(ch);
                }
                return new FromHostMessage { ServoMasterConfig = m };
            }
            case DeviceType.Multi:
            {
                var m = new MultiMasterConfig();
                // A Multi master gets three separate channel lists, one per MultiPortLayout group:
                // sensor ports, digital ports and DC ports. Each group uses the same rules as the
                // matching single-type master.
                foreach (int port in MultiPortLayout.Sensor)
                {
                    var ch = new MultiMasterConfig.Types.MultiMasterSensorConfigChannel { Port = (uint)port, ChannelType = MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.ChannelType.Unused };
                    switch (ports.GetValueOrDefault(port))
                    {
                        case SensorInputRole i:
                            ch.ChannelType = MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.ChannelType.Input;
                            ch.LowThreshold = i.LowThreshold;
                            ch.HighThreshold = i.HighThreshold;
                            ch.DebounceThresholds = i.DebounceMs;
                            ch.TriggerType = i.NormallyLow ? MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.TriggerType.TriggerHigh : MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.TriggerType.TriggerLow;
                            break;
                        case DigitalOutputRole:
                            ch.ChannelType = MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.ChannelType.Output;
                            break;
                    }
                    m.SensorChannels.Add(ch);
                }
                // The digital group reuses the shared builder, so the odd-port linked-input
                // pairing applies within MultiPortLayout.Digital as well.
                m.DigitalChannels.Add(DigitalChannels(MultiPortLayout.Digital, p => ports.GetValueOrDefault(p),
                    p => new MultiMasterConfig.Types.MultiMasterDigitalConfigChannel { Port = (uint)p },
                    (c, input) => c.LinkedInput = new MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput
                    {
                        Normally = input.NormallyOpen ? MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput.Types.Normally.Open
                            : MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.LinkedInput.Types.Normally.Closed,
                        Debounce = input.DebounceMs
                    },
                    (c, input) => c.Input = new MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input
                    {
                        Normally = input.NormallyOpen ? MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input.Types.Normally.Open
                            : MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Input.Types.Normally.Closed,
                        Debounce = input.DebounceMs
                    },
                    c => c.Output = new MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Output(),
                    c => c.Unused = new MultiMasterConfig.Types.MultiMasterDigitalConfigChannel.Types.Unused()));
                // As on the DC master, any non-null role enables a Multi DC channel.
                foreach (int port in MultiPortLayout.Dc) m.DcChannels.Add(new MultiMasterConfig.Types.MultiMasterDCConfigChannel { Port = (uint)port, Enabled = ports.GetValueOrDefault(port) is not null });
                return new FromHostMessage { MultiMasterConfig = m };
            }
            default:
                // Reached for device types that have no configuration message here.
                return null;
        }
    }

    /// <summary>Baut die Digitalkanäle einer Belegung. Ein verknüpfter Eingang an einem ungeraden
    /// Port belegt den folgenden Port mit, der dann keinen eigenen Kanal erhält.
    /// </summary>
    private static IEnumerable<T> DigitalChannels<T>(IReadOnlyList<int> ports,
        Func<int, PortRole?> role, Func<int, T> create,
        Action<T, DigitalInputRole> setLinkedInput, Action<T, DigitalInputRole> setInput,
        Action<T> setOutput, Action<T> setUnused)
    {
        // Set after a linked input so that the next entry in the port list is consumed without
        // producing a channel. It refers to the list order, not to port number plus one.
        var skipNext = false;
        foreach (int port in ports)
        {
            // The skipped port's own role is never examined. Whatever is assigned to it, it is
            // simply left out of the channel list.
            if (skipNext)
            {
                skipNext = false;
                continue;
            }

            // The channel is created before the role is known. The factory only sets the port, and
            // exactly one of the four setters then fills in the channel's kind.
            T channel = create(port);
            switch (role(port))
            {
                // (port - 1) % 2 == 0 holds for odd ports. Example with ports [1, 2, 3, 4]: a
                // linked input on port 1 becomes a LinkedInput channel, port 2 is skipped, and
                // port 3 is handled normally. A linked input on port 2 fails the guard and falls
                // to the plain Input case below.
                case DigitalInputRole { Linked: true } linkedInput when (port - 1) % 2 == 0:
                    setLinkedInput(channel, linkedInput);
                    skipNext = true;
                    break;
                // Catches unlinked inputs and linked inputs on even ports alike. Both get a plain
                // Input with the same normally-open and debounce values.
                case DigitalInputRole input:
                    setInput(channel, input);
                    break;
                case DigitalOutputRole:
                    setOutput(channel);
                    break;
                // Null roles and any role type not matched above become Unused, so the channel is
                // still emitted.
                default:
                    setUnused(channel);
                    break;
            }
            // A channel is yielded for every port that is not skipped, so the channel count equals
            // the port count minus the number of linked inputs paired this way.
            yield return channel;
        }
    }

    /// <summary>RFID-Empfindlichkeit (Stufe 1..5) als Antennen-Verstärkung:
    /// 23/33/38/43/48 dB.</summary>
    private static RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain? AntennaGain(int level) => level switch
    {
        1 => RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain._23Db,
        2 => RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain._33Db,
        3 => RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain._38Db,
        4 => RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain._43Db,
        5 => RFIDMasterConfig.Types.RFIDMasterConfigChannel.Types.AntennaGain._48Db,
        _ => null
    };

    /// <summary>Setzt einen digitalen/Relay-Ausgang.</summary>
    public static FromHostMessage SetOutput(DeviceType type, int port, bool on) => type switch
    {
        DeviceType.Digital => new FromHostMessage
        {
            DigitalMasterOutputsUpdate = new DigitalMasterOutputsUpdate
            {
                Updates = { new DigitalMasterOutputsUpdate.Types.DigitalMasterPortUpdate { Port = (uint)port, State = on } }
            }
        },
        DeviceType.Sensor => new FromHostMessage
        {
            SensorMasterOutputsUpdate = new SensorMasterOutputsUpdate
            {
                Updates = { new SensorMasterOutputsUpdate.Types.SensorMasterPortUpdate { Port = (uint)port, State = on } }
            }
        },
        DeviceType.Dc => SetLevel(type, port, on ? 1f : 0f),
        DeviceType.Multi => MultiPortLayout.IsSensor(port)
            ? new FromHostMessage
            {
                MultiMasterSensorOutputsUpdate = new MultiMasterSensorOutputsUpdate
                {
                    Updates = { new MultiMasterSensorOutputsUpdate.Types.MultiMasterSensorPortUpdate { Port = (uint)port, State = on } }
                }
            }
            : MultiPortLayout.IsDigital(port)
                ? new FromHostMessage
                {
                    MultiMasterDigitalOutputsUpdate = new MultiMasterDigitalOutputsUpdate
                    {
                        Updates = { new MultiMasterDigitalOutputsUpdate.Types.MultiMasterDigitalPortUpdate { Port = (uint)port, State = on } }
                    }
                }
                : MultiPortLayout.IsDc(port)
                    ? SetLevel(type, port, on ? 1f : 0f)
                    : throw new ArgumentException($"{DeviceTypes.DisplayName(type)} hat keinen schaltbaren Ausgang an Port {port}."),
        _ => throw new ArgumentException($"{DeviceTypes.DisplayName(type)} hat keinen schaltbaren Ausgang an Port {port}.")
    };

    /// <summary>Stufenloser DC-Ausgang.</summary>
    public static FromHostMessage SetLevel(DeviceType type, int port, float value)
    {
        // Values are clamped to 0..1 before either branch, so for example 1.4 is sent as 1 and
        // -0.3 as 0.
        value = Math.Clamp(value, 0f, 1f);
        // A Dc master accepts any port number, while a Multi master only accepts ports that
        // MultiPortLayout.IsDc recognises; all other combinations throw. SetOutput calls this
        // method with exactly 0 or 1.
        return type switch
        {
            DeviceType.Dc => new FromHostMessage
            {
                DcMasterUpdate = new DCMasterUpdate
                {
                    Updates = { new DCMasterUpdate.Types.DCMasterPortUpdate { Port = (uint)port, Value = value } }
                }
            },
            DeviceType.Multi when MultiPortLayout.IsDc(port) => new FromHostMessage
            {
                MultiMasterDcUpdate = new MultiMasterDCUpdate
                {
                    Updates = { new MultiMasterDCUpdate.Types.MultiMasterDCPortUpdate { Port = (uint)port, Value = value } }
                }
            },
            _ => throw new ArgumentException($"{DeviceTypes.DisplayName(type)} hat keinen stufenlosen Ausgang an Port {port}.")
        };
    }

    /// <summary>Motor einzeln — vorwärts/rückwärts, Geschwindigkeit 0..1; ohne Richtung steht er.</summary>
    public static FromHostMessage SetMotor(int port, bool? forward, float speed, bool freewheelWhenOff = false) => new()
    {
        MotorMasterUpdate = new MotorMasterUpdate
        {
            Updates = { new MotorMasterUpdate.Types.MotorMasterPortUpdate
            {
                // Enabled is true whenever a direction is given. With forward null, the channel
                // stays enabled at speed 0 unless freewheelWhenOff is set, which disables it. Only
                // forward == false selects Reverse, so null and true both send Forward. Example:
                // SetMotor(3, null, 0.8f) sends Enabled true, Forward, Speed 0, and with
                // freewheelWhenOff true it sends Enabled false instead. Speed is clamped to 0..1
                // only when a direction is present.
                Port = (uint)port,
                Enabled = forward is not null || !freewheelWhenOff,
                Direction = forward == false
                    ? MotorMasterUpdate.Types.MotorMasterPortUpdate.Types.MotorDirection.Reverse
                    : MotorMasterUpdate.Types.MotorMasterPortUpdate.Types.MotorDirection.Forward,
                Speed = forward is null ? 0f : Math.Clamp(speed, 0f, 1f)
            } }
        }
    };

    /// <summary>Servo einzeln.</summary>
    public static FromHostMessage SetServo(int port, uint position, float speed, bool constantTime = true) => new()
    {
        ServoMasterOutputsUpdate = new ServoMasterOutputsUpdate
        {
            Updates = { new ServoMasterOutputsUpdate.Types.ServoMasterPortUpdate
            {
                // With constantTime the speed is passed through unchanged; otherwise it is sent as
                // its reciprocal scaled by 1000, so 250 becomes 4 and 2000 becomes 0.5. A speed of
                // 0 or less is sent as 0, which avoids dividing by zero.
                Port = (uint)port,
                Position = position,
                Speed = constantTime ? speed : speed > 0f ? 1000f / speed : 0f
            } }
        }
    };

    /// <summary>Quittiert den Überstromschutz eines DC-/Multi-Ausgangs.
    /// </summary>
    public static FromHostMessage ResetOvercurrent(DeviceType type, int port) => type switch
    {
        DeviceType.Dc => new FromHostMessage
        {
            DcMasterReset = new DCMasterReset
            {
                Resets = { new DCMasterReset.Types.DCMasterPortReset { Port = (uint)port } }
            }
        },
        DeviceType.Multi => new FromHostMessage
        {
            MultiMasterDcReset = new MultiMasterDCReset
            {
                Resets = { new MultiMasterDCReset.Types.MultiMasterDCPortReset { Port = (uint)port } }
            }
        },
        _ => throw new ArgumentException($"{DeviceTypes.DisplayName(type)} hat keinen Ueberstromschutz.")
    };

    /// <summary>Die LED-Anzeige zentral ein-/ausblenden.</summary>
    public static FromHostMessage Indicator(bool show) => new()
    {
        IndicatorUpdate = new IndicatorUpdate { IndicatorShow = show }
    };

    /// <summary>Schaltet die periodische Überwachung von Spannungen, Strom und Temperatur ein oder aus.</summary>
    public static FromHostMessage PowerMonitoring(bool enabled) => new()
    {
        RequestMonitoringUpdate = enabled
            ? new RequestMonitoringUpdate { UpdateInterval = 200, MonitorVin = true, Monitor5V = true, Monitor3V3 = true, MonitorCurrent = true, MonitorTemperature = true }
            : new RequestMonitoringUpdate { UpdateInterval = 0 }
    };
}
