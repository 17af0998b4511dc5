/*
 * MarkupModelDump holds a HighlighterIdList, an integer counter and a DocumentVersion, with value
 * equality and a binary layout. Write emits the id list, then the counter as an int, then the
 * document version, and Read reads them back in that order into a new instance. Equals compares
 * the list and version through their own Equals and the counter with ==. GetHashCode folds the
 * same three fields, so equal dumps hash alike as long as the member types keep their Equals and
 * GetHashCode consistent.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
	public class MarkupModelDump : IEquatable<MarkupModelDump>, IPrintable
	{
		[NotNull] public HighlighterIdList AllIds { get; private set; }
		public int HighlighterCounter { get; private set; }
		[NotNull] public DocumentVersion DocumentTimestamp { get; private set; }
		
		/// <summary>
		/// Only the two reference arguments are checked. The counter accepts any int, including
		/// zero and negative values.
		/// </summary>
		public MarkupModelDump([NotNull] HighlighterIdList allIds, int highlighterCounter, [NotNull] DocumentVersion documentTimestamp)
		{
			if (allIds == null) throw new ArgumentNullException("allIds");
			if (documentTimestamp == null) throw new ArgumentNullException("documentTimestamp");
			AllIds = allIds;
			HighlighterCounter = highlighterCounter;
			DocumentTimestamp = documentTimestamp;
		}
		public void Print(PrettyPrinter printer)
		{
			printer.Println("MarkupModelDump (");
			using (printer.IndentCookie())
			{
				printer.Print("allIds = "); AllIds.PrintEx(printer);
				printer.Println();
				printer.Print("highlighterCounter = "); HighlighterCounter.PrintEx(printer);
				printer.Println();
				printer.Print("documentTimestamp = "); DocumentTimestamp.PrintEx(printer);
				printer.Println();
			}
			printer.Print(")");
		}
		
		//custom serializers
		public static MarkupModelDump Read(SerializationCtx ctx, UnsafeReader reader)
		{
			// The three reads must follow Write's order: list, counter, version.
			var allIds = HighlighterIdList.Read(ctx, reader);
			var highlighterCounter = reader.ReadInt();
			var documentTimestamp = DocumentVersion.Read(ctx, reader);
			return new MarkupModelDump(allIds, highlighterCounter, documentTimestamp);
		}
		
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, MarkupModelDump value)
		{
			HighlighterIdList.Write(ctx, writer, value.AllIds);
			writer.Write(value.HighlighterCounter);
			DocumentVersion.Write(ctx, writer, value.DocumentTimestamp);
		}
		
		//hash code trait
		public override int GetHashCode()
		{
			unchecked
			{
				var __r = 0;
				// With list hash a, counter c and version hash v, the result is ((a*397) ^ c)*397
				// ^ v, wrapping on overflow inside unchecked.
				__r = __r * 397 ^ AllIds.GetHashCode();
				__r = __r * 397 ^ HighlighterCounter.GetHashCode();
				__r = __r * 397 ^ DocumentTimestamp.GetHashCode();
				return __r;
			}
		}
		//equality trait
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((MarkupModelDump) obj);
		}
		//equality trait
		public bool Equals(MarkupModelDump other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// The static Equals calls guard against null members, although the constructor already
			// rejects null for both.
			return Equals(AllIds, other.AllIds) &&
			       HighlighterCounter == other.HighlighterCounter &&
			       Equals(DocumentTimestamp, other.DocumentTimestamp);
		}
	}
	
}
