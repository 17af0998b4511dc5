// Stand-in for the language engine's model of the IL viewer (an engine, not rebuilt), which the interactive UI implements
// for its window: the engine shows the IL text of compiled code in a read-only text control of its file, the element's
// lines highlighted and the caret brought to them; where it has no compiled code of the code under a caret (the built
// assemblies are not read here) it gives the reason.
using System.IO;
using System.Reflection;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.ExternalSources.ILViewer.Highlighting;
using JetBrains.MelbeTra.ExternalSources.ILViewer.RangeTree;
using JetBrains.TextControl;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.MelbeTra.ExternalSources.ILViewer
{
  public abstract class IlViewerModel
  {
    private readonly IlSynchronizationHighlightingManager myHighlightingManager;

    protected IlViewerModel(IlSynchronizationHighlightingManager highlightingManager)
    {
      myHighlightingManager = highlightingManager;
    }

    /// <summary>The text control that shows the IL; null while none does.</summary>
    public ITextControl IlTextControl { get; private set; }

    public abstract void SetUnavailabilityReason(string unavailabilityReason);

    /// <summary>The text control shows the IL while the lifetime lasts.</summary>
    public virtual void SetIlTextControl(Lifetime lifetime, ITextControl textControl)
    {
      if (!lifetime.IsAlive)
        return;
      IlTextControl = textControl;
      lifetime.OnTermination(() =>
      {
        myHighlightingManager.Hide(textControl);
        if (IlTextControl == textControl)
          IlTextControl = null;
      });
    }

    protected abstract void UpdateCaret(ITextControl ilTextControl, IlRangeNode ilRangeNode, DocumentRange ilDocumentRange);

    public abstract ITextControl CreateIlTextControl(Lifetime lifetime, FileSystemPath location);

    public abstract void Show();

    /// <summary>Shows the IL of the method, for as long as the lifetime lasts, its body highlighted.</summary>
    public void ShowIl(Lifetime lifetime, MethodBase method)
    {
      var text = IlDisassembler.Disassemble(method, out var root);
      var folder = Path.Combine(Path.GetTempPath(), "IlViewer");
      Directory.CreateDirectory(folder);
      var location = FileSystemPath.Parse(Path.Combine(folder, method.DeclaringType?.FullName + "." + method.Name + ".il"));
      File.WriteAllText(location.FullPath, text);

      SetUnavailabilityReason(null);
      var textControl = CreateIlTextControl(lifetime, location);
      SetIlTextControl(lifetime, textControl);
      Show();

      var node = root.SortedChildren[0];
      var document = textControl.Document;
      var range = new TextRange(document.GetLineStartOffset((Int32<DocLine>) node.StartLine),
        document.GetLineEndOffsetNoLineBreak((Int32<DocLine>) node.EndLine));
      myHighlightingManager.Show(textControl, range);
      UpdateCaret(textControl, node, new DocumentRange(document, range));
    }

    /// <summary>Shows the IL of the code under the text control's caret; the built assemblies are not read here, so the
    /// viewer tells to build the project.</summary>
    public void ShowIlForCodeUnderCaret(ITextControl textControl)
    {
      myHighlightingManager.HideAll();
      Show();
      SetUnavailabilityReason(textControl == null ? "Open source code for which you want to view IL" : "Build your project to view IL");
    }
  }
}
