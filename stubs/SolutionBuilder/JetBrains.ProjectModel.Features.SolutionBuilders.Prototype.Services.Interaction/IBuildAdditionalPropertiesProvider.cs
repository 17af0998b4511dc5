// Stand-in for the solution builder's provider of the properties that a build adds to each project's.
using System.Collections.Generic;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction
{
  public interface IBuildAdditionalPropertiesProvider
  {
    IDictionary<string, string> GetProperties();
  }
}
