/*
 * Declares an empty "General" page under the dotCover root with Sequence 0. Its PageId constant
 * lets other pages refer to it by id.
 */
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.dotCover.Interactive.Presentation.Resources;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.Options
{
  [OptionsPage(PageId, "General", typeof (InfrastructurePrivateThemedIcons.GeneralOptionsPage), ParentId = DotCoverOptionsPage.PageId, Sequence = 0, HelpKeyword = "Reference__Options__dotCover__General")]
  public class GeneralOptionsPage : AEmptyOptionsPage
  {
    public const string PageId = "dotCoverGeneral";
  }
}
