/*
 * Sends build requests to an external MSBuild process over a connection point and routes each
 * result back to the callback registered under the request's id. Pending callbacks sit in a
 * dictionary guarded by a lock. A result arriving on the connection removes and invokes one
 * callback, while process exit or a stop request fails every pending callback with an error result
 * and clears the dictionary. Execute wraps ExecuteAsync with a wait event for synchronous callers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.MsBuildRunner.Protocol.Connections;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.MsBuildRunner.Starter
{
  internal class MsBuildExecutor : IMsBuildExecutor
  {
    private readonly Lifetime myLifetime;
    private readonly ProcessState myProcessState;
    private readonly TimeSpan myTimoutForSyncCall;
    private readonly ExecutorToControllerTaskConnectionPoint myExecutorToControllerTaskConnectionPoint;
    private readonly ILogger myLogger;
    /// <summary>
    /// Pending callbacks keyed by request id. A second request with the same id before the result
    /// arrives overwrites the earlier callback, which is then never called.
    /// </summary>
    private readonly Dictionary<Guid, Action<IBuildResult>> myCallbacks;
    private readonly object mySyncCallbacksObject = new object();

    public MsBuildExecutor(Lifetime lifetime, string id, List<ProjectWithGlobalProperties> projectsWithGlobalProperties, IDictionary<string, string> globalProperties, ProcessState processState, TimeSpan timoutForSyncCall)
    {
      myLifetime = lifetime;
      myProcessState = processState;
      myTimoutForSyncCall = timoutForSyncCall;
      myLogger = Logger.GetLogger(GetType());
      myCallbacks = new Dictionary<Guid, Action<IBuildResult>>();

      myLogger.Verbose("id = " + id);

      myExecutorToControllerTaskConnectionPoint = new ExecutorToControllerTaskConnectionPoint(lifetime, id);

      // Results coming back from the MSBuild side are dispatched for as long as the lifetime
      // lasts.
      myExecutorToControllerTaskConnectionPoint.BuildResultSignal.Advise(lifetime, HandleBuildRequest);
      // When the exit flag changes, every pending request is failed through Stop, using the
      // recorded exit message.
      processState.HasExitedProperty.Change.Advise_NoAcknowledgement(lifetime, HandleProcessExit);
    }

    public void ExecuteAsync([NotNull] IBuildRequest request, [NotNull] Action<IBuildResult> callback)
    {
      // If the process has already exited, the caller gets an error result at once and nothing is
      // sent.
      if (myProcessState.HasExitedProperty.Value)
      {
        callback.Invoke(new SimpleBuildResult
                          {
                            ErrorMessage = myProcessState.ExitMessage,
                            Id = request.Id
                          });
        return;
      }

      myLogger.Verbose("SendRequest = {0}", request);

      // Only the two request kinds below get a registered callback. Any other request is still
      // sent, but its callback is never invoked by this class.
      switch (request)
      {
        case IProjectModelBuildRequest ipmbr:
          lock (mySyncCallbacksObject)
          {
            // The exit flag is checked again under the lock. If Stop's sweep has already run, a
            // request arriving now is answered here instead of being registered and left without a
            // reply.
            if (myProcessState.HasExitedProperty.Value)
            {
              callback.Invoke(new SimpleBuildResult
                                {
                                  ErrorMessage = myProcessState.ExitMessage,
                                  Id = request.Id
                                });
              return;
            }

            myCallbacks[ipmbr.Id] = callback;
          }

          break;
        case ISolutionBuilderBuildRequest isbbr:
          lock (mySyncCallbacksObject)
          {
            if (myProcessState.HasExitedProperty.Value)
            {
              callback.Invoke(new SimpleBuildResult
                                {
                                  ErrorMessage = myProcessState.ExitMessage,
                                  Id = request.Id
                                });
              return;
            }

            myCallbacks[isbbr.Id] = callback;
          }

          break;
      }

      // The request is sent outside the lock, after its callback is registered, so a fast reply
      // can always find it.
      myExecutorToControllerTaskConnectionPoint.Send(request);
    }

    public IBuildResult Execute(IBuildRequest request)
    {
      if (myProcessState.HasExitedProperty.Value)
      {
        return new SimpleBuildResult
                 {
                   ErrorMessage = myProcessState.ExitMessage,
                   Id = request.Id
                 };
      }

      // A stop request is not forwarded. It only fails every pending callback with "build
      // stopped", and the caller gets null.
      if (request is IStopRequest)
      {
        Stop("build stopped");
        return null;
      }

      IBuildResult buildResult = null;

      var waitEvent = new AutoResetEvent(false);
      ExecuteAsync(request, result =>
                              {
                                buildResult = result;
                                waitEvent.Set();
                              });
      // Polls every 200 ms with no overall limit. If the lifetime ends first, a failure result is
      // returned with Id left unset.
      while (!waitEvent.WaitOne(200))
      {
        if (myLifetime.IsTerminated)
        {
          return new SimpleBuildResult
                   {
                     ErrorMessage = "Timeout, solution is closed.",
                     Suceeded = false,
                   };
        }
      }

      waitEvent.Dispose();
      return buildResult;
    }

    /// <summary>
    /// Looks up the callback and removes it under the lock, then invokes it after the lock is
    /// released. An unknown id is logged and reported through Assertion.Fail.
    /// </summary>
    private void HandleBuildRequest([NotNull] IBuildResult buildRequest)
    {
      Action<IBuildResult> callback;
      lock (mySyncCallbacksObject)
      {
        if (!myCallbacks.TryGetValue(buildRequest.Id, out callback))
        {
          var message = $"Can't find callback for request id = {buildRequest.Id}";
          myLogger.Verbose(message);
          Assertion.Fail(message);
          return;
        }
        myCallbacks.Remove(buildRequest.Id);
      }

      myLogger.Verbose("Receive result: " + buildRequest);
      callback.Invoke(buildRequest);
    }

    private void HandleProcessExit()
    {
      Stop();
    }

    /// <summary>
    /// Invokes every pending callback while holding the lock. A null reason falls back to the
    /// process exit message, which may itself be null.
    /// </summary>
    private void Stop(string reason = null)
    {
      lock (mySyncCallbacksObject)
      {
        foreach (var valuePair in myCallbacks)
        {
          valuePair.Value(new SimpleBuildResult
                            {
                              ErrorMessage = reason ?? myProcessState.ExitMessage,
                              Id = valuePair.Key

                            });
        }

        myCallbacks.Clear();
      }
    }
  }
}
