/*
 * Registers the General page under the dotCover options page. The page has no content of its own;
 * the shared and Visual Studio general pages nest into it through PageId.
 */
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.dotCover.Shared.Resources;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Vs.Presentation.Options.General
{
  [OptionsPage(PageId, "General", typeof(DotCoverProductThemedIcons.DotCover), ParentId = DotCoverOptionsPage.PageId, Sequence = 0, HelpKeyword = "Reference__Options__dotCover__General")]
  public class GeneralOptionsContainerPage : AEmptyOptionsPage
  {
    public const string PageId = "dotCoverGeneral";

    public GeneralOptionsContainerPage()
    {
    }
  }
}
