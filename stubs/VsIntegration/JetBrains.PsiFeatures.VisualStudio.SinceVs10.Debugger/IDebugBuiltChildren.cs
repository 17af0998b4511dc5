// Stand-in for the IDE integration's children of a debugger property fetched from Visual Studio: whether the fetch
// succeeded, how many came, and each by its child index.
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  public interface IDebugBuiltChildren
  {
    bool IsSucceeded { get; }

    int Fetched { get; }

    DEBUG_PROPERTY_INFO this[int index] { get; }
  }
}
