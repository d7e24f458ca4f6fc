/*
 * Turns triggers, actions and conditions into JSON and back by a "kind" string, and builds empty
 * instances of them for the editor. Each family has one case-insensitive table from kind to
 * factory. The editor methods and the shared converter settings both use these tables, so a key
 * added there becomes both creatable and readable. On write the converter puts "kind" first and
 * then each property the contract exposes. On read it looks the kind up, creates an empty instance
 * and populates it from the same JSON object. The written kind comes from the instance's own Kind
 * property, so it reads back only if that value is a key here.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace DaldeTix.Core.Rules;

/// <summary>Serialization of triggers, conditions and actions.</summary>
public static class RuleJson
{
  /// <summary>
  /// Keys compare with OrdinalIgnoreCase, so "Marker" and "marker" give the same factory. The
  /// indexer initializer means a repeated key silently replaces the earlier entry instead of
  /// throwing.
  /// </summary>
  private static readonly Dictionary<string, Func<Trigger>> TriggerTypes = new(StringComparer.OrdinalIgnoreCase)
  {
    [UnsetTrigger.KindName] = () => new UnsetTrigger(),
    [GameStartedTrigger.KindName] = () => new GameStartedTrigger(),
    [GameStoppedTrigger.KindName] = () => new GameStoppedTrigger(),
    [ChapterStartedTrigger.KindName] = () => new ChapterStartedTrigger(),
    [ChapterFinishedTrigger.KindName] = () => new ChapterFinishedTrigger(),
    [InputTrigger.KindName] = () => new InputTrigger(),
    ["marker"] = () => new MarkerTrigger(),
    ["manual"] = () => new ManualTrigger(),
    ["button"] = () => new PanelButtonTrigger(),
    ["condition"] = () => new ConditionTrigger(),
    ["timer-reached"] = () => new TimerReachedTrigger(),
    ["timer-finished"] = () => new TimerFinishedTrigger(),
    ["variable-changed"] = () => new VariableTrigger(),
    ["game-reset"] = () => new GameResetTrigger(),
    ["dmx-health"] = () => new DmxHealthTrigger(),
    [DisplayEventTrigger.KindName] = () => new DisplayEventTrigger(),
  };

  /// <summary>
  /// IfAction and LoopAction carry nested action lists, and those lists are written and read
  /// through this same table.
  /// </summary>
  private static readonly Dictionary<string, Func<RuleAction>> ActionTypes = new(StringComparer.OrdinalIgnoreCase)
  {
    ["audio-play"] = () => new PlayAudioAction(),
    ["audio-stop"] = () => new StopAudioAction(),
    ["wait"] = () => new WaitAction(),
    ["output-set"] = () => new SetOutputAction(),
    ["analog-set"] = () => new UpdateAnalogOutputAction(),
    ["marker-set"] = () => new SetMarkerAction(),
    ["section-start"] = () => new StartChapterAction(),
    ["section-next"] = () => new NextChapterAction(),
    ["section-stop"] = () => new StopChapterAction(),
    ["show-start"] = () => new StartGameAction(),
    ["rule-run"] = () => new RunRuleAction(),
    ["log"] = () => new LogAction(),
    ["if"] = () => new IfAction(),
    ["loop"] = () => new LoopAction(),
    ["variable-update"] = () => new SetVariableAction(),
    ["timer"] = () => new TimerAction(),
    ["hint"] = () => new SendHintAction(),
    ["game-stop"] = () => new StopGameAction(),
    ["dmx-effect"] = () => new DmxPlayEffectAction(),
    ["dmx-stop"] = () => new DmxStopEffectAction(),
    ["dmx-value"] = () => new DmxSetValueAction(),
    ["dmx-level"] = () => new DmxSetLevelAction(),
    ["dmx-adjust"] = () => new DmxAdjustValueAction(),
    ["dmx-scene"] = () => new DmxApplySceneAction(),
    ["dmx-master"] = () => new DmxMasterAction(),
    ["dmx-worklight"] = () => new DmxWorkLightAction(),
    [ShellyAction.KindName] = () => new ShellyAction(),
    [DisplayAction.KindName] = () => new DisplayAction(),
  };

  /// <summary>
  /// "all", "any" and "not" wrap other conditions, which again go through this table when
  /// serialized.
  /// </summary>
  private static readonly Dictionary<string, Func<Condition>> ConditionTypes = new(StringComparer.OrdinalIgnoreCase)
  {
    ["input-is"] = () => new InputCondition(),
    ["output-is"] = () => new OutputCondition(),
    ["variable-is"] = () => new VariableCondition(),
    ["timer-is"] = () => new TimerCondition(),
    ["section-is"] = () => new ChapterCondition(),
    ["all"] = () => new AllCondition(),
    ["any"] = () => new AnyCondition(),
    ["not"] = () => new NotCondition(),
  };

  /// <summary>These converters write and read the kind of triggers, actions and conditions.</summary>
  public static JsonSerializerSettings Settings { get; } = new()
  {
    Formatting = Formatting.Indented,
    Converters =
    {
      new KindConverter<Trigger>(TriggerTypes),
      new KindConverter<RuleAction>(ActionTypes),
      new KindConverter<Condition>(ConditionTypes),
    },
  };

  public static string Serialize(object value)
  {
    // Every Trigger, RuleAction or Condition reachable from value gets a "kind" field, at any
    // depth.
    return JsonConvert.SerializeObject(value, Settings);
  }

  public static T? Deserialize<T>(string json)
  {
    // A JSON literal null gives default. An unknown kind anywhere in the tree throws
    // JsonSerializationException.
    return JsonConvert.DeserializeObject<T>(json, Settings);
  }

  /// <summary>All trigger kinds, for listing the possibilities and creating new entries.</summary>
  public static IReadOnlyCollection<string> KnownTriggerKinds => TriggerTypes.Keys;

  /// <summary>All action kinds, for listing the possibilities and creating new entries.</summary>
  public static IReadOnlyCollection<string> KnownActionKinds => ActionTypes.Keys;

  /// <summary>A finished, still empty instance of a trigger, ready to use in the editor.</summary>
  public static Trigger CreateTrigger(string kind)
  {
    // A kind that is not in the table throws instead of returning null, so callers must pass a key
    // from KnownTriggerKinds.
    if (!TriggerTypes.TryGetValue(kind, out var factory))
    {
      throw new ArgumentException($"Unbekannter Auslöser: {kind}", nameof(kind));
    }

    return factory();
  }

  /// <summary>A finished, still empty instance of an action, ready to use in the editor.</summary>
  public static RuleAction CreateAction(string kind)
  {
    if (!ActionTypes.TryGetValue(kind, out var factory))
    {
      throw new ArgumentException($"Unbekannte Aktion: {kind}", nameof(kind));
    }

    return factory();
  }

  /// <summary>All condition kinds, for listing the possibilities and creating new entries.</summary>
  public static IReadOnlyCollection<string> KnownConditionKinds => ConditionTypes.Keys;

  /// <summary>A finished, still empty instance of a condition, ready to use in the editor.</summary>
  public static Condition CreateCondition(string kind)
  {
    if (!ConditionTypes.TryGetValue(kind, out var factory))
    {
      throw new ArgumentException($"Unbekannte Bedingung: {kind}", nameof(kind));
    }

    return factory();
  }

  private sealed class KindConverter<TBase> : JsonConverter where TBase : class
  {
    private const string KindProperty = "kind";
    /// <summary>
    /// This holds the same static table that the Create methods use, not a copy.
    /// </summary>
    private readonly Dictionary<string, Func<TBase>> _factories;

    public KindConverter(Dictionary<string, Func<TBase>> factories)
    {
      _factories = factories;
    }

    public override bool CanConvert(Type objectType)
    {
      // IsAssignableFrom also matches the base type itself. A property or list element declared as
      // the base type therefore reaches this converter.
      return typeof(TBase).IsAssignableFrom(objectType);
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue,
      JsonSerializer serializer)
    {
      // A null entry (an unset one, or the literal null) reads back as null.
      if (reader.TokenType == JsonToken.Null) return null;

      // The whole object is buffered first, because the kind may appear after other fields.
      // JObject.Load throws if the current token is not an object start.
      var node = JObject.Load(reader);
      string? kind = node[KindProperty]?.Value<string>();

      // A missing, blank or unregistered kind all end in the same exception, so one unknown entry
      // aborts the whole load.
      if (string.IsNullOrWhiteSpace(kind) || !_factories.TryGetValue(kind, out var factory))
      {
        throw new JsonSerializationException(
          $"Unbekannter Eintrag \"{kind}\" in der Spiellogik. Wurde die Datei mit einer neueren Version geschrieben?");
      }

      var instance = factory();

      // The original reader has already consumed the object, so a fresh reader is needed over the
      // buffered node.
      using var populator = node.CreateReader();

      // Populate fills the factory-made instance in place, so fields absent from the JSON keep
      // their constructor defaults. Nested base-type values inside it are again read by this
      // converter.
      serializer.Populate(populator, instance);

      return instance;
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
      if (value == null)
      {
        writer.WriteNull();
        return;
      }

      writer.WriteStartObject();
      writer.WritePropertyName(KindProperty);
      // Writing "kind" before anything else keeps it at the front of every object.
      writer.WriteValue(KindOf(value));

      // Writing by hand avoids "TypeNameHandling": plain classes remain free of marker fields.
      var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType());

      foreach (var property in contract.Properties)
      {
        // Any property named "kind", in any casing, is skipped so that the kind is not written a
        // second time.
        if (property.Ignored || !property.Readable || string.Equals(property.PropertyName, KindProperty, StringComparison.OrdinalIgnoreCase))
        {
          continue;
        }

        // A property without a value provider is treated as null.
        var propertyValue = property.ValueProvider?.GetValue(value);

        // Nulls are dropped only under NullValueHandling.Ignore. Settings leaves the default, so
        // explicit nulls are written and read back as null.
        if (propertyValue == null && serializer.NullValueHandling == NullValueHandling.Ignore)
        {
          continue;
        }

        writer.WritePropertyName(property.PropertyName!);
        // Values go back through the serializer, so nested triggers, actions or conditions pass
        // through their converters; a property-level converter is applied first.
        if (property.Converter != null)
          property.Converter.WriteJson(writer, propertyValue, serializer);
        else
          serializer.Serialize(writer, propertyValue);
      }

      writer.WriteEndObject();
    }

    private static string KindOf(object value)
    {
      // Matching by family reads the kind that the instance reports about itself. For example, a
      // ShellyAction writes whatever its Kind returns, and that string must match
      // ShellyAction.KindName to be read again.
      return value switch
      {
        Trigger t => t.Kind,
        RuleAction a => a.Kind,
        Condition c => c.Kind,
        _ => throw new JsonSerializationException($"Unbekannte Familie: {value.GetType().Name}"),
      };
    }
  }
}
