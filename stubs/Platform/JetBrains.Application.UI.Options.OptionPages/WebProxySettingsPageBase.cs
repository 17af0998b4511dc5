// Stand-in for the platform's options page of the web proxy that a product connects through; the proxy's settings are
// the host's (its reader is not rebuilt), so the page has no options of its own here.
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Options.OptionPages
{
  public class WebProxySettingsPageBase : SimpleOptionsPage
  {
    public WebProxySettingsPageBase(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
    }
  }
}
