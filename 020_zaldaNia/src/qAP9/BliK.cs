/*
 * Extends nliJ with a method taking a QlNU and a Plic, plus one parameterless method.
 */
namespace qAP9
{
  public interface BliK : qAP9.nliJ
  {
    void ijNa(QlNU p0, Plic p1);

    void ajeM();
  }
}
