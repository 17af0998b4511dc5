/*
 * Provides an abstract read accessor over a caller-supplied holder object, whose getters all throw
 * NotSupportedException by default, so subclasses override only the reads they support.
 */
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
  public abstract class DataMap : DataMapBase
  {
    public virtual object Get(object dataHolder)
    {
      throw new System.NotSupportedException();
    }
    
    public virtual int GetInt(object dataHolder)
    {
      throw new System.NotSupportedException();
    }
    
    public virtual double GetDouble(object dataHolder)
    {
      throw new System.NotSupportedException();
    }
    
    public virtual bool GetBool(object dataHolder)
    {
      throw new System.NotSupportedException();
    }
    
    /// <summary>
    /// Returns false unless a subclass overrides it.
    /// </summary>
    public virtual bool IsDefined(object dataHolder)
    {
      return false;
    }
    
    /// <summary>
    /// Protected, so only subclasses can create instances.
    /// </summary>
    protected DataMap()
    {
    }
  }
}
