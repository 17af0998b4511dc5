// Stand-in for the IDE integration's view of Visual Studio's breakpoints: a signal fired when they change.
using JetBrains.DataFlow;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  public interface IVsInternalBreakpoins
  {
    ISimpleSignal Changed { get; }
  }
}
