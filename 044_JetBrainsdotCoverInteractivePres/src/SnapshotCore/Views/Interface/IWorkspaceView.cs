/*
 * Workspace view that exposes its WPF control.
 */
using System.Windows;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface
{
  public interface IWorkspaceView
  {
    UIElement Control { get; }
  }
}
