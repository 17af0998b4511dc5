// Stand-in for the platform's context of a folder's creation (what asked for it).
namespace JetBrains.DocumentManagers.Transactions
{
  public interface IFolderCreationContext
  {
  }
}
