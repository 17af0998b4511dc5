// Stand-in for the platform's manager of transactions over documents' changes.
namespace JetBrains.DocumentModel.Transactions
{
  public interface IDocumentTransactionManager
  {
  }
}
