// Stand-in for Visual Studio's debugger engine's question to a component, on stepping into a method, whether to step in.
using Microsoft.VisualStudio.Debugger.Evaluation;
using Microsoft.VisualStudio.Debugger.Stepping;

namespace Microsoft.VisualStudio.Debugger.ComponentInterfaces
{
  public interface IDkmLanguageStepIntoFilterCallback
  {
    DkmLanguageStepIntoFlags GetStepIntoFlags(DkmLanguageInstructionAddress languageInstructionAddress);
  }
}
