// Stand-in for the product's constructor of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IConstructor : IFunction
  {
    /// <summary>Whether it is the default constructor that the compiler makes.</summary>
    bool IsDefault { get; }

    /// <summary>Whether it is a primary constructor (declared with the type's parameters).</summary>
    bool IsPrimary { get; }
  }
}
