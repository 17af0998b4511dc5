// Stand-in for the platform's answer to making a document writable.

namespace JetBrains.DocumentModel
{
  public enum EnsureWritableResult
  {
    SUCCESS,
    FAILURE
  }
}
