/*
 * MEF-exported provider that builds the covered-statement tagger for buffers with the text content
 * type. It gets the buffer's adapter through the imported factory and returns null when there is
 * none. It then wraps the adapter and looks up the buffer's highlighter context container, all
 * inside Logger.Catch.
 */
using System.ComponentModel.Composition;
using JetBrains.dotCover.Vs.Presentation.VisualStudioComponents;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.Interop.Shim.TextManager.Documents;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer
{
  [Export(typeof(ITaggerProvider))]
  [ContentType("text")]
  [TagType(typeof(VsCoveredStatementTag))]
  public class VsCoveredStatementHighlightingTaggerProvider : ITaggerProvider
  {
    [Import]
    internal IVsEditorAdaptersFactoryService AdaptersFactoryService { private get; set; }

    #region ITaggerProvider Members

    public ITagger<T> CreateTagger<T>(ITextBuffer textBuffer) where T : ITag
    {
      return Logger.Catch(() =>
        {
          var vsTextBufferCore = AdaptersFactoryService.GetBufferAdapter(textBuffer);
          if (vsTextBufferCore == null)
            return null;
          var vsTextBuffer = new IVsTextBuffer(vsTextBufferCore);
          var contextContainer =
            VsTextViewContextProviderBase<ICoveredStatementHighlighter>.GetContextContainer(textBuffer);

          // The as cast yields null when the editor asks for a tag type other than
          // VsCoveredStatementTag.
          return
            new VsCoveredStatementHighlightingTagger(textBuffer, vsTextBuffer, contextContainer) as
              ITagger<T>;
        });
    }

    #endregion
  }
}
