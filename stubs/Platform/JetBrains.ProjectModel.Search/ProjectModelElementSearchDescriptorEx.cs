// Stand-in for the platform's look-up of the one element of the project model that a descriptor names.
using System.Linq;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Search
{
  public static class ProjectModelElementSearchDescriptorEx
  {
    /// <summary>Null when the model has no such element; when it has several, the first (which is logged).</summary>
    public static IProjectModelElement TryFindProjectModelElement(this IProjectModelElementSearchDescriptor descriptor, IBackendProjectModelLocator locator, ILogger logger)
    {
      var elements = locator.TryFindProjectModelElements(descriptor);
      if (elements.Count > 1)
        logger.Warn("{0} names {1} elements; the first is taken", descriptor, elements.Count);
      return elements.FirstOrDefault();
    }
  }
}
