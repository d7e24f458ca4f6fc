namespace DaldeTix.Core.Rules;

/// <summary>
/// The light controller, from a rule's point of view.
///
/// <list type="bullet">
///   <item><description><b>SetValue</b> — one channel of one member to a percentage.</description></item>
///   <item><description><b>SetLevel</b> — every channel of one member together.</description></item>
///   <item><description><b>SetMaster</b> — the whole show at once.</description></item>
///   <item><description><b>PlayEffect</b> / <b>StopEffect</b> — a member with an effect key: a preset,
///   a movement, a colour effect, configured in the <c>dmx/</c> library.</description></item>
///   <item><description><b>SetWorkLight</b> — the laptop's own work light.</description></item>
/// </list>
///
/// <para><c>fadeSeconds</c> brings the level up over that many seconds; 0 switches
/// immediately. <c>target</c> is what the <c>dmx/</c> library file calls a member.</para>
/// </summary>
public interface IDmxController
{
    /// <summary>Plays an effect on a member — a preset, a movement, a colour effect.</summary>
    void PlayEffect(string target, string effect);

    /// <summary>
    /// Stops an effect, so the member falls back to whatever else is active. An empty
    /// <paramref name="effect"/> stops everything running on the member.
    /// </summary>
    void StopEffect(string target, string effect, double fadeSeconds);

    /// <summary>
    /// One named channel of one member. The rule actions pass percent already clamped to 0–100 and
    /// fadeSeconds to zero or more.
    /// </summary>
    void SetValue(string target, string channel, double percent, double fadeSeconds);

    /// <summary>Every channel of the member together.</summary>
    void SetLevel(string target, double percent, double fadeSeconds);

    /// <summary>
    /// The master: a curtain over the whole show.
    /// </summary>
    void SetMaster(double percent, double fadeSeconds);

    /// <summary>The laptop's own work light.</summary>
    void SetWorkLight(bool on);

    /// <summary>
    /// Applies an effect group. Does nothing unless the controller provides it.
    /// </summary>
    void ApplyScene(string scene) { }

    /// <summary>
    /// Nudges the member's level by the given percent (-20 → 20% darker). Does nothing
    /// unless the controller provides it.
    /// </summary>
    void AdjustValue(string target, double percent, double fadeSeconds) { }
}

/// <summary>Does nothing — for a show with DMX off.</summary>
public sealed class NullDmxController : IDmxController
{
    /// <summary>
    /// The controller holds no state, so one shared instance serves every show with DMX off.
    /// </summary>
    public static readonly NullDmxController Instance = new();

    /// <summary>
    /// ApplyScene and AdjustValue are not implemented here; the interface defaults apply, and they
    /// do nothing too.
    /// </summary>
    public void PlayEffect(string target, string effect) { }
    public void StopEffect(string target, string effect, double fadeSeconds) { }
    public void SetValue(string target, string channel, double percent, double fadeSeconds) { }
    public void SetLevel(string target, double percent, double fadeSeconds) { }
    public void SetMaster(double percent, double fadeSeconds) { }
    public void SetWorkLight(bool on) { }
}
