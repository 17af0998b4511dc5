/*
 * Per-node counterpart of IEdgeMap: typed set and get pairs for object, bool, double and int
 * values, extending miprbngi.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public interface INodeMap : miprbngi
  {
    void Set(object node, object value);

    object Get(object node);

    void SetBool(object node, bool value);

    bool GetBool(object key);

    void SetDouble(object node, double value);

    double GetDouble(object node);

    void SetInt(object node, int value);

    int GetInt(object node);
  }
}
