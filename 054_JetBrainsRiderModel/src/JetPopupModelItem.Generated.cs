/*
 * Describes one popup item in which all ten fields are optional, and stores them in
 * get-only-from-outside properties. On the wire, each field is preceded by a presence flag, and
 * its payload follows only when the field is non-null. Read and Write walk the fields in the same
 * fixed order, from Parent to CanExpanded, and must stay in step. Equality and hashing cover every
 * field in that same order, and a null field counts as equal only to another null field.
 */
#pragma warning disable 108
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Rider.Model;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;
namespace JetBrains.Rider.Model
{
  public class JetPopupModelItem : IEquatable<JetPopupModelItem>, IPrintable
  {
    [CanBeNull] public int? Parent { get; private set; }
    [CanBeNull] public Icon Icon { get; private set; }
    [CanBeNull] public Icon TailGlyph { get; private set; }
    [CanBeNull] public string Text { get; private set; }
    [CanBeNull] public string Text2 { get; private set; }
    [CanBeNull] public string ActionId { get; private set; }
    [CanBeNull] public string Tooltip { get; private set; }
    [CanBeNull] public bool? IsSeparator { get; private set; }
    [CanBeNull] public bool? IsEnabled { get; private set; }
    [CanBeNull] public bool? CanExpanded { get; private set; }
    
    /// <summary>
    /// Stores every argument unchecked, so any mix of nulls is accepted, including an item with no
    /// fields set at all.
    /// </summary>
    public JetPopupModelItem([CanBeNull] int? parent, [CanBeNull] Icon icon, [CanBeNull] Icon tailGlyph, [CanBeNull] string text, [CanBeNull] string text2, [CanBeNull] string actionId, [CanBeNull] string tooltip, [CanBeNull] bool? isSeparator, [CanBeNull] bool? isEnabled, [CanBeNull] bool? canExpanded)
    {
      Parent = parent;
      Icon = icon;
      TailGlyph = tailGlyph;
      Text = text;
      Text2 = text2;
      ActionId = actionId;
      Tooltip = tooltip;
      IsSeparator = isSeparator;
      IsEnabled = isEnabled;
      CanExpanded = canExpanded;
    }
    
    public void Print(PrettyPrinter printer)
    {
      printer.Println("JetPopupModelItem (");
      using(printer.IndentCookie()) {
        // PrintEx is applied to possibly null values here, so a missing field still produces a
        // line in the dump.
        printer.Print("parent = "); Parent.PrintEx(printer); printer.Println();
        printer.Print("icon = "); Icon.PrintEx(printer); printer.Println();
        printer.Print("tailGlyph = "); TailGlyph.PrintEx(printer); printer.Println();
        printer.Print("text = "); Text.PrintEx(printer); printer.Println();
        printer.Print("text2 = "); Text2.PrintEx(printer); printer.Println();
        printer.Print("actionId = "); ActionId.PrintEx(printer); printer.Println();
        printer.Print("tooltip = "); Tooltip.PrintEx(printer); printer.Println();
        printer.Print("isSeparator = "); IsSeparator.PrintEx(printer); printer.Println();
        printer.Print("isEnabled = "); IsEnabled.PrintEx(printer); printer.Println();
        printer.Print("canExpanded = "); CanExpanded.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static JetPopupModelItem Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // Each field first consumes a presence flag, and when the flag is false nothing more is read
      // for that field and it stays null. ToNullable gives both branches of the conditional a
      // nullable type.
      var parent = reader.ReadNullness() ? reader.ReadInt().ToNullable() : null;
      // The same reader is handed to Icon.Read, so the stream position moves past the whole icon
      // before tailGlyph's flag is read.
      var icon = reader.ReadNullness() ? Icon.Read(ctx, reader) : null;
      var tailGlyph = reader.ReadNullness() ? Icon.Read(ctx, reader) : null;
      var text = reader.ReadNullness() ? reader.ReadString() : null;
      var text2 = reader.ReadNullness() ? reader.ReadString() : null;
      var actionId = reader.ReadNullness() ? reader.ReadString() : null;
      var tooltip = reader.ReadNullness() ? reader.ReadString() : null;
      var isSeparator = reader.ReadNullness() ? reader.ReadBoolean().ToNullable() : null;
      var isEnabled = reader.ReadNullness() ? reader.ReadBoolean().ToNullable() : null;
      var canExpanded = reader.ReadNullness() ? reader.ReadBoolean().ToNullable() : null;
      return new JetPopupModelItem(parent, icon, tailGlyph, text, text2, actionId, tooltip, isSeparator, isEnabled, canExpanded);
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, JetPopupModelItem value)
    {
      // WriteNullness writes the flag and reports whether a payload should follow. For example, an
      // item with only Text set produces three absent flags, then a present flag with the string,
      // then six absent flags.
      if (writer.WriteNullness(value.Parent))
        writer.Write(value.Parent.Value);
      if (writer.WriteNullness(value.Icon))
        Icon.Write(ctx, writer, value.Icon);
      if (writer.WriteNullness(value.TailGlyph))
        Icon.Write(ctx, writer, value.TailGlyph);
      if (writer.WriteNullness(value.Text))
        writer.Write(value.Text);
      if (writer.WriteNullness(value.Text2))
        writer.Write(value.Text2);
      if (writer.WriteNullness(value.ActionId))
        writer.Write(value.ActionId);
      if (writer.WriteNullness(value.Tooltip))
        writer.Write(value.Tooltip);
      if (writer.WriteNullness(value.IsSeparator))
        writer.Write(value.IsSeparator.Value);
      if (writer.WriteNullness(value.IsEnabled))
        writer.Write(value.IsEnabled.Value);
      if (writer.WriteNullness(value.CanExpanded))
        writer.Write(value.CanExpanded.Value);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((JetPopupModelItem) obj);
    }
    
    public bool Equals(JetPopupModelItem other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // object.Equals treats two nulls as equal and null against non-null as unequal. Nullable
      // bools and ints are compared by their value once boxed.
      return object.Equals(Parent, other.Parent) && object.Equals(Icon, other.Icon) && object.Equals(TailGlyph, other.TailGlyph) && object.Equals(Text, other.Text) && object.Equals(Text2, other.Text2) && object.Equals(ActionId, other.ActionId) && object.Equals(Tooltip, other.Tooltip) && object.Equals(IsSeparator, other.IsSeparator) && object.Equals(IsEnabled, other.IsEnabled) && object.Equals(CanExpanded, other.CanExpanded);
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        int hash = 0;
        // A null field mixes in 0, so the hash still shifts by a factor of 397 for each field.
        // This keeps position significant, and the unchecked block lets the multiplication wrap
        // instead of throwing.
        hash = hash * 397 ^ (Parent != null ? Parent.GetHashCode() : 0);
        hash = hash * 397 ^ (Icon != null ? Icon.GetHashCode() : 0);
        hash = hash * 397 ^ (TailGlyph != null ? TailGlyph.GetHashCode() : 0);
        hash = hash * 397 ^ (Text != null ? Text.GetHashCode() : 0);
        hash = hash * 397 ^ (Text2 != null ? Text2.GetHashCode() : 0);
        hash = hash * 397 ^ (ActionId != null ? ActionId.GetHashCode() : 0);
        hash = hash * 397 ^ (Tooltip != null ? Tooltip.GetHashCode() : 0);
        hash = hash * 397 ^ (IsSeparator != null ? IsSeparator.GetHashCode() : 0);
        hash = hash * 397 ^ (IsEnabled != null ? IsEnabled.GetHashCode() : 0);
        hash = hash * 397 ^ (CanExpanded != null ? CanExpanded.GetHashCode() : 0);
        return hash;
      }
    }
  }
}
