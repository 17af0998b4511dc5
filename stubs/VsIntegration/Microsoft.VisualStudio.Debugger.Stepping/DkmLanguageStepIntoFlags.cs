// Stand-in for Visual Studio's debugger engine's answers on stepping into a method: step in, don't, or step out again.
namespace Microsoft.VisualStudio.Debugger.Stepping
{
  public enum DkmLanguageStepIntoFlags
  {
    None,
    NoStepInto,
    StepOut
  }
}
