// Stand-in for the language engine's ways code completion puts an item in: inserted before the word after the caret, or
// in its place (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public enum LookupItemInsertType
  {
    Insert,
    Replace
  }
}
