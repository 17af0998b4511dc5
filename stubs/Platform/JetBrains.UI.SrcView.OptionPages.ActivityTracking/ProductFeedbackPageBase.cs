// Stand-in for the platform's options page of the feedback that a product sends (whether usage statistics are shared);
// the statistics' service is the maker's and is not rebuilt, so the page has no options of its own here.
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;

namespace JetBrains.UI.SrcView.OptionPages.ActivityTracking
{
  public class ProductFeedbackPageBase : SimpleOptionsPage
  {
    public ProductFeedbackPageBase(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
    }
  }
}
