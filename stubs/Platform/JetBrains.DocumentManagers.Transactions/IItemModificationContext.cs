// Stand-in for the platform's context of an item's copy or move (what asked for it).
namespace JetBrains.DocumentManagers.Transactions
{
  public interface IItemModificationContext
  {
  }
}
