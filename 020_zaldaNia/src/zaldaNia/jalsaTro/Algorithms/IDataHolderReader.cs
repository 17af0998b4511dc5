/*
 * Reads a value for a given data holder as an object, int, double or bool.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public interface IDataHolderReader
  {
    object Get(object dataHolder);

    int GetInt(object dataHolder);

    double GetDouble(object dataHolder);

    bool GetBool(object dataHolder);
  }
}
