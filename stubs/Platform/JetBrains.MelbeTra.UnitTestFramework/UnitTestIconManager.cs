// Stand-in for the unit test framework's icons of a test's states (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public static class UnitTestIconManager
  {
    /// <summary>The icon of the state, marked when the result is outdated.</summary>
    public static IconId GetStateImage(UnitTestStatus status, bool outdated) => new IconId(status + (outdated ? ".Outdated" : ""));
  }
}
