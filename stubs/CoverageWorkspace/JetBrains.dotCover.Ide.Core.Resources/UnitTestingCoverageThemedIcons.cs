// Stand-in for the coverage tool's icons of unit testing in the IDE (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.dotCover.Ide.Core.Resources
{
  public static class UnitTestingCoverageThemedIcons
  {
    public sealed class Cover
    {
      public static IconId Id { get; } = new IconId(nameof(Cover));
    }

    public sealed class CoverAll
    {
      public static IconId Id { get; } = new IconId(nameof(CoverAll));
    }

    public sealed class ContinuousTestingModeCover
    {
      public static IconId Id { get; } = new IconId(nameof(ContinuousTestingModeCover));
    }

    public sealed class ContinuousTestingModeRunAll
    {
      public static IconId Id { get; } = new IconId(nameof(ContinuousTestingModeRunAll));
    }

    public sealed class ContinuousTestingModeRunOutdated
    {
      public static IconId Id { get; } = new IconId(nameof(ContinuousTestingModeRunOutdated));
    }

    public sealed class DebugWithBreakpoint
    {
      public static IconId Id { get; } = new IconId(nameof(DebugWithBreakpoint));
    }

    public sealed class UnitTestCoverage
    {
      public static IconId Id { get; } = new IconId(nameof(UnitTestCoverage));
    }
  }
}
