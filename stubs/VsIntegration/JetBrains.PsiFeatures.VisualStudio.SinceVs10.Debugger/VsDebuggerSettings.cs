// Stand-in for the IDE integration's view of Visual Studio's debugger options: whether the debugger may call
// functions (property getters, ToString) implicitly when it shows values; Visual Studio allows it by default.
using JetBrains.Application;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  [ShellComponent]
  public class VsDebuggerSettings
  {
    public bool AllowImplicitFunctionEvaluation { get; set; } = true;
  }
}
