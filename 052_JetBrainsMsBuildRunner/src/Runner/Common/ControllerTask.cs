/*
 * An MSBuild task that relays build events from task loggers into an event store while a message
 * processor runs against the build engine. MSBuild sets Params before Execute runs. Execute then
 * parses Params, turns on file logging if asked, and opens a listener and a connection point keyed
 * by the base id. It starts the background task for stored args and then runs the processor.
 * Errors from the event callback and the background task go into one shared holder, which is also
 * passed to the processor. Everything bound to the single lifetime is released when Execute ends,
 * whether it returns or throws.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.MsBuildRunner.Protocol.Connections;
using JetBrains.MsBuildRunner.Protocol.Utils;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Utilities;
using Logger = JetBrains.Util.Logging.Logger;

namespace JetBrains.MsBuildRunner.Runner.Common
{
    public class ControllerTask : Task
    {
        // MelbeTra disable UnusedMember.Global
        [UsedImplicitly]
        public string Params { get; set; } // used by MSBuild via reflection

        // MelbeTra disable once MemberCanBePrivate.Global
        public const string PROPERTY_NAME = "Params";

        private readonly ILogger myLogger;
        private TaskLoggerMessageListener myTaskLoggerMessageListener;
        private ControllerToExecutorTaskConnectionPoint myControllerToExecutorTaskConnectionPoint;
        private FileLogEventListener myFileLogEventListener;

        readonly BuildEventStorage myBuildEventStorage;
        readonly BuildEventStorage2 myBuildEventStorage2;

        /// <summary>
        /// Lifetime that owns the listener, the connection point and the file logger; Execute ends
        /// it in its finally block.
        /// </summary>
        readonly Lifetime myLifetime;
        readonly LifetimeDefinition myLifetimeDefinition;
        /// <summary>
        /// Built but not started in the constructor; Execute starts it after the connection point.
        /// </summary>
        readonly System.Threading.Tasks.Task myTaskForArgs;

        readonly RunnerExceptionHolder myRunnerExceptionHolder;


        public ControllerTask()
        {
            myLogger = Logger.GetLogger(GetType());
            // Child of the eternal lifetime, so it ends only when Execute terminates it.
            var controllerTaskLifetimeDefinition = JetBrains.DataFlow.Lifetimes.Define(EternalLifetime.Instance, "ExternalMsBuildLogger");
            controllerTaskLifetimeDefinition.Lifetime.AddAction(() => {});

            myBuildEventStorage = new BuildEventStorage();
            myBuildEventStorage2 = new BuildEventStorage2();

            myRunnerExceptionHolder = new RunnerExceptionHolder();

            // When started, the outer task only schedules ProceedArgs on the thread pool and
            // returns, so it completes without waiting for that work.
            myTaskForArgs = new System.Threading.Tasks.Task(() =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(myBuildEventStorage2.ProceedArgs)
                   .ContinueWith(t =>
                    {
                        myLogger.Verbose("TASK DEAD: {0} {1} {2} {3}", t.IsCanceled, t.IsCompleted, t.IsFaulted, t.Exception);
                        // A faulted task stores its AggregateException in the holder; the generic
                        // message is a fallback if Exception is null.
                        if (t.IsFaulted)
                              myRunnerExceptionHolder.SetException((Exception) t.Exception ??
                                                                   new ArgumentException(
                                                                       "msbuild task is dead with unknown exception. please run build again."));

                    });
                    
            });

            myLifetimeDefinition = controllerTaskLifetimeDefinition;
            myLifetime = controllerTaskLifetimeDefinition.Lifetime;
        }
        
        public override bool Execute()
        {
            try
            {
                // Null deserialization result becomes an ArgumentException that quotes the raw
                // Params; the finally block still terminates the lifetime.
                var actualParams = SerializationUtil.Deserialize<ContollerTaskParams>(Params);
                if (actualParams == null)
                {
                    string message = $"Can't deserialize params: {Params}";
                    throw new ArgumentException(message);
                }

                // Done before the verbose calls below so that they also reach the file log.
                if (actualParams.EnableLogging)
                    InstallLogger();

                myLogger.Verbose(Params);
                myLogger.Verbose(actualParams.ToString());
                myLogger.Verbose("Processors are nice");

                Action<IBuildEventArgsInfo> buildEventArgsInfoReceived = buildEventArgsInfo =>
                {
                    try
                    {
                        myLogger.Verbose("receive event args in process {0}: {1}", Process.GetCurrentProcess().SessionId, buildEventArgsInfo);
                        // UseOldBuildStorage chooses which storage gets events. Exceptions are
                        // caught and stored in the holder rather than thrown back into the
                        // listener.
                        if ( actualParams.UseOldBuildStorage )
                            myBuildEventStorage.AddEvent(buildEventArgsInfo);
                        else
                            myBuildEventStorage2.AddEvent(buildEventArgsInfo);
                    }
                    catch(Exception x)
                    {
                        myRunnerExceptionHolder.SetException(x);
                    }
                };

                myTaskLoggerMessageListener = new TaskLoggerMessageListener(
                    myLifetime, (int)PortArea.TaskToController, actualParams.BaseId, buildEventArgsInfoReceived, myLogger);

                myControllerToExecutorTaskConnectionPoint = new ControllerToExecutorTaskConnectionPoint(
                    myLifetime, actualParams.BaseId);

                // Both storages are passed in, so the processor sees whichever one the callback
                // fills.
                var builder = new ControllerTaskMessageProcessor2(
                    myLifetime, BuildEngine3, 
                    myBuildEventStorage, myBuildEventStorage2, 
                    myControllerToExecutorTaskConnectionPoint, 
                    myRunnerExceptionHolder,
                    myLogger);

                myLogger.Verbose("before sleep");

                // The connection point and the args task start only after every listener and the
                // processor exist.
                myControllerToExecutorTaskConnectionPoint.Start();
                myTaskForArgs.Start();
                
                builder.ProcessMessages();

                myLogger.Verbose("after sleep");

                return true;
            }
            finally
            {
                // Runs on success and on exception, releasing everything registered with
                // myLifetime.
                myLifetimeDefinition.Terminate();
            }
        }

        /// <summary>
        /// Returns the new instance, or logs and throws if the created object is not a T.
        /// </summary>
        private T CreateInstance<T>(Type typeName) where T : class
        {
            var instance = Activator.CreateInstance(typeName) as T;
            if (instance == null)
            {
                var message = string.Format("Can't create {0} from type {1}", typeof (T).FullName, typeName.FullName);
                myLogger.Verbose(message);
                throw new ArgumentException(message);
            }
            return instance;
        }


        private void InstallLogger()
        {
            // UTC timestamp down to ten-thousandths of a second, so each session gets its own file
            // name.
            var time = DateTime.UtcNow.ToString("yyyy_M_dd_hh_HH_mm_ss_ffff");
            var fileNameWithSessionDate = string.Format("MSBuildForMelbeTra_{0}.log", time);
            var path = Logger.LogFolderPath.Combine(@"SolutionBuilder").Combine(fileNameWithSessionDate);
            myFileLogEventListener = new FileLogEventListener(path);

            // Registered under myLifetime, so the file logger is removed when Execute terminates
            // the lifetime.
            LogManager.Instance.AddOmnipresentLogger(myLifetime, myFileLogEventListener, LoggingLevel.VERBOSE);
        }
    }
}
