/*
 * Declares an internal interface with one void method taking an fVsQ and an iVD8.
 */
namespace qAP9
{
  internal interface BVse
  {
    void kjJh(fVsQ p0, iVD8 p1);
  }
}
