/*
 * Nests the shared general options into the General container page as part of its content, placed
 * first through Sequence 0. All of its options come from the base class, which receives the
 * product configurations.
 */
using JetBrains.Annotations;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.UI.Options;
using JetBrains.dotCover.Interactive.Presentation.Options.General;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Vs.Presentation.Options.General
{
  [OptionsPage("SharedGeneralOptionsPage", "SharedGeneralOptionsPage", null, ParentId = GeneralOptionsContainerPage.PageId, Sequence = 0, NestingType = OptionPageNestingType.ParentPageContent)]
  internal class SharedGeneralOptionsPage : SharedGeneralOptionsPageBase
  {
    public SharedGeneralOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext, [NotNull] ProductConfigurations productConfigurations)
      : base(lifetime, optionsSettingsSmartContext, productConfigurations)
    {
    }
  }
}
