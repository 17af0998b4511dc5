/*
 * Declares an internal interface with one void method taking an mV0i and two BVMF values.
 */
namespace qAP9
{
  internal interface EVvM
  {
    void cjod(mV0i p0, qAP9.BVMF p1, qAP9.BVMF p2);
  }
}
