// Stand-in for the navigation engine's factory that shows a go-to search's items in the find results (an engine, not
// rebuilt): the solution, the context the items resolve in and the descriptors' factory.
using JetBrains.MelbeTra.Features.Navigation.Features.GoToHierarchy;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Navigation.Features.FindResultsBrowser
{
  public class GotoToFindResultFactory
  {
    public GotoToFindResultFactory(ISolution solution, object resolveContext, GotoDeclaredElementsDescriptorFactory descriptorFactory)
    {
      Solution = solution;
      ResolveContext = resolveContext;
      DescriptorFactory = descriptorFactory;
    }

    public ISolution Solution { get; }

    public object ResolveContext { get; }

    public GotoDeclaredElementsDescriptorFactory DescriptorFactory { get; }
  }
}
