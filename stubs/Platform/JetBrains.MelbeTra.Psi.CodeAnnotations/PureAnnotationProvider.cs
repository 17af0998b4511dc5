// Stand-in for the product's reader of [Pure] annotations of functions: those that the cache was told are pure.
namespace JetBrains.MelbeTra.Psi.CodeAnnotations
{
  public class PureAnnotationProvider
  {
    private readonly CodeAnnotationsCache myCache;

    public PureAnnotationProvider(CodeAnnotationsCache cache) => myCache = cache;

    /// <summary>Whether the function is annotated as pure.</summary>
    public bool GetInfo(IFunction function) => myCache.IsAnnotated(function, "Pure");
  }
}
