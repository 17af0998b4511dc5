/*
 * Looks up a front-end document id as a backend running document, then as the project file mapped
 * to that document, and answers two requests from there. One lists the file's shared-project
 * counterparts as search descriptors. The other records which project acts as the file's
 * shared-project context. Both methods run the whole lookup chain under the shell read lock. They
 * stop quietly at the first step that finds nothing, returning an empty list or making no change.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Interop;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.FrontToBack.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.model2.Interfaces;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments
{
  [SolutionComponent]
  internal class VisualStudioToBackedInteropDocuments : IVisualStudioToBackedInteropDocuments
  {
    private readonly IShellLocks myLocks;
    private readonly IBackendDocumentRegistry myBackendDocumentRegistry;
    private readonly DocumentToProjectFileMappingStorage myDocumentToProjectFileMappingStorage;
    private readonly IBackendProjectModelLocator myProjectModelLocator;
    private readonly SharedProjectContext mySharedProjectContext;

    public VisualStudioToBackedInteropDocuments(IShellLocks locks,
      IBackendDocumentRegistry backendDocumentRegistry,
      DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
      IBackendProjectModelLocator projectModelLocator,
      SharedProjectContext sharedProjectContext)
    {
      myLocks = locks;
      myBackendDocumentRegistry = backendDocumentRegistry;
      myDocumentToProjectFileMappingStorage = documentToProjectFileMappingStorage;
      myProjectModelLocator = projectModelLocator;
      mySharedProjectContext = sharedProjectContext;
    }

    /// <summary>
    /// Returns the shared empty list when either the document or its project file is unknown.
    /// Otherwise ToList runs the lazy Select while the read lock is still held, so the caller gets
    /// a finished list rather than a query evaluated after the lock is released.
    /// </summary>
    public IList<IProjectFileSearchDescriptor> GetSharedProjectFileSearchDescriptors(RunningDocumentId documentId)
    {
      using (myLocks.UsingReadLock())
      {
        var document = myBackendDocumentRegistry.TryGetRunningDocument(documentId);
        if (document == null)
          return EmptyList<IProjectFileSearchDescriptor>.Instance;

        var projectFile = myDocumentToProjectFileMappingStorage.TryGetProjectFile(document);
        if (projectFile == null)
          return EmptyList<IProjectFileSearchDescriptor>.Instance;

        return projectFile.GetSharedProjectFiles()
          .Select(file => file.ToProjectFileSearchDescriptor())
          .ToList();
      }
    }

    /// <summary>
    /// Needs three successful lookups: the document, its project file and the project named by the
    /// descriptor. If any of them is missing, the current context is left unchanged, so an unknown
    /// project descriptor is ignored rather than clearing the context.
    /// </summary>
    public void SetSharedProjectContext(RunningDocumentId documentId, IProjectSearchDescriptor projectSearchDescriptor)
    {
      using (myLocks.UsingReadLock())
      {
        var document = myBackendDocumentRegistry.TryGetRunningDocument(documentId);
        if (document == null)
          return;

        var projectFile = myDocumentToProjectFileMappingStorage.TryGetProjectFile(document);
        if (projectFile == null)
          return;

        var project = myProjectModelLocator.TryFindProject(projectSearchDescriptor);
        if (project == null)
          return;

        mySharedProjectContext.SetProjectContext(projectFile, project);
      }
    }
  }
}
