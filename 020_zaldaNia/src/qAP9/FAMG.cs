namespace qAP9
{
  public interface FAMG
  {
    void Set([Ohps] object dataHolder, [Nhpn] object value);

    void JjEd([Ohps] object dataHolder, int p1);

    void qjEx([Ohps] object dataHolder, double p1);

    void EjEg([Ohps] object dataHolder, bool p1);
  }
}
