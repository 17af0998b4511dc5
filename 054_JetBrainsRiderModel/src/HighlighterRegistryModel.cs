/*
 * Keeps the highlighter registry shared over the protocol. A reactive RdMap from int keys to
 * HighlighterDescription holds the highlighters added at run time, and a plain list holds strings
 * for the static ones. Only the map takes part in binding: Init binds it and Identify gives it
 * ids, while the list is only printed and serialized. Write sends the map and then the list, and
 * Read reads them back in that order through the private constructor.
 */
namespace JetBrains.Rider.Model
{
	public class HighlighterRegistryModel : JetBrains.Platform.RdFramework.Base.RdBindableBase
	{
		/// <summary>
		/// Private so that only Read can pass in a map that has already been deserialized. Other
		/// callers must use the public constructor.
		/// </summary>
		private HighlighterRegistryModel ([JetBrains.Annotations.NotNull]JetBrains.Platform.RdFramework.Impl.RdMap<int, JetBrains.Rider.Model.HighlighterDescription> dynamicallyRegisteredHighlighters, [JetBrains.Annotations.NotNull]System.Collections.Generic.List<string> staticallyRegisteredHighlighters)
		{
			_DynamicallyRegisteredHighlighters = dynamicallyRegisteredHighlighters;
			StaticallyRegisteredHighlighters = staticallyRegisteredHighlighters;
		}
		
		/// <summary>
		/// Starts with a new, empty map, so dynamic entries can only be added after construction.
		/// </summary>
		public HighlighterRegistryModel ([JetBrains.Annotations.NotNull]System.Collections.Generic.List<string> staticallyRegisteredHighlighters)
			: this(new JetBrains.Platform.RdFramework.Impl.RdMap<int, JetBrains.Rider.Model.HighlighterDescription>(), staticallyRegisteredHighlighters)
		{
		}
		
		//private fields
		[JetBrains.Annotations.NotNull]
		private readonly JetBrains.Platform.RdFramework.Impl.RdMap<int, JetBrains.Rider.Model.HighlighterDescription> _DynamicallyRegisteredHighlighters;
		//public fields
		[JetBrains.Annotations.NotNull]
		public JetBrains.Platform.RdFramework.Util.IViewableMap<int, JetBrains.Rider.Model.HighlighterDescription> DynamicallyRegisteredHighlighters => _DynamicallyRegisteredHighlighters;
	
		/// <summary>
		/// Not bound or identified like the map, so it travels only as part of the model's
		/// serialized state.
		/// </summary>
		[JetBrains.Annotations.NotNull]
		public System.Collections.Generic.List<string> StaticallyRegisteredHighlighters { get; private set; }
		//custom init
		protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
		{
			// Binds the map under the given lifetime with this model as parent and the name
			// dynamicallyRegisteredHighlighters.
			JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_DynamicallyRegisteredHighlighters, lifetime, this, "dynamicallyRegisteredHighlighters");
		}
		
		//custom identify
		public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
		{
			// Gives ids only to the map. The string list has no identity to assign.
			JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_DynamicallyRegisteredHighlighters, ids);
		}
		//custom print
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("HighlighterRegistryModel (");
			using (printer.IndentCookie()) {
				// Prints the private map field directly; callers outside the class see it only
				// through the IViewableMap property.
				printer.Print("dynamicallyRegisteredHighlighters = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_DynamicallyRegisteredHighlighters, printer);printer.Println();
				printer.Print("staticallyRegisteredHighlighters = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(StaticallyRegisteredHighlighters, printer);printer.Println();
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
		//static type info
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<string>> ReadStringList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString);
	
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.HighlighterRegistryModel> Read = (ctx, reader) =>
		{
			// Reads the map first and then the list, matching the order in Write.
			var _dynamicallyRegisteredHighlighters = JetBrains.Platform.RdFramework.Impl.RdMap<int, JetBrains.Rider.Model.HighlighterDescription>.Read(ctx, reader);
			System.Collections.Generic.List<string> _staticallyRegisteredHighlighters = ReadStringList(ctx, reader);
			return new HighlighterRegistryModel(_dynamicallyRegisteredHighlighters, _staticallyRegisteredHighlighters);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<string>> WriteStringList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List(JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
	
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.HighlighterRegistryModel> Write = (ctx, writer, value) =>
		{
			// Writes the map through RdMap's own Write, then the string list.
			JetBrains.Platform.RdFramework.Impl.RdMap<int, JetBrains.Rider.Model.HighlighterDescription>.Write(ctx, writer, value._DynamicallyRegisteredHighlighters);
			WriteStringList(ctx, writer, value.StaticallyRegisteredHighlighters);
		};
	}
}
