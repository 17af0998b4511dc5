/*
 * For a running document, returns a list of shared project file descriptors and sets which project
 * acts as its shared-project context.
 */
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel.Search;

namespace Platform.VisualStudio.Protocol.FrontToBack.ProjectDocuments
{
  public interface IVisualStudioToBackedInteropDocuments
  {
    IList<IProjectFileSearchDescriptor> GetSharedProjectFileSearchDescriptors(RunningDocumentId documentId);
    void SetSharedProjectContext(RunningDocumentId documentId, IProjectSearchDescriptor projectSearchDescriptor);
  }
}
