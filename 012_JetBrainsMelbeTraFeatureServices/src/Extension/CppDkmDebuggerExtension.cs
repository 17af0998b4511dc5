/*
 * Decides, for each step-into the debugger asks about, whether to skip the called function: its
 * name is checked against a settings snapshot held in a static field. The last name allowed
 * through is kept for other code to read, and is cleared on each process create, continue or exit
 * notification.
 */
using JetBrains.Annotations;
using JetBrains.Platform.VisualStudio.SinceVs11.Shell.Debugger;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;
using Microsoft.VisualStudio.Debugger;
using Microsoft.VisualStudio.Debugger.ComponentInterfaces;
using Microsoft.VisualStudio.Debugger.Evaluation;
using Microsoft.VisualStudio.Debugger.Stepping;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Extension
{
  [VsDebuggerExtension(9998000)]
  public class CppDkmDebuggerExtension :
      IDkmProcessCreateNotification,
      IDkmProcessContinueNotification,
      IDkmProcessExitNotification,
      IDkmLanguageStepIntoFilterCallback
  {
    /// <summary>
    /// Settings snapshot, never assigned in this class; while it is null, every step-into is
    /// allowed.
    /// </summary>
    internal static volatile ICppDkmDebuggerSettingsImmutableStorage Cache;

    private static volatile string ourSteppedIntoMethodName;

    [CanBeNull]
    public static string SteppedIntoMethodName => ourSteppedIntoMethodName;

    public DkmLanguageStepIntoFlags GetStepIntoFlags(DkmLanguageInstructionAddress languageInstructionAddress)
    {
      // Copied to a local so the null check and the matcher see the same snapshot even if Cache is
      // replaced meanwhile.
      var cache = Cache;
      if (cache == null)
        return DkmLanguageStepIntoFlags.None;

      var methodName = languageInstructionAddress.GetMethodName(DkmVariableInfoFlags.Values);
      if (CppStepIntoFilterMatcher.IsNameFiltered(cache, methodName))
        return DkmLanguageStepIntoFlags.NoStepInto;

      // Only names that pass the filter are recorded; a filtered call leaves the previous value in
      // place.
      ourSteppedIntoMethodName = methodName;
      return DkmLanguageStepIntoFlags.None;
    }

    public void OnProcessContinue(DkmProcess process) =>
      ourSteppedIntoMethodName = null;

    public void OnProcessCreate(DkmProcess process, DkmWorkList workList, DkmEventDescriptor eventDescriptor) =>
      ourSteppedIntoMethodName = null;

    public void OnProcessExit(DkmProcess process, int exitCode, DkmEventDescriptor eventDescriptor) =>
      ourSteppedIntoMethodName = null;
  }
}
