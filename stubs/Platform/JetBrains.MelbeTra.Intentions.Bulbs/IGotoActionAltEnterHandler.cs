// Stand-in for the language engine's handler of the bulb's shortcut where the bulb has nothing to show (an engine, not
// rebuilt; the interactive UI opens the popup of actions).
using JetBrains.Application.DataContext;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  public interface IGotoActionAltEnterHandler
  {
    double Priority { get; }

    bool IsAvailable(IDataContext context);

    bool HandleAction(IDataContext context);
  }
}
