using System;
using JetBrains.Application.Parts;

namespace JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders
{
  /// <summary>
  /// The mark of an editor of placeholders, written from its callers (038's and this part's editors): a shell component
  /// made as its instantiation says, for the patterns of the language given.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class PlaceholderEditorAttribute : Attribute
  {
    public PlaceholderEditorAttribute(Type language, Instantiation instantiation = Instantiation.DemandAnyThreadSafe)
    {
      Language = language;
      Instantiation = instantiation;
    }

    public Type Language { get; }

    public Instantiation Instantiation { get; }
  }
}
