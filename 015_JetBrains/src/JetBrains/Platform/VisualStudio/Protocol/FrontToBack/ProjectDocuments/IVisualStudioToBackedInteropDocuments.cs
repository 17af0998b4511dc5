/*
 * Declares front-to-back calls for documents in shared projects: listing a running document's file
 * descriptors and setting the project context it is viewed in.
 */
using JetBrains.DocumentModel;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Search;
using System.Collections.Generic;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.ProjectDocuments
{
  public interface IVisualStudioToBackedInteropDocuments
  {
    /// <summary>
    /// A document can map to more than one project file, so a list is returned.
    /// </summary>
    IList<IProjectFileSearchDescriptor> GetSharedProjectFileSearchDescriptors(RunningDocumentId documentId);

    void SetSharedProjectContext(RunningDocumentId documentId, IProjectSearchDescriptor projectSearchDescriptor);
  }
}
