// Stand-in for the platform's page of the options dialog (the dialog is the host's): its id, its control, and its
// answers when the user presses OK.
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.Application.UI.Options
{
  public interface IOptionsPage
  {
    string Id { get; }

    /// <summary>The page's control; null for a page that only groups the pages under it.</summary>
    EitherControl Control { get; }

    /// <summary>Commits the page's changes; false keeps the dialog open.</summary>
    bool OnOk();

    bool ValidatePage();
  }
}
