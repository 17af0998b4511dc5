// Stand-in for WPF's dictionary of resources (PresentationFramework; test-only WPF under Mono): resources by key, and
// the dictionaries merged into it, asked last first where it holds no resource of the key; a key that none holds gives
// null. One made from the markup at its source (066's templates) keeps the source: the keyed resources of markup are not
// read here, so it holds none of them. Like WPF's framework, it makes the scheme of the package URIs that name markup
// known, so that such a source can be written.
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Windows
{
  public class ResourceDictionary
  {
    private readonly Hashtable myResources = new Hashtable();

    static ResourceDictionary()
    {
      if (!UriParser.IsKnownScheme("pack"))
        UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
    }

    public Collection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();

    public object this[object key]
    {
      get => myResources.ContainsKey(key) ? myResources[key] : MergedDictionaries.Reverse().Select(merged => merged[key]).FirstOrDefault(value => value != null);
      set => myResources[key] = value;
    }

    public void Add(object key, object value) => myResources.Add(key, value);

    private bool myInitializing;

    public Uri Source { get; set; }

    public void BeginInit()
    {
      if (myInitializing)
        throw new InvalidOperationException("The dictionary's initialization has begun already.");
      myInitializing = true;
    }

    public void EndInit()
    {
      if (!myInitializing)
        throw new InvalidOperationException("The dictionary's initialization has not begun.");
      myInitializing = false;
    }
  }
}
