// Stand-in for the product's member of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface ITypeMember : IClrDeclaredElement
  {
    /// <summary>The type it belongs to; null for none.</summary>
    ITypeElement ContainingType { get; }
  }
}
