// Stand-in for the IDE integration's wrapper of a text buffer of Visual Studio (the host, not rebuilt): the document of
// the IDE that the buffer holds, shared by all wrappers of one buffer; Visual Studio's side sets it as it binds its
// buffers to documents, null until then.
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;

namespace JetBrains.VsIntegration.Interop.Shim.TextManager.Documents
{
  public class IVsTextBuffer
  {
    private static readonly ConditionalWeakTable<object, IProperty<IDocument>> ourDocuments = new ConditionalWeakTable<object, IProperty<IDocument>>();

    public IVsTextBuffer(Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer buffer)
    {
      Buffer = buffer;
      JetDocument = ourDocuments.GetValue(buffer, _ => new Property<IDocument>("IVsTextBuffer.JetDocument"));
    }

    public Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer Buffer { get; }

    /// <summary>The IDE's document of the buffer; null while it has none.</summary>
    public IProperty<IDocument> JetDocument { get; }
  }
}
