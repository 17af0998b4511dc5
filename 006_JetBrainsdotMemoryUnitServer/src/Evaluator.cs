using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Collections;
using JetBrains.Common.Util;
using JetBrains.Common.Util.DataPipes;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Model.Comparison;
using JetBrains.dotMemory.Model.Interface.Comparison;
using JetBrains.dotMemory.Model.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface.Queries;
using JetBrains.dotMemory.Model.Interface.Snapshot;
using JetBrains.dotMemory.Model.Interface.Traffic;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.dotMemory.Shellless.Utils;
using JetBrains.dotMemory.Shellless.Workspace;
using JetBrains.dotMemoryUnit.ByTypeGrouping;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.dotMemoryUnit.Server.Model.Interface;
using JetBrains.dotMemoryUnit.Server.Model;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util.DataStructures;
using JetBrains.Util.Logging;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server
{
  internal partial class Evaluator : IEvaluator, ISnapshotConsumer
  {
    // MelbeTra disable once InconsistentNaming
    private static readonly FileSystemPath ourTempDirectoryPath = FileSystemDefinition.GetTempPath() / "dotMemoryUnitWorkspace";
    private readonly ILogger myLogger = Logger.GetLogger<Evaluator>();
    [NotNull] private readonly string mySessionName;
    [NotNull] private readonly IWorkspaceBuilder myWorkspaceBuilder;
    [NotNull] private readonly ITestSessionsWorkspaceSweeper myTestSessionsWorkspaceSweeper;
    private int myProcessId = -1;
    // MelbeTra disable once InconsistentNaming
    private int myPendingSnapshotId;
    [NotNull] private readonly ManualResetEvent myPendingSnapshot = new ManualResetEvent(true);
    [NotNull] private readonly ManualResetEvent myLifetimeTerminated = new ManualResetEvent(false);

    [NotNull] private readonly Dictionary<int, SnapshotInfo> myUserSideSnapshotIdToSnapshotInfo = new Dictionary<int, SnapshotInfo>();
    [NotNull] private readonly Dictionary<int, ProfilingSessionId> myNestedProfilingSessions = new Dictionary<int, ProfilingSessionId>();
    [NotNull] private readonly ListEvents<SnapshotDescriptor> mySnapshotDalCollection;
    [NotNull] private readonly IReadonlyCollectionEvents<ISnapshotScope> mySnapshotScopes;
    [NotNull] private readonly ISnapshotDiskManager mySnapshotDiskManager;
    [NotNull] private readonly IProfilingSessionDescriptor myProfilingSessionDescriptor;
    [CanBeNull] private readonly FileSystemPath myWorkspaceDirectory;
    private TestInfo myTestInfo;

    // MelbeTra disable once NotNullMemberIsNotInitialized
    public Evaluator(
      [NotNull] string sessionName,
      [CanBeNull] FileSystemPath workspaceDirectory,
      [NotNull] IWorkspaceBuilder workspaceBuilder,
      [NotNull] ITestSessionsWorkspaceSweeper testSessionsWorkspaceSweeper,
      [NotNull] ListEvents<SnapshotDescriptor> snapshotDalCollection,
      [NotNull] IReadonlyCollectionEvents<ISnapshotScope> snapshotScopes,
      [NotNull] ISnapshotDiskManager snapshotDiskManager,
      [NotNull] IProfilingSessionDescriptor profilingSessionDescriptor,
      [NotNull] Lifetime lifetime)
    {
      if (sessionName == null) throw new ArgumentNullException("sessionName");
      if (workspaceBuilder == null) throw new ArgumentNullException("workspaceBuilder");
      if (testSessionsWorkspaceSweeper == null) throw new ArgumentNullException("testSessionsWorkspaceSweeper");
      if (snapshotDalCollection == null) throw new ArgumentNullException("snapshotDalCollection");
      if (snapshotScopes == null) throw new ArgumentNullException("snapshotScopes");
      if (snapshotDiskManager == null) throw new ArgumentNullException("snapshotDiskManager");
      if (profilingSessionDescriptor == null) throw new ArgumentNullException("profilingSessionDescriptor");
      mySessionName = sessionName;
      myWorkspaceBuilder = workspaceBuilder;
      myTestSessionsWorkspaceSweeper = testSessionsWorkspaceSweeper;
      mySnapshotDalCollection = snapshotDalCollection;
      mySnapshotScopes = snapshotScopes;
      mySnapshotDiskManager = snapshotDiskManager;
      myProfilingSessionDescriptor = profilingSessionDescriptor;
      // MelbeTra disable once AssignNullToNotNullAttribute
      myWorkspaceBuilder.SetOutputDirectory((workspaceDirectory ?? ourTempDirectoryPath)/sessionName);
      myWorkspaceDirectory = workspaceDirectory;
      lifetime.OnTermination(() => myLifetimeTerminated.Set());
    }

    public void SetTestInfo(TestInfo testInfo)
    {
      if (testInfo == null) throw new ArgumentNullException("testInfo");
      if (myTestInfo != null)
        throw new InvalidOperationException("Test method is already known");
      myTestInfo = testInfo;
      myWorkspaceBuilder.SetWorkspaceName(testInfo.TestName);
      myWorkspaceBuilder.UpdateProfilingSessionInfo(myProfilingSessionDescriptor.SessionId,
        myProfilingSessionDescriptor.ProcessId,
        testInfo.TestName);
    }

    [NotNull]
    private FileSystemPath SaveSnapshot(SnapshotInfo snapshotInfo, int snapshotOrderNumber, ProfilingSessionId profilingSessionId)
    {
      var fromPath = snapshotInfo.SnapshotIndexFilePath;
      var toPath = myWorkspaceBuilder.AddSnapshot(profilingSessionId, snapshotInfo.SnapshotId,
        snapshotOrderNumber);
      // MelbeTra disable once AssignNullToNotNullAttribute
      toPath.Directory.CreateDirectory();
      // MelbeTra disable once AssignNullToNotNullAttribute
      var resultFile = mySnapshotDiskManager.Move(fromPath, toPath, NullProgressIndicator.Create());
      myWorkspaceBuilder.CommitSnapshot(snapshotInfo.SnapshotId);
      myLogger.Verbose("Snapshot '{0}' moved to '{1}'", fromPath, resultFile);
      return resultFile;
    }

    public void AddSnapshot(SnapshotInfo snapshotInfo)
    {
      myLogger.Catch(() =>
      {
        if (myProcessId == snapshotInfo.ProcessInfo.ProcessId)
        {
          var snapshotOrderNumber = myUserSideSnapshotIdToSnapshotInfo.Count;
          var snapshotFilePath = SaveSnapshot(snapshotInfo, snapshotOrderNumber, myProfilingSessionDescriptor.SessionId);
          snapshotInfo = new SnapshotInfo(snapshotInfo.SnapshotId,
            snapshotInfo.OrderNumber, snapshotFilePath,
            snapshotInfo.ProcessInfo);
          myUserSideSnapshotIdToSnapshotInfo.Add(myPendingSnapshotId, snapshotInfo);
          mySnapshotDalCollection.Add(new SnapshotDescriptor(
            (uint) snapshotOrderNumber,
            snapshotInfo.SnapshotId,
            "snapshot".AsDataProvider(),
            snapshotFilePath));

          myLogger.Verbose("myOrderedSnapshot.Set");
        }
        else
        {
          var processInfo = snapshotInfo.ProcessInfo;
          var profilingSessionId =
            myNestedProfilingSessions.GetOrCreateValue(processInfo.ProcessId,
              _ => myWorkspaceBuilder.AddProfilingSession(processInfo.ProcessId, processInfo.Executable.FullPath));
          SaveSnapshot(snapshotInfo, snapshotInfo.OrderNumber, profilingSessionId);
        }
      });
      if (myProcessId == snapshotInfo.ProcessInfo.ProcessId)
        myPendingSnapshot.Set();
    }

    private void AwaitSnapshot()
    {
      if (WaitHandle.WaitAny(new WaitHandle[] {myPendingSnapshot, myLifetimeTerminated}) == 1)
        throw new Exception("Evaluator lifetime terminated");
    }

    private ISnapshotScope GetSnapshotScope(int userSideSnapshotId)
    {
      var snapshotInfo = myUserSideSnapshotIdToSnapshotInfo[userSideSnapshotId];
      return mySnapshotScopes.Single(p => (Uid) p.SnapshotId == (Uid) snapshotInfo.SnapshotId);
    }

    public int GetUserSideSnaphsotId(int processId)
    {
      if (myProcessId == -1)
        myProcessId = processId;
      else if (myProcessId != processId)
        throw new InvalidOperationException();
      AwaitSnapshot();
      myPendingSnapshot.Reset();
      return ++myPendingSnapshotId;
    }

    public SavingStrategy TestIsFailed { get; set; }

    [CanBeNull]
    public SaveWorkspaceResult SaveIfNeeded()
    {
      AwaitSnapshot();
      return
        myTestInfo==null ? null : myTestInfo.SaveWorkspaceState.SaveIfNeeded(TestIsFailed,SaveWorkspace);
    }

    public KeyValuePair<FileSystemPath, long>? SaveWorkspace([CanBeNull] string userSpecifiedDirectory)
    {
      AwaitSnapshot();
      if (myUserSideSnapshotIdToSnapshotInfo.Count==0)
        return null;
      var dstWorkspaceBaseDir = DetermineDirectoryToSaveWorkspace(userSpecifiedDirectory);

      Logger.CatchIgnore(() =>
      {
        CleanupPolicyReadMe.PlaceReadme(dstWorkspaceBaseDir);
      });
      
      var dstSessionDir =  dstWorkspaceBaseDir/mySessionName;
      myTestSessionsWorkspaceSweeper.Sweep(dstWorkspaceBaseDir,dstSessionDir,myTestInfo?.TestName);
      var tempFilePath = myWorkspaceBuilder.Build();
      if (tempFilePath.Directory!=dstSessionDir)
      {
        // MelbeTra disable once AssignNullToNotNullAttribute
        var dstFilePath = dstSessionDir/tempFilePath.Name;
        var uniqueFilePath =UniqueFileUtils.MakeUniqueFile(dstFilePath);
        // MelbeTra disable once AssignNullToNotNullAttribute
        tempFilePath.MoveFile(uniqueFilePath, true);
        tempFilePath = uniqueFilePath;
      }
      return new KeyValuePair<FileSystemPath, long>(tempFilePath, tempFilePath.GetFileLength());
    }

    [NotNull]
    private FileSystemPath DetermineDirectoryToSaveWorkspace([CanBeNull] string userSpecifiedDirectory)
    {
      if (myWorkspaceDirectory!=null)
      {
        return myWorkspaceDirectory;
      }

      FileSystemPath result;
      if (StringUtil.IsEmpty(userSpecifiedDirectory))
      {
        result = ourTempDirectoryPath;
      }
      else if (userSpecifiedDirectory.StartsWith("<"))
      {
        FileSystemPath prefixPath;
        string tail;
        if (userSpecifiedDirectory.StartsWith("<User>"))
        {
          prefixPath = Environment.SpecialFolder.UserProfile.ToFileSystemPath();
          tail = userSpecifiedDirectory.Substring("<User>".Length);
        }
        else if (userSpecifiedDirectory.StartsWith("<LocalAppData>"))
        {
          prefixPath = Environment.SpecialFolder.LocalApplicationData.ToFileSystemPath();
          tail = userSpecifiedDirectory.Substring("<LocalAppData>".Length);
        }
        else if (userSpecifiedDirectory.StartsWith("<CommonAppData>"))
        {
          prefixPath = Environment.SpecialFolder.CommonApplicationData.ToFileSystemPath();
          tail = userSpecifiedDirectory.Substring("<CommonAppData>".Length);
        }
        else
        {
          var indexOfGt = userSpecifiedDirectory.IndexOf('>');
          var errorDescription = indexOfGt < 0
            ? "Unable to build path to workspace directory: special folder constant is not closed with '>'"
            : string.Format(
              "Unable to build path to workspace directory: unknown special folder constant {0} is specified.",
              userSpecifiedDirectory.Substring(0, indexOfGt + 1));
          throw new ArgumentException(errorDescription);
        }

        // MelbeTra disable once AssignNullToNotNullAttribute
        result = prefixPath / tail.TrimStart('\\');
      }
      else if (Path.IsPathRooted(userSpecifiedDirectory))
      {
        result = FileSystemPath.Parse(userSpecifiedDirectory, default(FileSystemPathInternStrategy));
      }
      else if (myTestInfo!=null)
      {
        result = (myTestInfo.SaveWorkspaceRootDirectory ?? ourTempDirectoryPath)/userSpecifiedDirectory;
      }
      else
      {
        result = ourTempDirectoryPath;
      }
      return result;
    }

    public MemoryInfo EvaluateObjectSet(Query[] expressions)
    {
      AwaitSnapshot();
#if DEBUG
      DebugPrintQuery(expressions);
#endif
      var expression = (QueryExpression) expressions[0];
      switch (expression.ExpressionType)
      {
        case ExpressionType.AllObjects:
          var snapshotId = (int) expression.Argument;
          var snapshotScope = GetSnapshotScope(snapshotId);
          return EvaluateSnapshot(
            snapshotScope.Create<IAllObjectsSetReference>(),
            expressions.Skip(1),
            snapshotScope,
            AggregateAll);
        case ExpressionType.Comparison:
          var snapshotPairRepresentation = (SnapshotPair) expression.Argument;
          return EvaluateComparison(snapshotPairRepresentation, expressions.Skip(1), AggregateAll);
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    public MemoryInfoGroupedByType EvaluateObjectSetGroupedByType(Query[] expressions)
    {
      AwaitSnapshot();
#if DEBUG
      DebugPrintQuery(expressions);
#endif
      var expression = (QueryExpression) expressions[0];
      switch (expression.ExpressionType)
      {
        case ExpressionType.AllObjects:
          var snapshotId = (int) expression.Argument;
          var snapshotScope = GetSnapshotScope(snapshotId);
          return EvaluateSnapshot(
            snapshotScope.Create<IAllObjectsSetReference>(),
            expressions.Skip(1),
            snapshotScope,
            (objectSetReference, scope) => GetMemoryInfoGroupedByType(AggregateByType(objectSetReference, scope), scope));
        case ExpressionType.Comparison:
          var snapshotPairRepresentation = (SnapshotPair) expression.Argument;
          return EvaluateComparison(snapshotPairRepresentation, expressions.Skip(1), (objectSetReference, scope) => GetMemoryInfoGroupedByType(AggregateByType(objectSetReference, scope), scope));
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    public TrafficInfo EvaluateTraffic(Query[] query)
    {
      AwaitSnapshot();
#if DEBUG
      DebugPrintQuery(query);
#endif
      var expression = (QueryExpression) query[0];
      if (expression.ExpressionType!=ExpressionType.Traffic)
        throw new InvalidOperationException(string.Format("Cannot evaluate traffic for {0} expression.",
          expression.ExpressionType));
      var snapshotPairRepresentation = (SnapshotPair) expression.Argument;

      var comparison = new ComparisonInfo(GetSnapshotScope(snapshotPairRepresentation.Snapshot1Id),
        GetSnapshotScope(snapshotPairRepresentation.Snapshot2Id));
      var fromGc = (GCNumber) (comparison.OldSnapshot.Create<ISnapshot>().GCNumber + 1);
      var toGc = comparison.NewSnapshot.Create<ISnapshot>().GCNumber;
      AssertTrafficCanBeCalculated(fromGc, toGc, comparison.NewSnapshot.Create<ITrafficService>());
      var querySyntax = comparison.NewSnapshot.Create<IQueryService>();
      var newSnapshotObjectset = CreateObjectSetReference(
        comparison.NewSnapshot.Create<IAllObjectsSetReference>(),
        querySyntax.Select(p => p.AllocatedAfterGCNumber(fromGc)));
      var startTrafficMemoryInfo = EvaluateSnapshot(newSnapshotObjectset, query.Skip(1),
        comparison.NewSnapshot, AggregateAll);
      var allTrafficTypesReference = comparison.NewSnapshot.Create<IAllTrafficTypesReference>(fromGc);
      var trafficMemoryInfo = EvaluateTraffic(allTrafficTypesReference, query.Skip(1),
        comparison.NewSnapshot, AggregateAll);
      return new TrafficInfo(
        trafficMemoryInfo,
        new MemoryInfo(
          trafficMemoryInfo.SizeInBytes - startTrafficMemoryInfo.SizeInBytes,
          trafficMemoryInfo.ObjectsCount - startTrafficMemoryInfo.ObjectsCount));
    }

    public TrafficInfoGroupedByType EvaluateTrafficGroupedByType(Query[] query)
    {
      AwaitSnapshot();
      var expression = (QueryExpression) query[0];
      if (expression.ExpressionType!=ExpressionType.Traffic)
        throw new InvalidOperationException(string.Format("Cannot evaluate traffic for {0} expression.",
          expression.ExpressionType));
      var snapshotPairRepresentation = (SnapshotPair) expression.Argument;

      var comparison = new ComparisonInfo(GetSnapshotScope(snapshotPairRepresentation.Snapshot1Id), GetSnapshotScope(snapshotPairRepresentation.Snapshot2Id));
      var fromGc = (GCNumber) (comparison.OldSnapshot.Create<ISnapshot>().GCNumber + 1);
      var toGc = comparison.NewSnapshot.Create<ISnapshot>().GCNumber;
      AssertTrafficCanBeCalculated(fromGc, toGc, comparison.NewSnapshot.Create<ITrafficService>());
      var queryService = comparison.NewSnapshot.Create<IQueryService>();
      var newSnapshotObjectset = CreateObjectSetReference(
        comparison.NewSnapshot.Create<IAllObjectsSetReference>(),
        queryService.Select(p => p.AllocatedAfterGCNumber(fromGc)));
      var startTrafficMemoryInfo = EvaluateSnapshot(newSnapshotObjectset, query.Skip(1),
        comparison.NewSnapshot, AggregateByType);
      var allTrafficTypesReference = comparison.NewSnapshot.Create<IAllTrafficTypesReference>(fromGc);
      var trafficMemoryInfo = EvaluateTraffic(allTrafficTypesReference, query.Skip(1),
        comparison.NewSnapshot, AggregateByType);
      return GetTrafficInfoGroupedByType(trafficMemoryInfo, startTrafficMemoryInfo, comparison.NewSnapshot);
    }

    private static void AssertTrafficCanBeCalculated(GCNumber fromGc, GCNumber toGc, ITrafficService service)
    {
      if (!service.CanBeCalculated(fromGc, toGc, NullExecutionController.Instance))
        throw new AssertTrafficException(ClientController.Properties.Resources.AssertTraffic_AllocationsNotCollected);
    }

    private static MemoryInfo AggregateAll(IEntityReference<TypeAggregate> traffic, ISnapshotScope snapshotScope)
    {
      using (var lifetime = new TransientLifetime("AggregateAll"))
      {
        var trafficData = traffic.GetEntity(NullExecutionController.Instance, lifetime);
        return new MemoryInfo(trafficData.TotalMemoryAmount, trafficData.TotalObjectsCount);
      }
    }

    private static TypeAggregate AggregateByType(IEntityReference<TypeAggregate> traffic, ISnapshotScope snapshotScope)
    {
      using (var lifetime = new TransientLifetime("AggregateByType"))
      {
        return traffic.GetEntity(NullExecutionController.Instance, lifetime);
      }
    }

    private T EvaluateTraffic<T>(IEntityReference<TypeAggregate> parentTraffic, IEnumerable<Query> queryLine, ISnapshotScope snapshotScope,
      Func<IEntityReference<TypeAggregate>, ISnapshotScope, T> aggregateFunc)
    {
      var traffic = parentTraffic;

      foreach (var query in queryLine)
      {
        traffic = GetTraffic(traffic, query, snapshotScope);
      }

      return aggregateFunc(traffic, snapshotScope);
    }

    private IEntityReference<TypeAggregate> GetTraffic(IEntityReference<TypeAggregate> parent, Query query,
      ISnapshotScope snapshotScope)
    {
      var intersection = query as Intersection;
      if (intersection != null)
      {
        return GetTrafficIntersection(parent, intersection, snapshotScope);
      }

      var union = query as Union;
      if (union != null)
      {
        return GetTrafficUnion(parent, union, snapshotScope);
      }

      var queryExpression = query as QueryExpression;
      if (queryExpression != null)
      {
        return GetTraffic(parent, queryExpression, snapshotScope);
      }

      throw new NotSupportedException();
    }

    private IEntityReference<TypeAggregate> GetTraffic(IEntityReference<TypeAggregate> parent, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var func = myTrafficFactory.GetValueSafe(query.ExpressionType);
      if (func == null)
      {
        throw new NotSupportedException();
      }

      return func(parent, query, snapshotScope);
    }

    private IEntityReference<TypeAggregate> GetTrafficIntersection(IEntityReference<TypeAggregate> parent,
      Intersection intersection, ISnapshotScope snapshotScope)
    {
      return intersection.Queries.Aggregate(parent,
        (p, query) => GetTraffic(p, query, snapshotScope));
    }

    private IEntityReference<TypeAggregate> GetTrafficUnion(IEntityReference<TypeAggregate> parent, Union union,
      ISnapshotScope snapshotScope)
    {
      return new TrafficEntityReference(excutionController =>
      {
        using (var lifetime = new TransientLifetime("GetTrafficUnion"))
        {
          var data = union.Queries.Select(query => GetTraffic(parent, query, snapshotScope))
            .Select(reference => reference.GetEntity(NullExecutionController.Instance, lifetime))
            .SelectMany(typeAggregate => typeAggregate.Groups).Distinct(p => p.TypeId).ToChunkList();
          return new TypeAggregate(data);
        }
      });
    }

    private static IObjectByTypeAggregator GetObjectByTypeAggregator(ISnapshotScope snapshotScope)
    {
      return snapshotScope.Create<IObjectByTypeAggregator>();
    }

    private static IEntityReference<IObjectSizeCollection> GetObjectSizeCollection(ISnapshotScope snapshotScope)
    {
      return snapshotScope.Create<IEntityReference<IObjectSizeCollection>>();
    }

    private T EvaluateComparison<T>(SnapshotPair snapshotsComparison, IEnumerable<Query> queryLine,
      Func<IObjectSetReference, ISnapshotScope, T> aggregateFunc)
    {
      var comparison = new ComparisonInfo(GetSnapshotScope(snapshotsComparison.Snapshot1Id),
        GetSnapshotScope(snapshotsComparison.Snapshot2Id));
      var firstQuery = (QueryExpression) queryLine.First();
      ISnapshotScope snapshotForObjectSet;
      Func<IQuerySyntaxSugar, IQueryClause> clause;
      switch (firstQuery.ExpressionType)
      {
        case ExpressionType.NewObjects:
          snapshotForObjectSet = comparison.NewSnapshot;
          clause = p => p.NewObjectsSet(comparison);
          break;
        case ExpressionType.SurvivedObjects:
          var origin = (Origin) firstQuery.Argument;
          switch (origin)
          {
            case Origin.NewSnapshot:
              snapshotForObjectSet = comparison.NewSnapshot;
              clause = p => p.SurvivedObjectsSet(SurvivedObjectsOrigin.NewSnapshot, comparison);
              break;
            case Origin.OldSnapshot:
              snapshotForObjectSet = comparison.OldSnapshot;
              clause = p => p.SurvivedObjectsSet(SurvivedObjectsOrigin.OldSnapshot, comparison);
              break;
            default:
              throw new ArgumentException(firstQuery.Argument.ToString());
          }
          break;
        case ExpressionType.DeadObjects:
          snapshotForObjectSet = comparison.OldSnapshot;
          clause = p => p.DeadObjectsSet(comparison);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      var superset = snapshotForObjectSet.Create<IAllObjectsSetReference>();
      var queryService = snapshotForObjectSet.Create<IQueryService>();
      var generator = queryService.Select(clause);
      var comparisonItemSetReference = CreateObjectSetReference(superset, generator);
      return EvaluateSnapshot(comparisonItemSetReference, queryLine.Skip(1), snapshotForObjectSet, aggregateFunc);
    }

    private static MemoryInfo AggregateAll(IObjectSetReference superset, ISnapshotScope snapshotScope)
    {
      using (var lifetime = new TransientLifetime("AggregateAll"))
      {
        var sizeOfReference = GetObjectSizeCollection(snapshotScope);
        var sizeOf = sizeOfReference.GetEntity(NullExecutionController.Instance, lifetime);
        var objectNumbers = superset.GetEntity(NullExecutionController.Instance, lifetime);
        var totalSize = objectNumbers.Sum(p => sizeOf[(int)p]);
        return new MemoryInfo(totalSize, objectNumbers.Count);
      }
    }

    private static TypeAggregate AggregateByType(IObjectSetReference superset, ISnapshotScope snapshotScope)
    {
      var aggregator = GetObjectByTypeAggregator(snapshotScope);
      return aggregator.Aggregate(superset, NullExecutionController.Instance);
    }

    private static MemoryInfoGroupedByType GetMemoryInfoGroupedByType(TypeAggregate aggregated, ISnapshotScope snapshotScope)
    {
      using (var lifetime = new TransientLifetime("GetMemoryInfoGroupedByType"))
      {
        var typePersister = snapshotScope.Create<IEntityReference<ITypePersister>>().GetEntity(NullExecutionController.Instance, lifetime);
        var memoryInfoByType = new MemoryInfoGroupedByType.TypeRefMemoryInfo.ChunkArray(aggregated.Groups.Count,
          aggregated.Groups.Select(p => new MemoryInfoGroupedByType.TypeRefMemoryInfo(
            typePersister.GetTypeIndex(p.TypeId),
            new MemoryInfo((long) p.BytesCount, (int) p.ObjectsCount))));
        return new MemoryInfoGroupedByType(new MemoryInfo(aggregated.TotalMemoryAmount, aggregated.TotalObjectsCount), 
          memoryInfoByType, typePersister.Persist());
      }
    }

    private static TrafficInfoGroupedByType GetTrafficInfoGroupedByType(TypeAggregate allocated, TypeAggregate live, 
      ISnapshotScope snapshotScope)
    {
      using (var lifetime = new TransientLifetime("GetTrafficInfoGroupedByType"))
      {
        var typePersister = snapshotScope.Create<IEntityReference<ITypePersister>>().GetEntity(NullExecutionController.Instance, lifetime);
        var liveMap = live.Groups.ToDictionary(p=>p.TypeId, p=>new MemoryInfo((long)p.BytesCount, (int) p.ObjectsCount));
        var memoryInfoByType = new TrafficInfoGroupedByType.TypeRefTrafficInfo.ChunkArray(allocated.Groups.Count,
          allocated.Groups.Select(
            p => new TrafficInfoGroupedByType.TypeRefTrafficInfo(
              typePersister.GetTypeIndex(p.TypeId),
              new TrafficInfo(
                new MemoryInfo((long) p.BytesCount, (int) p.ObjectsCount),
                new MemoryInfo((long) p.BytesCount - liveMap.GetValueSafe(p.TypeId, new MemoryInfo(0, 0)).SizeInBytes,
                               (int) p.ObjectsCount - liveMap.GetValueSafe(p.TypeId, new MemoryInfo(0, 0)).ObjectsCount)))));
        return new TrafficInfoGroupedByType(new TrafficInfo(
            new MemoryInfo(allocated.TotalMemoryAmount, allocated.TotalObjectsCount), 
            new MemoryInfo(allocated.TotalMemoryAmount - live.TotalMemoryAmount, allocated.TotalObjectsCount - live.TotalObjectsCount)),
          memoryInfoByType,
          typePersister.Persist());
      }
    }

    private T EvaluateSnapshot<T>(IObjectSetReference parentObjectSet, IEnumerable<Query> queryLine, ISnapshotScope snapshotScope,
      Func<IObjectSetReference, ISnapshotScope, T> aggregateFunc)
    {
      var objectsSet = parentObjectSet;

      foreach (var query in queryLine)
      {
        objectsSet = GetObjectSet(objectsSet, query, snapshotScope);
      }

      return aggregateFunc(objectsSet, snapshotScope);
    } 
    
    private IObjectSetReference GetObjectSet(IObjectSetReference parentObjectSet, Query query,
      ISnapshotScope snapshotScope)
    {
      var queryIntersection = query as Intersection;
      if (queryIntersection != null)
      {
        return GetObjectSetIntersection(parentObjectSet, queryIntersection, snapshotScope);
      }

      var queryUnion = query as Union;
      if (queryUnion != null)
      {
        return GetObjectSetUnion(parentObjectSet, queryUnion, snapshotScope);
      }

      var expression = query as QueryExpression;
      if (expression!=null)
      {
        return GetObjectSet(parentObjectSet, expression, snapshotScope);
      }

      throw new NotSupportedException();
    }

    private IObjectSetReference GetObjectSetIntersection(IObjectSetReference parentObjectSet, Intersection intersection,
      ISnapshotScope snapshotScope)
    {
      return intersection.Queries.Aggregate(parentObjectSet,
        (objectSet, query) => GetObjectSet(objectSet, query, snapshotScope));
    }

    private IObjectSetReference GetObjectSetUnion(IObjectSetReference parentObjectSet, Union union,
      ISnapshotScope snapshotScope)
    {
      return new ObjectSetReference(p =>
      {
        using (var lifetime = new TransientLifetime("GetObjectSetUnion"))
        {
          return union.Queries
            .Select(query => GetObjectSet(parentObjectSet, query, snapshotScope))
            .Select(reference => reference.GetEntity(NullExecutionController.Instance, lifetime))
            .SelectMany(objectNumber => objectNumber).Distinct().ToChunkList();
        }
      });
    }

    private IObjectSetReference GetObjectSet(IObjectSetReference objectsSet, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var func = myObjectSetFactory.GetValueSafe(query.ExpressionType);
      if (func == null)
      {
        throw new NotSupportedException();
      }
      return func(objectsSet, query, snapshotScope);
    }

    private static IObjectSetReference GetObjectSetByAssembly(IObjectSetReference superset, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var assemblyNames = (string[]) query.Argument;
      var queryService = snapshotScope.Create<IQueryService>();
      IObjectSetGenerator generator;
      switch (query.Operation)
      {
        case Operation.Like:
          generator = queryService.Select(p => p.Assembly.Like(assemblyNames.AsReadonlyCollection()));
          break;
        case Operation.NotLike:
          generator = queryService.Select(p => p.Assembly.NotLike(assemblyNames.AsReadonlyCollection()));
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      return CreateObjectSetReference(superset, generator);
    }

    // MelbeTra disable InconsistentNaming
    private static IObjectSetReference GetObjectSetOfType(IObjectSetReference objectsSet, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      return GetObjectSetOfType(objectsSet, query, snapshotScope, ConvertTypeStringsToTypeIds);
    }

    private static IObjectSetReference GetObjectSetOfOpenGenericType(IObjectSetReference objectsSet, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      return GetObjectSetOfType(objectsSet, query, snapshotScope, ConvertTypeStringsToTypeIdsForOpenGeneric);
    }

    private static IObjectSetReference GetObjectSetOfType(IObjectSetReference objectsSet, QueryExpression query,
      ISnapshotScope snapshotScope,
      Func<IObjectSetReference, ISnapshotScope, string[], IEnumerable<TypeId>> convertTypeStringsToTypeIds)
    {
      var expectedTypeNames = (string[]) query.Argument;
      var typeIds = convertTypeStringsToTypeIds(objectsSet, snapshotScope, expectedTypeNames);
      IObjectSetGenerator generator;
      var queryService = snapshotScope.Create<IQueryService>();
      switch (query.Operation)
      {
        case Operation.Like:
          generator = queryService.Select(p => p.TypeId.BelongsTo(typeIds));
          break;
        case Operation.NotLike:
          generator = queryService.Select(p => p.TypeId.NotBelongsTo(typeIds));
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      return CreateObjectSetReference(objectsSet, generator);
    }

    private static IObjectSetReference GetObjectSetOfInterface(IObjectSetReference superSetReference,
      QueryExpression query, ISnapshotScope snapshotScope)
    {
      if (query.Operation==Operation.Undefined)
        throw new ArgumentOutOfRangeException();
      var expectedInterfaceNames = (string[]) query.Argument;
      if (expectedInterfaceNames.Length == 0)
      {
        throw new ArgumentException();
      }
      
      var metadataService = snapshotScope.Create<IMetadataService>();
      return GetObjectSetOfInterface(superSetReference, query, snapshotScope, typeId =>
      {
        return metadataService.GetDeclaredInterfaceNames(typeId).Any(actualInrfaceName=>expectedInterfaceNames.BinarySearch(actualInrfaceName)>=0);
      });
    }

    private static IObjectSetReference GetObjectSetOfOpenGenericInterface(IObjectSetReference superSetReference,
      QueryExpression query, ISnapshotScope snapshotScope)
    {
      var expectedInterfaces = ((string[])query.Argument).Select(GenericType.GetArgumentsNumber).ToArray();
      if (expectedInterfaces.Length == 0)
      {
        throw new ArgumentException();
      }

      var metadataService = snapshotScope.Create<IMetadataService>();
      return GetObjectSetOfInterface(superSetReference, query, snapshotScope, typeId =>
      {
        return metadataService.GetDeclaredInterfaces(typeId)
          .Where(actualInterface => actualInterface.DeclaredGenerics.Count > 0)
          .Any(actualInterface =>
            expectedInterfaces.Where(expectedInterface => expectedInterface.ArgumentsCount == actualInterface.DeclaredGenerics.Count)
              .Any(expectedInterface => expectedInterface.TypeName == actualInterface.GetTypeName()));
      });
    }

    private static IObjectSetReference GetObjectSetOfInterfaceLike(IObjectSetReference superSetReference,
      QueryExpression query, ISnapshotScope snapshotScope)
    {
      var expectedInterfaceNames = (string[]) query.Argument;

      var grouped = expectedInterfaceNames.GroupBy(p => p.Contains("*")).ToDictionary(p => p.Key, p => (IEnumerable<string>) p);
      var strictPatterns = grouped.GetValueSafe(false, Empty.Array<string>()).ToArray().Sort();
      var wildcardPatterns = grouped.GetValueSafe(true, Empty.Array<string>()).Select(p => new Wildcard(p, true)).ToArray();
      var equal = query.Operation == Operation.Like;
      Func<string, bool> isMatch = actualInterfaceName =>
        strictPatterns.BinarySearch(actualInterfaceName) >= 0 ||
        wildcardPatterns.Any(p => p.IsMatch(actualInterfaceName));

      using (var transientLifetime = new TransientLifetime("GetObjectSetOfInterfaceLike"))
      {
        var metadataService = snapshotScope.Create<IMetadataService>();
        var superSet = superSetReference.GetEntity(NullExecutionController.Instance, transientLifetime);
        var typeOf = snapshotScope.Create<IEntityReference<IObjectTypeCollection>>().GetEntity(NullExecutionController.Instance, transientLifetime);
        var cache = new CompactMap<TypeId, bool>((int)(typeOf.Count*1.5));
        var subset = superSet.Where(objectNumber =>
        {
          var typeId = typeOf[(int)objectNumber];
          bool result;
          if (cache.TryGetValue(typeId,out result))
          {
            return result;
          }
          var runtimeType = metadataService.GetRuntimeType(typeId);
          var actualInterfaceNames = runtimeType.GetInterfaces().Select(GetNameWithGenerics).ToArray();
          var containAny = actualInterfaceNames.Any(isMatch);
          result = containAny == equal;
          cache.Add(typeId, result);
          return result;
        }).ToChunkList();

        return new ObjectSetReference(p=>subset);
      }
    }

    private static string GetNameWithGenerics(IDeclaredType type)
    {
      var result = new StringBuilder();
      AppendNameWithGenerics(type, result);
      return result.ToString();
    }

    private static void AppendNameWithGenerics(IDeclaredType type, StringBuilder builder)
    {
      IDeclaredRegularType actualInterface;
      if (type.IsRegular(out actualInterface))
      {
        builder.Append(actualInterface.Name);
        if (actualInterface.DeclaredGenerics.Count>0)
        {
          builder.Append("<");
          for (int i = 0; i < actualInterface.DeclaredGenerics.Count; i++)
          {
            if (i>0)
            {
              builder.Append(", ");
            }
            AppendNameWithGenerics(actualInterface.DeclaredGenerics[i], builder);
          }
          builder.Append(">");
        }
        return;
      }
      IDeclaredGenericType genericType;
      if (type.IsGeneric(out genericType))
      {
        builder.Append(genericType.Name);
        return;
      }
      IDeclaredArrayType array;
      if (type.IsArray(out array))
      {
        AppendNameWithGenerics(array.DeclaredElementType, builder);
        builder.Append("[");
        for (int i = 0; i < array.Rank - 1; i++)
        {
          builder.Append(",");
        }
        builder.Append("]");
        return;
      }
      throw new UnsupportedTypeException(type);
    }

    private static IObjectSetReference GetObjectSetOfInterface(IObjectSetReference superSetReference,
      QueryExpression query, ISnapshotScope snapshotScope, Func<TypeId, bool> implementsInterface)
    {
      var equal = query.Operation == Operation.Like;
      using (var objectLifetime = new TransientLifetime("GetObjectSetOfInterface"))
      {
        var superSet = superSetReference.GetEntity(NullExecutionController.Instance, objectLifetime);
        var typeOf = snapshotScope
          .Create<IEntityReference<IObjectTypeCollection>>()
          .GetEntity(NullExecutionController.Instance, objectLifetime);
        var cache = new CompactMap<TypeId, bool>((int) (typeOf.Count*1.5));
        var objectSet = new ChunkList<ObjectNumber>(4);
        foreach (var objectNumber in superSet)
        {
          var typeId = typeOf[(int) objectNumber];
          bool compatible;
          if (cache.TryGetValue(typeId, out compatible))
          {
            if (compatible)
            {
              objectSet.Add(objectNumber);
            }
            continue;
          }
          bool implements = implementsInterface(typeId);
          compatible = equal == implements;
          cache.Add(typeId, compatible);
          if (compatible)
          {
            objectSet.Add(objectNumber);
          }
        }

        return new ObjectSetReference(executionController => objectSet);
      }
    }

    private static IObjectSetReference GetObjectSetTypeLike(IObjectSetReference superSetReference,
      QueryExpression query, ISnapshotScope snapshotScope)
    {
      var trafficDataGetter = snapshotScope.Create<IMetadataService>();
      var expectedTypeNames = (string[]) query.Argument;

      var grouped = expectedTypeNames.GroupBy(p => p.Contains("*")).ToDictionary(p => p.Key, p => (IEnumerable<string>) p);
      var strictPatterns = grouped.GetValueSafe(false, Empty.Array<string>()).ToArray().Sort();
      var wildcardPatterns = grouped.GetValueSafe(true, Empty.Array<string>()).Select(p => new Wildcard(p, true)).ToArray();
      var equal = query.Operation == Operation.Like;

      using (var objectLifetime = new TransientLifetime("GetObjectSetTypeLike"))
      {
        var typeOf = snapshotScope.Create<IEntityReference<IObjectTypeCollection>>().GetEntity(NullExecutionController.Instance, objectLifetime);
        var superSet = superSetReference.GetEntity(NullExecutionController.Instance, objectLifetime);
        var cache = new CompactMap<TypeId,bool>((int)(typeOf.Count*1.5));
        var subset = superSet.Where(objectNumber =>
        {
          var typeId = typeOf[(int)objectNumber];
          bool result;
          if (cache.TryGetValue(typeId,out result))
          {
            return result;
          }
          var typeNameString = trafficDataGetter.GetTypeName(typeId);
          bool matches = strictPatterns.BinarySearch(typeNameString) >= 0 || wildcardPatterns.Any(p => p.IsMatch(typeNameString));
          result = equal == matches;
          cache.Add(typeId,result);
          return result;
        }).ToChunkList();

        return new ObjectSetReference(p=>subset);
      }
    }

    private static IObjectSetReference GetObjectSetByNamespace(IObjectSetReference objectsSet, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var namespaces = (string[]) query.Argument;
      var splittedNamespaces = namespaces.Select(@namespace => @namespace.SplitNamespace()).ToArray();
      var queryService = snapshotScope.Create<IQueryService>();
      var generator = query.Operation == Operation.Like
        ? queryService.Select(p => p.Namespace.Like(splittedNamespaces))
        : queryService.Select(p => p.Namespace.NotLike(splittedNamespaces));
      return CreateObjectSetReference(objectsSet, generator);
    }

    private static IObjectSetReference GetRetainedObjectSet(IObjectSetReference superSet, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var queryService = snapshotScope.Create<IQueryService>();
      var generator = queryService.Select(p => p.RetainedObjectsSet);
      return CreateObjectSetReference(superSet, generator);
    }

    private static IObjectSetReference EventHandlerAutoInspection(IObjectSetReference objectsSet, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var queryService = snapshotScope.Create<IQueryService>();
      var generator = queryService.Select(p => p.EventHandlersDescendants());
      return CreateObjectSetReference(objectsSet, generator);
    }

    private static IObjectSetReference DominatedObjectSet(IObjectSetReference objectsSet, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var queryService = snapshotScope.Create<IQueryService>();
      switch (query.Operation)
      {
        case Operation.NotLike:
          return CreateObjectSetReference(objectsSet, queryService.Select(p => p.IsNotDominated()));
        default:
          throw new NotSupportedException();
      }
    }

    private static IObjectSetReference CreateObjectSetReference(IObjectSetReference objectsSet,
      IObjectSetGenerator generator)
    {
      return new ObjectSetReference(executionController => generator.GetObjectSet(objectsSet, executionController));
    }

    private static IEntityReference<TypeAggregate> FilterTrafficByNamespace(IEntityReference<TypeAggregate> parent,
      QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var namespaces = (string[]) query.Argument;
      var splittedNamespaces =
        namespaces.Select(@namespace => @namespace.SplitNamespace())
          .ToArray().AsReadonlyCollection();
      var trafficQuery = snapshotScope.Create<ITrafficQueryService>();
      var generator = query.Operation == Operation.Like
        ? trafficQuery.Select(p => p.Namespace.Like(splittedNamespaces))
        : trafficQuery.Select(p => p.Namespace.NotLike(splittedNamespaces));
      return CreateTrafficTypeAggregateReference(parent, generator);
    }

    private static IEntityReference<TypeAggregate> FilterTrafficByAssembly(IEntityReference<TypeAggregate> parent,
      QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var assemblyNames = (string[])query.Argument;
      var trafficQuery = snapshotScope.Create<ITrafficQueryService>();
      ITrafficTypeGenerator generator;
      switch (query.Operation)
      {
        case Operation.Like:
          generator = trafficQuery.Select(p => p.Assembly.Like(assemblyNames.AsReadonlyCollection()));
          break;
        case Operation.NotLike:
          generator = trafficQuery.Select(p => p.Assembly.NotLike(assemblyNames.AsReadonlyCollection()));
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      return CreateTrafficTypeAggregateReference(parent, generator);
    }

    private static ChunkList<TypeId> ConvertTypeStringsToTypeIdsForOpenGeneric(IObjectSetReference superSetReference,
      ISnapshotScope snapshotScope, string[] expectedTypeNames)
    {
      using (var objectLifetime = new TransientLifetime("ConvertTypeStringsToTypeIdsForOpenGeneric"))
      {
        var expectedTypes = (expectedTypeNames).Select(GenericType.SplitIntoArgumentsNumberAndTypeNameWithoutGenericMark).ToArray();
        var superSet = superSetReference.GetEntity(NullExecutionController.Instance, objectLifetime);
        var typeOf = snapshotScope.Create<IEntityReference<IObjectTypeCollection>>(objectLifetime).GetEntity(NullExecutionController.Instance, objectLifetime);
        var metadataService = snapshotScope.Create<IMetadataService>();
        var cache = new CompactMap<TypeId, bool>((int)(typeOf.Count*1.5));
        return superSet.Select(objectNumber => typeOf[(int) objectNumber])
          .Where(typeId => !cache.ContainsKey(typeId))
          .Where(typeId =>
          {
            var runtimeType = metadataService.GetRuntimeType(typeId);
            IRuntimeRegularType genericType;
            var result = runtimeType.IsRegular(out genericType) && expectedTypes
              .Where(pair => pair.ArgumentsCount == genericType.RuntimeGenerics.Count)
              .Any(pair => pair.TypeName == runtimeType.GetGenericTypeName());
            cache.Add(typeId, result);
            return result;
          }).ToChunkList();
      }
    }

    private static ChunkList<TypeId> ConvertTypeStringsToTypeIdsForOpenGeneric(IEntityReference<TypeAggregate> parent,
      ISnapshotScope snapshotScope, string[] expectedTypeNames)
    {
      var expectedTypes = (expectedTypeNames).Select(GenericType.SplitIntoArgumentsNumberAndTypeNameWithoutGenericMark).ToArray();
      using (var objectLifetime = new TransientLifetime("ConvertTypeStringsToTypeIdsForOpenGeneric"))
      {
        var metadataService = snapshotScope.Create<IMetadataService>();
        return parent.GetEntity(NullExecutionController.Instance, objectLifetime)
          .Groups.Where(group =>
          {
            var runtimeType = metadataService.GetRuntimeType(group.TypeId);
            IRuntimeRegularType genericType;
            return runtimeType.IsRegular(out genericType) && 
              expectedTypes
              .Where(pair => pair.ArgumentsCount == genericType.RuntimeGenerics.Count)
              .Any(pair => pair.TypeName == runtimeType.GetGenericTypeName());
          }).Select(p=>p.TypeId).ToChunkList();
      }
    }

    private static IEnumerable<TypeId> ConvertTypeStringsToTypeIds(IObjectSetReference superSetReference,
      ISnapshotScope snapshotScope, string[] expectedTypeNames)
    {
      using (var objectLifetime = new TransientLifetime("ConvertTypeStringsToTypeIds"))
      {
        var typeOf = snapshotScope.Create<IEntityReference<IObjectTypeCollection>>(objectLifetime).GetEntity(NullExecutionController.Instance, objectLifetime);
        var metadataService = snapshotScope.Create<IMetadataService>();
        var superSet = superSetReference.GetEntity(NullExecutionController.Instance, objectLifetime);
        var cache = new CompactMap<TypeId, bool>((int) (typeOf.Count*1.5));
        return superSet.Select(objectNumber => typeOf[(int) objectNumber])
          .Where(typeId => !cache.ContainsKey(typeId)).Where(typeId =>
          {
            var contains = expectedTypeNames.BinarySearch(metadataService.GetTypeName(typeId)) >= 0;
            cache.Add(typeId, contains);
            return contains;
          }).ToChunkList();
      }
    }

    private static IEnumerable<TypeId> ConvertTypeStringsToTypeIds(IEntityReference<TypeAggregate> parent,
      ISnapshotScope snapshotScope, string[] expectedTypeNames)
    {
      using (var objectLifetime = new TransientLifetime("ConvertTypeStringsToTypeIds"))
      {
        var metadataService = snapshotScope.Create<IMetadataService>();
        return parent.GetEntity(NullExecutionController.Instance, objectLifetime)
          .Groups.Where(
            group => expectedTypeNames.BinarySearch(metadataService.GetTypeName(group.TypeId)) >= 0).Select(
              p => p.TypeId).ToChunkList();
      }
    }

    private static IEntityReference<TypeAggregate> FilterTrafficByOpenGenericType(IEntityReference<TypeAggregate> parent, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      return FilterTrafficByType(parent, query, snapshotScope, ConvertTypeStringsToTypeIdsForOpenGeneric);
    }

    private static IEntityReference<TypeAggregate> FilterTrafficByType(IEntityReference<TypeAggregate> parent,
      QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      return FilterTrafficByType(parent, query, snapshotScope, ConvertTypeStringsToTypeIds);
    }

    private static IEntityReference<TypeAggregate> FilterTrafficByType(IEntityReference<TypeAggregate> parent,
      QueryExpression query,
      ISnapshotScope snapshotScope, Func<IEntityReference<TypeAggregate>, ISnapshotScope, string[], IEnumerable<TypeId>> convertTypeStringsToTypeIds)
    {
      var expectedTypeNames = (string[])query.Argument;
      var typeIds = convertTypeStringsToTypeIds(parent, snapshotScope, expectedTypeNames);
      var trafficQuery = snapshotScope.Create<ITrafficQueryService>();
      ITrafficTypeGenerator generator;
      switch (query.Operation)
      {
        case Operation.Like:
          generator = trafficQuery.Select(p => p.TypeId.BelongsTo(typeIds));
          break;
        case Operation.NotLike:
          generator = trafficQuery.Select(p => p.TypeId.NotBelongsTo(typeIds));
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      return CreateTrafficTypeAggregateReference(parent, generator);
    }

    private static IEntityReference<TypeAggregate> FilterTrafficByTypeLike(IEntityReference<TypeAggregate> parent,
      QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var expectedTypeNames = (string[]) query.Argument;
      var grouped = expectedTypeNames.GroupBy(p => p.Contains("*")).ToDictionary(p => p.Key, p => (IEnumerable<string>) p);
      var strictPatterns = grouped.GetValueSafe(false, Empty.Array<string>()).ToArray().Sort();
      var wildcardPatterns = grouped.GetValueSafe(true, Empty.Array<string>()).Select(p => new Wildcard(p, true)).ToArray();
      var equal = query.Operation == Operation.Like;
      using (var objectLifetime = new TransientLifetime("FilterTrafficByTypeLike"))
      {
        var trafficDataGetter = snapshotScope.Create<IMetadataService>();
        var trafficTypeAggregate = parent.GetEntity(NullExecutionController.Instance, objectLifetime);
        var filteredTrafficData = new TypeAggregate(trafficTypeAggregate.Groups.Where(typeTrafficData =>
        {
          var typeNameString = trafficDataGetter.GetTypeName(typeTrafficData.TypeId);
          bool matches = strictPatterns.BinarySearch(typeNameString) >= 0 || wildcardPatterns.Any(p => p.IsMatch(typeNameString));
          return equal == matches;
        }).ToChunkList());
        return new TrafficEntityReference(_ => filteredTrafficData);
      }
    }

    private static IEntityReference<TypeAggregate> FilterTrafficByInterfaceLike(IEntityReference<TypeAggregate> trafficDataReference,
      QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var expectedInterfaceNames = (string[]) query.Argument;
      var equal = query.Operation == Operation.Like;
      var grouped = expectedInterfaceNames.GroupBy(p => p.Contains("*")).ToDictionary(p => p.Key, p => (IEnumerable<string>) p);
      var strictPatterns = grouped.GetValueSafe(false, Empty.Array<string>()).ToArray().Sort();
      var wildcardPatterns = grouped.GetValueSafe(true, Empty.Array<string>()).Select(p => new Wildcard(p, true)).ToArray();
      using (var objectLifetime = new TransientLifetime("FilterTrafficByInterfaceLike"))
      {
        var trafficDataGetter = snapshotScope.Create<IMetadataService>();
        var trafficTypeAggregate = trafficDataReference.GetEntity(NullExecutionController.Instance, objectLifetime);
        var filteredTrafficData = new TypeAggregate(trafficTypeAggregate.Groups.Where(typeTrafficData =>
        {
          var actualInterfaceNames = trafficDataGetter.GetDeclaredInterfaceNames(typeTrafficData.TypeId);
          bool containsAny = actualInterfaceNames.Any(actualInterfaceName =>
            strictPatterns.BinarySearch(actualInterfaceName) >= 0 || wildcardPatterns.Any(p => p.IsMatch(actualInterfaceName)));
          return equal == containsAny;
        }).ToChunkList());
        return new TrafficEntityReference(p => filteredTrafficData);
      }
    }

    private static IEntityReference<TypeAggregate> FilterTrafficByOpenGenericInterface(IEntityReference<TypeAggregate> trafficDataReference,
      QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var expectedInterfaces = ((string[])query.Argument).Select(GenericType.GetArgumentsNumber).ToArray();
      var equal = query.Operation == Operation.Like;
      using (var objectLifetime = new TransientLifetime("FilterTrafficByOpenGenericInterface"))
      {
        var runtimeTypes = trafficDataReference.GetEntity(NullExecutionController.Instance, objectLifetime);
        var metadataService = snapshotScope.Create<IMetadataService>();
        var filteredTrafficData = new TypeAggregate(runtimeTypes.Groups.Where(typeTrafficData =>
        {
          var typeId = typeTrafficData.TypeId;
          var runtimeType = metadataService.GetRuntimeType(typeId);
          IRuntimeArrayType arrayType;
          if (runtimeType.IsArray(out arrayType))
          {
            return !equal;
          }

          IRuntimeRegularType regularType;
          if (runtimeType.IsRegular(out regularType))
          {
            var containsAny = regularType.Declaration.Interfaces
              .Where(actualInterface => actualInterface.DeclaredGenerics.Count > 0)
              .Any(actualInterface =>
                expectedInterfaces.Where(expectedInterface => expectedInterface.ArgumentsCount == actualInterface.DeclaredGenerics.Count)
                  .Any(expectedInterface => expectedInterface.TypeName == metadataService.GetRuntimeType(actualInterface.Id).GetTypeName()));
            return equal==containsAny;
          }

          throw new UnsupportedTypeException(runtimeType);
        }).ToChunkList());
        return new TrafficEntityReference(_ => filteredTrafficData);
      }
    }

    private static IEntityReference<TypeAggregate> FilterTrafficByInterface(IEntityReference<TypeAggregate> parent, QueryExpression query,
      ISnapshotScope snapshotScope)
    {
      var generator = new InterfaceTrafficGenerator(query.Operation == Operation.Like, 
        (string[])query.Argument,
        snapshotScope.Create<IMetadataService>());
      return CreateTrafficTypeAggregateReference(parent, generator);
    }
    
    private static IEntityReference<TypeAggregate> CreateTrafficTypeAggregateReference(
      IEntityReference<TypeAggregate> parent,
      ITrafficTypeGenerator generator)
    {
      return new TrafficEntityReference(
        executionController => generator.FilterTraffic(parent, executionController));
    }

    // MelbeTra restore InconsistentNaming

    // MelbeTra disable InconsistentNaming
    private static Dictionary<ExpressionType, Func<IObjectSetReference, QueryExpression, ISnapshotScope, IObjectSetReference>>
      CreateObjectSetEvaluatorsMap()
    {
      var result =
        new Dictionary<ExpressionType, Func<IObjectSetReference, QueryExpression, ISnapshotScope, IObjectSetReference>>();
      result.Add(ExpressionType.TypeIs, GetObjectSetOfType);
      result.Add(ExpressionType.TypeOf, GetObjectSetOfOpenGenericType);
      result.Add(ExpressionType.TypeLike, GetObjectSetTypeLike);
      result.Add(ExpressionType.InterfaceIs, GetObjectSetOfInterface);
      result.Add(ExpressionType.InterfaceOf, GetObjectSetOfOpenGenericInterface);
      result.Add(ExpressionType.InterfaceLike, GetObjectSetOfInterfaceLike);
      result.Add(ExpressionType.NamespaceLike, GetObjectSetByNamespace);
      result.Add(ExpressionType.AssemblyLike, GetObjectSetByAssembly);
      result.Add(ExpressionType.AllocatedAfterGC, GetObjectSetByGeneration);
      result.Add(ExpressionType.RetainedObjects, GetRetainedObjectSet);
      result.Add(ExpressionType.EventHandlerAutoInspection, EventHandlerAutoInspection);
      result.Add(ExpressionType.DominatedByReferences, DominatedObjectSet);
      return result;
    }

    // MelbeTra restore InconsistentNaming

    private readonly Dictionary<ExpressionType, Func<IEntityReference<TypeAggregate>, QueryExpression, ISnapshotScope,
      IEntityReference<TypeAggregate>>> myTrafficFactory = CreateTrafficFactoryMap();

    private readonly Dictionary<ExpressionType, Func<IObjectSetReference, QueryExpression, ISnapshotScope,
      IObjectSetReference>> myObjectSetFactory = CreateObjectSetEvaluatorsMap();

    private static Dictionary<ExpressionType, Func<IEntityReference<TypeAggregate>, QueryExpression, ISnapshotScope,
      IEntityReference<TypeAggregate>>> CreateTrafficFactoryMap()
    {
      var result =
        new Dictionary<ExpressionType, Func<IEntityReference<TypeAggregate>, QueryExpression, ISnapshotScope,
          IEntityReference<TypeAggregate>>>();
      result.Add(ExpressionType.TypeIs, FilterTrafficByType);
      result.Add(ExpressionType.TypeOf, FilterTrafficByOpenGenericType);
      result.Add(ExpressionType.TypeLike, FilterTrafficByTypeLike);
      result.Add(ExpressionType.InterfaceIs, FilterTrafficByInterface);
      result.Add(ExpressionType.InterfaceOf, FilterTrafficByOpenGenericInterface);
      result.Add(ExpressionType.InterfaceLike, FilterTrafficByInterfaceLike);
      result.Add(ExpressionType.NamespaceLike, FilterTrafficByNamespace);
      result.Add(ExpressionType.AssemblyLike, FilterTrafficByAssembly);
      return result;
    }

    [Conditional("JET_MODE_ASSERT")]
    private static void DebugPrintTraffic(IEntityReference<TypeAggregate> trafficTypeAggregateReference,
      ISnapshotScope snapshotScope)
    {
      Console.WriteLine("TrafficData: ");
      using (var lifetime = new TransientLifetime("DebugPrintTraffic"))
      {
        var metadataService = snapshotScope.Create<IMetadataService>(lifetime);
        var trafficTypeAggregate = trafficTypeAggregateReference.GetEntity(NullExecutionController.Instance, lifetime);
        var i = 1;
        foreach (var typeTraffic in trafficTypeAggregate.Groups)
        {
          Console.WriteLine("{0:0000} {1:N0} {2}", i++, typeTraffic.ObjectsCount, metadataService.GetTypeName(typeTraffic.TypeId));
        }
      }
    }

    [Conditional("JET_MODE_ASSERT")]
    private static void DebugPrintObjectSet(IObjectSetReference objectSetReference, ISnapshotScope snapshotScope)
    {
      Console.WriteLine("ObjectSet: ");
      using (var lifetime = new TransientLifetime("DebugPrintObjectSet"))
      {
        var metadataService = snapshotScope.Create<IMetadataService>(lifetime);
        var typeOf = snapshotScope.Create<IObjectTypeCollection>(lifetime);
        var objectSet = objectSetReference.GetEntity(NullExecutionController.Instance, lifetime);
        var i = 1;
        foreach (var group in objectSet
          .ToLookup(p => metadataService.GetTypeName(typeOf[(int)p]))
          .OrderBy(p => p.Key))
        {
          var typeName = group.Key;
          foreach (var objectNumber in group)
          {
            var number = (int)objectNumber;
            Console.WriteLine("{0:0000} {1} {2}", i++, typeOf[number], typeName);
          }
        }
      }
      Console.WriteLine();
    }
    
    [Conditional("JET_MODE_ASSERT")]
    private static void DebugPrintQuery(Query[] expressions)
    {
      foreach (var expression in expressions)
      {
        Console.WriteLine(expression);
      }
      Console.WriteLine();
    }
  }
}
