using JetBrains.Application;

namespace JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders
{
  /// <summary>
  /// The manager of the placeholders' editors, written from its caller (the structural search's action manager, which
  /// hands it to the search dialog that edits the placeholders of a pattern): a shell component.
  /// </summary>
  [ShellComponent]
  public class PlaceholderEditorManager
  {
  }
}
