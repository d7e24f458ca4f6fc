/*
 * Gathers every place in a rule that reads or writes a marker, then edits or checks those places
 * against the marker's definition. The In overloads walk the trigger, the rule's conditions and
 * the actions lazily, descending into All, Any and Not conditions and into If and Loop actions.
 * Rename and RenameOption change names or option values across such a collection, while ToDefault
 * and Fit bring one place into line with a VariableDefinition. Check reports the same mismatches
 * that Fit repairs, as messages for the user, and both share the private helpers below.
 */
namespace DaldeTix.Core.Rules;

/// <summary>
/// Eine Stelle, die einen Merker benutzt - in einer Regel oder einer Farbregel, egal ob
/// als Wert vergleichen oder setzen.
/// </summary>
public static class MarkerRefs
{
    /// <summary>
    /// Jede Stelle einer Regel - im Auslöser, in den Farbregeln, den Bedingungen und in den Aktionen.
    /// </summary>
    public static IEnumerable<IMarkerRef> In(Rule? rule)
    {
        // A null rule yields no places rather than throwing.
        if (rule is null)
        {
            yield break;
        }

        // Only these three trigger kinds contain markers; any other trigger adds nothing, and the
        // conditions and actions are still walked.
        if (rule.Trigger is VariableTrigger variableTrigger)
        {
            yield return variableTrigger;
        }
        else if (rule.Trigger is ConditionTrigger conditionTrigger)
        {
            foreach (var stelle in In(conditionTrigger.Condition))
            {
                yield return stelle;
            }
        }
        else if (rule.Trigger is PanelButtonTrigger panelButtonTrigger)
        {
            // A panel button trigger reaches markers only through the conditions of its color
            // rules.
            foreach (var stelle in In(panelButtonTrigger.ColorRules))
            {
                yield return stelle;
            }
        }

        foreach (var stelle in rule.Conditions.SelectMany(In))
        {
            yield return stelle;
        }

        foreach (var stelle in In(rule.Actions))
        {
            yield return stelle;
        }
    }

    /// <summary>
    /// A null list counts as empty; only the conditions of each color rule are searched, flattened
    /// through the Condition overload.
    /// </summary>
    public static IEnumerable<IMarkerRef> In(IEnumerable<ColorRule>? colorRules)
        => (colorRules ?? Enumerable.Empty<ColorRule>()).SelectMany(r => r.Conditions).SelectMany(In);

    /// <summary>
    /// Recursive: All and Any yield the places of every child, Not those of its inner condition,
    /// and any other condition type yields nothing.
    /// </summary>
    public static IEnumerable<IMarkerRef> In(Condition condition) => condition switch
    {
        VariableCondition variable => new IMarkerRef[] { variable },
        AllCondition all => all.Conditions.SelectMany(In),
        AnyCondition any => any.Conditions.SelectMany(In),
        NotCondition not => In(not.Inner),
        _ => Enumerable.Empty<IMarkerRef>(),
    };

    /// <summary>
    /// Within an If action, places come in the order condition, Then branch, Otherwise branch;
    /// within a Loop, condition before body, so nested actions are found at any depth.
    /// </summary>
    public static IEnumerable<IMarkerRef> In(IEnumerable<RuleAction>? actions)
    {
        foreach (var action in actions ?? Enumerable.Empty<RuleAction>())
        {
            if (action is SetVariableAction set)
            {
                yield return set;
            }
            else if (action is IfAction iff)
            {
                foreach (var stelle in In(iff.Condition).Concat(In(iff.Then)).Concat(In(iff.Otherwise)))
                {
                    yield return stelle;
                }
            }
            else if (action is LoopAction loop)
            {
                foreach (var stelle in In(loop.Condition).Concat(In(loop.Actions)))
                {
                    yield return stelle;
                }
            }
        }
    }

    /// <summary>Benennt den Merker an allen Stellen um.</summary>
    public static int Rename(IEnumerable<IMarkerRef> stellen, string oldName, string newName)
    {
        // A blank old name, or a new name identical in ordinal terms, changes nothing and returns
        // 0; a case-only rename such as "door" to "Door" still proceeds.
        if (string.IsNullOrWhiteSpace(oldName) || string.Equals(oldName, newName, StringComparison.Ordinal))
        {
            return 0;
        }

        var changed = 0;
        foreach (var stelle in stellen.ToList())
        {
            // The match ignores case, so with oldName "Door" places holding "door" and "DOOR" both
            // become newName; the return value counts the places changed.
            if (string.Equals(stelle.Variable, oldName, StringComparison.OrdinalIgnoreCase))
            {
                stelle.Variable = newName;
                changed++;
            }
        }

        return changed;
    }

    /// <summary>Benennt eine Option des Merkers an allen Stellen um.</summary>
    public static int RenameOption(IEnumerable<IMarkerRef> stellen, string marker, string oldOption, string newOption)
    {
        // Same guard as Rename, here for the option value.
        if (string.IsNullOrWhiteSpace(oldOption) || string.Equals(oldOption, newOption, StringComparison.Ordinal))
        {
            return 0;
        }

        var changed = 0;
        foreach (var stelle in stellen.ToList())
        {
            // Add, subtract and reset actions are skipped, since their values are not option
            // names; only Set actions and comparisons are renamed.
            if (stelle is SetVariableAction set && set.Operation != VariableOperation.Set)
            {
                continue;
            }

            // The marker name matches ignoring case but the option matches exactly, so "Red" is
            // not renamed when oldOption is "red".
            if (!string.Equals(stelle.Variable, marker, StringComparison.OrdinalIgnoreCase)
                || !string.Equals(stelle.Value, oldOption, StringComparison.Ordinal))
            {
                continue;
            }

            stelle.Value = newOption;
            changed++;
        }

        return changed;
    }

    /// <summary>
    /// Setzt die Stelle auf den Grundwert des Merkers; eine Bedingung vergleicht danach mit "ist gleich".
    /// </summary>
    public static bool ToDefault(IMarkerRef stelle, VariableDefinition merker)
    {
        if (stelle is null || merker is null)
        {
            return false;
        }

        var geaendert = false;

        // Only a condition is forced to Equals here; a trigger keeps its comparison and only gets
        // the new value.
        if (stelle is VariableCondition { Comparison: not Comparison.Equals } dasKrumme)
        {
            dasKrumme.Comparison = Comparison.Equals;
            geaendert = true;
        }

        // The default is normalized first, so an already-normalized value counts as unchanged and
        // the method can return false.
        var wert = merker.Normalize(merker.DefaultValue);

        if (!string.Equals(stelle.Value, wert, StringComparison.Ordinal))
        {
            stelle.Value = wert;
            geaendert = true;
        }

        return geaendert;
    }

    /// <summary>
    /// Passt die Stelle an den Merker an: Ja/Nein- und Auswahl-Merker vergleichen nur mit
    /// "ist gleich" oder "ist nicht", nur ein Zahlenmerker rechnet, und der Wert wird einer,
    /// den der Merker halten kann.
    /// </summary>
    public static bool Fit(IMarkerRef stelle, VariableDefinition merker)
    {
        if (stelle is null || merker is null)
        {
            return false;
        }

        var geaendert = false;

        // A comparison such as Greater on an On/Off or Option marker becomes Equals, while
        // NotEquals is kept; add or subtract on a marker that is not a number becomes a plain Set.
        switch (stelle)
        {
            case VariableTrigger { Comparison: not Comparison.Equals } wie
                when NurGleichheit(merker) && !IstGleichheit(wie.Comparison):
                wie.Comparison = Comparison.Equals;
                geaendert = true;
                break;

            case VariableCondition { Comparison: not Comparison.Equals } wie
                when NurGleichheit(merker) && !IstGleichheit(wie.Comparison):
                wie.Comparison = Comparison.Equals;
                geaendert = true;
                break;

            case SetVariableAction set when Rechnet(set) && merker.Type != VariableType.Number:
                set.Operation = VariableOperation.Set;
                geaendert = true;
                break;
        }

        // Zuruecksetzen hat keinen Wert, den man anpassen koennte.
        if (stelle is SetVariableAction { Operation: VariableOperation.Reset })
        {
            return geaendert;
        }

        var wert = stelle.Value ?? string.Empty;
        var rechnet = Rechnet(stelle);

        // On/Off: a truthy value gives "ON", a falsy one "OFF", anything else, empty included,
        // "ON". Option: an exact match is kept, else the first option, else empty. Number: a
        // parseable value is kept; otherwise an add or subtract gets "1" and every other place the
        // normalized default. Text and other types keep their value.
        var neu = merker.Type switch
        {
            VariableType.OnOff => VariableDefinition.IsTruthy(wert)
                ? "ON"
                : VariableDefinition.IsFalsy(wert)
                    ? "OFF"
                    : "ON",

            VariableType.Option => merker.Options.FirstOrDefault(o => string.Equals(o, wert, StringComparison.Ordinal))
                ?? merker.Options.FirstOrDefault()
                ?? string.Empty,

            VariableType.Number => VariableDefinition.TryParseNumber(wert, out _)
                ? wert
                : rechnet ? "1" : merker.Normalize(merker.DefaultValue),

            _ => wert,
        };

        // Returns true if the comparison, the operation or the value was changed.
        if (!string.Equals(neu, wert, StringComparison.Ordinal))
        {
            stelle.Value = neu;
            geaendert = true;
        }

        return geaendert;
    }

    /// <summary>Auswahl- und Ja/Nein-Merker kennen nur Gleichheit.</summary>
    private static bool NurGleichheit(VariableDefinition merker)
    {
        return merker.Type is VariableType.Option or VariableType.OnOff;
    }

    private static bool IstGleichheit(Comparison comparison)
    {
        // Both Equals and NotEquals count as equality, so only the ordering comparisons are
        // rejected for On/Off and Option markers.
        return comparison is Comparison.Equals or Comparison.NotEquals;
    }

    private static bool Rechnet(IMarkerRef stelle)
    {
        return stelle is SetVariableAction { Operation: VariableOperation.Increment or VariableOperation.Subtract };
    }

    private static bool Gebrochen(VariableDefinition merker, double zahl)
    {
        // True only when decimals are off and the number has a fractional part beyond the
        // tolerance: 2.5 gives a gap of 0.5 and is flagged, 3.0000000001 gives a gap near 1e-10
        // and passes.
        return !merker.AllowDecimals
            && Math.Abs(zahl - Math.Round(zahl)) > 1e-9;
    }

    private static string Ganzzahlig(string name, string wert)
    {
        return $"The marker \"{name}\" holds whole numbers - \"{wert}\" would be rounded. Tick \"Decimals\" under Markers to allow it.";
    }

    /// <summary>
    /// Die Fehler einer Stelle gegenüber ihrem Merker, als Meldungen für den Nutzer.
    /// </summary>
    public static IEnumerable<string> Check(IMarkerRef stelle, VariableDefinition merker)
    {
        // Check is lazy and may yield several messages for one place, in the order of the checks
        // below; an empty sequence means no problem.
        var name = merker.Name;
        var wert = stelle.Value ?? string.Empty;

        if (stelle is SetVariableAction rechnet)
        {
            // A reset has no value, so it is never reported.
            if (rechnet.Operation == VariableOperation.Reset)
            {
                yield break;
            }

            // Add and subtract yield at most one message and then stop, skipping the comparison
            // and type checks further down.
            if (Rechnet(rechnet))
            {
                if (merker.Type != VariableType.Number)
                {
                    yield return "\"add\" and \"subtract\" need a number - the marker \"" + name + "\" is not one.";
                }
                else if (!VariableDefinition.TryParseNumber(wert, out var zahl))
                {
                    yield return "No number given to add to or subtract from the marker \"" + name + "\".";
                }
                else if (Gebrochen(merker, zahl))
                {
                    yield return Ganzzahlig(name, wert);
                }

                yield break;
            }

            // A plain Set on a number marker may warn about rounding and then still runs the
            // checks below.
            if (merker.Type == VariableType.Number
                && VariableDefinition.TryParseNumber(wert, out var gesetzt)
                && Gebrochen(merker, gesetzt))
            {
                yield return Ganzzahlig(name, wert);
            }
        }

        // Actions count as Equals, so they never trigger the comparison message.
        var vergleich = stelle switch
        {
            VariableTrigger wie => wie.Comparison,
            VariableCondition wie => wie.Comparison,
            _ => Comparison.Equals,
        };

        if (NurGleichheit(merker) && !IstGleichheit(vergleich))
        {
            yield return "The marker \"" + name + "\" can only be compared with \"is\" or \"is not\".";
        }

        switch (merker.Type)
        {
            case VariableType.Option:
                // Checked in this order: no options defined, then no value chosen, then a value
                // that matches no option exactly.
                if (merker.Options.Count == 0)
                {
                    yield return "The marker \"" + name + "\" has no options yet.";
                }
                else if (string.IsNullOrWhiteSpace(wert))
                {
                    yield return "No option chosen for the marker \"" + name + "\".";
                }
                else if (!merker.Options.Any(o => string.Equals(o, wert, StringComparison.Ordinal)))
                {
                    yield return $"The marker \"{name}\" has no option \"{wert}\".";
                }

                break;

            case VariableType.Number:
                // An empty value and a non-numeric value get different messages.
                if (string.IsNullOrWhiteSpace(wert))
                {
                    yield return "No number given for the marker \"" + name + "\".";
                }
                else if (!VariableDefinition.TryParseNumber(wert, out _))
                {
                    yield return $"\"{wert}\" is not a number - the marker \"{name}\" holds one.";
                }

                break;

            case VariableType.OnOff:
                // An empty value is accepted for an On/Off marker; only a non-empty value that is
                // neither truthy nor falsy is reported.
                if (!string.IsNullOrWhiteSpace(wert)
                    && !VariableDefinition.IsTruthy(wert)
                    && !VariableDefinition.IsFalsy(wert))
                {
                    yield return $"The marker \"{name}\" is On/Off - \"{wert}\" is neither.";
                }

                break;
        }
    }
}
