// Stand-in for the platform's mark of where a logged exception came from.
namespace JetBrains.Util
{
  public enum ExceptionOrigin
  {
    OuterWorld,

    /// <summary>A fault of the product itself.</summary>
    ProductBug
  }
}
