// Stand-in for the IDE's host of the dialogs of its UI models (the IDE's UI, not rebuilt): it shows the dialog modally
// and returns once the dialog is closed with its result set.
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.IDE.UI
{
  public interface IDialogHost
  {
    void Show(BeDialog dialog);
  }
}
