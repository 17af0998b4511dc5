/*
 * Adds a Visual Studio only general option, nested into the General page's content after the
 * shared options (Sequence 1). The option is a single toggle bound by lambda to
 * GeneralSettingsKey.UsePreloadedCoverageTaskRunners, which it reads and writes directly.
 */
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Vs.Presentation.Options.General
{
  [OptionsPage(PageId, "VsGeneralOptionsPage", null, ParentId = GeneralOptionsContainerPage.PageId, Sequence = 1, NestingType = OptionPageNestingType.ParentPageContent)]
  public class VsGeneralOptionsPage : SimpleOptionsPage
  {
    private const string PageId = "VsGeneralOptionsPage";

    public VsGeneralOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
      AddBoolOption((GeneralSettingsKey k) => k.UsePreloadedCoverageTaskRunners, "_Use preloaded Unit Test runners");
    }
  }
}
