/*
 * A base IDataProvider whose getters all throw NotSupportedException and whose IsDefined answers
 * false, so subclasses override only the accessors they support.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util {
  public abstract class DataValueProvider : IDataProvider {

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
    /// Subclasses that supply values must also override this, or every holder reads as undefined.
    /// </summary>
    public virtual bool IsDefined(object dataHolder) {
      return false;
    }
  }
}
