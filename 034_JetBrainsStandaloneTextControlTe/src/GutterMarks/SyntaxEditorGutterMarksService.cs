/*
 * Runs for each text control and acts once the out-of-process GutterMarksTransport appears in the
 * property bag. It registers a GutterMarksInLinesSession with the transport and publishes the
 * currently visible lines as line requests on the session's backward property. On every layout
 * change, it compares the visible view lines with the last request and sends a new one only when
 * they differ. For the transport's lifetime, it also publishes a JetActionMarginActiveSession on
 * the editor view, bundling the session, transport and coordinates for the margin.
 */
using System;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem;
using JetBrains.Application.UI.ActionSystem.ActionManager;
using JetBrains.Application.UI.ActionSystem.Text;
using System.Collections.Immutable;
using System.Linq;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TextControl.TextControl.Extensions;
using JetBrains.Standalone.TextControl.TextControl.TextControlComponents;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup.GutterMarksTransport;
using JetBrains.TextControl.Transport;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.dataStructures;

namespace JetBrains.Standalone.TextControl.TextControl.GutterMarks
{
  /// <summary>
  /// Bridges the ACTION MARKS inside the frontend code. The backend proactively computes the ACTION MARKS in the GutterMarksTransport,
  /// according to the Bwd session requests that we have issued when creating the action margin.
  /// </summary>
  /// <remarks>
  /// Creates a new <see cref="SyntaxEditorGutterMarksService"/>. Also grabs the Document Markup data from the <see cref="GutterMarksTransport"/>
  /// (actions markers), and sets it as a session on this text view.
  /// Also sets a <see cref="JetActionMarginActiveSession"/> on the text view - to be used by the action margin.
  /// </remarks>
  [StandaloneTextControlComponent(Instantiation.DemandAnyThreadSafe)]
  internal class SyntaxEditorGutterMarksService
  {
    private readonly SyntaxEditorCoords myCoords;
    [NotNull] private readonly IShellLocks myShellLocks;
    [NotNull] private readonly IEditorView myEditorView;
    private readonly ILogger myLogger;
  
    public SyntaxEditorGutterMarksService(
      Lifetime lifetime,
      TransportTextControl transport, 
      [NotNull] SyntaxEditorEnvoy envoy,
      [NotNull] SyntaxEditorCoords coords, 
      IShellLocks shellLocks,
      ILogger logger
    )
    {
      myCoords = coords;
      myShellLocks = shellLocks;
      myEditorView = envoy.EditorView;
      myLogger = logger;

      // WhenNotNull gives a nested lifetime, so the session registration, layout subscription and
      // published session are all scoped to the non-null transport value.
      transport.PropertyBag.GetOrCreateProperty(GutterMarksTransport.PropertyBagId, /* out-of-proc property */ default(GutterMarksTransport))
        .WhenNotNull(lifetime, (lifetime, guttermarks) =>
        {
          myLogger.LogBracket(lifetime, LoggingLevel.VERBOSE, "Starting up Gutter Marks frontend services for this text control. Will be requesting gutter marks layout on front changes.");

          // We are creating an action session, with a bidirectional request.
          var linesession = new GutterMarksInLinesSession();
          
          // Adding with the lifetime removes the session from the transport when that lifetime
          // ends.
          guttermarks.BwdGutterMarksInLinesSessions.Add(lifetime, linesession);
          
          myEditorView.OnLayoutChanged().Advise(lifetime, () =>
            {
              if (IsRequestChanged(linesession.BwdLinesRequest))
                MakeRequestForLines(lifetime, linesession.BwdLinesRequest);
            }); // invalidate when lines get reflowed

          // Sends the first request immediately rather than waiting for a layout change.
          MakeRequestForLines(lifetime, linesession.BwdLinesRequest);
          
          myLogger.LogBracket(lifetime, LoggingLevel.VERBOSE, "Publishing Action Margin Session on the Text View.");
          GetLiveSessionProperty(myEditorView).SetValue(lifetime,
            new JetActionMarginActiveSession(linesession, guttermarks, coords));
        });
    }

    /// <summary>
    /// Returns true when there is no request yet, when the number of requested lines differs from
    /// the visible lines, or when any line differs in start, end or snapshot version. For example,
    /// a 3-line request against 4 visible lines returns true without comparing any line.
    /// </summary>
    private bool IsRequestChanged([NotNull] IProperty<ImmutableArray<LineRequest>> propRequest)
    {
      var request = propRequest.Value;
      if (request.IsDefault)
        return true;
      // The flag starts true only when the counts match, and the result is negated on return.
      var visibleLinesUnchanged = request.Length == myEditorView.VisibleViewLines.Count;
      // The loop walks from the last index down and stops at the first mismatch.
      for (var lineIx = request.Length ; visibleLinesUnchanged &&  (--lineIx >= 0);)
      {
        var viewLine = myEditorView.VisibleViewLines[lineIx];
        visibleLinesUnchanged &= IsLineIdentityEqual(viewLine, request[lineIx].Identity);
      }
      return !visibleLinesUnchanged;
    }

    private void MakeRequestForLines(Lifetime lifetime, IProperty<ImmutableArray<LineRequest>> propRequest)
    {
      // The work may run now or be queued. The new request replaces the property value in a single
      // assignment.
      myShellLocks.ExecuteOrQueue(lifetime, nameof(MakeRequestForLines), () =>
      {
        try
        {
          var visibleLines = myEditorView.VisibleViewLines;

          // One empty options list is passed by reference into every line request.
          var options = new FrugalLocalList<LineRequestOption>();
          var requestsValue = ImmutableArray.CreateBuilder<LineRequest>(initialCapacity: visibleLines.Count);
          foreach (var viewLine in visibleLines)
          {
            DocOffsetAndVirtual? docOffsetStart;
            DocOffsetAndVirtual? docOffsetEnd;
            using (myShellLocks.UsingReadLock())
            {
              docOffsetStart = myCoords.TextPositionToDocOffset(viewLine.StartPosition);
              docOffsetEnd = myCoords.TextPositionToDocOffset(viewLine.EndPosition);
            }
            // The lines we have should not really be virtual, since we are in 2017. Nonetheless, we are still pendantic to ensure that everything is legit.
            if ((docOffsetStart != null) && (docOffsetEnd != null))
            {
              // Lines whose start or end cannot be mapped are left out. The request can then be
              // shorter than the visible lines, and IsRequestChanged will report a change on the
              // next layout.
              var ranges = FrugalLocalList<TextRange>.Of(new TextRange(
                (int) docOffsetStart.Value.Offset,
                (int) docOffsetEnd.Value.Offset
              ));

              // The identity records view-buffer offsets and snapshot version, which
              // IsLineIdentityEqual later compares against the view lines.
              var identity = GetLineIdentity(viewLine);
              requestsValue.Add(new LineRequest(ref identity, ref ranges, ref options));
            }
          }

          var requestAsArray = requestsValue.MoveOrCopyToImmutableArray();
          propRequest.Value = requestAsArray;
        }
        catch (Exception e)
        {
          // On failure the error is logged and the property keeps its previous request.
          myLogger.Error(e);
        }
      });
    }

    /// <summary>
    /// Two lines match only when start offset, end offset and snapshot version number are all
    /// equal.
    /// </summary>
    private static bool IsLineIdentityEqual(ITextViewLine viewline, VisualLineIdentity identity)
    {
      if (identity.VisualBufferRangeNoLineBreak.StartOffset != viewline.StartOffset)
        return false;
      if (identity.VisualBufferRangeNoLineBreak.EndOffset != viewline.EndOffset)
        return false;
      if (identity.VisualBufferSnapshotVersion != viewline.SnapshotRange.Snapshot.Version.Number)
        return false;
      return true;
    }
    
    [NotNull]
    private static VisualLineIdentity GetLineIdentity([NotNull] ITextViewLine line)
    {
      return new VisualLineIdentity(new TextRange(line.StartOffset, line.EndOffset), line.SnapshotRange.Snapshot.Version.Number);
    }

    [NotNull]
    public static IProperty<JetActionMarginActiveSession> GetLiveSessionProperty([NotNull] IEditorView editorView)
    {
      // A null editor view throws before the live property is looked up.
      if (editorView == null) throw new ArgumentNullException(nameof(editorView));
      return editorView.GetOrCreateLiveProperty<JetActionMarginActiveSession>();
    }

    /// <summary>
    /// Groups the line session, transport and coordinates for consumers of the action margin; the
    /// constructor rejects null for each.
    /// </summary>
    public class JetActionMarginActiveSession
    {
      [NotNull]
      public readonly GutterMarksTransport GutterMarksTransport;
      [NotNull]
      public readonly SyntaxEditorCoords SyntaxEditorCoords;
      [NotNull]
      public readonly GutterMarksInLinesSession LinesSession;

      public JetActionMarginActiveSession(
        [NotNull] GutterMarksInLinesSession linesSession,
        [NotNull] GutterMarksTransport gutterMarksTransport,
        [NotNull] SyntaxEditorCoords coords
      )
      {
        LinesSession = linesSession ?? throw new ArgumentNullException(nameof(linesSession));
        GutterMarksTransport = gutterMarksTransport ?? throw new ArgumentNullException(nameof(gutterMarksTransport));
        SyntaxEditorCoords = coords ?? throw new ArgumentNullException(nameof(coords));
      }
    }
  }
}
