// Stand-in for the platform's factory of the documents of files where no IDE holds them: a document of the file's text,
// read in the encoding its byte order mark names; a derived factory makes its own documents.
using System.IO;
using System.Text;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.DocumentModel.Transactions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.Util;

namespace JetBrains.DocumentManagers
{
  public class StandaloneDocumentManagerDocumentFactory
  {
    protected readonly IEnsureWritableHandler myEnsureWritableHandler;
    protected readonly IShellLocks myLocks;
    protected readonly DocumentChangeManager myDocumentChangeManager;
    protected readonly IDocumentTransactionManager myDocumentTransactionManager;
    protected readonly ILogger myLogger;

    /// <summary>The map of documents to files is for reading only.</summary>
    public StandaloneDocumentManagerDocumentFactory(IEnsureWritableHandler ensureWritableHandler, IShellLocks locks, DocumentChangeManager documentChangeManager,
      SolutionDocumentTransactionManager solutionDocumentTransactionManager, DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
      ILogger logger)
    {
      myEnsureWritableHandler = ensureWritableHandler;
      myLocks = locks;
      myDocumentChangeManager = documentChangeManager;
      myDocumentTransactionManager = solutionDocumentTransactionManager;
      myLogger = logger;
    }

    public virtual IDocument CreateDocument(IProjectFile projectFile, IDocumentOwner owner) => CreateDocument(projectFile.Location, owner);

    public virtual IDocument CreateDocument(VirtualFileSystemPath location, IDocumentOwner owner)
    {
      using (var reader = new StreamReader(location.FullPath, new UTF8Encoding(false), true))
      {
        var text = reader.ReadToEnd();
        return new Document(text, reader.CurrentEncoding);
      }
    }
  }
}
