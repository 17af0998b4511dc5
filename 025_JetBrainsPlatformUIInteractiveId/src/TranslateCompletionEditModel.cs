/*
 * Wraps a BeTextBox as an automation object and exposes it unchanged through the read-only Model
 * property.
 */
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  public class TranslateCompletionEditModel : AAutomation
  {
    public BeTextBox Model { get; }

    public TranslateCompletionEditModel(BeTextBox textboxAutomation)
    {
      Model = textboxAutomation;
    }
  }
}
