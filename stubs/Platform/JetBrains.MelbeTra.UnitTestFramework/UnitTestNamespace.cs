// Stand-in for the unit test framework's namespace of a test.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public sealed class UnitTestNamespace
  {
    public UnitTestNamespace(string qualifiedName)
    {
      QualifiedName = qualifiedName;
    }

    public string QualifiedName { get; }
  }
}
