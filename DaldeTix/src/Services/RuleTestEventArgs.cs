/*
 * Event data carrying a single Rule to handlers, set once in the constructor and read-only
 * afterwards.
 */
using System;
using DaldeTix.Core.Rules;
using Rule = DaldeTix.Core.Rules.Rule;

namespace DaldeTix.Services;

public sealed class RuleTestEventArgs : EventArgs
{
    public RuleTestEventArgs(Rule rule)
    {
        Rule = rule;
    }

    public Rule Rule { get; }
}
