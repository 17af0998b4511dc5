/*
 * Turns either an XML configuration file or parsed command-line options into a
 * ProfileConfiguration for the profiler host. The command path runs in a fixed order. It rejects
 * runtime and profiling-type pairs that cannot work when not on Windows, then sets host parameters
 * and optional core options. Next it maps the profile-type options to a timeline or performance
 * info object through the static Build/To helpers. Last it attaches either a launch argument or an
 * attach argument; the attach case asks a short-lived host which processes can be attached to.
 * Failures come out as plain Exceptions with readable messages, except an unknown PID, which is
 * reported through the logger first.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Lifetimes;
using JetBrains.Profiler;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.HostParameters;
using JetBrains.Profiler.Configuration.Info;
using JetBrains.Profiler.Configuration.Options;
using JetBrains.Profiler.Factories;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Launcher;
using JetBrains.Profiler.Windows;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.HostParameters;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Profiler.Windows.Options;
using JetBrains.Util;
using AttachArgument = JetBrains.Profiler.Windows.Argument.AttachArgument;


namespace JetBrains.dotTrace.ConsoleProfiler.ShellComponents
{
  [ShellComponent]
  public class ConfigurationBuilder
  {
    /// <summary>
    /// Used only to report an attach target that cannot be found.
    /// </summary>
    private readonly ILogger myLogger;
    /// <summary>
    /// Reads XML configurations and creates the short-lived host that lists attachable processes.
    /// </summary>
    private readonly IHostManager myHostManager;

    public ConfigurationBuilder(ILogger logger, IHostManager hostManager)
    {
      myLogger = logger;
      myHostManager = hostManager;
    }

    /// <summary>
    /// Reads the whole file into memory and parses it, then lets ProfileConfiguration fill itself
    /// from the root element. The cast of the host manager to IHostXmlResurrector throws if the
    /// injected manager does not implement that interface.
    /// </summary>
    public ProfileConfiguration BuildConfigurationFromXml([NotNull] FileSystemPath configFilename)
    {
      try
      {
        var configBytes = configFilename.ReadAllBytes();
        var document = new XmlDocument();
        // With no resolver, XmlDocument does not try to load external DTDs or entities referenced
        // by the file.
        document.XmlResolver = null;
        using(var memoryStream = new MemoryStream(configBytes))
          document.Load(memoryStream);

        var configuration = new ProfileConfiguration();
        configuration.ReadFromXml((IHostXmlResurrector) myHostManager, document.DocumentElement);
        return configuration;
      }
      catch (FactoryNotFoundException e)
      {
        // An XML file naming a profiling type with no registered factory lands here; timeline gets
        // its own message, and any other type name is echoed back.
        if (e.TypeName == nameof(TimelineInfo))
          throw new Exception("Timeline profiling type is not supported");

        throw new Exception($"{e.TypeName} is not supported");
      }
      catch (XmlException e)
      {
        // The XmlException is kept as the inner exception, so its position details survive.
        throw new Exception("Invalid config file format:", e);
      }
    }

    public ProfileConfiguration BuildConfigurationFromCommands(IDefaultModeCommand commandLineModeOptions)
    {
      // These checks run only when not on Windows. On Windows both pairs fall through and are
      // handed to the profiler as they are.
      if (!PlatformUtil.IsRunningUnderWindows)
      {
        var unsupportedByMonoProfilingType = commandLineModeOptions.Runtime == ProfileRuntime.Mono && commandLineModeOptions.ProfileTypeOption.Type == ProfileType.Sampling;
        if (unsupportedByMonoProfilingType)
        {
          throw new Exception($"Unable to start profiling: {ProfileType.Sampling} profiling type is not applicable to a {ProfileRuntime.Mono} application. Use {ProfileType.Timeline} profiling type instead.");
        }
        
        var unsupportedByCoreProfilingType = commandLineModeOptions.Runtime == ProfileRuntime.NetCore && commandLineModeOptions.ProfileTypeOption.Type == ProfileType.Timeline;
        if(unsupportedByCoreProfilingType)
        {
          throw new Exception($"Unable to start profiling: {ProfileType.Timeline} profiling type is not applicable to a {ProfileRuntime.NetCore} application. Use {ProfileType.Sampling} profiling type instead.");
        }
      }

      // The console run must never prompt, so elevation is neither requested nor shown as a
      // dialog.
      LocalHostParameters hostParameters = new LocalHostParameters
      {
        CanShowElevationDialog = false,
        RequestedElevationLevel = RequestedElevationLevel.None
      };
      
      // Stays null unless core options were given on the command line or API control was asked
      // for, and null is passed on as is.
      CoreOptions coreOptions = null;
      
      if (commandLineModeOptions.CoreOptions != null)
      {
        coreOptions = new CoreOptions
        {
          CoreConfiguration = commandLineModeOptions.CoreOptions.Configuration.ToEnum<CoreConfiguration>(),
          CoreDebug = commandLineModeOptions.CoreOptions.Debug.ToEnum<CoreDebug>(),
          CoreLogMask = commandLineModeOptions.CoreOptions.LogMask.ToEnumNullable<CoreLogMask>(),
          CoreRegistration = commandLineModeOptions.CoreOptions.Registration.ToEnum<CoreRegistration>(),
          RegistryFreeInstructionSet = commandLineModeOptions.CoreOptions.RegistrationInstructionSet.ToEnum<InstructionSet>()
        };
      }
      // API mode needs programmatic control. It is set on the user's core options if there are
      // any; otherwise a core options object is created with only that field set.
      if (commandLineModeOptions.UseApi)
      {
        if (coreOptions == null)
        {
          coreOptions = new CoreOptions
          {
            ControlKind = ControlKind.Programmatic
          };
        }
        else
        {
          coreOptions.ControlKind = ControlKind.Programmatic;
        }
      }

      // Measurement starts at once, because both info builders set StartImmediately to true.
      var profileConfiguration = new ProfileConfiguration
      {
        HostParameters = hostParameters,
        Info = BuildInfo(commandLineModeOptions.ProfileTypeOption),
        HostOptions = new HostOptions
        {
          EtwHostMode = Etw.EtwControllerApi.HostLaunchMode.ChildProcess,
          UseEtwHostShadowCopy = true
        },
        CoreOptions = coreOptions
      };

      if (commandLineModeOptions is IStandaloneCommand standaloneCommand)
      {
        ProcessFilterArgument[] processFilters = null;
        // A mask becomes a single Include filter. Because ProfileChildProcesses follows from the
        // filter being set, giving a mask also switches on child-process profiling.
        if (standaloneCommand.ProfileProcessesMask != null)
        {
          processFilters = new[]
          {
            new ProcessFilterArgument
            {
              ProcessNameFilter = standaloneCommand.ProfileProcessesMask,
              Type = FilterType.Include
            }
          };
        }

        profileConfiguration.Argument = new StandaloneArgument
        {
          FileName = standaloneCommand.Application.FullPath,
          Arguments = standaloneCommand.Arguments,
          WorkingDirectory = standaloneCommand.WorkingDirectory?.FullPath,
          Scope = new ScopeArgument
          {
            ProcessFilters = processFilters
          },
          ProfileChildProcesses = processFilters != null
        };
      }
      else if (commandLineModeOptions is IAttachCommand attachCommand)
      {
        var pid = attachCommand.Pid;

        // The host exists only inside the lambda's lifetime. ToList makes one list, which is
        // searched for the PID and, on failure, printed in full.
        var processes = Lifetime.Using(lifetime => HostUtil.CreateHost(hostParameters, lifetime, myHostManager).GetProcessesToAttach()).ToList();

        var processInfo = processes.FirstOrDefault(p => p.ProcessId == pid);
        if (processInfo == null)
        {
          myLogger.ErrorOuterWorld("Unable to find the process with the PID {0}: Maybe it is not a .NET/.NET Core 3.0+ process or administrative rights are required to attach to this process.", pid);
          myLogger.ErrorOuterWorld("Currently running processes:");
          foreach (var p in processes)
          {
            myLogger.ErrorOuterWorld($"{p.ProcessId} - {p.Name} - {p.Executable}\n");
          }
          
          // The problem and the process list are already logged, so this exception type tells the
          // caller there is nothing more to print.
          throw new NoConsoleOutputException();
        }

        // Runtimes are sorted by type first, and the highest version within the first type wins.
        // For example, two runtimes of one type with versions 3.1 and 6.0 give 6.0. First throws
        // if the process lists no runtimes.
        var runtime = processInfo.Runtimes.OrderBy(x => x.Type).ThenByDescending(x => x.Version).First();
        profileConfiguration.Argument = new AttachArgument
        {
          ProcessId = attachCommand.Pid,
          RuntimeType = runtime.Type,
          RuntimeVersion = runtime.Version
        };
      }
      else
      {
        throw new Exception("Invalid command line");
      }


      return profileConfiguration;
    }

    /// <summary>
    /// Picks the info kind from the options' runtime type; an options type matching neither case
    /// throws.
    /// </summary>
    private static IInfo BuildInfo(IProfileTypeOptions profileType)
    {
      switch (profileType)
      {
        case TimelineProfileTypeOptions timelineProfileTypeOptions:
          return BuildTimelineInfo(timelineProfileTypeOptions);
        case PerformanceProfileTypeOptions performanceProfileTypeOptions:
          return BuildPerformanceInfo(performanceProfileTypeOptions);

        default: throw new ArgumentOutOfRangeException(nameof(profileType), profileType, null);
      }
    }
    
    /// <summary>
    /// Only the three performance types map to a value; Timeline or any other value throws here.
    /// </summary>
    private static MeasureType ToMeasureType(ProfileType measureTypeType)
    {
      switch (measureTypeType)
      {
        case ProfileType.Sampling: return MeasureType.Sampling;
        case ProfileType.Tracing: return MeasureType.Tracing;
        case ProfileType.LineByLine: return MeasureType.LineByLine;
        default: throw new ArgumentOutOfRangeException(nameof(measureTypeType), measureTypeType, null);
      }
    }

    private static TimelineInfo BuildTimelineInfo(TimelineProfileTypeOptions timelineProfileTypeOptions)
    {
      return new TimelineInfo
      {
        StartImmediately = true,
        EnableNativeAllocations = timelineProfileTypeOptions.CollectNativeAllocations,
        EnableTpl = !timelineProfileTypeOptions.DisableTpl
      };
    }

    private static PerformanceInfo BuildPerformanceInfo(PerformanceProfileTypeOptions measureType)
    {
      return new PerformanceInfo
      {
        StartImmediately = true,
        MeasureType = ToMeasureType(measureType.Type),
        MeterKind = ToMeterKind(measureType.TimeMeasurement),
        UseStackWalkAsyncOnUnixBeforeNetCore31 = IsAsyncStackWalkAllowed(measureType)
      };
    }
    
    /// <summary>
    /// Only sampling options carry this switch; tracing and line-by-line always give false.
    /// </summary>
    private static bool IsAsyncStackWalkAllowed(PerformanceProfileTypeOptions measureType)
    {
      var samplingProfileType = measureType as SamplingProfileTypeOptions;
      return samplingProfileType?.AllowAsyncStackWalk ?? false;
    }

    /// <summary>
    /// Maps each time-measurement choice to its meter kind, and throws on any value outside the
    /// four.
    /// </summary>
    private static MeterKind ToMeterKind(PerformanceTimeMeasurement measureTypeTimeMeasurement)
    {
      switch (measureTypeTimeMeasurement)
      {
        case PerformanceTimeMeasurement.CpuInstruction: return MeterKind.Cpu;
        case PerformanceTimeMeasurement.ThreadTime: return MeterKind.Thread;
        case PerformanceTimeMeasurement.PerformanceCounter: return MeterKind.High;
        case PerformanceTimeMeasurement.ThreadCycleTime: return MeterKind.CpuCycle;
        default: throw new ArgumentOutOfRangeException(nameof(measureTypeTimeMeasurement), measureTypeTimeMeasurement, null);
      }
    }
  }
}
