/*
 * Declares read-only project model queries from the front end: an item's parent folder, its
 * sub-items, and a file's build action for a target framework.
 */
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using System.Collections.Generic;
using JetBrains.Collections;
using JetBrains.DataFlow;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.ProjectModel
{
  public interface IProjectModelQueryInterop
  {
    /// <summary>
    /// May return null; the element itself is annotated NotNull.
    /// </summary>
    [CanBeNull]
    IProjectFolderSearchDescriptor GetParentFolder([NotNull] IProjectFileOrFolderSearchDescriptor element);

    [CanBeNull]
    IEnumerable<IProjectModelElementSearchDescriptor> GetSubItems([NotNull] IProjectFileOrFolderSearchDescriptor element);

    /// <summary>
    /// The result is annotated never null, unlike the two queries above.
    /// </summary>
    [NotNull]
    BuildAction GetBuildAction(IProjectFileSearchDescriptor projectFileDescriptor, TargetFrameworkId targetFrameworkId);
  }

 
}
