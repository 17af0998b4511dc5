// Stand-in for the platform's descriptor that finds a project.
using System;

namespace JetBrains.ProjectModel.Search
{
  public interface IProjectSearchDescriptor : IProjectModelElementSearchDescriptor
  {
    /// <summary>The project that the descriptor finds.</summary>
    Guid ProjectGuid { get; }
  }
}
