// Stand-in for the platform's map between documents and the project files they edit: a document mapped to its file,
// found by either, and taken out (told to RemovedExplicitly, with the file's old place) when its file leaves. A solution's
// component.
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.DocumentManagers
{
  [SolutionComponent]
  public class DocumentToProjectFileMappingStorage
  {
    private readonly Dictionary<IProjectFile, IDocument> myDocuments = new Dictionary<IProjectFile, IDocument>();

    /// <summary>Each file taken out, with its document and its place before.</summary>
    public ISignal<(IProjectFile, IDocument, VirtualFileSystemPath)> RemovedExplicitly { get; } =
      new Signal<(IProjectFile, IDocument, VirtualFileSystemPath)>("DocumentToProjectFileMappingStorage.RemovedExplicitly");

    public void Map(IProjectFile projectFile, IDocument document)
    {
      lock (myDocuments)
        myDocuments[projectFile] = document;
    }

    /// <summary>Null for a document of no project file.</summary>
    public IProjectFile TryGetProjectFile(IDocument document)
    {
      lock (myDocuments)
        return myDocuments.FirstOrDefault(pair => pair.Value == document).Key;
    }

    /// <summary>Null for a file of no document.</summary>
    public IDocument TryGetDocument(IProjectFile projectFile)
    {
      lock (myDocuments)
        return myDocuments.TryGetValue(projectFile, out var document) ? document : null;
    }

    public IList<IDocument> GetAllDocuments()
    {
      lock (myDocuments)
        return myDocuments.Values.ToList();
    }

    public void Remove(IProjectFile projectFile, VirtualFileSystemPath oldLocation)
    {
      IDocument document;
      lock (myDocuments)
        if (!myDocuments.TryGetValue(projectFile, out document) || !myDocuments.Remove(projectFile))
          return;
      RemovedExplicitly.Fire((projectFile, document, oldLocation));
    }
  }
}
