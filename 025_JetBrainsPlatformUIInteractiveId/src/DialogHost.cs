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
      var dialogLifetimes = new SequentialLifetimes(lifetime);
      model.CurrentUIElement.Change.Advise(lifetime, uiElement =>
      {
        // A null current element ends the last dialog's lifetime, which cancels the dialog before
        // its window closes, so the dialog's result is set to Cancel when it is dismissed this way.
        if (uiElement == null)
          dialogLifetimes.TerminateCurrent();

        if (uiElement is BeDialog dialog)
        {
          var dialogLifetime = dialogLifetimes.Next();
          var view = DialogViewControl.GetDialog(dialogLifetime, dialog);
          view?.Show();
          // When the dialog is replaced, dismissed or the shell shuts down, it is cancelled and its
          // window closed.
          dialogLifetime.OnTermination(() =>
          {
            dialog.Result.Value = DialogResult.Cancel;
            view?.Close();
          });
        }
      });
    }
  }
}
