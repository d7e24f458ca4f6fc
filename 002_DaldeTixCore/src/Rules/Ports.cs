namespace DaldeTix.Core.Rules;

/// Meldungen gehen an das Nachrichtenfenster. Als Schnittstelle, damit das
/// Regelwerk ohne Oberfläche ausgeführt und geprüft werden kann.
public interface IMessageLog
{
    void Write(string message);
}

public interface IAudioPlayer
{
    /// <summary>
    /// Volume defaults to 1 and fading to 0 seconds, so a bare call plays once at full level right
    /// away.
    /// </summary>
    void Play(string fileName, double volume = 1, bool loop = false, double fadeInSeconds = 0);
    /// <summary>
    /// Stops only the named file; StopAll ends every sound with the same fade.
    /// </summary>
    void Stop(string fileName, double fadeOutSeconds = 0);
    void StopAll(double fadeOutSeconds = 0);
}

public interface IShellyController
{
    void Send(ShellyCommand command);
}

public enum ShellyCommandKind { On, Off, Toggle, OnFor, Brightness, Color }

public enum TimerOperation { Start, Stop, Set, Add, Reset }

public enum VariableOperation { Set, Increment, Reset }

public enum VariableType
{
    /// Freier Text.
    Text,
    Number,
    OnOff,
    /// Genau einer aus einer abgestimmten Liste.
    Option
}

/// Vergleich einer Variablen mit einem Wert.
public enum Comparison { Equals, NotEquals, Greater, GreaterOrEqual, Less, LessOrEqual }
