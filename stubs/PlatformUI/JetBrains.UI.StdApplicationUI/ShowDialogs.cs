// Stand-in for the platform's showing of modal dialogs: the dialog is created for a lifetime nested in the given one
// and shown modally; the lifetime ends when it closes.
using System;
using System.Windows;
using System.Windows.Forms;
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;

namespace JetBrains.UI.StdApplicationUI
{
  public class ShowDialogs
  {
    public void ShowDialogWithGuardedCreation(Lifetime lifetime, WindowModality modality, Func<LifetimeDefinition, IWin32Window, Window> create)
    {
      var definition = new LifetimeDefinition();
      lifetime.OnTermination(definition.Terminate);
      var window = create(definition, null);
      window.Closed += (sender, args) => definition.Terminate();
      definition.Lifetime.OnTermination(() => window.Close());
      window.ShowDialog();
    }
  }
}
