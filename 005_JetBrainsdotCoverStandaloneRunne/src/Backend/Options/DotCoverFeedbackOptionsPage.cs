/*
 * Adds a Feedback options page nested under the Environment page through its ParentId and ordered
 * among its siblings by Sequence 2. All of its content comes from the base product feedback page.
 */
using JetBrains.Application.Src.UI.Icons;
using JetBrains.Lifetimes;
using JetBrains.Application.UI.Options;
using JetBrains.UI.SrcView.OptionPages.ActivityTracking;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  [DotCoverOptionsPage(PageId, "Feedback", typeof(UsageStatisticsThemedIcons.ProductUsagePage), ParentId = DotCoverEnvironmentOptionsPage.PageId, Sequence = 2,
    HelpKeyword = "Reference__Options__Environment__Feedback")]
  // MelbeTra disable once UnusedType.Global
  internal class DotCoverFeedbackOptionsPage : ProductFeedbackPageBase
  {
    public const string PageId = "StandaloneFeedback";

    /// <summary>
    /// Only forwards both arguments to the base page; there is no setup of its own.
    /// </summary>
    public DotCoverFeedbackOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
    }
  }
}
