/*
 * Maps alter requests to executors. At construction, each executor is filed in one of two places.
 * If a generic base class is found, it is filed under the concrete request type taken from that
 * base class. Otherwise it goes into an ordered fallback list checked with a caller-supplied
 * predicate. A lookup first tries the exact request type and then the fallback list.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Alter;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.ProjectModel;
using JetBrains.Rd;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.Alter
{
  public class AlterExecutorsRegistry<TExecutor> where TExecutor : class
  {
    protected readonly ILogger myLog;
    private readonly Func<TExecutor, IAlterRequest, bool> myIsApplicable;
    private readonly Type myKnownIsApplicable;
    private readonly Dictionary<Type, TExecutor> myExecutors = new Dictionary<Type, TExecutor>();
    private readonly List<TExecutor> myUntypedExecutors = new List<TExecutor>();

    public AlterExecutorsRegistry(IEnumerable<TExecutor> executors, Func<TExecutor, IAlterRequest, bool> isApplicable,
      Type knownIsApplicable, ILogger log)
    {
      myIsApplicable = isApplicable;
      myLog = log;
      myKnownIsApplicable = knownIsApplicable;

      foreach (var executor in executors)
        RegisterHandler(executor);
    }

    private void RegisterHandler(TExecutor executor)
    {
      // Walks only the class chain through BaseType and never the interfaces the executor
      // implements, so myKnownIsApplicable can only match a generic class definition.
      for (var type = executor.GetType(); type != null; type = type.BaseType)
      {
        if (!type.IsGenericType || type.GetGenericTypeDefinition() != myKnownIsApplicable)
          continue;

        var requestType = type.GenericTypeArguments[0];
        try
        {
          // A second executor for the same request type makes Add throw; the error is logged and
          // the first registration stays in place.
          myExecutors.Add(requestType, executor);
        }
        catch (ArgumentException)
        {
          myLog.Error(
            $"Invalid attempt to register second serializer for alter request {requestType}. There are {executor.GetType().QuoteIfNeeded()} and {myExecutors[requestType].GetType().QuoteIfNeeded()}");
        }

        // Stops at the first matching base class, so a deeper match never adds a second key for
        // the same executor.
        return;
      }

      myUntypedExecutors.Add(executor);
    }

    public TExecutor TryFindExecutor(IAlterRequest request)
    {
      // The key is the request's exact runtime type, so a subclass of a registered request type
      // misses here and falls through to the predicate list.
      if (myExecutors.TryGetValue(request.GetType(), out var executor))
        return executor;

      foreach (var untypedExecutor in myUntypedExecutors)
      {
        // Fallbacks are tried in the order the executors were supplied; the first one the
        // predicate accepts wins, and null is returned if none does.
        if (myIsApplicable(untypedExecutor, request))
          return untypedExecutor;
      }

      return null;
    }
  }
}
