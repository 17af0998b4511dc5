/*
 * For each running text control, this subscribes to focus requests on its WindowModelImpl and
 * answers them by emulating focus for tests. Controls with any other window type are skipped, and
 * each subscription ends with that control's lifetime.
 */
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;

namespace JetBrains.TestFramework.TextControl
{
  [ShellComponent]
  public class TestTextControlFocusSupport
  {
    public TestTextControlFocusSupport(Lifetime lifetime, RunningTextControls textcontrols)
    {
      textcontrols.TextControls.ForEachItem(lifetime, (ltc, tc) =>
      {
        if (!(tc.Window is WindowModelImpl winmodel))
          return;
  
        winmodel.FocusRequested.Advise(ltc, () =>
        {
          winmodel.EmulateTextControlFocusForTests(textcontrols);
        });
      });
    }
  }
}
