/*
 * Carries a memory snapshot across the RdFramework protocol: a 64-bit total and a list of 32-bit
 * counts, both set once in the constructor. The static Write delegate emits the long and then the
 * int list. Read consumes them in the same order and rebuilds the object through the public
 * constructor, which rejects a null list. Print and ToString render both values for diagnostics.
 */
#pragma warning disable 1591
using JetBrains.Platform.RdFramework.Base;

namespace JetBrains.Rider.Model
{
  public class RdMemoryUsageState : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
		public long TotalMemory { get; private set; }
		/// <summary>
		/// The list reference is kept as passed and not copied, so later changes the caller makes
		/// to that list show up here and in any later Write.
		/// </summary>
		[JetBrains.Annotations.NotNull] public System.Collections.Generic.List<System.Int32> CollectionCount { get; private set; }
		
		public RdMemoryUsageState(long totalMemory, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<System.Int32> collectionCount)
		{
			if (collectionCount == null) throw new System.ArgumentNullException("collectionCount");
			
			TotalMemory = totalMemory;
			CollectionCount = collectionCount;
		}
    
    /// <summary>
    /// Init is empty because the class holds only plain values and no reactive members that need
    /// binding to a lifetime.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
    }
    
    /// <summary>
    /// Identify is empty for the same reason: there are no nested members that need ids.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
    }
    
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("RdMemoryUsageState (");
			using (printer.IndentCookie())
			{
				printer.Print("totalMemory = "); TotalMemory.PrintEx(printer); printer.Println();
				printer.Print("collectionCount = "); CollectionCount.PrintEx(printer); printer.Println();
			}
			printer.Print(")");
		}

		public override string ToString()
		{
			// Reuses Print with a single-line printer, so ToString shows the same fields in the
			// same order as the multi-line form.
			var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
    
    /// <summary>
    /// Wraps ReadInt in a list reader, so each element of the list is decoded as a 32-bit int.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<System.Int32>> ReadIntList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<System.Int32>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt);
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdMemoryUsageState> Read = (ctx, reader) =>
    {
      // Read order must mirror Write. For TotalMemory 1024 and counts [3, 1, 0], Write emits the
      // long 1024 and then the three-element int list, and these two reads take them back in that
      // order.
      var totalMemory = reader.ReadLong();
      var collectionCount = (JetBrains.Rider.Model.RdMemoryUsageState.ReadIntList(ctx, reader));
      return new RdMemoryUsageState(totalMemory, collectionCount);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<System.Int32>> WriteIntList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<System.Int32>(JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdMemoryUsageState> Write = (ctx, writer, value) =>
    {
      writer.Write(value.TotalMemory);
      JetBrains.Rider.Model.RdMemoryUsageState.WriteIntList(ctx, writer, value.CollectionCount);
    };
  }
}
#pragma warning restore 1591
