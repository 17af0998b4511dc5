/*
 * Registers the top-level dotCover options page: an empty page that other dotCover pages name as
 * their parent through PageId.
 */
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Vs.Presentation.Options
{
  [OptionsPage(PageId, "dotCover", null, HelpKeyword = "Reference__Options__dotCover", Sequence = 5)]
  public class DotCoverOptionsPage : AEmptyOptionsPage
  {
    public const string PageId = "dotCover";

    public DotCoverOptionsPage()
    {
    }
  }
}
