/*
 * Looks up the install folders of the host product named by HostFullIdentifier among per-user
 * installed hosts and returns them to MSBuild as task items. While Execute runs, the task
 * registers itself as a log listener, so platform log events reach the build engine as errors,
 * warnings or messages. If nothing is found, it warns with the list of installed products.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript.Install;
using JetBrains.Application.Install.Installable;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.MsBuildTask.Build.Impl;
using JetBrains.Platform.SDK.Helper;
using JetBrains.Util;
using JetBrains.Util.Special;
using Microsoft.Build.Framework;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.SDK.MsBuild
{
  [PublicAPI]
  public class InstalledProductsDiscoveryTask : IInstalledProductsDiscoveryTask, ITask, ILogEventListener
  {
    [Required]
    public string HostFullIdentifier { get; set; }

    [Output]
    public ITaskItem[] Directories { get; private set; }
    public bool Execute()
    {
      using(var lifetime = Lifetime.Define())
      {
        // The listener is tied to the lifetime, so it is removed when the using block ends.
        // BuildEngine must already be set, because OnLogEvent writes to it.
        LogManager.Instance.AddOmnipresentLogger(lifetime.Lifetime, this, LoggingLevel.INFO);
        var sdkResourcesPaths = LocalPaths.CreateLocalPathsPerUser();
        var sdkDiscovery = new InstalledHostsDiscovery(sdkResourcesPaths);
        // Each matching host folder's full path becomes one output item.
        var directoryItems = sdkDiscovery.FindHostFolders(HostFullIdentifier).Select(i => CopyTaskExecutor.TryGetCreateTaskitem(i.FullPath)).ToArray();
        Directories = directoryItems;
        var isSucessful = directoryItems.Any();
        if (!isSucessful)
        {
          string message = sdkDiscovery.AllInstalledHosts()
            .AggregateString($"No installed product {HostFullIdentifier}. Available installed products: ", ", ",
              (builder, host) => builder.Append(GeneralUtil.IfNotNull(host.Host.HostInfo, i => i.FullIdentifierName) ??
                                                host.Host.PresentableName));
          BuildEngine.LogWarningEvent(new BuildWarningEventArgs(null, null, null, 0, 0, 0, 0, message, null, GetType().Name, DateTime.UtcNow));
        }
        // Returns true even when no folder is found, so the build goes on; callers must check
        // Directories for emptiness.
        return true;
      }
    }

    void ILogEventListener.OnLogEvent(LogEvent logEvent)
    {
      switch (logEvent.Level)
      {
        case LoggingLevel.ERROR:
        case LoggingLevel.FATAL:
          BuildEngine.LogErrorEvent(new BuildErrorEventArgs(null,null,null,0,0,0,0,logEvent.FullMessage,null,GetType().Name,DateTime.UtcNow));
          break;
        case LoggingLevel.WARN:
          BuildEngine.LogWarningEvent(new BuildWarningEventArgs(null,null,null,0,0,0,0,logEvent.FullMessage,null,GetType().Name,DateTime.UtcNow));
          break;
        case LoggingLevel.VERBOSE:
          BuildEngine.LogMessageEvent(new BuildMessageEventArgs(logEvent.FullMessage,null,GetType().Name,MessageImportance.Normal,DateTime.UtcNow));
          break;
        case LoggingLevel.TRACE:
          BuildEngine.LogMessageEvent(new BuildMessageEventArgs(logEvent.FullMessage,null,GetType().Name,MessageImportance.Low,DateTime.UtcNow));
          break;
        case LoggingLevel.OFF:
          break;
        // Any remaining level, such as INFO, is logged with High importance.
        default:
          BuildEngine.LogMessageEvent(new BuildMessageEventArgs(logEvent.FullMessage,null,GetType().Name,MessageImportance.High,DateTime.UtcNow));
          break;
      }
    }
    public IBuildEngine BuildEngine { get; set; }
    public ITaskHost HostObject { get; set; }
  }
}
