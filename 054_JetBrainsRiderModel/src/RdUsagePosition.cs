/*
 * Records where one usage sits in a document: a line and column, two pairs of start and end
 * offsets, and a moniker string for the document. It derives from the bindable base but has no
 * reactive members, so Init and Identify do nothing and the whole object travels as plain values.
 * Read and Write stream the six ints in declaration order, followed by the moniker.
 */
namespace JetBrains.Rider.Model
{
  public class RdUsagePosition : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    public int Line { get; private set; }

    public int Column { get; private set; }

    /// <summary>
    /// Start of the occurrence range. This pair is kept separate from StartOffset and EndOffset
    /// below, and the code never relates the two pairs.
    /// </summary>
    public int OccurrenceRangeStartOffset { get; private set; }

    public int OccurrenceRangeEndOffset { get; private set; }

    public int StartOffset { get; private set; }

    public int EndOffset { get; private set; }

    [JetBrains.Annotations.NotNull]
    public string DocumentMoniker { get; private set; }

    /// <summary>
    /// Only documentMoniker is checked, for null. The ints are stored as given, with no check that
    /// a start is at or before its end or that any value is non-negative.
    /// </summary>
    public RdUsagePosition(
      int line,
      int column,
      int occurrenceRangeStartOffset,
      int occurrenceRangeEndOffset,
      int startOffset,
      int endOffset,
      [JetBrains.Annotations.NotNull] string documentMoniker)
    {
      if (documentMoniker == null) throw new System.ArgumentNullException("documentMoniker");

      Line = line;
      Column = column;
      OccurrenceRangeStartOffset = occurrenceRangeStartOffset;
      OccurrenceRangeEndOffset = occurrenceRangeEndOffset;
      StartOffset = startOffset;
      EndOffset = endOffset;
      DocumentMoniker = documentMoniker;
    }

    /// <summary>
    /// Nothing to bind here, since every member is a plain value.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
    }

    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
    }

    /// <summary>
    /// Prints the seven fields in the same order they are serialized. ToString wraps this method
    /// with a single-line printer.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdUsagePosition (");
      using (printer.IndentCookie())
      {
        printer.Print("line = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Line, printer); printer.Println();
        printer.Print("column = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Column, printer); printer.Println();
        printer.Print("occurrenceRangeStartOffset = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(OccurrenceRangeStartOffset, printer); printer.Println();
        printer.Print("occurrenceRangeEndOffset = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(OccurrenceRangeEndOffset, printer); printer.Println();
        printer.Print("startOffset = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(StartOffset, printer); printer.Println();
        printer.Print("endOffset = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(EndOffset, printer); printer.Println();
        printer.Print("documentMoniker = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(DocumentMoniker, printer); printer.Println();
      }
      printer.Print(")");
    }

    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }

    /// <summary>
    /// Reads the six ints in declaration order and then the moniker string, and Write must keep
    /// exactly this order. If the reader yields a null moniker, the constructor throws.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsagePosition> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsagePosition>((ctx, reader) => 
    {
      var _line = reader.ReadInt();
      var _column = reader.ReadInt();
      var _occurrenceRangeStartOffset = reader.ReadInt();
      var _occurrenceRangeEndOffset = reader.ReadInt();
      var _startOffset = reader.ReadInt();
      var _endOffset = reader.ReadInt();
      var _documentMoniker = reader.ReadString();
      return new RdUsagePosition(_line, _column, _occurrenceRangeStartOffset, _occurrenceRangeEndOffset, _startOffset, _endOffset, _documentMoniker);
    }

    );
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsagePosition> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsagePosition>((ctx, writer, value) => 
    {
      writer.Write(value.Line);
      writer.Write(value.Column);
      writer.Write(value.OccurrenceRangeStartOffset);
      writer.Write(value.OccurrenceRangeEndOffset);
      writer.Write(value.StartOffset);
      writer.Write(value.EndOffset);
      writer.Write(value.DocumentMoniker);
    }
    );
  }
}
