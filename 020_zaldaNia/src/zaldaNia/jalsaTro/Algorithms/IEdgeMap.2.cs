/*
 * Stores values per edge through paired setters and getters for object, bool, double and int, on
 * top of miprbngi.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public interface IEdgeMap : miprbngi
  {
    void Set(object edge, object value);

    object Get(object edge);

    void SetBool(object edge, bool value);

    bool GetBool(object edge);

    void SetDouble(object edge, double value);

    double GetDouble(object edge);

    void SetInt(object edge, int value);

    int GetInt(object edge);
  }
}
