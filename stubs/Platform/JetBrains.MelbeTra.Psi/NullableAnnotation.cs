// Stand-in for the product's nullable annotation of a reference type (string? or string).
namespace JetBrains.MelbeTra.Psi
{
  public enum NullableAnnotation
  {
    Unknown,
    NotAnnotated,
    Annotated
  }
}
