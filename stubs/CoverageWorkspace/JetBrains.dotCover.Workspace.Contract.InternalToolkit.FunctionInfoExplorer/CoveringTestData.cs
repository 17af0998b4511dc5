// Stand-in for the coverage workspace's test that covers a function, and the group of tests it ran in.
namespace JetBrains.dotCover.Workspace.Contract.InternalToolkit.FunctionInfoExplorer
{
  public sealed class CoveringTestData
  {
    public CoveringTestData(string testName, int groupIndex)
    {
      TestName = testName;
      GroupIndex = groupIndex;
    }

    public string TestName { get; }

    public int GroupIndex { get; }
  }
}
