// Stand-in for the profiler's measure controller: decides for each process that connects whether it is measured,
// and tells the connected run when to measure and when to save a snapshot. Runs reach it in-process by its connection string.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Windows.RemoteApi;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.RemoteApi.Measure
{
  public class MeasureRemoteController
  {
    public enum Acceptance
    {
      /// <summary>Connected and followed, not measured.</summary>
      Accept,
      Measure,
      Reject
    }

    private static readonly Dictionary<string, MeasureRemoteController> ourControllers = new Dictionary<string, MeasureRemoteController>();

    private readonly Action<ConnectionInfo> myProcessConnected;
    private readonly Action mySnapshotSaved;
    private readonly Func<IMeasureAcceptParameters, Acceptance> myAccept;
    private readonly List<Action<string>> myRuns = new List<Action<string>>();

    public MeasureRemoteController(Lifetime lifetime, Action<ConnectionInfo> processConnected, bool measureFromStart,
      Action snapshotSaved, Func<IMeasureAcceptParameters, Acceptance> accept)
    {
      myProcessConnected = processConnected;
      MeasureFromStart = measureFromStart;
      mySnapshotSaved = snapshotSaved;
      myAccept = accept;
      ConnectionString = "inproc://measure/" + Guid.NewGuid().ToString("N");
      lock (ourControllers)
        ourControllers.Add(ConnectionString, this);
      lifetime.OnTermination(() =>
      {
        lock (ourControllers)
          ourControllers.Remove(ConnectionString);
      });
    }

    public string ConnectionString { get; }

    public bool MeasureFromStart { get; }

    public void Measure() => Send("measure");

    public void StopSaveSnapshot()
    {
      Send("stop, save snapshot");
      mySnapshotSaved?.Invoke();
    }

    private void Send(string command)
    {
      lock (myRuns)
        foreach (var run in myRuns)
          run(command);
    }

    internal static MeasureRemoteController Find(string connectionString)
    {
      lock (ourControllers)
        return ourControllers.TryGetValue(connectionString, out var controller) ? controller : null;
    }

    /// <summary>A run connects with the action that takes the controller's commands.</summary>
    internal void Connect(Action<string> run)
    {
      lock (myRuns)
        myRuns.Add(run);
    }

    internal Acceptance Accept(ConnectionInfo connectionInfo)
    {
      myProcessConnected?.Invoke(connectionInfo);
      return myAccept(new AcceptParameters(connectionInfo));
    }

    private class AcceptParameters : IMeasureAcceptParameters
    {
      public AcceptParameters(ConnectionInfo connectionInfo)
      {
        ConnectionInfo = connectionInfo;
      }

      public ConnectionInfo ConnectionInfo { get; }
    }
  }
}
