/*
 * Describes one text change to a running document as a protocol request: the replaced range, the
 * old and new text, the document length and which side made the change. NewRange is computed
 * rather than stored, so both ranges always share a start offset. The extension class shrinks a
 * request to its differing middle, builds requests from a DocumentChange, and formats text for the
 * log lines that ToString produces.
 */
using System;
using System.Linq;
using System.Text;
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Transactions;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Diagnostics;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel
{
  [RdType]
  public class AlterDocumentRequest : IAlterRequest, IAlterRequestNeedWriteLockMarker
  {
    private static readonly ILogger ourLog = Logger.GetLogger<AlterDocumentRequest>();

    public TextRange OldRange { get; }
    /// <summary>
    /// Built from OldRange's start and NewText's length, so OldRange 10..15 with NewText "abc"
    /// gives 10..13.
    /// </summary>
    public TextRange NewRange => TextRange.FromLength(OldRange.StartOffset, NewText.Length);
    public TextModificationSide Side { get; }
    public string OldText { get; }
    public string NewText { get; }
    public RunningDocumentId DocumentId { get; }
    public int DocumentLength { get; }

    public AlterDocumentRequest(RunningDocumentId documentId, TextRange oldRange, string oldText, string newText, int documentLength, TextModificationSide side)
    {
      OldRange = oldRange;
      OldText = oldText ?? throw new ArgumentNullException(nameof(oldText));
      NewText = newText ?? throw new ArgumentNullException(nameof(newText));
      DocumentLength = documentLength;
      Side = side;
      DocumentId = documentId;
      // A range whose length differs from OldText is only logged, and the request is still built.
      if (oldRange.Length != oldText.Length)
        ourLog.Error("");
    }

    public override string ToString()
    {
      // An empty old range reads as an insert, an empty new text as a removal, and anything else
      // as a replace.
      if (OldRange.Length == 0)
        return $"DocChange: insert {AlterDocumentRequestEx.DumpDocumentText(NewText)} at offset {OldRange.StartOffset}, DOCL: {DocumentLength}, DOCID: {DocumentId.Id}";

      if (NewRange.Length == 0)
        return $"DocChange: remove {AlterDocumentRequestEx.DumpDocumentText(OldText)} at offset {OldRange.StartOffset}, DOCL: {DocumentLength}, DOCID: {DocumentId.Id}";

      return $"DocChange: replace {AlterDocumentRequestEx.DumpDocumentText(OldText)}->{AlterDocumentRequestEx.DumpDocumentText(NewText)} at offset {OldRange.StartOffset}, DOCL: {DocumentLength}, DOCID: {DocumentId.Id}";
    }
  }

  public static class AlterDocumentRequestEx
  {
    /// <summary>
    /// When set, DumpDocumentText prints texts whole in single quotes. It starts from
    /// Mode.IsAssertion and can be changed at run time.
    /// </summary>
    public static bool ExtremeTracing = Mode.IsAssertion;

    /// <summary>
    /// Returns self when the root range, widened by context characters on each side and clamped to
    /// NewText, already spans all of NewText. Otherwise it builds a request that drops the shared
    /// ends.
    /// </summary>
    public static AlterDocumentRequest Optimize(this AlterDocumentRequest self, int context = 0)
    {
      var rootRange = DocumentTransactionUtil.GetRootRange(self.NewText, self.OldText);
      if (context > 0)
        rootRange = new TextRange(Math.Max(0, rootRange.StartOffset - context), Math.Min(self.NewText.Length, rootRange.EndOffset + context));
      if (rootRange.Length == self.NewText.Length)
        return self;

      // Extending right by the length difference maps the root range in NewText onto OldText. For
      // example, with OldText "abXcd", NewText "abYYcd" and root 2..4, the prefix is 2 and the
      // suffix is 6-2-2=2. The old extent 2..3 gives "X", and OldRange 10..15 trims to 12..13.
      var documentExtentFromRoot = rootRange.ExtendRight(self.OldText.Length - self.NewText.Length);
      var equalPrefixLength = rootRange.StartOffset;
      // The equal prefix and suffix are the equal leading and trailing characters
      // trimmed from both ends.
      var equalSuffixLength = self.NewText.Length - equalPrefixLength - rootRange.Length;

      var newText = self.NewText.Substring(rootRange.StartOffset, rootRange.Length);
      var oldText = self.OldText.Substring(documentExtentFromRoot.StartOffset, documentExtentFromRoot.Length);
      return new AlterDocumentRequest(
        self.DocumentId,
        self.OldRange.TrimLeft(equalPrefixLength).TrimRight(equalSuffixLength),
        oldText,
        newText,
        self.DocumentLength,
        self.Side
      );
    }

    /// <summary>
    /// Outside tracing, the text is quoted after DropMiddleIfLong(20). Text of 20 or more
    /// characters, or text with control characters, gets visible symbols for CR, LF and other
    /// controls, plus a hash of the full text.
    /// </summary>
    public static string DumpDocumentText(string text)
    {
      if (ExtremeTracing)
        return $"'{text}'";
      
      var result = new StringBuilder(32);
      result.Append('"');
      result.Append(text.DropMiddleIfLong(20));
      var bad = text.Length >= 20 || text.Any(char.IsControl);
      if (bad)
        for (int i = 0; i < result.Length; i++)
          if (char.IsControl(result[i]))
            result[i] = result[i] == '\r' ? '␍' : result[i] == '\n' ? '⏎' : '␦';
      result.Append('"');
      if (bad)
      {
        result.Append("#");
        // The hash is masked to its low 16 bits and printed as four uppercase hex digits.
        result.Append(((uint)(text.GetPlatformIndependentHashCode(true) & 0xffff)).ToString("X4"));
      }

      return result.ToString();
    }
    

    public static AlterDocumentRequest FromDocumentChange(RunningDocumentId documentId, DocumentChange dc)
    {
      // A null old text becomes '?' repeated OldLength times, which passes the constructor's null
      // check with a matching length. The document length is set to 0.
      return new AlterDocumentRequest(documentId, dc.OldExtent, dc.OldText ?? new string('?', dc.OldLength), dc.NewText, 0, dc.ModificationSide);
    }
    
  }
}
