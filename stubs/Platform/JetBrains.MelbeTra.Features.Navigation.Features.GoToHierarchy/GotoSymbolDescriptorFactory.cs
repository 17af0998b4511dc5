// Stand-in for the navigation engine's factory of the find results' descriptors of symbols found by a go-to search (an
// engine, not rebuilt).
namespace JetBrains.MelbeTra.Features.Navigation.Features.GoToHierarchy
{
  public class GotoSymbolDescriptorFactory : GotoDeclaredElementsDescriptorFactory
  {
    public new static readonly GotoSymbolDescriptorFactory Instance = new GotoSymbolDescriptorFactory();
  }
}
