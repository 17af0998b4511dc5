// Stand-in for the IDE integration's contract of a builder that fetches a debugger property's children from Visual
// Studio asynchronously (the newer versions' component implements it).
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  public interface IAsyncVsDebugChildrenBuilder
  {
    Task<IDebugBuiltChildren> BuildChildrenAsync(Lifetime lifetime, DebugPropertyOrStackFrame property, int offset, int length);

    Task<(int, DEBUG_PROPERTY_INFO)> CountChildrenAndGetLastAsync(Lifetime lifetime, DebugPropertyOrStackFrame property);
  }
}
