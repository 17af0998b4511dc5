/*
 * Holds an immutable snapshot of parameter-info state: an optional matched signature index, the
 * current parameter index, the indices of disabled signatures and a text range. It supports value
 * equality, hashing, pretty printing and binary transfer. Equals and GetHashCode use the same four
 * fields, so snapshots that compare equal also hash equal. Read and Write are static delegates
 * that process the fields in one fixed order, and both ends of the connection rely on that order.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Rider.Model
{
  public  class ParameterInfoContext : IPrintable, System.IEquatable<ParameterInfoContext>
  {
    /// <summary>
    /// Only the list and the range are checked for null. A null matchedSignature is a legal value,
    /// and the indices are stored without range checks, so negative numbers pass through.
    /// </summary>
    public ParameterInfoContext([CanBeNull] System.Int32? matchedSignature, System.Int32 currentParamIndex, [NotNull] System.Collections.Generic.List<System.Int32> disabledSignatures, [NotNull] JetBrains.Rider.Model.Range range)
    {
      if (disabledSignatures == null) throw new System.ArgumentNullException("disabledSignatures");
      if (range == null) throw new System.ArgumentNullException("range");
      MatchedSignature = matchedSignature;
      CurrentParamIndex = currentParamIndex;
      DisabledSignatures = disabledSignatures;
      Range = range;
    }
    
    [CanBeNull]
    public System.Int32? MatchedSignature {get; private set;}
    public System.Int32 CurrentParamIndex {get; private set;}
    [NotNull]
    public System.Collections.Generic.List<System.Int32> DisabledSignatures {get; private set;}
    [NotNull]
    public JetBrains.Rider.Model.Range Range {get; private set;}
    
    
    //equals trait
    public override System.Boolean Equals(System.Object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Comparing exact runtime types means an instance of a derived type never equals a
      // ParameterInfoContext, even when all fields match.
      if (obj.GetType() != GetType()) return false;
      return Equals((ParameterInfoContext) obj);
    }
    public System.Boolean Equals(ParameterInfoContext other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // The disabled list is compared element by element in order, so [1, 2] and [2, 1] are
      // unequal; Object.Equals on MatchedSignature treats two nulls as equal.
      return System.Object.Equals(MatchedSignature, other.MatchedSignature) && CurrentParamIndex == other.CurrentParamIndex && DisabledSignatures.SequenceEqual(other.DisabledSignatures) && System.Object.Equals(Range, other.Range);
    }
    //hash code trait
    public override System.Int32 GetHashCode()
    {
      // Combines the fields with the multiply-by-31 scheme in unchecked arithmetic, so overflow
      // wraps instead of throwing. Example: a null MatchedSignature adds 0; CurrentParamIndex 2
      // then gives 0 * 31 + 2 = 2; the list hash is then added to 2 * 31 = 62.
      unchecked
      {
        var hash = 0;
        hash = hash * 31 + (MatchedSignature != null ? MatchedSignature.GetHashCode() : 0);
        hash = hash * 31 + CurrentParamIndex.GetHashCode();
        hash = hash * 31 + JetBrains.Util.CollectionUtil.GetHashCode<System.Int32>(DisabledSignatures);
        hash = hash * 31 + Range.GetHashCode();
        return hash;
      }
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ParameterInfoContext (");
      using (printer.IndentCookie()) 
      {
        printer.Print("matchedSignature = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(MatchedSignature, printer); printer.Println();
        printer.Print("currentParamIndex = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(CurrentParamIndex, printer); printer.Println();
        printer.Print("disabledSignatures = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(DisabledSignatures, printer); printer.Println();
        printer.Print("range = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Range, printer); printer.Println();
      }
      printer.Print(")");
    }
    //toString
    public override System.String ToString()
    {
      JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    /// <summary>
    /// Cached codecs for the nullable index and the integer list, both built from the plain Int32
    /// reader; the nullable wrapper lets an absent MatchedSignature be carried explicitly.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Int32?> ReadIntNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableStruct<System.Int32>(Platform.RdFramework.Impl.Serializers.ReadInt ); 
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<System.Int32>> ReadIntList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<System.Int32>(Platform.RdFramework.Impl.Serializers.ReadInt ); 
    /// <summary>
    /// Reads matched signature, current index, disabled list and range, in the same order Write
    /// uses below; changing one order without the other would misread every later field.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.ParameterInfoContext> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.ParameterInfoContext>((ctx, reader) => 
    {
      System.Int32? matchedSignature = ReadIntNullable(ctx, reader);
      System.Int32 currentParamIndex = reader.ReadInt();
      System.Collections.Generic.List<System.Int32> disabledSignatures = ReadIntList(ctx, reader);
      JetBrains.Rider.Model.Range range = Range.Read(ctx, reader);
      return new JetBrains.Rider.Model.ParameterInfoContext(matchedSignature, currentParamIndex, disabledSignatures, range);
    }
    );
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Int32?> WriteIntNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableStruct<System.Int32>(Platform.RdFramework.Impl.Serializers.WriteInt ); 
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<System.Int32>> WriteIntList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<System.Int32>(Platform.RdFramework.Impl.Serializers.WriteInt ); 
    /// <summary>
    /// Mirrors Read field for field, so any new field must be added at the same position in both
    /// delegates.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.ParameterInfoContext> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.ParameterInfoContext>((ctx, writer, value) => 
    {
      WriteIntNullable(ctx, writer, value.MatchedSignature);
      writer.Write(value.CurrentParamIndex);
      WriteIntList(ctx, writer, value.DisabledSignatures);
      Range.Write(ctx, writer, value.Range);
    }
    );
  }
}
