/*
 * Publishes the current selection as observables: the selected type-member descriptors, their
 * source locations, and the kind of window frame that holds the selection.
 */
using JetBrains.Collections.Viewable;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  public enum VsWindowFrameType
  {
    /// <summary>
    /// As member zero, Unknown is the value that a default or uninitialized VsWindowFrameType
    /// holds.
    /// </summary>
    Unknown,
    ClassView,
    ObjectBrowser,
    SolutionExplorer,
    DependencyGraphExplorer
  }

  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IVsSelectedElementInterop
  {
    IViewableProperty<SelectionTypeMemberElementDescriptor[]> SelectionElements { get; }

    IViewableProperty<SelectionSourceLocation[]> SelectionSourceLocations { get; }


    IViewableProperty<VsWindowFrameType> SelectedWindowFrame { get; }
  }
}
