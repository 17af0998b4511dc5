/*
 * Declares a public interface with two void methods, each taking a single nliJ.
 */
namespace qAP9
{
  public interface El2D
  {
    void IYqV(qAP9.nliJ p0);

    void IYqq(qAP9.nliJ p0);
  }
}
