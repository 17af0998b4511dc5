// Stand-in for the live templates engine's place where a template is accepted (an engine, not rebuilt): its project's
// folder.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates
{
  public class TemplateAcceptanceContext
  {
    public TemplateAcceptanceContext(IProjectFolder projectFolder) => ProjectFolder = projectFolder;

    public IProjectFolder ProjectFolder { get; }
  }
}
