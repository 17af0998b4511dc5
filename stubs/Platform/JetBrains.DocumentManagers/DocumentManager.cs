// Stand-in for the platform's document manager: opens a file as a document, with the encoding its byte order mark names, and reports each edit of it to the change manager. A solution's component, made when first taken.
using System.Collections.Generic;
using System.IO;
using System.Text;
using JetBrains.Application.changes;
using JetBrains.DocumentManagers.impl;
using JetBrains.DocumentModel;
using JetBrains.Util;

namespace JetBrains.DocumentManagers
{
  [JetBrains.ProjectModel.SolutionComponent(JetBrains.Application.Parts.Instantiation.DemandAnyThreadSafe)]
  public class DocumentManager : IChangeProvider
  {
    private readonly ChangeManager myChangeManager;
    private readonly Dictionary<string, IDocument> myDocuments = new Dictionary<string, IDocument>();
    private readonly Dictionary<IDocument, JetBrains.ProjectModel.IProjectFile> myProjectFiles = new Dictionary<IDocument, JetBrains.ProjectModel.IProjectFile>();

    public DocumentManager(ChangeManager changeManager)
    {
      myChangeManager = changeManager;
    }

    public IChangeProvider ChangeProvider => this;

    /// <summary>The document manager of the solution: its component.</summary>
    public static DocumentManager GetInstance(JetBrains.ProjectModel.ISolution solution) => JetBrains.ProjectModel.SolutionModelEx.GetComponent<DocumentManager>(solution);

    /// <summary>The document of the project file's file.</summary>
    public IDocument GetOrCreateDocument(JetBrains.ProjectModel.IProjectFile projectFile)
    {
      var document = GetOrCreateDocument(projectFile.Location);
      bool added;
      lock (myDocuments)
      {
        added = !myProjectFiles.ContainsKey(document);
        myProjectFiles[document] = projectFile;
      }
      DocumentSolutionEx.Attach(document, projectFile);
      if (added)
        Mapping.Added.Fire((projectFile, document));
      return document;
    }

    /// <summary>The mapping of project files to their documents: each one added is told.</summary>
    public DocumentMapping Mapping { get; } = new DocumentMapping();

    public sealed class DocumentMapping
    {
      public JetBrains.DataFlow.Signal<(JetBrains.ProjectModel.IProjectFile, IDocument)> Added { get; } =
        new JetBrains.DataFlow.Signal<(JetBrains.ProjectModel.IProjectFile, IDocument)>("DocumentManager.Mapping.Added");
    }

    /// <summary>The project file whose document it is; null for a document opened by its path only.</summary>
    /// <summary>The project file of the document; it must have one.</summary>
    public JetBrains.ProjectModel.IProjectFile GetProjectFile(IDocument document) =>
      TryGetProjectFile(document) ?? throw new System.InvalidOperationException("The document belongs to no project file");

    public JetBrains.ProjectModel.IProjectFile TryGetProjectFile(IDocument document)
    {
      lock (myDocuments)
        return myProjectFiles.TryGetValue(document, out var projectFile) ? projectFile : null;
    }

    /// <summary>The path of the file the document was opened from; null for a document of no file.</summary>
    public FileSystemPath TryGetDocumentFilePath(IDocument document)
    {
      lock (myDocuments)
        foreach (var pair in myDocuments)
          if (pair.Value == document)
            return FileSystemPath.Parse(pair.Key);
      return null;
    }

    public IDocument GetOrCreateDocument(FileSystemPath path)
    {
      lock (myDocuments)
      {
        IDocument document;
        if (myDocuments.TryGetValue(path.FullPath, out document))
          return document;
        using (var reader = new StreamReader(path.FullPath, new UTF8Encoding(false), true))
        {
          var text = reader.ReadToEnd();
          document = new Document(text, reader.CurrentEncoding);
        }
        document.DocumentChanged += (sender, args) => myChangeManager.OnProviderChanged(this, new ProjectFileDocumentChange(args.Value.Document));
        myDocuments.Add(path.FullPath, document);
        return document;
      }
    }
  }
}
