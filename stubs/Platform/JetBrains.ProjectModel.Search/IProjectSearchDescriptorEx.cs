// Stand-in for the platform's descriptor that finds a project, with more than the project's own descriptor holds.

namespace JetBrains.ProjectModel.Search
{
  public interface IProjectSearchDescriptorEx : IProjectSearchDescriptor
  {
  }
}
