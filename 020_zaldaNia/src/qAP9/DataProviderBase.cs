/*
 * Gives IDataProvider a base class in which Get, GetInt, GetDouble and GetBool all throw
 * NotSupportedException, so a subclass overrides only the kinds of value it can supply.
 */
namespace qAP9 {
  public abstract class DataProviderBase : IDataProvider {
    
    [CanBeNull] public virtual object Get([CanBeNull] object dataHolder) { throw new System.NotSupportedException(); }
    public virtual int GetInt([CanBeNull] object dataHolder) { throw new System.NotSupportedException(); }
    
    public virtual double GetDouble([CanBeNull] object dataHolder) { throw new System.NotSupportedException(); }
    public virtual bool GetBool([CanBeNull] object dataHolder) { throw new System.NotSupportedException(); }

    protected DataProviderBase() { }
  }
}
