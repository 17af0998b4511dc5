using System.Text;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.impl;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Impl;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.ProjectDocuments.Tests
{
  [TestFixture]
  public class TransactionManagerTests
  {
    [Test]
    public void AModifiedDocumentIsSavedOnlyOnceSaveRequestsAreNoLongerIgnored()
    {
      Lifetime.Using(lifetime =>
      {
        // The document's project file is not on disk yet: the IDE would not save it, the test manager takes it as one to save.
        var path = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, "transactions") / "a.txt";
        var mapping = new DocumentToProjectFileMappingStorage();
        var document = new Document("text", new UTF8Encoding(false));
        mapping.Map(new ProjectFileImpl(path), document);
        var operations = new DocumentOperationsImpl(lifetime, null, null, null, mapping, null, new RunningDocuments());
        var manager = new TestSolutionDocumentTransactionManager(lifetime, operations, null, null, null, null, null, mapping, null, null, null);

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
