using System;

namespace zaldaNia.Support
{
  /// <summary>
  /// Represents a group of undo units that is treated as one logical action.
  /// </summary>
  public interface IUndoTransaction : IDisposable
  {
    ///<summary>
    /// Resets the transaction.
    ///</summary>
    void Reset();

    ///<summary>
    /// Ends the transaction.
    ///</summary>
    /// <remarks>
    /// This method is useful in scenarios, where the using statement is not available.
    /// </remarks>
    void End();
  }
}
