// Stand-in for the platform's sources that each project's source generators made.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.SourceGenerator
{
  public interface ISourceGeneratorDataProvider
  {
    IDictionaryEvents<RoslynProjectId, SourceGeneratorProjectData> GeneratedSources { get; }
  }
}
