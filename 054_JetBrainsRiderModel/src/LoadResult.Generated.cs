/*
 * Holds a load time and a cold flag as a plain value. It derives from RdBindableBase but has no
 * reactive members, so Init and Identify do nothing. Read and Write move the long and then the
 * bool.
 */
namespace JetBrains.Rider.Model {
	/// <summary>
	///  Result of measuring of load time
	/// </summary>
	public class LoadResult : JetBrains.Platform.RdFramework.Base.RdBindableBase
	{
		//primary constructor
		public long LoadTime{get; private set;}
		public bool IsCold{get; private set;}
		/// <summary>
		/// There is no validation, so any long, including a negative one, is accepted as LoadTime.
		/// </summary>
		public LoadResult(long loadTime, bool isCold)
		{
			LoadTime = loadTime;
			IsCold = isCold;
		}
		
		//initializer
		protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
		{
		}
		
		//identify
		public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
		{
		}
		
		//printer
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("LoadResult (");
			using (printer.IndentCookie()) {
				printer.Print("loadTime = "); LoadTime.PrintEx(printer); printer.Println();
				printer.Print("isCold = "); IsCold.PrintEx(printer); printer.Println();
			}
			printer.Print(")");
		}
		
		//pretty print
		public override string ToString()
		{
			var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		
		//static methods
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<LoadResult> Read = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader) =>
		{
			// The long is read before the bool. Write must keep that order, or the bool would be
			// read from the wrong bytes.
			var loadTime = reader.ReadLong();
			var isCold = reader.ReadBool();
			return new LoadResult(loadTime, isCold);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<LoadResult> Write = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, LoadResult value) =>
		{
			// The static types long and bool pick the writer overloads that match ReadLong and
			// ReadBool in Read.
			writer.Write(value.LoadTime);
			writer.Write(value.IsCold);
		};
	}
}
