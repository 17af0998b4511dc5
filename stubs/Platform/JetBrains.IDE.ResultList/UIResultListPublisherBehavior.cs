// Stand-in for the platform's behaviour of a list of results' control: the list is published, as when an item is
// executed, when the control takes the focus.
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;

namespace JetBrains.IDE.ResultList
{
  public static class UIResultListPublisherBehavior
  {
    public static void BindToWinForms(Lifetime lifetime, UIResultListPublisherAutomation automation, Control control,
      IWindowsHookManager hookManager, IUIApplication environment)
    {
      void Publish(object sender, System.EventArgs args) => automation.ItemExecuted.Fire();
      lifetime.Bracket(() => control.Enter += Publish, () => control.Enter -= Publish);
    }
  }
}
