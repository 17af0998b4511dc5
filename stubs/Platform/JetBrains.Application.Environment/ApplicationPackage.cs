// Stand-in for the platform's installed package of the application: its id and the assemblies it holds.
using System.Collections.Generic;
using System.Reflection;

namespace JetBrains.Application.Environment
{
  public sealed class ApplicationPackage
  {
    public ApplicationPackage(string id, IEnumerable<Assembly> assemblies)
    {
      Id = id;
      Assemblies = new List<Assembly>(assemblies);
    }

    public string Id { get; }

    public IReadOnlyCollection<Assembly> Assemblies { get; }
  }
}
