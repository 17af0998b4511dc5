/*
 * Models one debugger session shared through the Rd framework: a fixed start descriptor plus two
 * reactive signals, one carrying a bool and one carrying no value. An instance comes either from
 * the public constructor, which makes fresh signals, or from Read, which rebuilds them from a
 * stream. Both routes pass the private constructor's null checks. Once attached, Init binds the
 * signals and Identify gives them identities, while Print, ToString and Write all walk the members
 * in the same order.
 */
namespace JetBrains.Rider.Model {
	public class HostDebuggerSessionModel : JetBrains.Platform.RdFramework.Base.RdBindableBase
	{
		
		
		//fields
		[JetBrains.Annotations.NotNullAttribute()]
		private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<bool> _Terminate;
		
		//properties
		[JetBrains.Annotations.NotNullAttribute()]
		public SessionStartDescriptor SessionStartDescriptor{get; private set;}
		/// <summary>
		/// Callers see the bool signal only through ISource, while the private field keeps the
		/// concrete RdSignal that Init, Identify, Print and Write need.
		/// </summary>
		[JetBrains.Annotations.NotNullAttribute()]
		public JetBrains.Platform.RdFramework.Util.ISource<bool> Terminate{get {return _Terminate;}}
		
		[JetBrains.Annotations.NotNullAttribute()]
		private readonly JetBrains.Platform.RdFramework.Impl.RdVoidSignal _Terminated;
		
		[JetBrains.Annotations.NotNullAttribute()]
		public JetBrains.Platform.RdFramework.Util.IVoidSink Terminated{get {return _Terminated;}}
		
		
		
		//constructors
		private HostDebuggerSessionModel([JetBrains.Annotations.NotNullAttribute] SessionStartDescriptor sessionStartDescriptor, [JetBrains.Annotations.NotNullAttribute] JetBrains.Platform.RdFramework.Impl.RdSignal<bool> terminate, [JetBrains.Annotations.NotNullAttribute] JetBrains.Platform.RdFramework.Impl.RdVoidSignal terminated) {
			// Read also goes through this constructor, so a null member coming from the stream
			// fails here with ArgumentNullException instead of being stored.
			if (sessionStartDescriptor == null) throw new System.ArgumentNullException("sessionStartDescriptor");
			if (terminate == null) throw new System.ArgumentNullException("terminate");
			if (terminated == null) throw new System.ArgumentNullException("terminated");
			SessionStartDescriptor = sessionStartDescriptor;
			_Terminate = terminate;
			_Terminated = terminated;
		}
		/// <summary>
		/// Creates fresh signals; the bool signal is given Serializers.ReadBool and WriteBool so
		/// its payloads can be encoded and decoded.
		/// </summary>
		public HostDebuggerSessionModel([JetBrains.Annotations.NotNullAttribute] SessionStartDescriptor sessionStartDescriptor) : this(sessionStartDescriptor, new JetBrains.Platform.RdFramework.Impl.RdSignal<bool>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool), new JetBrains.Platform.RdFramework.Impl.RdVoidSignal())
		{
		}
		
		
		//initializer
		protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
		{
			// Each signal is bound to this model under its own fixed name and shares the lifetime
			// passed to Init.
			_Terminate.BindEx(lifetime, this, "terminate");
			_Terminated.BindEx(lifetime, this, "terminated");
		}
		
		//identify
		public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
		{
			// Only the two signals receive identities; SessionStartDescriptor is not passed to
			// IdentifyEx here.
			_Terminate.IdentifyEx(ids);
			_Terminated.IdentifyEx(ids);
		}
		
		//printer
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("HostDebuggerSessionModel (");
			using (printer.IndentCookie()) {
				printer.Print("sessionStartDescriptor = "); SessionStartDescriptor.PrintEx(printer); printer.Println();
				printer.Print("terminate = "); _Terminate.PrintEx(printer); printer.Println();
				printer.Print("terminated = "); _Terminated.PrintEx(printer); printer.Println();
			}
			printer.Print(")");
		}
		
		//pretty print
		public override string ToString()
		{
			// Reuses Print with a single-line printer, so ToString and Print cannot list different
			// members.
			var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		
		
		//static methods
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<HostDebuggerSessionModel> Read = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader) =>
		{
			// Fields are read as descriptor, bool signal, void signal, and this must match Write
			// exactly; changing the order on one side only misreads every later field.
			var sessionStartDescriptor = JetBrains.Rider.Model.SessionStartDescriptor.Read(ctx, reader);
			var terminate = JetBrains.Platform.RdFramework.Impl.RdSignal<bool>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool);
			var terminated = JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Read(ctx, reader);
			return new HostDebuggerSessionModel(sessionStartDescriptor, terminate, terminated);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<HostDebuggerSessionModel> Write = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, HostDebuggerSessionModel value) =>
		{
			// Writes in the order Read consumes: the descriptor first, then the two signals.
			SessionStartDescriptor.Write(ctx, writer, value.SessionStartDescriptor);
			JetBrains.Platform.RdFramework.Impl.RdSignal<bool>.Write(ctx, writer, value._Terminate);
			JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Write(ctx, writer, value._Terminated);
		};
	}
}
