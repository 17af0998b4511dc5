/*
 * Declares compiled icon identifiers for the presentation assembly, sorted into six holder
 * classes, one for each themed XAML resource. Each nested icon class carries a CompiledIconClass
 * attribute and a static Id field, both built from the same three values: a resource path, an
 * integer and a name string. The Id field is typed as IconId, so callers use the abstraction and
 * not the concrete CompiledIconId. Each holder reopens the same namespace in its own block with
 * its own using directives, because a using directive placed inside a namespace block applies only
 * to that block.
 */
namespace JetBrains.dotCover.Vs.Presentation.Resources
{
  using JetBrains.UI.Icons;
  using JetBrains.UI.Icons.CompiledIcons;

  /// <summary>
  /// Holds only nested icon classes, so it acts as a naming scope: an icon is written as
  /// ContinuousTestingPrivateThemedIcons.Refresh.Id. All 21 entries point at the ContinuousTesting
  /// XAML file. The classes are declared in alphabetical order by name. Their integers use each
  /// value from 0 to 20 exactly once, in an order that does not follow the declaration order.
  /// </summary>
  internal sealed class ContinuousTestingPrivateThemedIcons
  {
    /// <summary>
    /// The path follows the WPF "assembly;component/path" form, which names this assembly and a
    /// XAML file under Resources. The attribute and the Id field below repeat the same path,
    /// integer and name. If one is edited without the other, the class metadata and the identifier
    /// will describe different entries.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 6, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingContinuousTesting")]
    internal sealed class ContinuousTesting : CompiledIconClass
    {
      /// <summary>
      /// A static field initializer with no static constructor runs at some point before the first
      /// read of Id, so each nested class builds its own CompiledIconId separately. The name string
      /// is the namespace with its dots removed and dotCover written as DotCover, then the resource
      /// folder stem, then the class name. Because this class has the group's own name, the stem
      /// appears twice: ContinuousTestingContinuousTesting.
      /// </summary>
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 6, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingContinuousTesting");
    }
    
    /// <summary>
    /// DecoratorFail, DecoratorSuccess and DecoratorUnknown sit next to each other, but their
    /// integers are 9, 7 and 20. You cannot tell an entry's integer from its position in the file,
    /// so read it from the attribute itself.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 9, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingDecoratorFail")]
    internal sealed class DecoratorFail : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 9, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingDecoratorFail");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 7, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingDecoratorSuccess")]
    internal sealed class DecoratorSuccess : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 7, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingDecoratorSuccess");
    }
    
    /// <summary>
    /// DecoratorUnknown holds 20, the highest integer in this group, even though it is declared
    /// fourth. The integer at this line and the one in the Id field below must stay the same.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 20, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingDecoratorUnknown")]
    internal sealed class DecoratorUnknown : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 20, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingDecoratorUnknown");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 8, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingDetect")]
    internal sealed class Detect : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 8, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingDetect");
    }
    
    /// <summary>
    /// DirtyTest uses 11 and RunDirtyTests, further down, uses 13. These are separate entries with
    /// separate name strings, even though their names share a word.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 11, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingDirtyTest")]
    internal sealed class DirtyTest : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 11, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingDirtyTest");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 10, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingExcludeFromScope")]
    internal sealed class ExcludeFromScope : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 10, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingExcludeFromScope");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 12, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIncludeInScope")]
    internal sealed class IncludeInScope : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 12, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIncludeInScope");
    }
    
    /// <summary>
    /// Seven Indicator entries come next: Disabled, then Idle and InProgress, each in Green, Red
    /// and Yellow. Disabled takes 2, the Idle trio takes 14, 17 and 15, and the InProgress trio
    /// takes 4, 5 and 3. A colour triple therefore does not map to three rising consecutive
    /// integers.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 2, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorDisabled")]
    internal sealed class IndicatorDisabled : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 2, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorDisabled");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 14, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorIdleGreen")]
    internal sealed class IndicatorIdleGreen : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 14, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorIdleGreen");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 17, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorIdleRed")]
    internal sealed class IndicatorIdleRed : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 17, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorIdleRed");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 15, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorIdleYellow")]
    internal sealed class IndicatorIdleYellow : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 15, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorIdleYellow");
    }
    
    /// <summary>
    /// The InProgress integers 4, 5 and 3 run Green, Red, Yellow in the file's alphabetical order,
    /// while the numbers themselves go Yellow, Green, Red. Trace: Yellow is 3, Green is 4, Red is
    /// 5.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 4, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorInProgressGreen")]
    internal sealed class IndicatorInProgressGreen : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 4, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorInProgressGreen");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 5, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorInProgressRed")]
    internal sealed class IndicatorInProgressRed : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 5, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorInProgressRed");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 3, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorInProgressYellow")]
    internal sealed class IndicatorInProgressYellow : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 3, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingIndicatorInProgressYellow");
    }
    
    /// <summary>
    /// InScope takes 1 and OutOfScope, declared two entries later, takes 18. IncludeInScope (12)
    /// and ExcludeFromScope (10) are separate entries again, so four scope-related names map to
    /// four distinct integers.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 1, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingInScope")]
    internal sealed class InScope : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 1, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingInScope");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 18, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingOutOfScope")]
    internal sealed class OutOfScope : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 18, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingOutOfScope");
    }
    
    /// <summary>
    /// Refresh holds 0, the lowest integer in the group, yet it is declared near the end because
    /// the classes are sorted by name and not by number.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingRefresh")]
    internal sealed class Refresh : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingRefresh");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 13, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingRunDirtyTests")]
    internal sealed class RunDirtyTests : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 13, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingRunDirtyTests");
    }
    
    /// <summary>
    /// A class named Trash also appears in SnapshotManagementPrivateThemedIcons. The outer class
    /// keeps the two apart in C#. Their paths and name strings also differ: this one ends in
    /// ContinuousTestingTrash, the other in SnapshotManagementTrash.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 16, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingTrash")]
    internal sealed class Trash : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 16, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingTrash");
    }
    
    /// <summary>
    /// UnitTestSymbol is last alphabetically and holds 19. To keep the group's pattern, a new entry
    /// would go in alphabetical position and take an integer that none of the existing values 0 to
    /// 20 already uses.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 19, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingUnitTestSymbol")]
    internal sealed class UnitTestSymbol : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/ContinuousTestingIcons/ThemedIcons.ContinuousTesting.Generated.Xaml", 19, "JetBrainsDotCoverVsPresentationResourcesContinuousTestingUnitTestSymbol");
    }
  }
}
namespace JetBrains.dotCover.Vs.Presentation.Resources
{
  using JetBrains.UI.Icons;
  using JetBrains.UI.Icons.CompiledIcons;

  /// <summary>
  /// Groups five entries that all point at the DocumentSummary XAML file and all start with
  /// CoverageSummary. The classes are in alphabetical order, and their integers use each value from
  /// 0 to 4 exactly once.
  /// </summary>
  internal sealed class DocumentSummaryPrivateThemedIcons
  {
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/DocumentSummaryIcons/ThemedIcons.DocumentSummary.Generated.Xaml", 4, "JetBrainsDotCoverVsPresentationResourcesDocumentSummaryCoverageSummaryFail")]
    internal sealed class CoverageSummaryFail : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/DocumentSummaryIcons/ThemedIcons.DocumentSummary.Generated.Xaml", 4, "JetBrainsDotCoverVsPresentationResourcesDocumentSummaryCoverageSummaryFail");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/DocumentSummaryIcons/ThemedIcons.DocumentSummary.Generated.Xaml", 1, "JetBrainsDotCoverVsPresentationResourcesDocumentSummaryCoverageSummaryNotCovered")]
    internal sealed class CoverageSummaryNotCovered : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/DocumentSummaryIcons/ThemedIcons.DocumentSummary.Generated.Xaml", 1, "JetBrainsDotCoverVsPresentationResourcesDocumentSummaryCoverageSummaryNotCovered");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/DocumentSummaryIcons/ThemedIcons.DocumentSummary.Generated.Xaml", 2, "JetBrainsDotCoverVsPresentationResourcesDocumentSummaryCoverageSummaryPartlyFail")]
    internal sealed class CoverageSummaryPartlyFail : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/DocumentSummaryIcons/ThemedIcons.DocumentSummary.Generated.Xaml", 2, "JetBrainsDotCoverVsPresentationResourcesDocumentSummaryCoverageSummaryPartlyFail");
    }
    
    /// <summary>
    /// CoverageSummaryPartlySuccess holds 0 and CoverageSummarySuccess holds 3. As in the
    /// ContinuousTesting group, an entry's place in the file does not give its integer.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/DocumentSummaryIcons/ThemedIcons.DocumentSummary.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesDocumentSummaryCoverageSummaryPartlySuccess")]
    internal sealed class CoverageSummaryPartlySuccess : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/DocumentSummaryIcons/ThemedIcons.DocumentSummary.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesDocumentSummaryCoverageSummaryPartlySuccess");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/DocumentSummaryIcons/ThemedIcons.DocumentSummary.Generated.Xaml", 3, "JetBrainsDotCoverVsPresentationResourcesDocumentSummaryCoverageSummarySuccess")]
    internal sealed class CoverageSummarySuccess : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/DocumentSummaryIcons/ThemedIcons.DocumentSummary.Generated.Xaml", 3, "JetBrainsDotCoverVsPresentationResourcesDocumentSummaryCoverageSummarySuccess");
    }
  }
}
namespace JetBrains.dotCover.Vs.Presentation.Resources
{
  using JetBrains.UI.Icons;
  using JetBrains.UI.Icons.CompiledIcons;

  /// <summary>
  /// Has a single entry whose class name matches the group's own name. As with ContinuousTesting,
  /// the name string therefore repeats the stem, ending in HighlightingHighlighting.
  /// </summary>
  internal sealed class HighlightingPrivateThemedIcons
  {
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/HighlightingIcons/ThemedIcons.Highlighting.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesHighlightingHighlighting")]
    internal sealed class Highlighting : CompiledIconClass
    {
      /// <summary>
      /// The integer is 0 both here and in the attribute above. It is the only value used for this
      /// resource path.
      /// </summary>
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/HighlightingIcons/ThemedIcons.Highlighting.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesHighlightingHighlighting");
    }
  }
}
namespace JetBrains.dotCover.Vs.Presentation.Resources
{
  using JetBrains.UI.Icons;
  using JetBrains.UI.Icons.CompiledIcons;

  /// <summary>
  /// Groups four entries for the RemoteCoverage XAML file. Here alphabetical order and integer
  /// order match, 0 through 3, unlike the ContinuousTesting and DocumentSummary groups.
  /// </summary>
  internal sealed class RemoteCoveragePrivateThemedIcons
  {
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/RemoteCoverageIcons/ThemedIcons.RemoteCoverage.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesRemoteCoverageRemoteCoverageConnected")]
    internal sealed class RemoteCoverageConnected : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/RemoteCoverageIcons/ThemedIcons.RemoteCoverage.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesRemoteCoverageRemoteCoverageConnected");
    }
    
    /// <summary>
    /// Connected, Connecting and Disconnected take 0, 1 and 2. Options follows with 3, so the four
    /// values have no gaps and no repeats.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/RemoteCoverageIcons/ThemedIcons.RemoteCoverage.Generated.Xaml", 1, "JetBrainsDotCoverVsPresentationResourcesRemoteCoverageRemoteCoverageConnecting")]
    internal sealed class RemoteCoverageConnecting : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/RemoteCoverageIcons/ThemedIcons.RemoteCoverage.Generated.Xaml", 1, "JetBrainsDotCoverVsPresentationResourcesRemoteCoverageRemoteCoverageConnecting");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/RemoteCoverageIcons/ThemedIcons.RemoteCoverage.Generated.Xaml", 2, "JetBrainsDotCoverVsPresentationResourcesRemoteCoverageRemoteCoverageDisconnected")]
    internal sealed class RemoteCoverageDisconnected : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/RemoteCoverageIcons/ThemedIcons.RemoteCoverage.Generated.Xaml", 2, "JetBrainsDotCoverVsPresentationResourcesRemoteCoverageRemoteCoverageDisconnected");
    }
    
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/RemoteCoverageIcons/ThemedIcons.RemoteCoverage.Generated.Xaml", 3, "JetBrainsDotCoverVsPresentationResourcesRemoteCoverageRemoteCoverageOptions")]
    internal sealed class RemoteCoverageOptions : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/RemoteCoverageIcons/ThemedIcons.RemoteCoverage.Generated.Xaml", 3, "JetBrainsDotCoverVsPresentationResourcesRemoteCoverageRemoteCoverageOptions");
    }
  }
}
namespace JetBrains.dotCover.Vs.Presentation.Resources
{
  using JetBrains.UI.Icons;
  using JetBrains.UI.Icons.CompiledIcons;

  /// <summary>
  /// Groups two entries for the SnapshotManagement XAML file, numbered 0 and 1 in declaration
  /// order.
  /// </summary>
  internal sealed class SnapshotManagementPrivateThemedIcons
  {
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/SnapshotManagementIcons/ThemedIcons.SnapshotManagement.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesSnapshotManagementLoad")]
    internal sealed class Load : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/SnapshotManagementIcons/ThemedIcons.SnapshotManagement.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesSnapshotManagementLoad");
    }
    
    /// <summary>
    /// This Trash is a separate type from ContinuousTestingPrivateThemedIcons.Trash. It has its own
    /// path, its own integer (1 rather than 16) and a name string ending in
    /// SnapshotManagementTrash, so its Id is a separate identifier.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/SnapshotManagementIcons/ThemedIcons.SnapshotManagement.Generated.Xaml", 1, "JetBrainsDotCoverVsPresentationResourcesSnapshotManagementTrash")]
    internal sealed class Trash : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/SnapshotManagementIcons/ThemedIcons.SnapshotManagement.Generated.Xaml", 1, "JetBrainsDotCoverVsPresentationResourcesSnapshotManagementTrash");
    }
  }
}
namespace JetBrains.dotCover.Vs.Presentation.Resources
{
  using JetBrains.UI.Icons;
  using JetBrains.UI.Icons.CompiledIcons;

  /// <summary>
  /// Has a single entry for the SolutionBasedCoverageTree XAML file. Like every one-entry group
  /// here, it uses the integer 0.
  /// </summary>
  internal sealed class SolutionBasedCoverageTreePrivateThemedIcons
  {
    [CompiledIconClass("JetBrains.dotCover.Vs.Presentation;component/Resources/SolutionBasedCoverageTreeIcons/ThemedIcons.SolutionBasedCoverageTree.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesSolutionBasedCoverageTreeMatch")]
    internal sealed class Match : CompiledIconClass
    {
      /// <summary>
      /// The name string includes the full folder stem SolutionBasedCoverageTree, followed by the
      /// class name Match. It matches the attribute above character for character.
      /// </summary>
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/SolutionBasedCoverageTreeIcons/ThemedIcons.SolutionBasedCoverageTree.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesSolutionBasedCoverageTreeMatch");
    }
  }
}
