// Stand-in for the platform's documents of the solution's files: one document a file (or a place outside the project
// model), made by the document factory and mapped to its file; a file that leaves the model takes its document out of
// the map.
using System.Collections.Generic;
using JetBrains.Application.changes;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.DocumentManagers
{
  [SolutionComponent(JetBrains.Application.Parts.Instantiation.DemandAnyThreadSafe)]
  public class DocumentsOnProjectFiles : IDocumentOwner
  {
    private readonly DocumentToProjectFileMappingStorage myStorage;
    private readonly StandaloneDocumentManagerDocumentFactory myFactory;
    private readonly Dictionary<string, IDocument> myDocumentsByPlace = new Dictionary<string, IDocument>();

    public DocumentsOnProjectFiles(Lifetime lifetime, ISolution solution, ChangeManager changeManager, DocumentToProjectFileMappingStorage storage,
      StandaloneDocumentManagerDocumentFactory factory)
    {
      myStorage = storage;
      myFactory = factory;
      changeManager.Changed.Advise(lifetime, args => args.ChangeMap.GetChange<ProjectModelChange>(solution)?.VisitItemDeltasRecursively(change =>
      {
        if (change.ChangeType == ProjectModelChangeType.REMOVED && change.ProjectItem is IProjectFile file)
          storage.Remove(file, change.OldLocation);
      }));
    }

    public IDocument GetOrCreateDocument(IProjectFile projectFile)
    {
      lock (myDocumentsByPlace)
      {
        var document = myStorage.TryGetDocument(projectFile);
        if (document == null)
          myStorage.Map(projectFile, document = myFactory.CreateDocument(projectFile, this));
        return document;
      }
    }

    public IDocument GetOrCreateDocument(VirtualFileSystemPath location)
    {
      lock (myDocumentsByPlace)
      {
        if (!myDocumentsByPlace.TryGetValue(location.FullPath, out var document))
          myDocumentsByPlace[location.FullPath] = document = myFactory.CreateDocument(location, this);
        return document;
      }
    }
  }
}
