// Stand-in for Visual Studio's debugger engine's id of the compiler of a language.
namespace Microsoft.VisualStudio.Debugger.Evaluation
{
  public struct DkmCompilerId
  {
  }
}
