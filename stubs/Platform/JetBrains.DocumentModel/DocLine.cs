// Stand-in for the platform's unit of a document's line numbers (from zero).
namespace JetBrains.DocumentModel
{
  public struct DocLine
  {
  }
}
