using JetBrains.Application;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [ShellComponent]
  public class DialogHost
  {
    /// <summary>
    /// Shows a window for each dialog that becomes the current element and closes it once the
    /// current element turns null.
    /// </summary>
    public DialogHost(UIAutomationInteractionModel model, AutomationViewsRegistry views, Lifetime lifetime)
    {
      System.Windows.Window view = null;
      BeDialog dialog = null;
      var dialogLifetimes = new SequentialLifetimes(lifetime);
      model.CurrentUIElement.Change.Advise(lifetime, uiElement =>
      {
        // A null current element cancels the last dialog before its window closes, so the dialog's
        // result is set to Cancel when it is dismissed this way.
        if (uiElement == null)
        {
          dialog?.Let(x => x.Result.Value = DialogResult.Cancel);
          view?.Close();
          dialogLifetimes.TerminateCurrent();
        }

        if (uiElement is BeDialog d)
        {
          var dialogLifetime = dialogLifetimes.Next();
          dialog = d;
          view = DialogViewControl.GetDialog(dialogLifetime, dialog);
          view?.Show();
          var shownDialog = dialog;
          var shownView = view;
          // When the dialog is replaced, dismissed or the shell shuts down, the dialog captured by this handler is cancelled and its window closed.
          dialogLifetime.OnTermination(() =>
          {
            shownDialog.Result.Value = DialogResult.Cancel;
            shownView?.Close();
          });
        }
      });
    }
  }
}
