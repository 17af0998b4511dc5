/*
 * Provides a test-environment version of the solution document transaction manager in which saving
 * a document after it changes can be switched off, and is off by default. Saves go through the
 * base manager only when the flag is cleared, and every project file is treated as one to save.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.CommandProcessing;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.TestFramework.Application.Zones;

namespace JetBrains.TestFramework.ProjectDocuments
{
  /// <summary>
  /// Marks this namespace as requiring the tests environment, document model and project model
  /// zones.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<ITestsEnvZone>, IRequire<IDocumentModelZone>, IRequire<IProjectModelZone>
  {
  }

  [SolutionComponent]
  public class TestSolutionDocumentTransactionManager : SolutionDocumentTransactionManager
  {
    /// <summary>
    /// Starts true, so documents are not saved after changes until a test sets this to false.
    /// </summary>
    private bool myIgnoreSaveRequests = true;

    /// <summary>
    /// Read on each save request, so a change applies to the next modification.
    /// </summary>
    public bool IgnoreSaveRequests { get => myIgnoreSaveRequests; set => myIgnoreSaveRequests = value; }

    /// <summary>
    /// Hands every dependency unchanged to the base manager; the only state added here is the save
    /// flag.
    /// </summary>
    public TestSolutionDocumentTransactionManager(Lifetime lifetime,
                                                  [NotNull] IDocumentStorageHelpers documentOperations,
                                                  [NotNull] IShellLocks locks,
                                                  [NotNull] IProjectModelTransactionManager projectModelTransactionManager,
                                                  DocumentSettings documentSettings,
                                                  DocumentChangeManager documentChangeManager,
                                                  [NotNull] IEnsureWritableHandler ensureWritableHandler,
                                                  [NotNull] DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
                                                  ProductConfigurations productConfigurations,
                                                  ICommandProcessor commandProcessor,
                                                  [NotNull] DocumentCommandProcessor documentCommandProcessor)
      : base(lifetime,
             documentOperations,
             locks,
             projectModelTransactionManager,
             documentSettings,
             documentChangeManager,
             ensureWritableHandler,
             documentToProjectFileMappingStorage,
             productConfigurations,
             commandProcessor,
             documentCommandProcessor)
    {
    }

    protected override void SaveDocumentAfterModification(IDocument document, bool forceSaveOpenDocuments)
    {
      // While saves are ignored, forceSaveOpenDocuments has no effect either.
      if (!this.myIgnoreSaveRequests)
        base.SaveDocumentAfterModification(document, forceSaveOpenDocuments);
    }

    /// <summary>
    /// Answers true for any project file.
    /// </summary>
    protected override bool ShouldSaveProjectFile(IProjectFile projectFile) => true;
  }
}
