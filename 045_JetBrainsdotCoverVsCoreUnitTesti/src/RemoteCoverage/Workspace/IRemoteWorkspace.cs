using JetBrains.dotCover.Workspace;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.Workspace
{
  /// <summary>
  /// A workspace whose host the remote coverage server runs.
  /// </summary>
  internal interface IRemoteWorkspace : IWorkspace
  {
  }
}
