/*
 * Mirrors the current selection as two observable properties: an array of selected project-model
 * element descriptors, and a separate references-folder descriptor held in an RdProperty.
 */
using JetBrains.Collections.Viewable;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface ISelectedHierarchyInterop
  {
    IViewableProperty<IProjectModelElementSearchDescriptor[]> SelectedProjectModelElements { get; }

    RdProperty<IReferencesFolderDescriptor> SelectedReferencesFolder { get; }
  }
}
