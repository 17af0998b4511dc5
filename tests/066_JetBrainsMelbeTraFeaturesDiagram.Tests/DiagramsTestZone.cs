using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Diagramming.Tests
{
  /// <summary>The IDE with its project model and the diagrams feature.</summary>
  public interface IDiagramsTestZone : IZone, IRequire<DiagramsFeatureZone>, IProjectModelZone
  {
  }
}
