/*
 * Switches named output channels; by default a level counts as on from 50 percent.
 */
namespace DaldeTix.Core.Rules;

public interface IOutputController
{
    void SetOutput(string channel, bool value);
    void SetLevel(string channel, double percent) => SetOutput(channel, percent >= 50);
}
