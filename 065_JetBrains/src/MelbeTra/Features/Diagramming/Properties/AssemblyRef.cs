/*
 * Internal class marked as implicitly used, whose constructor takes ServicesNavigationThemedIcons
 * and ignores it.
 */
using JetBrains.Annotations;
using JetBrains.MelbeTra.Feature.Services.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Properties
{
  [UsedImplicitly]
  internal class AssemblyRef
  {
    public AssemblyRef(ServicesNavigationThemedIcons refs)
    {
    }
  }
}
