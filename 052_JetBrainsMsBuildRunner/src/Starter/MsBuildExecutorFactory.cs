/*
 * Starts one external MSBuild process for each acquired executor and wires it to an
 * MsBuildExecutor. Acquire assembles the global properties and launches MSBuild on a task project
 * with those properties, a controller-parameter blob and OutOfProcLogger attached. It then binds
 * the process to a lifetime nested in the session lifetime: ending the lifetime kills the process,
 * and the process exiting ends the lifetime. It sends an InitRequest and records the lifetime
 * definition so that Release can stop the executor and terminate the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using JetBrains.Application;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
using JetBrains.MsBuildRunner.Protocol.Utils;
using JetBrains.Util;
using Microsoft.Build.Utilities;
using JetBrains.Util.Logging;
using JetBrains.MsBuildRunner.Runner.Common;
using JetBrains.DataFlow;

namespace JetBrains.MsBuildRunner.Starter
{
  [ShellComponent]
  public class MsBuildExecutorFactory : IMsBuildExecutorFactory
  {
    private readonly Lifetime myLifetime;
    /// <summary>
    /// Maps each executor handed out to the lifetime definition that owns its process. Acquire adds
    /// an entry and Release removes it.
    /// </summary>
    private readonly IDictionary<IMsBuildExecutor, LifetimeDefinition> myExecutorsLifetimeDefinitions;
    private readonly ILogger myLogger;

    public MsBuildExecutorFactory(Lifetime lifetime)
    {
      myLogger = JetBrains.Util.Logging.Logger.GetLogger(GetType());

      myLifetime = lifetime;
      myExecutorsLifetimeDefinitions = new Dictionary<IMsBuildExecutor, LifetimeDefinition>();
    }

    public IMsBuildExecutor Acquire(IMsBuildExecutorAcquiringContext acquiringContext)
    {
      var context = GetContext(acquiringContext);

      var globalProperties = new Dictionary<string, string>();

      // Setting BuildProjectReferences to False stops MSBuild from building referenced projects
      // itself.
      globalProperties["BuildProjectReferences"] = "False";
      globalProperties["Configuration"] = context.ActiveConfigurationName;
      globalProperties["Platform"] = context.ActivePlatformName;
      globalProperties["AlwaysCompileMarkupFilesInSeparateDomain"] = "True";
      globalProperties["SolutionExt"] = acquiringContext.SolutionExt; 
      globalProperties["SolutionName"] = acquiringContext.SolutionName;
      globalProperties["SolutionFileName"] = acquiringContext.SolutionFileName;
      globalProperties["SolutionPath"] = acquiringContext.SolutionPath;

      globalProperties["BuildingByMelbeTra"] = "True";
      globalProperties["BuildingInsideVisualStudio"] = "True";
      globalProperties["BuildInParallel"] = "True";

      // Additional properties are applied after the defaults above, so they can override any of
      // them. SolutionDir is set afterwards and always wins.
      foreach (var additionalGlobalProperty in acquiringContext.AdditionalGlobalProperties)
        globalProperties[additionalGlobalProperty.Key] = additionalGlobalProperty.Value;

      var solutionDir = acquiringContext.SolutionDir;
      // Guarantees a trailing backslash, so "C:\Sln" becomes "C:\Sln\". An empty directory gives
      // '\0' from LastOrDefault and becomes "\". A null directory throws.
      if (solutionDir.LastOrDefault() != '\\')
        solutionDir += '\\';

      globalProperties["SolutionDir"] = solutionDir;

      var processStartInfo = GetProcessStartInfo(context, globalProperties);
      myLogger.Verbose("processStartInfo arguments: {0}", processStartInfo.Arguments);
      // EnableRaisingEvents is required for the Exited handler below to fire.
      var processMainNode = new Process {StartInfo = processStartInfo, EnableRaisingEvents = true};
      var consoleMessageCallback = acquiringContext.ConsoleMessageCallback;
      // Logs each output line and also passes it to the console callback when one was supplied.
      Action<string> FSubmitEvent =
        (o) =>
          {
            myLogger.Verbose(o);
            if (consoleMessageCallback != null)
              consoleMessageCallback(o);
          };

      // Process.Start returns false when no new process was started.
      if (!processMainNode.Start())
      {
        throw new InvalidOperationException("Unexpected process reuse.");
      }

      // Empty lines are skipped. Null data marks the end of the stream.
      processMainNode.OutputDataReceived += (sender, args) =>
                                              {
                                                if (string.IsNullOrEmpty(args.Data))
                                                  return;

                                                FSubmitEvent(string.Format("StdOut {0}", args.Data));
                                              };
      processMainNode.BeginOutputReadLine();

      
      // Nested in the session lifetime, so ending the session also ends this process's lifetime.
      var lifetimeDefinition = JetBrains.DataFlow.Lifetimes.Define(acquiringContext.SessionLifetime, "ExternalMsBuildLogger");

      //for this process processMainNode.HasExited have delay at set value to true, so we need this property 
      var processState = new ProcessState(lifetimeDefinition.Lifetime);

      // Once the stream ends the process may already report itself as exited. The exit code is
      // then recorded as the exit message before the Exited handler runs.
      processMainNode.ErrorDataReceived += (sender, args) =>
                                             {
                                               if (processMainNode.HasExited)
                                               {
                                                 var message = string.Format("Process exited with code {0}", processMainNode.ExitCode);
                                                 processState.MarkStateAsExited(message);
                                               }

                                               if (string.IsNullOrEmpty(args.Data))
                                                 return;

                                               FSubmitEvent(string.Format("StdErr {0}", args.Data));
                                             };
      processMainNode.BeginErrorReadLine();

      // Killing is attempted whenever the lifetime ends. Exceptions are swallowed because the
      // process may already be gone.
      lifetimeDefinition.Lifetime.AddAction(() =>
                                              {
                                                try
                                                {
                                                  processMainNode.Kill();
                                                }
                                                catch (Exception)
                                                {
                                                  // ignore
                                                }
                                              });

      // Passes a null message so that an exit-code message already recorded from the error stream
      // is kept. Terminating the lifetime also runs the kill action above.
      processMainNode.Exited += (sender, args) =>
                                  {
                                    processState.MarkStateAsExited(null);
                                    lifetimeDefinition.Terminate();
                                  };
      // The process may have exited before the Exited handler was attached.
      if (processMainNode.HasExited)
      {
        processState.MarkStateAsExited(null);
        lifetimeDefinition.Terminate();
      }


      // If the process has already exited, this executor answers every request at once with the
      // exit message.
      var executor = new MsBuildExecutor(lifetimeDefinition.Lifetime, context.BaseId, context.ProjectsWithGlobalProperties, globalProperties, processState, acquiringContext.TimoutForSyncCall);
      var initRequest = new InitRequest
                          {
                            ProjectsWithGlobalProperties = context.ProjectsWithGlobalProperties,
                            ToolsVersion = acquiringContext.ToolsVersion,
                            TimeoutForFinishProjectEvents = 300
                          };
      // The init request carries the same global properties as the command line, plus the solution
      // configuration contents when those are not blank.
      globalProperties.ForEach(x => initRequest.GlobalProperties[x.Key] = x.Value);
      if (!string.IsNullOrWhiteSpace(acquiringContext.ProjectCollectionActiveConfigurationStr))
      {
        initRequest.GlobalProperties["CurrentSolutionConfigurationContents"] = acquiringContext.ProjectCollectionActiveConfigurationStr;
      }

      // The init result is discarded. The callback is only there because ExecuteAsync requires
      // one.
      executor.ExecuteAsync(initRequest, result => { });

      myExecutorsLifetimeDefinitions[executor] = lifetimeDefinition;
      return executor;
    }

    /// <summary>
    /// For an MsBuildExecutor, the stop request fails its pending callbacks with "build stopped"
    /// without sending anything. Terminating the lifetime then kills the process. An executor that
    /// is not in the map is only logged.
    /// </summary>
    public void Release(IMsBuildExecutor executor)
    {
      var request = new StopRequest();
      executor.Execute(request);

      LifetimeDefinition lifetimeDefinition;
      if (myExecutorsLifetimeDefinitions.TryGetValue(executor, out lifetimeDefinition))
      {
        myExecutorsLifetimeDefinitions.Remove(executor);

        lifetimeDefinition.Terminate();
        return;
      }

      myLogger.Verbose("Can't release build executor. It could be finished before");
    }

    /// <summary>
    /// Each call produces a new base id, so the logger and controller of every process get their
    /// own channel id.
    /// </summary>
    private MsBuildExecutorContext GetContext(IMsBuildExecutorAcquiringContext acquiringContext)
    {
      string baseId = Guid.NewGuid().ToString();
      string msBuildPath = acquiringContext.MsBuildPath;
      string fakeProjectPath = TaskProjectUtil.GetTaskProjectPath(typeof(ControllerTask), "Params");
      string activeSolutionConfigurationName = acquiringContext.SolutionConfigurationName;
      string activeSolutionPlatformName = acquiringContext.SolutionPlatformName;
      int parallelProcessesCount = acquiringContext.ParallelProcessesCount;

      var context = new MsBuildExecutorContext(
        baseId,
        msBuildPath,
        fakeProjectPath,
        activeSolutionConfigurationName,
        activeSolutionPlatformName,
        parallelProcessesCount,
        acquiringContext.ProjectsWithGlobalProperties.ToList(),
        acquiringContext.EnableLogging,
        acquiringContext.ApplicableImportance,
        acquiringContext.MsBuilderRunnerType,
        acquiringContext.UseOldBuildStorage
        );

      return context;
    }

    /// <summary>
    /// Redirecting output requires UseShellExecute to be false.
    /// </summary>
    private ProcessStartInfo GetProcessStartInfo(MsBuildExecutorContext context, Dictionary<string, string> globalProperties)
    {
      var processStartInfo = new ProcessStartInfo
                               {
                                 RedirectStandardError = true,
                                 RedirectStandardOutput = true,
                                 UseShellExecute = false,
                                 CreateNoWindow = true
                               };

      string commandLineArguments = GetCommandLineArguments(context, globalProperties);
      processStartInfo.Arguments = commandLineArguments;
      processStartInfo.FileName = context.MsBuildPath;
      return processStartInfo;
    }

    private string GetCommandLineArguments(MsBuildExecutorContext context, Dictionary<string, string> globalProperties)
    {
      var cmd = new CommandLineBuilder();

      // The task project comes first, followed by one /p: switch per global property in the form
      // Key=Value. CommandLineBuilder quotes a switch value when it needs it.
      cmd.AppendFileNameIfNotNull(context.FakeProjectPath);

      foreach (var pair in globalProperties)
        cmd.AppendSwitchIfNotNull("/p:", string.Format("{0}={1}", pair.Key, pair.Value));

      // nodeReuse keeps MSBuild worker nodes alive after the build. maxcpucount sets how many
      // nodes build in parallel.
      cmd.AppendSwitchIfNotNull("/nodeReuse:", "True");
      cmd.AppendSwitchIfNotNull("/maxcpucount:", context.ParallelProcessesCount.ToString());

      var args = new ContollerTaskParams
                   {
                     BaseId = context.BaseId,
                     EnableLogging = context.EnableLogging,
                     UseOldBuildStorage = context.UseOldBuildStorage
                   };
      string serializedArgs = args.Serialize();
      // Serialized controller-task parameters travel as an ordinary global property named Params.
      // MSBuild splits /p: values at commas where no quotes reach it, so they go escaped.
      cmd.AppendSwitchIfNotNull("/p:", "Params=" + serializedArgs.Replace(",", "%2C"));

      string loggerString = GetLoggerString(context);
      // Quoted where needed like a file name, but its backslashes kept: a file name's become slashes
      // on this OS.
      cmd.AppendSwitchIfNotNull(string.Empty, loggerString);

      return cmd.ToString();
    }

    /// <summary>
    /// Uses MSBuild's logger syntax: type name, comma, assembly path, then a semicolon before the
    /// parameters. OutOfProcLogger receives the text after the semicolon as its Parameters.
    /// </summary>
    private static string GetLoggerString(MsBuildExecutorContext context)
    {
      var loggerType = typeof (OutOfProcLogger);
      var currentAssembly = Assembly.GetExecutingAssembly();
      var assemblyLocation = currentAssembly.GetPath().FullPath;
      var args = new OutOfProcLoggerParams
                   {
                     BaseId = context.BaseId,
                     ApplicableImportance = context.ApplicableImportance,
                     MsBuilderRunnerType = context.MsBuilderRunnerType
                   };
      var serializedArgs = args.Serialize(); 
      return string.Format("/logger:{0},{1};{2}", loggerType.FullName, assemblyLocation, serializedArgs.QuoteIfNeeded());
    }
  }
}
