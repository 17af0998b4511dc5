// Stand-in for the live templates engine's options UI of the scope of projects that reference an assembly (the host
// shows it): the scope it edits.
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context
{
  public class ProjectReferencesScopeConfig : IScopeOptionsUIBase
  {
    public ProjectReferencesScopeConfig(InProjectWithReference scope)
    {
      Scope = scope;
    }

    public InProjectWithReference Scope { get; }
  }
}
