/*
 * Holds an immutable argument record naming a text control, an offset within it and a browse mode.
 * It provides value equality, a matching hash code, pretty printing and a binary reader and writer
 * pair. Read and Write move the three fields in one fixed order and send the mode as its int
 * value.
 */
namespace JetBrains.Rider.Model {
	public class HyperlinkHighlightingArgs : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<HyperlinkHighlightingArgs>
	{
		//primary constructor
		[JetBrains.Annotations.NotNullAttribute()]
		public TextControlId TextControlId{get; private set;}
		public int Offset{get; private set;}
		public RiderBrowseMode Mode{get; private set;}
		public HyperlinkHighlightingArgs([JetBrains.Annotations.NotNullAttribute] TextControlId textControlId, int offset, RiderBrowseMode mode)
		{
			if (textControlId == null) throw new System.ArgumentNullException("textControlId");
			TextControlId = textControlId;
			Offset = offset;
			Mode = mode;
		}
		
		
		//equals trait
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requires the exact same runtime type, so an instance of a subclass never equals a
			// base instance, even when the fields match.
			if (obj.GetType() != GetType()) return false;
			return Equals((HyperlinkHighlightingArgs) obj);
		}
		public bool Equals(HyperlinkHighlightingArgs other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// TextControlId is compared with object.Equals, so its own Equals decides; Offset and
			// Mode are compared by value.
			return object.Equals(TextControlId, other.TextControlId) && Offset == other.Offset && Mode == other.Mode;
		}
		
		//hash code trait
		public override int GetHashCode()
		{
			unchecked {
				int hash = 0;
				// With a TextControlId hash h, offset 5 and mode value m, the result is (h*31 +
				// 5)*31 + m = 961h + 155 + m. Unchecked makes large values wrap instead of
				// throwing.
				hash = hash * 31 + (TextControlId != null ? TextControlId.GetHashCode() : 0);
				hash = hash * 31 + Offset.GetHashCode();
				hash = hash * 31 + Mode.GetHashCode();
				return hash;
			}
		}
		//pretty print
		public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("HyperlinkHighlightingArgs (");
			using (printer.IndentCookie()) {
				printer.Print("textControlId = "); TextControlId.PrintEx(printer); printer.Println();
				printer.Print("offset = "); Offset.PrintEx(printer); printer.Println();
				printer.Print("mode = "); Mode.PrintEx(printer); printer.Println();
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
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<HyperlinkHighlightingArgs> Read = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader) =>
		{
			var textControlId = JetBrains.Rider.Model.TextControlId.Read(ctx, reader);
			var offset = reader.ReadInt();
			// The int is cast straight to RiderBrowseMode, and C# does not check that cast, so a
			// number with no named member still yields a mode value.
			var mode = (RiderBrowseMode)reader.ReadInt();
			return new HyperlinkHighlightingArgs(textControlId, offset, mode);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<HyperlinkHighlightingArgs> Write = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, HyperlinkHighlightingArgs value) =>
		{
			JetBrains.Rider.Model.TextControlId.Write(ctx, writer, value.TextControlId);
			writer.Write((int)value.Offset);
			// Mode is written as its underlying int, which is the form Read casts back.
			writer.Write((int)value.Mode);
		};
	}
}
