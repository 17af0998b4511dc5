/*
 * A single WCF service object keeps one evaluator per process ID for the current test and answers
 * memory queries against it. TestStart opens a child lifetime and registers an evaluator for the
 * process. The registration is removed when that lifetime is terminated. SetDotMemoryUnitSettings
 * and the failure setters configure that evaluator, and the Evaluate methods pass serialized
 * queries to it. TestEnd saves a workspace if needed and ends the lifetime. Every public call that
 * goes through HandleException reports errors as a FaultException carrying a Base64-serialized
 * exception.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.dotMemoryUnit.Client;
using JetBrains.dotMemoryUnit.ByTypeGrouping;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Server
{
  /// <summary>
  /// Single instance mode means one object serves every call, so the caches and the evaluator map
  /// persist across tests.
  /// </summary>
  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
  internal class DotMemoryUnitService : IDotMemoryUnitService
  {
    /// <summary>
    /// Keyed by assembly scope name. The state is created on the first test seen from that assembly
    /// and reused afterwards.
    /// </summary>
    [NotNull]
    private readonly Dictionary<string, SaveWorkspaceState> myAssemblySettings = new Dictionary<string, SaveWorkspaceState>();

    /// <summary>
    /// Keyed by type scope name alone. Each entry chains to the assembly state that existed when it
    /// was created.
    /// </summary>
    [NotNull]
    private readonly Dictionary<string, SaveWorkspaceState> myTypeSettings = new Dictionary<string, SaveWorkspaceState>();

    /// <summary>
    /// An entry exists only between TestStart and the end of that test's lifetime.
    /// </summary>
    [NotNull]
    private readonly Dictionary<int, IEvaluator> myEvaluators = new Dictionary<int, IEvaluator>();

    [NotNull]
    private readonly IOutputReport myOutputReport;
    private readonly Lifetime myLifetime;
    /// <summary>
    /// Overwritten by each TestStart; TestEnd terminates whichever definition it holds last.
    /// </summary>
    private LifetimeDefinition myTestLifetime;
    private readonly Func<int, Lifetime, IEvaluator> myGetEvaluator;

    private readonly ILogger myLogger = Logger.GetLogger<DotMemoryUnitService>();

    /// <summary>
    /// Runs once, before any instance exists, so assembly resolution through TypeVersionBinder is
    /// in place before the first call.
    /// </summary>
    static DotMemoryUnitService()
    {
      TypeVersionBinder.RegisterAssmebly(typeof (AssemblyIdentity).Assembly);
      AppDomain.CurrentDomain.AssemblyResolve += TypeVersionBinder.ResolveAssemblyEventHandler;
    }

    public DotMemoryUnitService(
      [NotNull] Func<int, Lifetime, IEvaluator> getEvaluator,
      [NotNull] IOutputReport outputReport,
      [NotNull] Lifetime lifetime)
    {
      if (getEvaluator == null) throw new ArgumentNullException("getEvaluator");
      if (outputReport == null) throw new ArgumentNullException("outputReport");
      myOutputReport = outputReport;
      myLifetime = lifetime;
      myGetEvaluator = getEvaluator;
    }

    /// <summary>
    /// Only checks that both versions are present. The server's own version is returned whatever
    /// the client sends.
    /// </summary>
    public Version InitialVersionHandshake(Version frameworkVersion, Version clientVersion)
    {
      if (frameworkVersion is null) throw new ArgumentNullException("frameworkVersion");
      if (clientVersion is null) throw new ArgumentNullException("clientVersion");
      myLogger.Verbose("TestStart frameworkVersion={0} clientVersion={1}", frameworkVersion, clientVersion);
      return DotMemoryUnitConstants.Version;
    }

    public void TestStart(int processId)
    {
      myLogger.Verbose("TestStart");
      HandleException(() =>
      {
        myTestLifetime = myLifetime.CreateSubLifetimeDefinition("Test");
        // The first action runs now and the second runs on termination. If the process ID is still
        // registered, Dictionary.Add throws and the caller receives a fault.
        myTestLifetime.Lifetime.AddBracket(
          () => myEvaluators.Add(processId, myGetEvaluator(processId, myTestLifetime.Lifetime)),
          () => myEvaluators.Remove(processId));
      });
    }

    public void SetDotMemoryUnitSettings(int processId, [NotNull] DotMemoryUnitSettings environment)
    {
      // This check runs outside HandleException, so a null argument is not wrapped into the Base64
      // fault format.
      if (environment == null) throw new ArgumentNullException("environment");
      HandleException(() =>
        {
          LogTestExecutionEvironment(environment);
          GetEvaluator(processId).SetTestInfo(CreateTestInfo(environment));
        });
    }

    [CanBeNull]
    public SaveWorkspaceResult TestEnd(int processId)
    {
      return HandleException(() =>
        {
          myLogger.Verbose("TestEnd");
          var result = GetEvaluator(processId).SaveIfNeeded();
          myLogger.Verbose("Saved workspace: {0}", (object)result ?? "null");
          // Only a result with a file path is reported; a null result or a null path adds nothing
          // to the output report.
          if (result?.WorkspaceFilePath != null)
            myOutputReport.AddSavedWorkspace(new KeyValuePair<string, long>(result.WorkspaceFilePath, result.WorkspaceSize));
          // Must follow the save, because terminating removes the evaluator. If SaveIfNeeded
          // throws, this step is skipped and the evaluator stays registered.
          myTestLifetime.Terminate();
          return result;
        });
    }

    [NotNull]
    private TestInfo CreateTestInfo([NotNull] DotMemoryUnitSettings dotMemoryUnitSettings)
    {
      if (dotMemoryUnitSettings == null) throw new ArgumentNullException("dotMemoryUnitSettings");
      // Without an assembly path the directory is empty. Otherwise it is the assembly's folder;
      // for example, C:\tests\A.dll gives C:\tests.
      var directoryFullPath = dotMemoryUnitSettings.TestAssemblyFullPath == null
                                ? FileSystemPath.Empty
                                : FileSystemPath.Parse(dotMemoryUnitSettings.TestAssemblyFullPath, FileSystemPathInternStrategy.INTERN).Directory;
      var currentSaveWorkspaceState = GetSaveWorkspaceStateForCurrentContext(dotMemoryUnitSettings);
      myLogger.Verbose("CurrentSaveWorkspaceState={0}", currentSaveWorkspaceState);
      return new TestInfo(dotMemoryUnitSettings.MethodScope.Name, currentSaveWorkspaceState, directoryFullPath);
    }

    private void LogTestExecutionEvironment([CanBeNull]DotMemoryUnitSettings environment)
    {
      myLogger.Verbose("SetDotMemoryUnitSettings");
      if (environment == null)
        return;

      myLogger.Verbose("Assembly settings: {0} ", environment.AssemblyScope);
      myLogger.Verbose("Type settings: {0} ", environment.TypeScope);
      myLogger.Verbose("Method settings: {0} ", environment.MethodScope);
      myLogger.Verbose("Base directory: {0} ", environment.TestAssemblyFullPath);
    }

    public KeyValuePair<string, long>? SaveWorkspace(int processId, [CanBeNull] string directoryPath)
    {
      return HandleException(() =>
      {
        myLogger.Verbose("SaveWorkspace: " + directoryPath);
        var workspaceInfo = GetEvaluator(processId).SaveWorkspace(directoryPath);
        if (!workspaceInfo.HasValue)
        {
          myLogger.Verbose("There are no snapshots");
          return null;
        }
        var value = workspaceInfo.Value;
        myLogger.Verbose("Workspace saved: " + value);
        var result = new KeyValuePair<string, long>(value.Key.FullPath, value.Value);
        myOutputReport.AddSavedWorkspace(result);
        return (KeyValuePair<string, long>?)result;
      });
    }

    /// <summary>
    /// Builds a chain: Default, then the assembly attribute, then the type attribute, then the
    /// method attribute. Each level is layered on the one before it. If either the assembly or the
    /// type scope is null, the method state sits directly on Default and no cache entry is made.
    /// </summary>
    private SaveWorkspaceState GetSaveWorkspaceStateForCurrentContext([NotNull] DotMemoryUnitSettings environment)
    {
      SaveWorkspaceState assemblyState = null;
      SaveWorkspaceState typeState = null;
      if (environment.AssemblyScope != null && environment.TypeScope != null)
      {
        assemblyState = myAssemblySettings.GetOrCreateValue(environment.AssemblyScope.Name, _ =>
          new SaveWorkspaceState(SaveWorkspaceState.Default, environment.AssemblyScope.Attribute));
        typeState = myTypeSettings.GetOrCreateValue(environment.TypeScope.Name, _ =>
          new SaveWorkspaceState(assemblyState, environment.TypeScope.Attribute));
      }
      myLogger.Verbose("GetSaveWorkspaceStateForCurrentContext:\nAssemblyState={0}\nTypeState={1}", assemblyState, typeState);
      return new SaveWorkspaceState(typeState ?? SaveWorkspaceState.Default, environment.MethodScope.Attribute);
    }

    public int GetSnapshot(int processId)
    {
      return HandleException(() =>
      {
        var snapshot = GetEvaluator(processId).GetUserSideSnaphsotId(processId);
        myLogger.Verbose("GetSnapshot: " + snapshot);
        return snapshot;
      });
    }

    public byte[] EvaluateObjectSet(int processId, byte[] data)
    {
      // The request bytes are decoded into a query array for the lambda, and the evaluator's
      // answer comes back as the returned byte array.
      return HandleException(() =>
        Serializer.Call(data, (Query[] queryLine) =>
        {
          LogVerboseQueries("EvaluateObjectSet", queryLine);
          return GetEvaluator(processId).EvaluateObjectSet(queryLine);
        }));
    }

    public byte[] EvaluateObjectSetGroupedByType(int processId, byte[] data)
    {
      return HandleException(() =>
        Serializer.Call(data, (Query[] queryLine) =>
        {
          LogVerboseQueries("EvaluateObjectSetGroupedByType", queryLine);
          return GetEvaluator(processId).EvaluateObjectSetGroupedByType(queryLine);
        }));
    }

    public byte[] EvaluateTraffic(int processId, byte[] data)
    {
      return HandleException(() =>
        Serializer.Call(data, (Query[] queryLine) =>
        {
          LogVerboseQueries("EvaluateTraffic", queryLine);
          return GetEvaluator(processId).EvaluateTraffic(queryLine);
        }));
    }

    public byte[] EvaluateTrafficGroupedByType(int processId, byte[] data)
    {
      return HandleException(() =>
        Serializer.Call(data, (Query[] queryLine) =>
        {
          LogVerboseQueries("EvaluateTrafficGroupedByType", queryLine);
          return GetEvaluator(processId).EvaluateTrafficGroupedByType(queryLine);
        }));
    }

    public void SetTestFailedOnMemoryAssert(int processId)
    {
      HandleException(() =>
      {
        myLogger.Verbose("SetTestFailedOnMemoryAssert");
        // Sets the strongest failure reason unconditionally.
        GetEvaluator(processId).TestIsFailed = SavingStrategy.IfMemoryAssertFailed;
      });
    }

    public void SetTestFailed(int processId)
    {
      HandleException(() =>
      {
        myLogger.Verbose("SetTestFailed");
        var evaluator = GetEvaluator(processId);
        // Keeps a memory-assert failure from being downgraded. If an assert fails and then the
        // test fails, the value stays IfMemoryAssertFailed.
        if (evaluator.TestIsFailed != SavingStrategy.IfMemoryAssertFailed)
          evaluator.TestIsFailed = SavingStrategy.IfTestFailed;
      });
    }

    /// <summary>
    /// Throws KeyNotFoundException before TestStart or after TestEnd for that process. Callers run
    /// inside HandleException, which turns this into a fault.
    /// </summary>
    private IEvaluator GetEvaluator(int processId)
    {
      return myEvaluators[processId];
    }

    private void HandleException(Action action)
    {
      // Adapts an action to the generic handler; the 0 is discarded.
      HandleException<int>(() =>
      {
        action();
        return 0;
      });
    }

    private T HandleException<T>(Func<T> func)
    {
      try
      {
        return func();
      }
      catch (Exception exception)
      {
        // Traffic assertion failures are expected test outcomes, so they are not logged as errors.
        // They are also sent unwrapped, while every other exception is wrapped in
        // DotMemoryUnitException.
        if (!(exception is AssertTrafficException))
          myLogger.Error(exception);
        FaultException result;
        try
        {
          var e = exception is AssertTrafficException ? exception : new DotMemoryUnitException(exception);
          byte[] bytes = Serializer.Serialize(e);
          // A fault reason is a string, so the serialized exception bytes travel as Base64 text.
          string base64 = Convert.ToBase64String(bytes);
          result = new FaultException(base64);
        }
        catch
        {
          // If serializing the exception fails, the client still gets a fault, but only with this
          // fixed message.
          result = new FaultException("Fatal error");
        }
        throw result;
      }
    }

    private void LogVerboseQueries(string title, Query[] queryLine)
    {
      // Logs the count, then each query numbered from 1.
      myLogger.Verbose("{0}: {1} queries", title, queryLine.Length);
      for (var i = 0; i < queryLine.Length; i++)
        myLogger.Verbose("{0}: {1}", i + 1, queryLine[i]);
    }
  }
}
