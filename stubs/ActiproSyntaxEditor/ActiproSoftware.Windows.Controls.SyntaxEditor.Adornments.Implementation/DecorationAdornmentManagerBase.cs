// Stand-in for the commercial code editor's base of a manager of a view's adornments made for the tags of a kind: its
// layer, each tag's adornment added over its bounds on its line, and the closing of the view.
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Layout;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation
{
  public abstract class DecorationAdornmentManagerBase<TView, TTag> where TView : ITextView where TTag : ITag
  {
    protected DecorationAdornmentManagerBase(TView view, AdornmentLayerDefinition layerDefinition)
    {
      View = view;
      AdornmentLayer = new AdornmentLayer(layerDefinition);
    }

    public TView View { get; }

    public AdornmentLayer AdornmentLayer { get; }

    /// <summary>The editor draws the tag over its bounds on the line.</summary>
    public void Draw(ITextViewLine viewLine, TagSnapshotRange<TTag> tagRange, TextBounds bounds) => AddAdornment(viewLine, tagRange, bounds);

    /// <summary>The editor closes the view.</summary>
    public void Close() => OnClosed();

    protected abstract void AddAdornment(ITextViewLine viewLine, TagSnapshotRange<TTag> tagRange, TextBounds bounds);

    protected virtual void OnClosed()
    {
    }
  }
}
