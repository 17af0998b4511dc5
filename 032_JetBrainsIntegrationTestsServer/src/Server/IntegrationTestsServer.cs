/*
 * Hosts a WCF service inside the running process that accepts requests to run integration tests,
 * builds each test's type and method from descriptors, runs it on the main thread or under the
 * main guard, and returns a TaskResult holding the result, performance reports and any exceptions
 * logged during the run. The constructor sets up exception capture, then opens the service on its
 * own dispatcher thread under a lifetime nested in the component's. Each RunTest call sets the
 * running-test properties on a per-call lifetime, binds the method parameters, invokes the body
 * and then runs the binding cleanup. After that lifetime ends, it pumps the dispatcher briefly and
 * gathers the exceptions. Handlers on the exception trap can capture a screenshot in remote runs
 * or take a memory snapshot with an external tool, and each handler unsubscribes itself after it
 * fires once.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.ExceptionReport;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.PerformanceTracking;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.Test.Integration.FrameworkCommon.Server;
using JetBrains.Platform.Test.Integration.FrameworkCommon.Server.Components;
using JetBrains.Threading;
using JetBrains.UI.Controls.Automation;
using JetBrains.UI.ExceptionReport;
using JetBrains.UI.Feedback.AttachmentProviders;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Tests;
using JetBrains.Util.Threading;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.IntegrationTestsServer.Server
{
  /// <summary>
  /// Registered as a shell component, so the container builds it and passes in the lifetime and
  /// services the constructor asks for. It also serves as the singleton WCF service instance.
  /// </summary>
  [ShellComponent]
  public class IntegrationTestsServer : IIntegrationTestsServer
  {
    [NotNull] private readonly IComponentContainer myComponentContainer;
    [NotNull] private readonly IThreading myInvocator;
    /// <summary>
    /// True only when the machine-level IsRemoteRun variable is exactly "True" (ordinal,
    /// case-sensitive). It selects the TCP endpoint over the named pipe and enables the screenshot
    /// handler.
    /// </summary>
    readonly bool myIsRunningInVm = string.Equals(Environment.GetEnvironmentVariable("IsRemoteRun",EnvironmentVariableTarget.Machine), "True", StringComparison.Ordinal);
    /// <summary>
    /// Assigned in Init_Exceptions. The logger gathers exceptions here, and RunTest drains them
    /// after each test.
    /// </summary>
    private ThrowsAccumulatedLoggerExceptions myExceptionTrap;
    [NotNull] private readonly MainWindowDecalInTest myMainWindowDecal;
    /// <summary>
    /// These running-test properties are set on RunTest's per-call lifetime. The screenshot handler
    /// and the interface getters read them.
    /// </summary>
    readonly Property<string> myRunningTestName = new Property<string>("RunningTest",null);
    readonly Property<MethodBase> myRunningTestMethod = new Property<MethodBase>("MyTest",null);
    /// <summary>
    /// Starts at TimeSpan.MaxValue until a test run sets a timeout.
    /// </summary>
    readonly Property<TimeSpan> myRunningTestTimeout = new Property<TimeSpan>("MyTestTimeout",TimeSpan.MaxValue);
    readonly Property<TestMethodInfo> myRunningTestMethodInfo = new Property<TestMethodInfo>("RunningTestMethodInfo",null);

    private static readonly ILogger Logger = JetBrains.Util.Logging.Logger.GetLogger<IntegrationTestsServer>();
    /// <summary>
    /// The process id as an invariant-culture string. It keys the service address, the screenshot
    /// file names and the snapshot tool's target process.
    /// </summary>
    private static readonly string ourProcessId = Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture);
    
    private static readonly RelativePath ourScreenshotsDir = (RelativePath)"JetScreenshots";
    private static readonly RelativePath ourMemSnapshotsDir = (RelativePath)"JetMemorySnapshots";
    private const string DotMemoryCltPath = @"\\snapshots.example\snapshots\dotMemoryClt\dotMemory.exe";
    /// <summary>
    /// Passed to WaitForExit in milliseconds, so 5 minutes becomes 300000.
    /// </summary>
    private static readonly TimeSpan ourDotMemoryTimeout = TimeSpan.FromMinutes(5);

    public IntegrationTestsServer(Lifetime lifetime,
      IThreading invocator,
      IWindowsHookManager windowsHookManager,
      HostInfo hostInfo,
      IComponentContainer componentContainer,
      ShellExceptionReportComponent requiredToStartAfterIt,
      ISettingsStore settingsStore,
      [CanBeNull] JetBrains.Application.StdApplicationUI.IMainWindow mainWindow = null)
    {

      myInvocator = invocator;
      myComponentContainer = componentContainer;
      
      Logger.Info("Integration tests server ctor.");

      JetBrains.Util.Logging.Logger.IsFileLoggingEnabled = true;

      lifetime.AddBracket(
        () => Logger.Verbose("Init."),
        () => Logger.Verbose("Dispose"));

      lifetime.AddDispose(myRunningTestName);
      myRunningTestName.LogChanges(lifetime, this);

      lifetime.AddRef(new ParentProcessWatchdog(lifetime));

      
      // The decal needs a window, so the optional mainWindow is asserted non-null here, although
      // the parameter defaults to null. It is created before Init_Exceptions because the trap's
      // handler writes to its state.
      myMainWindowDecal = new MainWindowDecalInTest(lifetime, JetBrains.Util.Assertion.NotNull(mainWindow), windowsHookManager);

      Init_Exceptions(lifetime);

      //Initialize UIA automation
      AutomationProviders.Initialize();

      // The service is opened on a separate dispatcher thread, so incoming calls do not depend on
      // the main UI thread's message loop.
      var communicationThreadDispatcher = JetDispatcher.CreateDispatcherThread(lifetime, "InTestServerCommThread");
      // This nested lifetime ends with the component's lifetime, and that end disposes the service
      // host registered inside RegisterService.
      var lifeCommThread = Lifetime.Define(lifetime, "InTestServerCommThread").Lifetime;

      communicationThreadDispatcher.BeginInvoke(lifeCommThread, "RegisterInTestServerComm", () =>
      {
          // Runs on the communication thread, so the synchronization context that RegisterService
          // installs belongs to that thread.
          RegisterService(lifeCommThread, this, myIsRunningInVm);
      });
    }

    MethodBase IIntegrationTestsServer.GetRunningTestMethod()
    {
      return myRunningTestMethod.Value;
    }

    string IIntegrationTestsServer.GetRunningTestName()
    {
      return myRunningTestName.Value;
    }

    public TimeSpan GetTimeoutForTest()
    {
      return myRunningTestTimeout.Value;
    }

    /// <summary>
    /// Attaches exception reporting to the logger with a strategy that submits nothing. It then
    /// creates the trap that accumulates logged exceptions for RunTest to collect, and hooks the
    /// decal, screenshot and snapshot handlers onto it.
    /// </summary>
    private void Init_Exceptions(Lifetime lifetime)
    {
      var exceptionLogProperties = new ExceptionManager(lifetime,new NullExceptionStorageLocator());
      var exceptionReporting = new ExceptionReporting(new DefaultExceptionReportService(),
        SimpleTaskExecutor.Instance,
        EmptyList<IExceptionReportDataProvider>.InstanceList,
        exceptionLogProperties,
        ________________focusLifetime: default(Lifetime?), taskHost: null,
        reportStrategy: new SubmitNothingExceptionReportStrategy()
        );
      exceptionReporting.AttachToLogger();
      lifetime.AddDispose(myExceptionTrap = new ThrowsAccumulatedLoggerExceptions());
      // Drops exceptions still held in the trap when the component's lifetime ends.
      lifetime.AddAction(() => myExceptionTrap.LoggedExceptions.Exceptions.Clear());
      // ORs in IsWithErrors so that flags already set, such as IsBusy during a run, are kept.
      myExceptionTrap.ExceptionLogged += (a, _) => { myMainWindowDecal.CurrentStateFreeThreaded.Value |= MainWindowDecalInTest.States.IsWithErrors; };

      if (myIsRunningInVm)
      {
        myExceptionTrap.ExceptionLogged += ExceptionTrap_ExceptionLogged_CaptureScreenshotInVm;
      }

      myExceptionTrap.ExceptionLogged += ExceptionTrap_ExceptionLogged_TakeMemorySnapshot;
    }

    /// <summary>
    /// Ignores memory leak exceptions, which the snapshot handler deals with. Otherwise it captures
    /// all screens once and unsubscribes. For example, with pid 1234, test "A.B", no parameters and
    /// random name "x1y2z3.tmp", the file is "InTest#1234" plus the sanitized "A.Bx1y2z3", plus
    /// ".png", placed in the temp directory's JetScreenshots folder.
    /// </summary>
    private void ExceptionTrap_ExceptionLogged_CaptureScreenshotInVm(object sender, ThrowsAccumulatedLoggerExceptions.ExceptionEventArgs args)
    {
      if (GetMemoryLeakException(args.Exception) != null)
      {
        return;
      }
      // Unsubscribing first means later errors in the same process produce no more screenshots.
      myExceptionTrap.ExceptionLogged -= ExceptionTrap_ExceptionLogged_CaptureScreenshotInVm;
      // MelbeTra disable once AssignNullToNotNullAttribute
      var testParams = IntegrationTestsServerStub.FormatParameters(myRunningTestMethodInfo.Value.Parameters);
      var screenshotName = "InTest#" + ourProcessId + IntegrationTestsServerStub.ReplaceInvalidChars(myRunningTestName.Value +
                                                                      testParams + RelativePath.Parse(Path.GetRandomFileName()).NameWithoutExtension) + ".png";
      var screenshotsDir = FileSystemPath.Parse(Path.GetTempPath()).Combine(ourScreenshotsDir);
      if (!screenshotsDir.ExistsDirectory)
      {
        screenshotsDir.CreateDirectory();
      }
      var path = screenshotsDir.Combine(screenshotName);
      ScreenshotHelper.CaptureScreenshotAllScreens(path);
    }

    /// <summary>
    /// Fires only for logged exceptions whose chain holds a MemoryLeakException, then unsubscribes
    /// so the tool runs at most once. The work runs inside Logger.Catch, so a failure to start the
    /// tool or to wait for it is logged instead of being thrown into the logging path.
    /// </summary>
    private void ExceptionTrap_ExceptionLogged_TakeMemorySnapshot(object sender, ThrowsAccumulatedLoggerExceptions.ExceptionEventArgs args)
    {
      var leakException = GetMemoryLeakException(args.Exception);
      if (leakException == null)
      {
        return;
      }
      myExceptionTrap.ExceptionLogged -= ExceptionTrap_ExceptionLogged_TakeMemorySnapshot;
      
      Logger.Catch(() =>
      {
        var snapshotsDir = FileSystemPath.Parse(Path.GetTempPath()).Combine(ourMemSnapshotsDir);
        if (!snapshotsDir.ExistsDirectory)
        {
          snapshotsDir.CreateDirectory();
        }
        // For example, this builds "--save-to=<temp>\JetMemorySnapshots get-snapshot 1234", which
        // asks the tool to snapshot this process.
        var arguments = "--save-to=" + snapshotsDir.FullPath + " get-snapshot " + ourProcessId;
        Logger.Info("Starting {0} {1}", DotMemoryCltPath, arguments);
        var processStartInfo = new ProcessStartInfo(DotMemoryCltPath, arguments);
        var process = Process.Start(processStartInfo);
        if (process == null)
        {
          Logger.Warn("{0} could not be started", DotMemoryCltPath);
          return;
        }
        // Skips the wait if the tool has already exited. On timeout it returns without tagging the
        // exception, because no snapshot was confirmed.
        if(!process.HasExited)
        {
          var finished = process.WaitForExit((int)ourDotMemoryTimeout.TotalMilliseconds);
          if (!finished)
          {
            Logger.Warn("{0} has not exited within {1} seconds", DotMemoryCltPath, (int) ourDotMemoryTimeout.TotalSeconds);
            return;
          }
        }

        Logger.Info("{0} exited with exit code {1}", DotMemoryCltPath, process.ExitCode);
        // Records the snapshot folder on the leak exception only after the tool has exited,
        // whatever its exit code.
        leakException.AddDataUnsafe("SnapshotSaved", snapshotsDir.FullPath);
      });
    }

    /// <summary>
    /// Opens the WCF host for the given singleton instance. Remote runs use net.tcp on the local
    /// DNS host name; otherwise a named pipe keyed by the process id is used. The host is disposed
    /// when lifetimeOuter ends.
    /// </summary>
    private static void RegisterService([NotNull] Lifetime lifetimeOuter, [NotNull] IIntegrationTestsServer instance, bool isRunningInVm)
    {
      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }
      
      Logger.Verbose("Opening service…");

      // WCF captures the current synchronization context when the host opens, so incoming calls
      // are dispatched through this thread's dispatcher.
      SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());

      var host = new ServiceHost(instance);
      ServiceEndpoint endpoint;
      if (isRunningInVm)
      {
        var hostName = Dns.GetHostEntry("LocalHost").HostName;
        Logger.Verbose("Using host: " + hostName);

        endpoint = host.AddServiceEndpoint(
                typeof(IIntegrationTestsServer), 
                  IntegrationTestsServerStub.CreateServiceBinding(), 
                  IntegrationTestsServerStub.GetNetTcpWcfServiceAddress(hostName, ourProcessId));
      }
      else
      {
        endpoint = host.AddServiceEndpoint(
                typeof(IIntegrationTestsServer), 
                IntegrationTestsServerStub.CreateNamedPipeBinding(), 
                IntegrationTestsServerStub.GetPipeWcfServiceAddress(ourProcessId));
      }
      var behavior = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
      // A host built from an existing instance needs Single instance mode. Fault details let the
      // test client see server-side exception information.
      behavior.InstanceContextMode = InstanceContextMode.Single;
      behavior.IncludeExceptionDetailInFaults = true;

     
      host.Open();
      lifetimeOuter.AddDispose(host);

      Logger.Verbose("Service running." + endpoint.Address);
    }

    /// <summary>
    /// Runs one test synchronously on the WCF thread and waits for it to complete. Argument checks
    /// throw before any state changes. All per-test state hangs on lifetimeDef, which the finally
    /// block terminates even when the test fails.
    /// </summary>
    TaskResult IIntegrationTestsServer.RunTest(string sTestName,
                              TestClassInfo classInfo,
                              TestMethodInfo methodInfo,
                              TestRunFlags flags,
                              TimeSpan timeoutForTest)
    {
      if (classInfo == null)
      {
        throw new ArgumentNullException("classInfo");
      }
      if (methodInfo == null)
      {
        throw new ArgumentNullException("methodInfo");
      }
      // An empty test name is rejected with ArgumentNullException, just as a null argument is.
      if (sTestName.IsEmpty())
      {
        throw new ArgumentNullException("sTestName");
      }
      
      // The directory of this assembly, used to resolve the test's type and method.
      var basedir = FileSystemPathEx.GetPath(Assembly.GetExecutingAssembly()).Directory;

      var taskResult = new TaskResult();
      var lifetimeDef = Lifetime.Define(Lifetime.Eternal);
      try
      {
      var lifetime = lifetimeDef.Lifetime;
      lifetime.AddBracket(() => Logger.Verbose("Requested to run {0} from {1}. RunPart is {2}. Basedir is {3}.",
        sTestName.QuoteIfNeeded(), classInfo, methodInfo, basedir), () => Logger.Verbose("Done with {0} from {1}. RunPart is {2}.",
          sTestName.QuoteIfNeeded(), classInfo, methodInfo));

        // Replaces any earlier decal flags with IsBusy. The end of the method then sets
        // IsWithErrors or 0.
        myMainWindowDecal.CurrentStateFreeThreaded.Value = MainWindowDecalInTest.States.IsBusy;
        myRunningTestName.SetValue(lifetime, sTestName);
        myRunningTestMethodInfo.SetValue(lifetime, methodInfo);
        myRunningTestTimeout.SetValue(lifetime, timeoutForTest);

        try
        {
          var testParams = IntegrationTestsServerStub.FormatParameters(methodInfo.Parameters);
          // Keeps the text after the first dot. "Suite.Class.Test" becomes "Class.Test" plus the
          // formatted parameters. With no dot, IndexOf returns -1 and the whole name is kept. The
          // result names a per-test log file whose listener is removed when the lifetime ends.
          var className = IntegrationTestsServerStub.ReplaceInvalidChars(sTestName.Substring(sTestName.IndexOf(".", StringComparison.Ordinal) + 1) + testParams);
          LogManager.Instance.AddOmnipresentLogger(
            lifetime, new FileLogEventListener(JetBrains.Util.Logging.Logger.GetDefaultLogFile(className), false),
            JetBrains.Util.Logging.Logger.FileLoggingLevel ?? LoggingLevel.INFO);
          
          var method = IntegrationClassHelpers.BuildMethodInfo(methodInfo, basedir);
          var type = IntegrationClassHelpers.BuildType(classInfo, basedir);
          object instance;
          try
          {
            // Instances are cached per container, so one test object can serve several runs. If
            // construction fails, the type, class info and method info are added to the
            // exception's data before it is rethrown to the handlers below.
            instance = ServerObjectCache.GetInstance(myComponentContainer).InstantiateTypeOrGetCached(type,classInfo.ConstructorParameters);
          }
          catch (Exception e)
          {
            e.Data.Add("Type", type);
            e.Data.Add("ClassInfo", classInfo);
            e.Data.Add("Description", methodInfo);
            throw;
          }
          myRunningTestMethod.SetValue(lifetime,method);
      
          // Binds parameters, runs the body and then runs cleanup, in that order, so temporarily
          // registered parameters stay available while the test runs. A cleanup task from binding
          // is created unstarted and is started here; Empty's completed task is only awaited.
          var task = myInvocator.Tasks.Run(lifetime, Scheduling.MainGuard, async () =>
          {
            var boundargs = await RunTest_BindMethodParameterValues(lifetime, method, methodInfo);
          
            var r = await RunTest_InvokeBody(lifetime, method, instance, boundargs.ParameterValues, flags);
            
            if (boundargs.CleanupTask.Status == TaskStatus.Created)
            {
              boundargs.CleanupTask.Start(TaskScheduler.Default);
            }
            await boundargs.CleanupTask;
            return r;
          }).Unwrap();
          // Blocks this communication thread, not the main thread, until the whole chain finishes.
          task.Wait();
          var result = task.Result;

          // Resets both fields first, then fills exactly one of them from the result below.
          taskResult.SetNewServerPid(0);
          taskResult.SetResponse(null);

          // Pops the performance results gathered during this run, so they are not reported again
          // with the next test. They are attached only when there are any.
          var reports = myComponentContainer.GetComponent<IPerformanceTracking>().PopResults();
          if (reports.Any())
          {
            taskResult.SetReports(reports);
          }
          // A test that returns an InTestServerId reports a new server pid in place of a response.
          if (result is InTestServerId)
          {
            taskResult.SetNewServerPid((int)result);
          }
          else
          {
            taskResult.SetResponse(result);
          }
        }
        catch (TargetInvocationException eTargetInvocation)
        {
          // Logs the inner exception of a reflection wrapper, so the trap records the test's own
          // exception.
          Logger.Error(eTargetInvocation.InnerException);
        }
        catch (Exception e)
        {
          Logger.Error(e);
        }
      }
      finally
      {
        // Ending the lifetime removes the per-test logger, the running-test values and the
        // temporary parameter container.
        lifetimeDef.Terminate();
      }

      // A few last cycles to get the last exceptions.
      JetDispatcher.Run(TimeSpan.FromSeconds(1.5));

      // Exceptions held by the shell report component are copied into the trap, so they are
      // returned together with the logged ones.
      var exceptionReportComponent = myComponentContainer.GetComponent<ShellExceptionReportComponent>();
      // Let MainWindowDecal and other non-main UI stacks know about exceptions on the UI thread 
      // without waiting for the UI thread to process dispatcher messages.
      if (exceptionReportComponent.ExceptionCount > 0)
      {
        if (exceptionReportComponent.Exceptions.Any(a => a.Exception != null))
        {
          myExceptionTrap.LoggedExceptions.Exceptions.AddRange(
            exceptionReportComponent.Exceptions.Select(a => a.Exception));
        }
      }
      // Takes the accumulated exceptions from the trap. A non-empty set is returned to the caller
      // and marks the decal with errors.
      var caughtExceptions = myExceptionTrap.RecycleLoggedExceptions();
      if (caughtExceptions.Exceptions.Count > 0)
      {
        taskResult.SetException(caughtExceptions);
      }
      myMainWindowDecal.CurrentStateFreeThreaded.Value = caughtExceptions.Exceptions.Count > 0
        ? MainWindowDecalInTest.States.IsWithErrors
        : 0;

      Logger.Verbose("{0} had {1} exceptions.", sTestName.QuoteIfNeeded(), caughtExceptions.Exceptions.Count);
      return taskResult;
    }

    /// <summary>
    /// A method with no parameters returns Empty without scheduling work. Otherwise binding runs
    /// free-threaded against the main container or, when the descriptor provides parameter
    /// components, against a temporary container chained to it.
    /// </summary>
    [NotNull]
    private async Task<BoundTestMethodParameterValues> RunTest_BindMethodParameterValues([NotNull] Lifetime lifetime, [NotNull] MethodInfo method,
      [NotNull] TestMethodInfo methodInfo)
    {
      if (method == null)
      {
        throw new ArgumentNullException("method");
      }
      if (methodInfo == null)
      {
        throw new ArgumentNullException("methodInfo");
      }

      // The check uses the reflected method's own parameters. The branch below uses the
      // descriptor's provided parameter components.
      if (method.GetParameters().IsEmpty())
      {
        return BoundTestMethodParameterValues.Empty;
      }

      var boundParamsValues = await myInvocator.Tasks.Run(lifetime, Scheduling.FreeThreaded, () =>
      {
        IComponentContainer containerForBind;
        Task cleanupTask;
        if (!methodInfo.Parameters.IsNullOrEmpty())
        {
          // Temp container that unregisters provided parameters upon clean-up.
          var defContainer = Lifetime.Define(lifetime, "TestMethodFactoryComponentContainer");

          // Cleanup is created unstarted and only terminates the temporary container's lifetime;
          // the caller starts and awaits it after the test body returns, so the parameters stay
          // registered while the test runs.
          cleanupTask = new Task(() => defContainer.Terminate());

          // Its lifetime nests in the per-test lifetime, so it ends when the test's lifetime is
          // terminated, whether or not cleanup ran. Chaining lets lookups that miss the registered
          // parameters fall back to the main container.
          var tempContainer = new ComponentContainer(defContainer.Lifetime, "ServerParametersContainer");
          DelegatingContainer.ChainTo(tempContainer, myComponentContainer);
          foreach (var p in methodInfo.Parameters)
          {
            tempContainer.Register(p);
          }
          // Compose runs after every parameter is registered, so the binding below can resolve all
          // of them.
          tempContainer.Compose();
          containerForBind = tempContainer;
        }
        else
        {
          cleanupTask = JetTaskEx.CompletedTask;
          containerForBind = myComponentContainer;
        }

        var result = SignatureResolution.BindMethodParameters(method, containerForBind);

        return new BoundTestMethodParameterValues() {ParameterValues = result, CleanupTask = cleanupTask};
      });
      return boundParamsValues;
    }

    /// <summary>
    /// Invokes the test method and turns its return value into a plain result. Non-Task values are
    /// returned as they are, Task&lt;T&gt; results are extracted without blocking, and plain Task
    /// or async-void-style results become Missing.Value.
    /// </summary>
    [NotNull]
    private async Task<object> RunTest_InvokeBody([NotNull] Lifetime lifetime, [NotNull] MethodInfo method, object instance, [NotNull] object[] paramvalues, TestRunFlags flags)
    {
      if (method == null)
      {
        throw new ArgumentNullException("method");
      }
      if (paramvalues == null)
      {
        throw new ArgumentNullException("paramvalues");
      }

      bool isMainThreadTest = (flags & TestRunFlags.RunOnMainThread) != 0;
      // Tests flagged RunOnMainThread must run on the dispatcher thread itself, and the assertion
      // below checks that; the rest run under the main guard, which need not be that thread.
      var runScheduling = isMainThreadTest ? Scheduling.MainDispatcher : Scheduling.MainGuard;

      // StartNew unwraps the async lambda's own task; awaiting it once gives the test's result,
      // which is what this method returns.
      var task = await myInvocator.Tasks.StartNew(lifetime, runScheduling, async () =>
      { 
        if(isMainThreadTest)
        { 
          myInvocator.Dispatcher.AssertAccess(); 
        }

        // Exceptions thrown by the test arrive wrapped in TargetInvocationException, which RunTest
        // unwraps when logging.
        var taskResult = method.Invoke(instance, paramvalues);
        var theTask = taskResult as Task;
        if (theTask == null)
        {
          return taskResult;
        }

        // Extract result
        // Slightly different to how Task.Result would behave. Task.Result invokes
        // Wait which blocks thread which is bad idea for main thread.
        // Extraction done asynchronously and without blocking any thread.

        var taskRes = await theTask.ContinueWith(tasked =>
        {
          // The Result property is read by reflection because T is not known at compile time. A
          // plain Task has no Result property, so it falls through to Missing.Value.
          PropertyInfo pInfoResult = tasked.GetType().GetProperty("Result", BindingFlags.Instance | BindingFlags.Public);
          if (pInfoResult != null)
          {
            var pMethod = pInfoResult.GetGetMethod(false);
            if (pMethod != null && pMethod.GetParameters().IsEmpty())
            {
              var valueResult = pInfoResult.GetValue(tasked, EmptyArray.GetInstance<object>());
              // Async methods returning plain Task can be backed by a Task<VoidTaskResult> at
              // runtime. Its Result carries no test value, so it is mapped to Missing.Value.
              if (valueResult != null && valueResult.GetType().Name == "VoidTaskResult")
              {
                valueResult = Missing.Value;
              }

              return valueResult;
            }
          }

          return Missing.Value;
        });

        // Return only result if it was Task<T> or just missing otherwise.

        return taskRes;
      });
      return task;
    }

    /// <summary>
    /// Walks the InnerException chain and returns the first MemoryLeakException. At a
    /// CompoundException it checks only that exception's direct children and stops. So
    /// CompoundException[IOException, MemoryLeakException] yields the leak, but a leak nested one
    /// level deeper inside a child yields null.
    /// </summary>
    [CanBeNull]
    private static MemoryLeakException GetMemoryLeakException(Exception exception)
    {
      for (var e = exception; e != null; e = e.InnerException)
      {
        var leakException = e as MemoryLeakException;
        if (leakException != null)
        {
          return leakException;
        }
        var aggregated = e as CompoundException;
        if (aggregated != null)
        {
          foreach (var childException in aggregated.Exceptions)
          {
            leakException = childException as MemoryLeakException;
            if (leakException != null)
            {
              return leakException;
            }
          }
          break;
        }
      }

      return null;
    }
    
    /// <summary>
    /// Pairs the bound argument array with the task that releases the temporary container once the
    /// test body has finished.
    /// </summary>
    struct BoundTestMethodParameterValues
    {
      /// <summary>
      /// Builds a new value on each access with an empty argument array and an already-completed
      /// cleanup. The caller's Created check is therefore false, and awaiting the cleanup finishes
      /// at once.
      /// </summary>
      public static BoundTestMethodParameterValues Empty
      {
        get
        {
          return new BoundTestMethodParameterValues()
          {
            ParameterValues = EmptyArray.GetInstance<object>(),
            CleanupTask = JetTaskEx.CompletedTask
          };
        }
      }

      /// <summary>
      /// Task that cleans-up attached constructor parameters.
      /// This task cannot be cancelled as it performs clean-up and must not break any consistency
      /// of used container.
      /// </summary>
      [NotNull] public Task CleanupTask;

      /// <summary>
      /// Passed unchanged to MethodInfo.Invoke as the test method's arguments.
      /// </summary>
      [NotNull] public object[] ParameterValues;
    }
  }
}
