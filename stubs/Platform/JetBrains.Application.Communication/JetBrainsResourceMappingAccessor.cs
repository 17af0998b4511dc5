// Stand-in for the platform's accessor of the maker's map of web addresses (read from the maker's site, which is not
// reached here): the map it gives has no entries.
namespace JetBrains.Application.Communication
{
  public class JetBrainsResourceMappingAccessor
  {
    public JetBrainsResourceMapping Get() => new JetBrainsResourceMapping();
  }
}
