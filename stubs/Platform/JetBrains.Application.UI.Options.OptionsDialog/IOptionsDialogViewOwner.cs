// Stand-in for the platform's owner of the options dialog, which the host shows.
using JetBrains.Application.UI.Automation;

namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public interface IOptionsDialogViewOwner
  {
    /// <summary>Shows the options dialog at the page of the id.</summary>
    void Show(WindowModality modality, string pageId);
  }
}
