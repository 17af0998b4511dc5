// Stand-in for the platform's context of a reference's creation (what asked for it).
namespace JetBrains.DocumentManagers.Transactions
{
  public interface IReferenceCreationContext
  {
  }
}
