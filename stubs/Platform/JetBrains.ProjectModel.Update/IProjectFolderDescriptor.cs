// Stand-in for the platform's description of a folder of a project (or of the project itself) with what it holds.
using System.Collections.Generic;

namespace JetBrains.ProjectModel.Update
{
  public interface IProjectFolderDescriptor : IProjectItemDescriptor
  {
    IList<IProjectItemDescriptor> Items { get; }
  }
}
