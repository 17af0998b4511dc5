/*
 * Runs an NUnit one-time assembly setup that builds a host description, creates an environment
 * from it without running it and waits for its Shell container before any test starts. The Create*
 * hooks feed each other in a chain (Engine, Packages, ProductInfo, Full), then RunEnvironment adds
 * mixins and publishes the environment. All state lives in statics of the non-generic base: the
 * exception trap, the scope stack, the sequential host lifetimes and the RunningEnvironment
 * property. SetUp pushes the scope, starts the host, waits for the Shell and rethrows collected
 * exceptions; TearDown pops the same scope and terminates the host lifetime.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Application.Hosting;
using JetBrains.Application.Settings.Implementation;
using JetBrains.Build;
using JetBrains.Build.Helpers.TeamCity;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.TestFramework.Application.Zones;
using JetBrains.TestFramework.Utils;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Special;
using NUnit.Framework;
using JetBrains.Application.Threading;
using static JetBrains.Application.Environment.JetHostItems;

namespace JetBrains.TestFramework
{
  /// <summary>
  /// The zone type parameter is handed to InEnvironmentZone when the full host item is built in
  /// CreateJetHostFull.
  /// </summary>
  [SuppressMessage("MelbeTra", "UnusedMember.Global")]
  public abstract class TestEnvironmentAssembly<TTestEnvironmentZone> : TestEnvironmentAssembly 
    where TTestEnvironmentZone : ITestsEnvZone
  {
    /// <summary>
    /// Defaults to IsPerformOneTimeInitialization, so overriding only that property changes this
    /// one too.
    /// </summary>
    [Obsolete("Not supported in SharedShell yet.")]
    public virtual bool IsBindingRedirectionEnabled => IsPerformOneTimeInitialization;


    /// <summary>
    /// When true, the work-dir mixin adds a "ReInit" parameter to the fake host command line.
    /// </summary>
    public virtual bool IsPerformOneTimeInitialization => false;


    public virtual bool IsRunningTestsInInternalMode => false;


    /// <summary>
    /// When true, a mixin turns async behaviour off for the host, stack-trace capture for
    /// reentrancy diagnostics is disabled, and WaitForStartedTestShell does not pump the
    /// dispatcher.
    /// </summary>
    public virtual bool IsRunningTestsWithAsyncBehaviorProhibited => false;


#pragma warning disable 618
    [OneTimeSetUp]
    public virtual void SetUp()
    {
      // The trap is created first so that exceptions logged while the host starts are collected
      // for ThrowLoggedExceptions below.
      myExceptionTrap = new TestLoggerListener();
      // Only one assembly scope may be active at a time; TearDown later checks that it pops this
      // same type.
      if (!ourScopeStack.IsEmpty())
        throw new InvalidOperationException($"TestEnvironmentAssemblyScope {GetType()} is nested into {ourScopeStack.Peek()}, which is not allowed.");
      ourScopeStack.Push(GetType());
      // Both steps run under Logger.Catch, and their collected failures are rethrown together by
      // ThrowLoggedExceptions once both steps have had their turn.
      Logger.Catch(RunEnvironment);
      Logger.Catch(WaitForStartedTestShell);
      try
      {
        ThrowLoggedExceptions();
      }
      catch (Exception e)
      {
        // Reports the fixture failure as a failed test to the build server before rethrowing, so
        // NUnit still sees it.
        TeamCityMessages.EmitFailedTest("TestEnvironmentAssembly.SetUp", "Fixture setup", "Fixture setup failed", e);
        throw;
      }
    }


    [OneTimeTearDown]
    public virtual void TearDown()
    {
      // Stack.Pop throws InvalidOperationException on an empty stack, so TearDown without a
      // matching SetUp fails here.
      if (ourScopeStack.Pop() != GetType())
        throw new InvalidOperationException($"TestShellAssemblyScope setup/teardown didn't match for scope {GetType()}.");
      // Runs under Logger.Catch so a missing environment or Shell is logged instead of stopping
      // the lifetime termination below.
      Logger.Catch(() =>
      {
        RunningEnvironment.Value.NotNull("There is no running JetEnvironment for tests to tear down.")
          .Container.GetComponent<RunningProducts>().ShellContainerComposed.Value.NotNull("Missing the Shell container.")
          .GetComponent<ISettingsChangeDispatch>().SuppressThreadDispatch();
      });
      // Terminating the current lifetime ends everything bound to it in RunEnvironment, including
      // the environment and the RunningEnvironment value.
      ourHostLifetimes.TerminateCurrent();
      // The static field is cleared before disposal, so IsPendingLoggedExceptions and
      // ThrowLoggedExceptions see null rather than a disposed listener.
      var loggerExceptionTrap = myExceptionTrap;
      myExceptionTrap = null;
      loggerExceptionTrap?.Dispose();
    }
#pragma warning restore 618


    /// <summary>
    /// First hook of the chain built in RunEnvironment; each Create* hook receives the previous
    /// stage's result, so overriding one replaces only that stage.
    /// </summary>
    protected virtual JetBrains.Application.Environment.JetHostItems.Engine CreateJetHostEngine(JetBrains.Application.Environment.JetHostItems.Empty empty)
    {
      return WindowsApplicationHost.OnWindowsNonInteractiveEngine(empty);
    }
    

    protected virtual Full CreateJetHostFull(ProductInfo info)
    {
      return WindowsApplicationHost.InEnvironmentZone<TTestEnvironmentZone>(info);
    }
    

    protected virtual Packages CreateJetHostPackages(Engine engine)
    {
      // The directory of the executing assembly, which holds this framework code, serves as the
      // binaries folder, while GetType().Assembly adds the derived fixture's own assembly.
      return WindowsApplicationHost.OnPackagesInFlatFolder(engine,
        Lazy.Of(() => new ProductBinariesDirArtifact(Assembly.GetExecutingAssembly().GetPath().Directory)),
        GetType().Assembly
      );
    }
    

    protected virtual ProductInfo CreateJetHostProductInfo(Packages packages)
    {
      return WindowsApplicationHost.Hosted(packages, TestFakeHostInfo, LogSubconfiguration.Integration);
    }
    

    /// <summary>
    /// Applied last, after every mixin is added, so an override sees the final host items.
    /// </summary>
    protected virtual Full ProcessJetHostFull(Full full) => full;


    private void RunEnvironment()
    {
      Lifetime.Using(LtItemInit =>
      {
        JetDispatcher.CurrentDispatcher.IsAsyncBehaviorAllowed.SetValue(LtItemInit, false);
      });

      // Each stage's result is passed to the next hook, NotNull rejects a null final host, and the
      // exception reporter mixin is swapped for one that suppresses reporting.
      var host = JetHost.New
        .IfNotNull(CreateJetHostEngine)
        .IfNotNull(CreateJetHostPackages)
        .IfNotNull(CreateJetHostProductInfo)
        .IfNotNull(CreateJetHostFull)
        .NotNull()
        .CustomReplace<ExceptionReporterHostMixinBase>(new SuppressExceptionReporterHostMixin());
      
      if (IsRunningTestsInInternalMode)
        host = host.CustomAdd(new OverrideInternalModeTestHostMixin());
      
      if (IsRunningTestsWithAsyncBehaviorProhibited)
        host = host.CustomAdd(new OverrideAsyncBehaviorTestHostMixin());

      // Replaces the command line taken from the process with the fake one whose base dir and
      // working directory sit in a temporary folder.
      host = host.CustomReplace<DefaultHostCommandLineFromProcessRuntimeHostMixin>(new OverrideTestEnvironmentWorkDirAndCmdlineHostMixin(IsPerformOneTimeInitialization));
      host = host.IfNotNull(ProcessJetHostFull).NotNull();
      // Next ends the previous lifetime in the sequence before opening a new one, so at most one
      // test host is alive.
      ourHostLifetimes.Next(lifetime =>
      {
        ReentracyGuardDiagnosticSettings.Instance.SetCaptureStackTraces(lifetime, !IsRunningTestsWithAsyncBehaviorProhibited);

        // The environment is created but not run; the Shell container shows up later through
        // RunningProducts, which is why SetUp waits for it.
        var result = JetEnvironment.CreateDontRun(lifetime, new JetHostParameters(host.Items.AsIList()));
        // Only holders of myReadonlyToken may write the property; the value is bound to the host
        // lifetime.
        RunningEnvironment.SetValue(lifetime, result, myReadonlyToken);
      });
    }


    protected virtual HostInfo TestFakeHostInfo => HostInfo.CreateForCurrentWave("Tests");


    /// <summary>
    /// Disallows async behaviour on the current dispatcher while the lifetime lasts and sets it
    /// back to true when the lifetime ends.
    /// </summary>
    public class OverrideAsyncBehaviorTestHostMixin : IInitAppHostMixin
    {
      void IInitAppHostMixin.InitHost(Lifetime lifetime)
      {
        lifetime.AddBracket(() => JetDispatcher.CurrentDispatcher.IsAsyncBehaviorAllowed.Value = false, () => JetDispatcher.CurrentDispatcher.IsAsyncBehaviorAllowed.Value = true);
      }


      HostInitLevels IInitAppHostMixin.Priority => HostInitLevels.UserCode;
    }
    
    
    /// <summary>
    /// Sets the static internal-mode override for the lifetime and resets it to null when the
    /// lifetime ends.
    /// </summary>
    public class OverrideInternalModeTestHostMixin : IInitAppHostMixin
    {
      void IInitAppHostMixin.InitHost(Lifetime lifetime)
      {
        lifetime.AddBracket(() => InternalModeProductZoneActivator.OverrideInternalModeOnNextStart = true, 
          () => InternalModeProductZoneActivator.OverrideInternalModeOnNextStart = null);
      }

      HostInitLevels IInitAppHostMixin.Priority => HostInitLevels.UserCode;
    }


    /// <summary>
    /// InitHost has to run before Fill, because Fill registers the command line that InitHost
    /// creates and NotNull fails while it is still null.
    /// </summary>
    public class OverrideTestEnvironmentWorkDirAndCmdlineHostMixin : IInitAppHostMixin, IHaveEnvironmentComponentsHostMixin
    {
      private IHostCommandLine myHostCommandLine;
      private readonly bool myIsPerformOneTimeInitialization;

      public OverrideTestEnvironmentWorkDirAndCmdlineHostMixin(bool isPerformOneTimeInitialization)
      {
        myIsPerformOneTimeInitialization = isPerformOneTimeInitialization;
      }

      #pragma warning disable 618
      void IHaveEnvironmentComponentsHostMixin.Fill(ComponentContainer container, EnvironmentPartCatalogSet catalogsetContainer)
      {
        container.NotNull("Container").Register(myHostCommandLine.NotNull("Couldn't make the commandline."));
      }
      #pragma warning restore 618


      void IInitAppHostMixin.InitHost(Lifetime lifetime)
      {
        // The temporary folder is tied to the lifetime, so the fake base dir and working directory
        // go away with the host.
        var pathTemp = TemporaryDirectoryCookie.CreateFolder(lifetime, null, "TestRestricted", false);
        
        // The command line's base dir points at a file that holds a warning text instead of at a
        // real directory.
        var fakeCmdlineBaseDirImitator = pathTemp / "CmdlineBaseDir.Restricted";
        fakeCmdlineBaseDirImitator.WriteAllText("Must not be used in tests.");
        myHostCommandLine = new HostCommandLine(fakeCmdlineBaseDirImitator);
        
        FileSystemPath workdirNew = null;
        string workdirOld = null;
        // On start the bracket remembers the old working directory and switches to the fake one;
        // on end it checks for stray files, restores the old directory and deletes the fake one.
        lifetime.AddBracket(() => Logger.Catch(() =>
        {
          workdirOld = Directory.GetCurrentDirectory();
          workdirNew = pathTemp / "WorkingDir.Restricted";
          workdirNew.CreateDirectory();
          Directory.SetCurrentDirectory(workdirNew.FullPath);
          (workdirNew / "Readme.txt").WriteAllText("Must not be used in tests.");
        }), () => Logger.Catch(() =>
        {
          // For example, if a test writes out.log into the current directory, unexpected holds
          // out.log and an error is logged; Readme.txt alone gives an empty list.
          var unexpected = workdirNew.GetDirectoryEntries("*").Except(workdirNew / "Readme.txt").ToList();
          if (!unexpected.IsEmpty())
            Logger.LogError("There're unexpected files in the fake workdir of the test process, {0}.", unexpected.QuoteSetIfNeeded());

          Directory.SetCurrentDirectory(workdirOld);
          workdirNew.Delete();
        }));
        
        if (myIsPerformOneTimeInitialization)
        {
          myHostCommandLine.Parameters.Add(new CommandLineParameter("ReInit"));
        }
      }


      HostInitLevels IInitAppHostMixin.Priority => HostInitLevels.UserCode;
    }
  }


  public abstract class TestEnvironmentAssembly
  {
    /// <summary>
    /// Shared by every fixture; null outside a SetUp/TearDown pair.
    /// </summary>
    [CanBeNull]
    protected static TestLoggerListener myExceptionTrap;
    /// <summary>
    /// Token that guards writes to RunningEnvironment; EnsureReadonly below rejects writers without
    /// it.
    /// </summary>
    internal static readonly StandardPreconditions.ReadonlyToken myReadonlyToken = new StandardPreconditions.ReadonlyToken("TEA");
    protected static readonly SequentialLifetimes ourHostLifetimes = new SequentialLifetimes(Lifetime.Eternal);
    protected static readonly Stack<Type> ourScopeStack = new Stack<Type>();
    [NotNull] protected internal static readonly IProperty<JetEnvironment> RunningEnvironment =
      new Property<JetEnvironment>(Lifetime.Eternal, "TestEnvironmentAssembly Running JetEnvironment").EnsureReadonly(myReadonlyToken);


    /// <summary>
    /// True only when a trap exists and holds a logged exception that is neither a
    /// TestFailureException nor a LoggerException wrapping one; a trap holding only such failures
    /// gives false.
    /// </summary>
    public static bool IsPendingLoggedExceptions()
    {
      var loggerExceptionTrap = myExceptionTrap;
      return loggerExceptionTrap != null &&
             loggerExceptionTrap.LoggedExceptions.
               Exceptions.Where(e => !(e is TestFailureException) && !(e is LoggerException se && (se.InnerException is TestFailureException))).Any();
    }
    

    public static void ThrowLoggedExceptions() => myExceptionTrap?.ThrowLoggedExceptions();
    

    /// <summary>
    /// Returns null when no trap is active.
    /// </summary>
    public static CompoundException RecycleLoggedExceptions() => myExceptionTrap?.RecycleLoggedExceptions();

    
    [NotNull]
    public static IComponentContainer WaitForStartedTestShell()
    {
      try
      {
#pragma warning disable 618
        var propShell = RunningEnvironment.Value.NotNull("There is no RunningEnvironment for tests.")
          .Container.GetComponent<RunningProducts>().ShellContainerComposed;
#pragma warning restore 618
        // When async behaviour is allowed, the dispatcher is pumped while the Shell property is
        // still null, for at most one minute.
        if (!JetDispatcher.CurrentDispatcher.IsAsyncBehaviorProhibited)
        {
          Lifetime.Using(ltWait => JetDispatcher.Run(PropertyBinding.CreateIsNull(propShell, ltWait), TimeSpan.FromMinutes(1), true));
        }

        // If the Shell is still missing after the wait, NotNull throws, and the catch below wraps
        // that exception.
        return propShell.Value.NotNull("The test Environment is running, but it has not started the Shell yet.");
      }
      catch (Exception e)
      {
        // Any failure, including a missing RunningEnvironment, is rethrown as
        // InvalidOperationException with the original message appended and the original kept as
        // inner exception.
        throw new InvalidOperationException(
          "We're starting up a shell-test base, but the Shell is not running. Either the assembly does not have the assembly setup fixture for loading the test shell, or there were exceptions which prevented it from loading. " + e.Message, e);
      }
    }
  }
}
