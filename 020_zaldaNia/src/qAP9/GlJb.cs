namespace qAP9
{
  public interface GlJb
  {
    void LYY0([Ohps] qAP9.TlCC result);
  }
}
