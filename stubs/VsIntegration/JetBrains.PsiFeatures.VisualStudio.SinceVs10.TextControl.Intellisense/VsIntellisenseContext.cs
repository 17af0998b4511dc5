// Stand-in for the IDE integration's IntelliSense state of a text view of Visual Studio's editor (a base layer, not
// rebuilt), kept in the view's properties and set by the product's text control: whether the product's lookup is shown,
// whether Visual Studio's own completion command runs, and the content types where Visual Studio's completion is off.
using System.Collections.Generic;
using JetBrains.DataFlow;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.TextControl.Intellisense
{
  public sealed class VsIntellisenseContext
  {
    public IProperty<bool> MelbeTraLookupIsActive { get; } = new Property<bool>("VsIntellisenseContext.MelbeTraLookupIsActive", false);

    public IProperty<bool> VsCompletionIsExecuting { get; } = new Property<bool>("VsIntellisenseContext.VsCompletionIsExecuting", false);

    public ICollection<string> CompletionDisabledContentTypes { get; } = new List<string>();

    /// <summary>The view's context, made on the first request.</summary>
    public static VsIntellisenseContext GetOrCreate(ITextView textView) =>
      textView.Properties.GetOrCreateSingletonProperty(() => new VsIntellisenseContext());
  }
}
