namespace JetBrains.TestFramework.Utils
{
  /// <summary>
  /// Data on one input file being compared.
  /// </summary>
  internal class DiffData
  {
    /// <summary>
    /// Returns the number of elements (lines).
    /// </summary>
    internal readonly int Length;

    /// <summary>
    /// Array of hashed values for each element (line).
    /// </summary>
    internal readonly int[] data;
    /// <summary>
    /// Array of booleans that flag if an element (line) is deleted or changed.
    /// </summary>
    internal readonly bool[] modified;

    /// <summary>
    /// Constructs the DiffDataObject
    /// </summary>
    /// <param name="initData">Initial data to fill the object with.</param>
    internal DiffData(int[] initData)
    {
      // The array is kept by reference, so later changes to initData show here.
      this.data = initData;
      this.Length = initData.Length;
      // Two slots beyond Length make indexes up to Length + 1 valid; 5 lines give 7 flags.
      this.modified = new bool[this.Length + 2];
    }
  }
}
