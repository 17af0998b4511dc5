// Stand-in for the live templates engine's scope of the projects that reference an assembly (by its name).
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context
{
  public class InProjectWithReference : ITemplateScopePoint
  {
    public InProjectWithReference(string assemblyName)
    {
      AssemblyName = assemblyName;
    }

    public string AssemblyName { get; }
  }
}
