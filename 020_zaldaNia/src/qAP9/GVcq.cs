/*
 * Declares an internal interface with a void method taking a uVcl and a parameterless member
 * returning a Phhn.
 */
namespace qAP9
{
  internal interface GVcq
  {
    void SjoD(uVcl p0);

    Phhn ho();
  }
}
