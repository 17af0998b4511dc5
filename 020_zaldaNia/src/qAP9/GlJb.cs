/*
 * Declares a public interface with one void method that receives a non-null TlCC result.
 */
namespace qAP9
{
  public interface GlJb
  {
    void LYY0([NotNull] qAP9.TlCC result);
  }
}
