// Stand-in for the product's property of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IProperty : ITypeMember
  {
    /// <summary>Whether it is an auto-property (its accessors only read and write a field the compiler makes).</summary>
    bool IsAuto { get; }

    /// <summary>Whether it is an indexer (this[...]).</summary>
    bool IsIndexer { get; }
  }
}
