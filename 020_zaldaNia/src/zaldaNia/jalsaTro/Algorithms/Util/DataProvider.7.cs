/*
 * Base read operations on a data holder: each getter throws NotSupportedException and HasValue
 * reports false, so a subclass overrides only the accessors it supports.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util {
  public abstract class DataProvider : DataAccessor {
    public virtual object Get(object dataHolder) {
      throw new System.NotSupportedException();
    }

    public virtual int GetInt(object dataHolder) {
      throw new System.NotSupportedException();
    }

    public virtual double GetDouble(object dataHolder) {
      throw new System.NotSupportedException();
    }

    public virtual bool GetBool(object dataHolder) {
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// Defaults to false, consistent with the getters above throwing until a subclass overrides
    /// them.
    /// </summary>
    public virtual bool HasValue(object dataHolder) {
      return false;
    }

    protected DataProvider() {
    }
  }
}
