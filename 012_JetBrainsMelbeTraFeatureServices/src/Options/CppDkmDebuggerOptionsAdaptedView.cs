/*
 * Adapts the step-filter options view model for display: rendering builds a
 * CppDkmDebuggerOptionsView bound to the given lifetime and view model.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;
using JetBrains.UI.SrcView.Automation;
using System.Windows;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options
{
  [View(ViewKind.Class)]
  public class CppDkmDebuggerOptionsAdaptedView : ViewControl<CppDkmDebuggerOptionsViewModel>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, CppDkmDebuggerOptionsViewModel viewModel)
    {
      return new CppDkmDebuggerOptionsView(lifetime, viewModel);
    }
  }
}
