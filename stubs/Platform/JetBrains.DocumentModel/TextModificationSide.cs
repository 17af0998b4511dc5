// Stand-in for the platform's side that a change of a document's text comes from.

namespace JetBrains.DocumentModel
{
  public enum TextModificationSide
  {
    NotSpecified
  }
}
