/*
 * Holds an immutable result that pairs a text range with a documentation string. It is compared by
 * value, hashed over the same members, printable, and serialized as the range followed by the
 * string. Both members are required, because the constructor rejects null for either and Read goes
 * through that same constructor.
 */
namespace JetBrains.Rider.Model {
	/// <summary>
	///  Result of computing hyperlinks
	/// </summary>
	public class HyperlinkHighlightingResult : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<HyperlinkHighlightingResult>
	{
		//primary constructor
		[JetBrains.Annotations.NotNullAttribute()]
		public RdTextRange TextRange{get; private set;}
		[JetBrains.Annotations.NotNullAttribute()]
		public string DocInfo{get; private set;}
		public HyperlinkHighlightingResult([JetBrains.Annotations.NotNullAttribute] RdTextRange textRange, [JetBrains.Annotations.NotNullAttribute] string docInfo)
		{
			if (textRange == null) throw new System.ArgumentNullException("textRange");
			if (docInfo == null) throw new System.ArgumentNullException("docInfo");
			TextRange = textRange;
			DocInfo = docInfo;
		}
		
		
		//equals trait
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Field values that match but sit in a different runtime type still compare unequal
			// because of this check.
			if (obj.GetType() != GetType()) return false;
			return Equals((HyperlinkHighlightingResult) obj);
		}
		public bool Equals(HyperlinkHighlightingResult other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// DocInfo is compared with string ==, an ordinal comparison, so text that differs only
			// in letter case is unequal; TextRange defers to its own Equals.
			return object.Equals(TextRange, other.TextRange) && DocInfo == other.DocInfo;
		}
		
		//hash code trait
		public override int GetHashCode()
		{
			unchecked {
				int hash = 0;
				// Combines the range hash and the string hash as hash(range)*31 + hash(docInfo),
				// over the same two members that Equals compares.
				hash = hash * 31 + (TextRange != null ? TextRange.GetHashCode() : 0);
				hash = hash * 31 + (DocInfo != null ? DocInfo.GetHashCode() : 0);
				return hash;
			}
		}
		//pretty print
		public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("HyperlinkHighlightingResult (");
			using (printer.IndentCookie()) {
				printer.Print("textRange = "); TextRange.PrintEx(printer); printer.Println();
				printer.Print("docInfo = "); DocInfo.PrintEx(printer); printer.Println();
			}
			printer.Print(")");
		}
		
		//toString
		public override string ToString()
		{
			var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		
		
		//static methods
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<HyperlinkHighlightingResult> Read = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader) =>
		{
			var textRange = RdTextRange.Read(ctx, reader);
			// If the reader yields null here, the constructor throws ArgumentNullException, so a
			// result never holds a null DocInfo.
			var docInfo = reader.ReadString();
			return new HyperlinkHighlightingResult(textRange, docInfo);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<HyperlinkHighlightingResult> Write = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, HyperlinkHighlightingResult value) =>
		{
			RdTextRange.Write(ctx, writer, value.TextRange);
			// The string follows the range, which is the order Read expects.
			writer.Write(value.DocInfo);
		};
	}
}
