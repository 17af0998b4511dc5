/*
 * Declares an internal interface with one void method taking an lV7L.
 */
namespace qAP9
{
  internal interface IVNK
  {
    void ejoa(lV7L p0);
  }
}
