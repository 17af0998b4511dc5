/*
 * Writer counterpart of IDataHolderReader: stores object, int, double or bool values per data
 * holder.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public interface IDataHolderWriter
  {
    void Set(object dataHolder, object value);

    void SetInt(object dataHolder, int value);

    void SetDouble(object dataHolder, double value);

    void SetBool(object dataHolder, bool value);
  }
}
