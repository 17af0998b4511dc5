/*
 * Defines reading values by holder object: one general getter that may return null, plus getters
 * for int, double and bool.
 */
namespace qAP9
{
  public interface IDataProvider
  {
    [CanBeNull]
    object Get([NotNull] object dataHolder);

    int GetInt([NotNull] object dataHolder);

    double GetDouble([NotNull] object dataHolder);

    bool GetBool([NotNull] object dataHolder);
  }
}
