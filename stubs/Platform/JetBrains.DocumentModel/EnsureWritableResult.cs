// Stand-in for the platform's answer to making a document writable.

namespace JetBrains.DocumentModel
{
  public enum EnsureWritableResult
  {
    SUCCESS,
    FAILURE,
    /// <summary>Nothing was to be done: the document is writable as it is.</summary>
    NOP
  }
}
