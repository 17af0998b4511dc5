/*
 * Extends IDataProvider with four void methods that pair a VVY4 with an object, bool, double or
 * int value.
 */
namespace qAP9
{
  internal interface BVuo : qAP9.IDataProvider
  {
    void nj5K(VVY4 p0, object p1);

    void Bj5C(VVY4 p0, bool p1);

    void Oj5r(VVY4 p0, double p1);

    void Uj5t(VVY4 p0, int p1);
  }
}
