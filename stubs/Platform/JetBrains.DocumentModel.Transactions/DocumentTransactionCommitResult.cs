// Stand-in for the platform's outcome of a document transaction's commit: handed to the managers that derive from the
// solution's transaction manager once the outermost transaction has committed; nothing here reads more of it.
namespace JetBrains.DocumentModel.Transactions
{
  public class DocumentTransactionCommitResult
  {
  }
}
