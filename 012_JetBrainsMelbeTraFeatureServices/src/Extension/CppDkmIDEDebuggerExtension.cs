/*
 * Decides, on the IDE side, whether a C++ step-into should step back out of the target method, by
 * matching the method name against step filters held in a static settings cache. Requests arrive
 * in two ways: directly through GetStepIntoFlags, or as custom messages from
 * CppDkmRemoteDebuggerExtension that carry a native instruction pointer. Both paths resolve the
 * method name and call CppStepIntoFilterMatcher.IsNameFiltered. A name that is not filtered is
 * stored in a static field, which process create, continue and exit events clear.
 * CppDkmDebuggerExtensionCacheSetter fills the cache for a solution's lifetime and empties it
 * afterwards.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs11.Shell.Debugger;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using Microsoft.VisualStudio.Debugger;
using Microsoft.VisualStudio.Debugger.ComponentInterfaces;
using Microsoft.VisualStudio.Debugger.Evaluation;
using Microsoft.VisualStudio.Debugger.Stepping;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Extension
{
  [VsDebuggerExtension(
    9998000,
    WorkerProcessSupported = false)]
  public class CppDkmIDEDebuggerExtension :
    IDkmProcessCreateNotification,
    IDkmProcessContinueNotification,
    IDkmProcessExitNotification,
    IDkmLanguageStepIntoFilterCallback,
    IDkmCustomMessageCallbackReceiver
  {
    /// <summary>
    /// Set and cleared only by CppDkmDebuggerExtensionCacheSetter. While it is null, neither
    /// handler filters anything.
    /// </summary>
    internal static volatile ICppDkmDebuggerSettingsImmutableStorage Cache;

    /// <summary>
    /// Name of the last method entered by an unfiltered step-into. It is reset to null on every
    /// process create, continue and exit, so it only describes the current break.
    /// </summary>
    private static volatile string ourSteppedIntoMethodName;

    [CanBeNull]
    public static string SteppedIntoMethodName
    {
      get => ourSteppedIntoMethodName;
    }
    
    public void OnProcessContinue(DkmProcess process)
    {
      ourSteppedIntoMethodName = null;
    }

    public void OnProcessCreate(DkmProcess process, DkmWorkList workList, DkmEventDescriptor eventDescriptor)
    {
      ourSteppedIntoMethodName = null;
    }

    public void OnProcessExit(DkmProcess process, int exitCode, DkmEventDescriptor eventDescriptor)
    {
      ourSteppedIntoMethodName = null;
    }

    public DkmCustomMessage SendHigher(DkmCustomMessage customMessage)
    {
      // Only the remote extension's step-into request is handled here. Messages with any other
      // source id or code are passed up the chain unchanged.
      if (customMessage.SourceId != CppDkmRemoteDebuggerExtension.GUID ||
          customMessage.MessageCode != CppDkmRemoteDebuggerExtension.STEP_INTO_METHOD_MESSAGE_CODE)
        return customMessage.SendHigher();

      // Parameter1 holds the instruction pointer boxed by the remote side. Unboxing to ulong
      // throws InvalidCastException if a value of another type arrives.
      var nativeInstructionAddressValue = (ulong) customMessage.Parameter1;
      var nativeInstructionAddress = customMessage.Process.CreateNativeInstructionAddress(nativeInstructionAddressValue);
      // Rebuilds a C++ language address from the raw pointer, so the name is resolved the same way
      // as in GetStepIntoFlags.
      var language = DkmLanguage.Create("C++", default(DkmCompilerId));
      var languageInstructionAddress = DkmLanguageInstructionAddress.Create(language, nativeInstructionAddress);

      var methodName = languageInstructionAddress.GetMethodName(DkmVariableInfoFlags.Values);

      // With no cache the reply is null, and the remote side then returns None, so the step is not
      // filtered.
      if (Cache == null)
        return null;
      
      var stepFilter = CppStepIntoFilterMatcher.IsNameFiltered(Cache, methodName);
      if (!stepFilter)
        ourSteppedIntoMethodName = methodName;

      // The reply reuses the source id and message code, and it carries the filter decision as a
      // bool in Parameter1, which the remote side reads.
      return DkmCustomMessage.Create(customMessage.Process.Connection, customMessage.Process, customMessage.SourceId,
        customMessage.MessageCode, stepFilter, null);
    }

    /// <summary>
    /// Used when the debugger asks this component directly. It applies the same rule as the message
    /// path: a filtered name steps out, and any other name steps in and is remembered.
    /// </summary>
    public DkmLanguageStepIntoFlags GetStepIntoFlags(
      DkmLanguageInstructionAddress languageInstructionAddress)
    {
      if (Cache == null)
        return DkmLanguageStepIntoFlags.None;
      
      var methodName = languageInstructionAddress.GetMethodName(DkmVariableInfoFlags.Values);
      var stepFilter = CppStepIntoFilterMatcher.IsNameFiltered(Cache, methodName);
      if (!stepFilter)
        ourSteppedIntoMethodName = methodName;

      if (!stepFilter)
      {
        return DkmLanguageStepIntoFlags.None;
      }

      return DkmLanguageStepIntoFlags.StepOut;
    }
  }

  /// <summary>
  /// Publishes the solution's settings storage into the static cache when created, and sets the
  /// cache back to null when the lifetime ends. After that, step filtering stops.
  /// </summary>
  [SolutionComponent]
  internal class CppDkmDebuggerExtensionCacheSetter
  {
    public CppDkmDebuggerExtensionCacheSetter(
      [JetBrains.Annotations.NotNull] Lifetime lifetime,
      [JetBrains.Annotations.NotNull] ICppDkmDebuggerSettingsImmutableStorage cache)
    {
      lifetime.AddBracket(() => { CppDkmIDEDebuggerExtension.Cache = cache; },
        () => { CppDkmIDEDebuggerExtension.Cache = null; });
    }
  }
}
