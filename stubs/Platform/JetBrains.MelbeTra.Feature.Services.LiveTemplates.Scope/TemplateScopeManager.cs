// Stand-in for the live templates engine's manager of scopes (an engine, not rebuilt): the scope points of a place,
// which the engine finds; none here.
using JetBrains.Application;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope
{
  [ShellComponent]
  public class TemplateScopeManager
  {
  }
}
