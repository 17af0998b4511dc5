/*
 * Looks up components of a workspace presentation by type, in Get and TryGet forms, with a signal
 * for when the components change.
 */
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface
{
  public interface IWorkspacePresentation
  {
    T GetComponent<T>() where T : class;
    T TryGetComponent<T>() where T : class;

    ISimpleSignal ComponentsChanged { get; }
  }
}
