/*
 * Registers the shared general options page inline in the dotCover general group. All its behavior
 * comes from SharedGeneralOptionsPageBase, and the constructor passes its arguments through
 * unchanged.
 */
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.UI.Options;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Options;
using JetBrains.Annotations;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.GeneralOptions
{
  /// <summary>
  /// Sequence 0 puts this page before the page that uses Sequence 1.0 under the same parent.
  /// </summary>
  [OptionsPage("SharedGeneralOptionsPage", "SharedGeneralOptionsPage", null, ParentId = "dotCoverGeneral", NestingType = OptionPageNestingType.Inline, Sequence = 0)]
  internal class VsSharedGeneralOptionsPage : SharedGeneralOptionsPageBase
  {
    public VsSharedGeneralOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext, [NotNull] ProductConfigurations productConfigurations)
      : base(lifetime, optionsSettingsSmartContext, productConfigurations)
    {
    }
  }
}
