/*
 * Defines writing values against a non-null holder object: one general setter plus setters for
 * int, double and bool.
 */
namespace qAP9
{
  public interface IDataAcceptor
  {
    void Set([NotNull] object dataHolder, [CanBeNull] object value);

    void SetInt([NotNull] object dataHolder, int p1);

    void SetDouble([NotNull] object dataHolder, double p1);

    void SetBool([NotNull] object dataHolder, bool p1);
  }
}
