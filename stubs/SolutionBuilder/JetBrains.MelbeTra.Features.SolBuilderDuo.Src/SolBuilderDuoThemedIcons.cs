// Stand-in for the solution builder's icons (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Src
{
  public static class SolBuilderDuoThemedIcons
  {
    public sealed class SolBuilderDuoBuild
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoBuild));
    }

    public sealed class SolBuilderDuoBuildSelection
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoBuildSelection));
    }

    public sealed class SolBuilderDuoCancel
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoCancel));
    }

    public sealed class SolBuilderDuoClean
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoClean));
    }

    public sealed class SolBuilderDuoCleanSelection
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoCleanSelection));
    }

    public sealed class SolBuilderDuoEventsViewFilterShowAll
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoEventsViewFilterShowAll));
    }

    public sealed class SolBuilderDuoEventsViewFilterShowConsole
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoEventsViewFilterShowConsole));
    }

    public sealed class SolBuilderDuoEventsViewFilterShowErrors
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoEventsViewFilterShowErrors));
    }

    public sealed class SolBuilderDuoEventsViewFilterShowOutput
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoEventsViewFilterShowOutput));
    }

    public sealed class SolBuilderDuoEventsViewFilterShowService
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoEventsViewFilterShowService));
    }

    public sealed class SolBuilderDuoEventsViewFilterShowWarnings
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoEventsViewFilterShowWarnings));
    }

    public sealed class SolBuilderDuoRebuild
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoRebuild));
    }

    public sealed class SolBuilderDuoRebuildSelection
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoRebuildSelection));
    }

    public sealed class SolBuilderDuoRun
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoRun));
    }

    public sealed class SolBuilderDuoRunningBuild
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoRunningBuild));
    }

    public sealed class SolBuilderDuoRunningBuildError
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoRunningBuildError));
    }

    public sealed class SolBuilderDuoRunningBuildWarning
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoRunningBuildWarning));
    }

    public sealed class VsShortcutOptionsPage
    {
      public static IconId Id { get; } = new IconId(nameof(VsShortcutOptionsPage));
    }

    public sealed class SolBuilderDuoEnableHeuristics
    {
      public static IconId Id { get; } = new IconId(nameof(SolBuilderDuoEnableHeuristics));
    }
  }
}
