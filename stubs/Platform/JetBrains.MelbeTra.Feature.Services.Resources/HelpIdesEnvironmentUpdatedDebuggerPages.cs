// Stand-in for the product's help keywords of the debugger's options pages.
namespace JetBrains.MelbeTra.Feature.Services.Resources
{
  public static class HelpIdesEnvironmentUpdatedDebuggerPages
  {
    public const string EditorIntegration_page = "Reference__Options__Tools__Debugger__Editor_Integration";
  }
}
