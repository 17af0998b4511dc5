/*
 * Root dotCover options page that the other dotCover pages name as their ParentId. It has no
 * control of its own (Control is null), and both OnOk and ValidatePage always return true.
 */
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.Options
{
  [OptionsPage(PageId, "dotCover", null, Sequence = 5, HelpKeyword = "Reference__Options__dotCover")]
  public class DotCoverOptionsPage : IOptionsPage
  {
    /// <summary>
    /// Referenced as ParentId by the child pages, so changing this value detaches them from this
    /// page.
    /// </summary>
    public const string PageId = "dotCover";

    public string Id
    {
      get { return PageId; }
    }

    public bool OnOk()
    {
      return true;
    }

    public bool ValidatePage()
    {
      return true;
    }

    public EitherControl Control
    {
      get { return null; }
    }
  }
}
