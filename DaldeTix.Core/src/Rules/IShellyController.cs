namespace DaldeTix.Core.Rules;

/// <summary>
/// Das Licht — die Shelly-Geräte.
/// </summary>
public interface IShellyController
{
    /// <summary>
    /// Every light action goes through this call, one command each.
    /// </summary>
    void Send(ShellyCommand command);
}
