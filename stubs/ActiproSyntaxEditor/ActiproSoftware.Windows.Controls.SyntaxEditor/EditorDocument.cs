// Stand-in for the commercial code editor's document of its editor: its properties, language and text (a snapshot per
// text set), and the taggers of a kind that its language's providers make for it, as the editor gathers them.
using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public class EditorDocument : IEditorDocument
  {
    public PropertyDictionary Properties { get; } = new PropertyDictionary();

    public ISyntaxLanguage Language { get; set; }

    public ITextSnapshot CurrentSnapshot { get; private set; } = new TextSnapshot("");

    public void SetText(string text) => CurrentSnapshot = new TextSnapshot(text);

    public IEnumerable<ITagger<T>> GetTaggers<T>() where T : ITag =>
      (Language as SyntaxLanguage)?.GetServices<ICodeDocumentTaggerProvider>().Select(provider => provider.GetTagger<T>(this))
      .Where(tagger => tagger != null) ?? Enumerable.Empty<ITagger<T>>();
  }
}
