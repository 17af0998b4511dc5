/*
 * Adds the Web Proxy Settings page under the Environment page with Sequence 3, after Feedback's 2.
 * Its content comes from the base proxy settings page.
 */
using JetBrains.Lifetimes;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionPages;
using JetBrains.Application.UI.Options.Options.ThemedIcons;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  [DotCoverOptionsPage(PageId, "Web Proxy Settings",
    typeof(OptionsThemedIcons.ConnectionSettings), ParentId = DotCoverEnvironmentOptionsPage.PageId, Sequence = 3,
    HelpKeyword = "Reference__Options__Environment__Web_Proxy_Settings")]
  internal class DotCoverWebProxySettingsOptionsPage : WebProxySettingsPageBase
  {
    public const string PageId = "StandaloneWebProxySettings";

    /// <summary>
    /// Passes both arguments straight to the base constructor.
    /// </summary>
    public DotCoverWebProxySettingsOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext) : base(
      lifetime, optionsSettingsSmartContext)
    {
    }
  }
}
