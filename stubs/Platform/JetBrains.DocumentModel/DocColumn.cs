// Stand-in for the platform's unit of a document's column numbers (from zero).
namespace JetBrains.DocumentModel
{
  public struct DocColumn
  {
  }
}
