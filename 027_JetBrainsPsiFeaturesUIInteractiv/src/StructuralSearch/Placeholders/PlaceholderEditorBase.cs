using System;
using System.Windows;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.ProjectModel;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders
{
  /// <summary>
  /// The editor of a kind of placeholder of a structural search pattern, written from its callers (038's editors): its
  /// name and icon in the list of kinds, and the control that edits a placeholder, which it turns into its own kind
  /// first if it is of another.
  /// </summary>
  public abstract class PlaceholderEditorBase<TPlaceholder> where TPlaceholder : IPlaceholder
  {
    protected PlaceholderEditorBase(IUIApplication environment)
    {
      Environment = environment;
    }

    protected IUIApplication Environment { get; }

    public abstract string Name { get; }

    public abstract IconId GetImage();

    public abstract UIElement EditPlaceholder(Lifetime lifetime, ISolution solution, ref IPlaceholder placeholder);

    public virtual Type PlaceholderType => typeof(TPlaceholder);
  }
}
