// Stand-in for the product's pointer to an issue inside the array of a file's stored results.
namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public struct IssuePointer
  {
    public IssuePointer(Issue[] array, int index)
    {
      Array = array;
      Index = index;
    }

    public Issue[] Array { get; }
    public int Index { get; }
  }
}
