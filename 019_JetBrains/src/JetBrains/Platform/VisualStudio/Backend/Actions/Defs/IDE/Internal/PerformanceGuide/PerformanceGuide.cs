/*
 * Two internal actions either query or set every performance switch known to IPerformanceGuide,
 * then show the per-switch results sorted by handler Id. Execute starts an async helper and does
 * not await it, so the action returns at once. The handlers are awaited one after another under a
 * lifetime defined for the run, which is terminated when the loop ends. The results are then
 * written through Dumper.DumpToNotepad.
 */
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.PerformanceGuide;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.PerformanceGuide
{
  [Action("Dump Performance Switches")]
  public class DumpPerformanceSwitches : IExecutableAction, IInsertLast<VisualStudioInternalGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var performanceGuide = context.GetComponent<IPerformanceGuide>();
      // The returned Task is not awaited, so Execute returns before any switch has been read.
      CollectSwitchStatesAsync(performanceGuide);
    }

    private static async Task CollectSwitchStatesAsync(IPerformanceGuide performanceGuide)
    {
      // Defined as a child of Lifetime.Eternal and passed to every handler, so it lasts only until
      // the Terminate call after the loop.
      var eternalLifetimes = Lifetime.Define(Lifetime.Eternal);
      var switchStates = new System.Collections.Generic.Dictionary<string, PerformanceSwitchValue>();
      foreach (IPerformanceSwitch @switch in performanceGuide.Switches)
      {
        // Each handler is awaited before the next one starts, so switches are queried strictly in
        // the order the guide lists them.
        PerformanceSwitchValue collectedValue = await @switch.Handler.UpdateStateAsync(eternalLifetimes.Lifetime);
        // The indexer overwrites, so two switches with the same handler Id keep only the later
        // value and print only one line.
        switchStates[@switch.Handler.Id] = collectedValue;
      }
      eternalLifetimes.Terminate();
      Dumper.DumpToNotepad(writer =>
      {
        writer.WriteLine("Switch states:");
        // With ids "b" and "a", the output is the header, then "a -> State (CurrentValue)", then
        // the line for "b". With no switches, only the header is written.
        foreach (string id in switchStates.Keys.OrderBy(s => s))
        {
          PerformanceSwitchValue value = switchStates[id];
          writer.WriteLine("{0} -> {1} ({2})", id, value.State, value.CurrentValue);
        }
      });
    }
  }

  [Action("Fix Performance Switches")]
  public class FixPerformanceSwitches : IExecutableAction, IInsertAfter<VisualStudioInternalGroup, DumpPerformanceSwitches>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var performanceGuide = context.GetComponent<IPerformanceGuide>();
      FixSwitchStatesAsync(performanceGuide);
    }

    private static async Task FixSwitchStatesAsync(IPerformanceGuide performanceGuide)
    {
      var eternalLifetimes = Lifetime.Define(Lifetime.Eternal);
      var switchStates = new System.Collections.Generic.Dictionary<string, PerformanceSwitchValue>();
      foreach (IPerformanceSwitch @switch in performanceGuide.Switches)
      {
        // Asks each handler to move its switch to PerformanceSwitchState.Correct and stores the
        // value that call returns. The report shows that returned value, not a fresh query.
        PerformanceSwitchValue collectedValue = await @switch.Handler.SetStateAsync(eternalLifetimes.Lifetime, PerformanceSwitchState.Correct);
        switchStates[@switch.Handler.Id] = collectedValue;
      }
      eternalLifetimes.Terminate();

      Dumper.DumpToNotepad(writer =>
      {
        writer.WriteLine("Fix application results:");
        foreach (string id in switchStates.Keys.OrderBy(s => s))
        {
          PerformanceSwitchValue value = switchStates[id];
          writer.WriteLine("{0} -> {1} ({2})", id, value.State, value.CurrentValue);
        }
      });
    }
  }
}
