// Stand-in for the commercial code editor's language: its key and the services registered on it, by key or by type
// (the last registered of a type).
using System.Collections.Generic;
using System.Linq;

namespace ActiproSoftware.Text.Implementation
{
  public class SyntaxLanguage : ISyntaxLanguage
  {
    private readonly Dictionary<object, object> myServices = new Dictionary<object, object>();

    public SyntaxLanguage(string key)
    {
      Key = key;
    }

    public string Key { get; }

    public void RegisterService<T>(T service) where T : class => myServices[typeof(T)] = service;

    public void RegisterService<T>(object key, T service) where T : class => myServices[key] = service;

    public T GetService<T>(object key) where T : class => myServices.TryGetValue(key, out var service) ? service as T : null;

    public T GetService<T>() where T : class => GetService<T>(typeof(T)) ?? myServices.Values.OfType<T>().LastOrDefault();

    /// <summary>The services of a type, whatever their keys.</summary>
    public IEnumerable<T> GetServices<T>() where T : class => myServices.Values.OfType<T>();
  }
}
