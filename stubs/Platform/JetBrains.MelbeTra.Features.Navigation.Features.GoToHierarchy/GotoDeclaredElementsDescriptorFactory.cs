// Stand-in for the navigation engine's factory of the find results' descriptors of declared elements found by a go-to
// search (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Features.Navigation.Features.GoToHierarchy
{
  public class GotoDeclaredElementsDescriptorFactory
  {
    public static readonly GotoDeclaredElementsDescriptorFactory Instance = new GotoDeclaredElementsDescriptorFactory();
  }
}
