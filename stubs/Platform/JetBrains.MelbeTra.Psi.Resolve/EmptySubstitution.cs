// Stand-in for the product's substitution of no type parameter, which can be extended by a map of them.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MelbeTra.Psi.Resolve
{
  public sealed class EmptySubstitution : ISubstitution
  {
    public static readonly EmptySubstitution INSTANCE = new EmptySubstitution();

    private readonly IDictionary<ITypeParameter, IType> myMap;

    private EmptySubstitution(IDictionary<ITypeParameter, IType> map = null) => myMap = map ?? new Dictionary<ITypeParameter, IType>();

    /// <summary>The type parameter's type for a type that stands for one of the map's parameters; else the type.</summary>
    public IType Apply(IType type) =>
      type != null && myMap.Keys.FirstOrDefault(parameter => parameter.ShortName == type.ToString()) is { } parameter ? myMap[parameter] : type;

    public IDeclaredType Apply(IDeclaredType type) => Apply((IType) type) as IDeclaredType;

    /// <summary>A substitution of the map's type parameters too.</summary>
    public ISubstitution Extend(IDictionary<ITypeParameter, IType> map)
    {
      var extended = new Dictionary<ITypeParameter, IType>(myMap);
      foreach (var pair in map)
        extended[pair.Key] = pair.Value;
      return new EmptySubstitution(extended);
    }
  }
}
