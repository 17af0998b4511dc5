// Stand-in for the platform's WinForms control of a control that is either a WinForms control or another thing: the
// WinForms control itself; for a model of the UI automation, whose view the IDE's registry makes (not rebuilt), an empty
// panel that carries the model.
using System.Windows.Forms;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.UIAutomation
{
  public static class EitherControlEx
  {
    public static Control GetWinFormsControlWithViewsRegistrySupport(EitherControl control, Lifetime lifetime,
      IAutomationViewsRegistry registry, DataContexts dataContexts) =>
      control.Control as Control ?? new Panel {Tag = control.Control, AutoSize = true};
  }
}
