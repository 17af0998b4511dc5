// Stand-in for the coverage workspace's serializable sequence, as remote contracts name it among their known types.
namespace JetBrains.dotCover.Workspace.Contract
{
  public class CustomEnumerable<T>
  {
  }
}
