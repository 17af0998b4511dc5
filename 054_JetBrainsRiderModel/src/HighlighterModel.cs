using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A highlighter of a text control: its layer, range and text, and the document version it was made for.
  /// Each kind of highlighter (such as GutterMarkHighlighterModel) travels as its own class through the
  /// registry.
  /// </summary>
  public abstract class HighlighterModel : IPrintable
  {
    protected HighlighterModel(int layer, bool isExactRange, [JetBrains.Annotations.NotNull] DocumentVersion documentVersion, [JetBrains.Annotations.CanBeNull] string textToHighlight, int id, int registryKey, int start, int end)
    {
      if (documentVersion == null) throw new ArgumentNullException("documentVersion");
      Layer = layer;
      IsExactRange = isExactRange;
      DocumentVersion = documentVersion;
      TextToHighlight = textToHighlight;
      Id = id;
      RegistryKey = registryKey;
      Start = start;
      End = end;
    }

    public int Layer { get; private set; }
    public bool IsExactRange { get; private set; }
    [JetBrains.Annotations.NotNull] public DocumentVersion DocumentVersion { get; private set; }
    [JetBrains.Annotations.CanBeNull] public string TextToHighlight { get; private set; }
    public int Id { get; private set; }
    public int RegistryKey { get; private set; }
    public int Start { get; private set; }
    public int End { get; private set; }

    /// <summary>The look of the highlighter (its attributes), where it is given one.</summary>
    [JetBrains.Annotations.CanBeNull] public HighlighterDescription Properties { get; set; }

    public static CtxReadDelegate<HighlighterModel> Read = Polymorphic<HighlighterModel>.Read;

    public static CtxWriteDelegate<HighlighterModel> Write = Polymorphic<HighlighterModel>.Write;

    void IPrintable.Print(PrettyPrinter printer) => printer.PrintFields(this);
  }
}
