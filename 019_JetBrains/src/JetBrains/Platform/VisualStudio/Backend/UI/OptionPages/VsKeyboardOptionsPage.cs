/*
 * Declares a Keyboard entry, with its icon, help keyword and localized title, under the
 * Environment options page. The class adds no content beyond what AEmptyOptionsPage provides.
 */
using JetBrains.Application.Help;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Resources.Icons;
using JetBrains.Platform.VisualStudio.Backend.Resources;

namespace JetBrains.Platform.VisualStudio.Backend.UI.OptionPages
{
  [OptionsPage(PID, "Keyboard", typeof(VsOptionPagesThemedIcons.Keyboard), ParentId = "Environment", Sequence = 2,
               HelpKeyword = HelpKeywords.Keyboard,
               NameResourceType = typeof(Strings), NameResourceName = nameof(Strings.KeyboardOptionPageTitle))]
  public class VsKeyboardOptionsPage : AEmptyOptionsPage
  {
    /// <summary>
    /// The page ID passed to the attribute.
    /// </summary>
    public const string PID = "VsKeyboardOptionsPage";
  }
}
