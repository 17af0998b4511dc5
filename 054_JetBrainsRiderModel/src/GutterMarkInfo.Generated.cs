/*
 * Carries the data for one gutter mark: an icon, a list of long priorities, an optional tooltip
 * and a text. It has value equality and a hand-written binary layout. Write emits the icon, then
 * the priority count followed by each long, then a nullness flag with the tooltip only when
 * present, and finally the text. Read consumes exactly that sequence. Equals and GetHashCode both
 * cover all four fields and compare the priority list by element sequence, so marks built from
 * separate but equal lists are equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
	public class GutterMarkInfo : IEquatable<GutterMarkInfo>, IPrintable
	{
		[NotNull] public Icon Icon { get; private set; }
		/// <summary>
		/// The list is stored as passed, not copied. If the caller later changes it, this mark's
		/// equality and hash code change too.
		/// </summary>
		[NotNull] public List<long> Priority { get; private set; }
		[CanBeNull] public string Tooltip { get; private set; }
		[NotNull] public string Text { get; private set; }
		
		/// <summary>
		/// Tooltip is the only argument allowed to be null. Null for icon, priority or text throws
		/// ArgumentNullException.
		/// </summary>
		public GutterMarkInfo([NotNull] Icon icon, [NotNull] List<long> priority, [CanBeNull] string tooltip, [NotNull] string text)
		{
			if (icon == null) throw new ArgumentNullException("icon");
			if (priority == null) throw new ArgumentNullException("priority");
			if (text == null) throw new ArgumentNullException("text");
			
			Icon = icon;
			Priority = priority;
			Tooltip = tooltip;
			Text = text;
		}
		public void Print(PrettyPrinter printer)
		{
			printer.Println("GutterMarkInfo (");
			using (printer.IndentCookie())
			{
				printer.Print("icon = "); Icon.PrintEx(printer);
				printer.Println();
				printer.Print("priority = "); Priority.PrintEx(printer);
				printer.Println();
				printer.Print("tooltip = "); Tooltip.PrintEx(printer);
				printer.Println();
				printer.Print("text = "); Text.PrintEx(printer);
				printer.Println();
			}
			printer.Print(")");
		}
		
		//custom serializers
		public static GutterMarkInfo Read(SerializationCtx ctx, UnsafeReader reader)
		{
			var icon = Icon.Read(ctx, reader);
			// Example: a count of 2 followed by two longs gives a two-element list, and a count of
			// 0 gives an empty list. A negative count makes the Capacity assignment throw.
			var priorityCount = reader.ReadInt();
			var priority = new List<long>(); priority.Capacity = priorityCount;
			for (int i = 0; i < priorityCount; i++)
			{
				priority.Add(reader.ReadLong());
			}
			
			// A false nullness flag means the tooltip was null and no string follows it, so the
			// next read is the text.
			string tooltip = reader.ReadNullness() ? reader.ReadString() : null;
			string text = reader.ReadString();
			return new GutterMarkInfo(icon, priority, tooltip, text);
		}
		
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, GutterMarkInfo value)
		{
			Icon.Write(ctx, writer, value.Icon);
			writer.Write(value.Priority.Count);
			foreach(var _item in value.Priority)
			{
				writer.Write(_item);
			}
			
			// The tooltip string is written only when WriteNullness reports a non-null value,
			// which matches the ReadNullness check in Read.
			if (writer.WriteNullness(value.Tooltip as string))
				writer.Write(value.Tooltip);
			writer.Write(value.Text);
		}
		
		//hash code trait
		public override int GetHashCode()
		{
			unchecked
			{
				var __r = 0;
				// Each step multiplies by 397 and XORs in the next field, so field order matters.
				// Example: starting from 0, the icon step leaves just the icon hash h1, and the
				// priority step then gives h1*397 ^ h2. Overflow wraps silently.
				__r = __r * 397 ^ Icon.GetHashCode();
				__r = __r * 397 ^ CollectionUtil.GetHashCode<long>(Priority);
				// A null tooltip contributes 0, consistent with Equals treating two null tooltips
				// as equal.
				__r = __r * 397 ^ (Tooltip != null ? Tooltip.GetHashCode() : 0);
				__r = __r * 397 ^ Text.GetHashCode();
				return __r;
			}
		}
		//equality trait
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// An exact type comparison means an instance of a derived type never equals a plain
			// GutterMarkInfo.
			if (obj.GetType() != GetType()) return false;
			return Equals((GutterMarkInfo) obj);
		}
		//equality trait
		public bool Equals(GutterMarkInfo other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return Equals(Icon, other.Icon) &&
			       Priority.SequenceEqual(other.Priority) &&
			       Equals(Tooltip, other.Tooltip) &&
			       Text == other.Text;
		}
	}
}
