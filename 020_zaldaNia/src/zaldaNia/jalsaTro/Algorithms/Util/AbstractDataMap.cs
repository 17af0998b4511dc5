using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
  /// <summary>
  /// An abstract base class that helps implementing a generic interface for
  /// registering per-element user data.
  /// </summary>
  public abstract class AbstractDataMap : INodeMap{
    ///<see cref="zaldaNia.jalsaTro.Algorithms.Util.NodeMap.Set"/>
    public virtual void Set(object key, object value){}

    /// <see cref="zaldaNia.jalsaTro.Algorithms.Util.NodeMap.Get"/>
    public virtual object Get(object key){
      return null;
    }

    /// <see cref="zaldaNia.jalsaTro.Algorithms.Util.NodeMap.SetBool"/>
    public virtual void SetBool(object key, bool value){}

    /// <see cref="zaldaNia.jalsaTro.Algorithms.Util.NodeMap.GetBool"/>
    public virtual bool GetBool(object key){
      return false;
    }

    /// <see cref="zaldaNia.jalsaTro.Algorithms.Util.NodeMap.SetDouble"/>
    public virtual void SetDouble(object key, double value){}

    /// <see cref="zaldaNia.jalsaTro.Algorithms.Util.NodeMap.GetDouble"/>
    public virtual double GetDouble(object key){
      return 0;
    }

    /// <see cref="zaldaNia.jalsaTro.Algorithms.Util.NodeMap.SetInt"/>
    public virtual void SetInt(object key, int value){}

    /// <see cref="zaldaNia.jalsaTro.Algorithms.Util.NodeMap.GetInt"/>
    public virtual int GetInt(object key){
      return 0;
    }

    /// <summary>
    /// The constructor is protected because the class is abstract and is only constructed through
    /// subclasses.
    /// </summary>
    protected AbstractDataMap(){
    }
  }
}
