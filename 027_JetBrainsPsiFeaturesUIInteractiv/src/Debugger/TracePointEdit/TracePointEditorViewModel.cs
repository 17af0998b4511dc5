/*
 * Empty tracepoint view model whose constructor ignores its lifetime.
 */
namespace JetBrains.PsiFeatures.UIInteractive.Features.Debugger.TracePointEdit
{
  public class TracePointEditorViewModel
  {
    public TracePointEditorViewModel(JetBrains.Lifetimes.Lifetime lifetime)
    {
    }
  }
}
