using System.Text;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.impl;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.CommandProcessing;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.TestFramework.Application.Zones;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.ProjectDocuments.Tests
{
  /// <summary>The test shell of the project documents' tests.</summary>
  public interface IProjectDocumentsTestsEnvZone : ITestsEnvZone, IDocumentModelZone, IProjectModelZone
  {
  }

  /// <summary>The document transactions of a test's solution, made by the solution's container over the test environment's
  /// shell.</summary>
  [TestFixture]
  public class TransactionManagerTests : TestEnvironmentAssembly<IProjectDocumentsTestsEnvZone>
  {
    /// <summary>The host's services that the document transactions take (the project model's transactions, the making of
    /// files writable, the processing of the commands that edit documents): it only hands them on.</summary>
    private sealed class Host : DocumentCommandProcessor, IProjectModelTransactionManager, IEnsureWritableHandler
    {
    }

    [Test]
    public void AModifiedDocumentIsSavedOnlyOnceSaveRequestsAreNoLongerIgnored()
    {
      Lifetime.Using(lifetime =>
      {
        // The document's project file is not on disk yet: the IDE would not save it, the test manager takes it as one to save.
        var path = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, "transactions") / "a.txt";
        // The open solution's components, as the IDE makes them; the host's documents are saved by the platform's
        // document operations, made over them.
        var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(IProjectDocumentsTestsEnvZone));
        var solution = new ComponentContainer(lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(new ShellPartCatalogSet(catalog))
          .Register(new SolutionElement(path.Directory / "S.sln", null, null, null, null)).Register(new Host()).ChainTo(WaitForStartedTestShell());
        solution.Register(solution.Create(typeof(DocumentOperationsImpl))).Compose();
        var document = new Document("text", new UTF8Encoding(false));
        solution.GetComponent<DocumentToProjectFileMappingStorage>().Map(new ProjectFileImpl(path), document);
        var manager = solution.GetComponent<TestSolutionDocumentTransactionManager>();

        document.SetText("edited");
        manager.CommitTransaction(new[] {document});
        Assert.That(path.ExistsFile, Is.False, "the edit stays in memory");

        manager.IgnoreSaveRequests = false;
        manager.CommitTransaction(new[] {document});
        Assert.That(path.ReadAllText(), Is.EqualTo("edited"));
      });
    }
  }
}
