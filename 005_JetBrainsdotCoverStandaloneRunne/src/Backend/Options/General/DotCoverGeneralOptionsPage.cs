/*
 * Builds the General section under the Environment page from two pages. The first is an empty
 * container page that carries the icon and help keyword. The second is a shared general settings
 * page shown inline within that container at Sequence 0, ahead of the icons theme page at Sequence
 * 1.
 */
using JetBrains.dotCover.Shared.Resources;
using JetBrains.dotCover.Interactive.Presentation.Options.General;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options.General
{
  [DotCoverOptionsPage(PageId, "General", typeof (DotCoverProductThemedIcons.DotCover), ParentId = DotCoverEnvironmentOptionsPage.PageId,
    Sequence = 0, HelpKeyword = "Reference__Options__Environment__General")]
  // MelbeTra disable once UnusedType.Global
  internal class DotCoverGeneralOptionsContainerPage : AEmptyOptionsPage
  {
    public const string PageId = "StandaloneGeneral";
  }

  /// <summary>
  /// ParentId points at the container above, and Inline nesting is requested so the page shows
  /// within that container instead of as a separate entry.
  /// </summary>
  [DotCoverOptionsPage(PageId, "SharedGeneralOptionsPage", null, ParentId = DotCoverGeneralOptionsContainerPage.PageId,
    NestingType = OptionPageNestingType.Inline, Sequence = 0)]
  public class DotCoverSharedGeneralOptionsPage : SharedGeneralOptionsPageBase
  {
    public DotCoverSharedGeneralOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext,
                                            [NotNull] ProductConfigurations productConfigurations)
      : base(lifetime, optionsSettingsSmartContext, productConfigurations)
    {
    }
  }
}
