/*
 * Exposes four icons, AppendSession, Cover, Run and Test, each a nested CompiledIconClass subclass
 * with a static IconId field that callers read, such as ReverseCoveragePrivateThemedIcons.Run.Id.
 * All four share one ReverseCoverage XAML resource path, and each is told apart by a number and a
 * string key that appear twice, once in the attribute and once in the CompiledIconId constructor.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.dotCover.Interactive.Presentation.Resources
{
  internal sealed class ReverseCoveragePrivateThemedIcons
  {
    /// <summary>
    /// The path uses the assembly;component/ form of a WPF resource reference, naming the
    /// Presentation assembly and the XAML file inside it.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReverseCoverageIcons/ThemedIcons.ReverseCoverage.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesReverseCoverageAppendSession")]
    internal sealed class AppendSession : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReverseCoverageIcons/ThemedIcons.ReverseCoverage.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesReverseCoverageAppendSession");
    }

    /// <summary>
    /// Numbers here are AppendSession 0, Cover 2, Run 3 and Test 1, so they are not in declaration
    /// order; the four values are distinct.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReverseCoverageIcons/ThemedIcons.ReverseCoverage.Generated.Xaml", 2, "JetBrainsDotCoverInteractivePresentationResourcesReverseCoverageCover")]
    internal sealed class Cover : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReverseCoverageIcons/ThemedIcons.ReverseCoverage.Generated.Xaml", 2, "JetBrainsDotCoverInteractivePresentationResourcesReverseCoverageCover");
    }

    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReverseCoverageIcons/ThemedIcons.ReverseCoverage.Generated.Xaml", 3, "JetBrainsDotCoverInteractivePresentationResourcesReverseCoverageRun")]
    internal sealed class Run : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReverseCoverageIcons/ThemedIcons.ReverseCoverage.Generated.Xaml", 3, "JetBrainsDotCoverInteractivePresentationResourcesReverseCoverageRun");
    }

    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReverseCoverageIcons/ThemedIcons.ReverseCoverage.Generated.Xaml", 1, "JetBrainsDotCoverInteractivePresentationResourcesReverseCoverageTest")]
    internal sealed class Test : CompiledIconClass
    {
      /// <summary>
      /// Same three arguments as the Test attribute above.
      /// </summary>
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/ReverseCoverageIcons/ThemedIcons.ReverseCoverage.Generated.Xaml", 1, "JetBrainsDotCoverInteractivePresentationResourcesReverseCoverageTest");
    }
  }
}
