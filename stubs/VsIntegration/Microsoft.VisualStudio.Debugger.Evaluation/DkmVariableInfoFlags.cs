// Stand-in for Visual Studio's debugger engine's choice of what a method's name shows of its parameters.
using System;

namespace Microsoft.VisualStudio.Debugger.Evaluation
{
  [Flags]
  public enum DkmVariableInfoFlags
  {
    None = 0,
    Names = 1,
    Types = 2,
    Values = 4
  }
}
