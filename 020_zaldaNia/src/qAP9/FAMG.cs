namespace qAP9
{
  public interface FAMG
  {
    void Set([NotNull] object dataHolder, [CanBeNull] object value);

    void JjEd([NotNull] object dataHolder, int p1);

    void qjEx([NotNull] object dataHolder, double p1);

    void EjEg([NotNull] object dataHolder, bool p1);
  }
}
