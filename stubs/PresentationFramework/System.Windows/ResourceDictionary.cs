// Stand-in for WPF's dictionary of resources (PresentationFramework; test-only WPF under Mono): resources by key, and
// the dictionaries merged into it, asked last first where it holds no resource of the key; a key that none holds gives
// null.
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Windows
{
  public class ResourceDictionary
  {
    private readonly Hashtable myResources = new Hashtable();

    public Collection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();

    public object this[object key]
    {
      get => myResources.ContainsKey(key) ? myResources[key] : MergedDictionaries.Reverse().Select(merged => merged[key]).FirstOrDefault(value => value != null);
      set => myResources[key] = value;
    }

    public void Add(object key, object value) => myResources.Add(key, value);
  }
}
