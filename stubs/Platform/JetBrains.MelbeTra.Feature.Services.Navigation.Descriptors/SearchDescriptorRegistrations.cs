// Stand-in for the product's register of the search results browsers open in a solution (the host opens them).
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors
{
  [SolutionComponent]
  public class SearchDescriptorRegistrations
  {
    public IList<SearchDescriptor> SearchDescriptors { get; } = new List<SearchDescriptor>();
  }
}
