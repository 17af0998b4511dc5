/*
 * A do-nothing base for edge maps: Set calls are ignored and every getter returns null, false or
 * zero. Subclasses override only the accessors they use, as UnitLengthProvider does with GetInt.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util {

  public abstract class DataProviderBase : IEdgeMap {
    public virtual void Set(object edge, object value)
    { }
    public virtual object Get(object edge)
    {
        return null;
    }
    public virtual void SetBool(object edge, bool value)
    { }
    public virtual bool GetBool(object edge)
    {
        return false;
    }
    public virtual void SetDouble(object edge, double value)
    { }
    public virtual double GetDouble(object edge)
    {
        return 0.0;
    }
    public virtual void SetInt(object edge, int value)
    { }
    public virtual int GetInt(object edge)
    {
        return 0;
    }
  }

}
