// Stand-in for the completion engine's kinds of a lookup's selection: preselected (drawn as a focus) or selected.
namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Lookup
{
  public enum LookupSelectionKind
  {
    Preselected,
    Selected
  }
}
