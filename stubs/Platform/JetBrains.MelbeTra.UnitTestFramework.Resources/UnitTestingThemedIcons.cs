// Stand-in for the unit test framework's icons (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;
namespace JetBrains.MelbeTra.UnitTestFramework.Resources
{
  public static class UnitTestingThemedIcons
  {
    public sealed class RunTest
    {
      public static IconId Id { get; } = new IconId(nameof(RunTest));
    }

    public sealed class RunAll
    {
      public static IconId Id { get; } = new IconId(nameof(RunAll));
    }
  }
}
