// Stand-in for the IDE's model of a button of a dialog (the IDE's UI, not rebuilt): its text, what it runs, whether it
// closes the dialog, the dialog's result it gives, and whether it is the default one.
using System;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeDialogButton
  {
    public BeDialogButton(string text, Action action, DialogButtonAction buttonAction, DialogResult result, bool isDefault)
    {
      Text = text;
      Action = action;
      ButtonAction = buttonAction;
      Result = result;
      IsDefault = isDefault;
    }

    public string Text { get; }

    public Action Action { get; }

    public DialogButtonAction ButtonAction { get; }

    public DialogResult Result { get; }

    public bool IsDefault { get; }
  }
}
