// Stand-in for the rename refactoring's information of a member to rename (the refactoring engine is not rebuilt): its new
// name.
namespace JetBrains.MelbeTra.Refactorings.Rename.Fixes
{
  public class MemberInfo
  {
    public MemberInfo(string newName)
    {
      NewName = newName;
    }

    public string NewName { get; }
  }
}
