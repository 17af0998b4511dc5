// Stand-in for the live templates engine's manager of live templates (an engine, not rebuilt).
using JetBrains.Application;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.LiveTemplates
{
  [ShellComponent]
  public class LiveTemplatesManager
  {
  }
}
