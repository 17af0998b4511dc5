/*
 * Holds reactive state for a text control: a completion-session property, an auto-popup result
 * signal and a parameter-info property. The public constructor builds the three members with their
 * serializers, and Read rebuilds them from a stream. Both go through the private constructor,
 * which checks the members and marks the completion property Async. After that, Init binds each
 * member under a fixed name, Identify gives each an identity, and Print and Write visit them in
 * one shared order.
 */
namespace JetBrains.Rider.Model {
	public class LastFocusedTextControl : JetBrains.Platform.RdFramework.Base.RdBindableBase
	{
		
		
		//fields
		[JetBrains.Annotations.NotNullAttribute()]
		private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<CompletionTuple> _CompletionSession;
		
		[JetBrains.Annotations.NotNullAttribute()]
		private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<AutoPopupResult> _AutoPopupResult;
		
		[JetBrains.Annotations.NotNullAttribute()]
		private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<ParameterInfoModel> _ParameterInfo;
		
		
		
		//properties
		[JetBrains.Annotations.NotNullAttribute()]
		public JetBrains.Platform.RdFramework.Util.IRdProperty<CompletionTuple> CompletionSession{get {return _CompletionSession;}}
		/// <summary>
		/// The signal is exposed only as ISource and the properties as IRdProperty, while the
		/// fields keep the concrete types used by Init, Identify, Print and Write.
		/// </summary>
		[JetBrains.Annotations.NotNullAttribute()]
		public JetBrains.Platform.RdFramework.Util.ISource<AutoPopupResult> AutoPopupResult{get {return _AutoPopupResult;}}
		[JetBrains.Annotations.NotNullAttribute()]
		public JetBrains.Platform.RdFramework.Util.IRdProperty<ParameterInfoModel> ParameterInfo{get {return _ParameterInfo;}}
		
		//constructors
		private LastFocusedTextControl(
			[JetBrains.Annotations.NotNullAttribute] JetBrains.Platform.RdFramework.Impl.RdProperty<CompletionTuple> completionSession, 
			[JetBrains.Annotations.NotNullAttribute] JetBrains.Platform.RdFramework.Impl.RdSignal<AutoPopupResult> autoPopupResult, 
			[JetBrains.Annotations.NotNullAttribute] JetBrains.Platform.RdFramework.Impl.RdProperty<ParameterInfoModel> parameterInfo
		) {
			// Read passes its deserialized members through here as well, so a null member fails
			// both on construction and on read.
			if (completionSession == null) throw new System.ArgumentNullException("completionSession");
			if (autoPopupResult == null) throw new System.ArgumentNullException("autoPopupResult");
			if (parameterInfo == null) throw new System.ArgumentNullException("parameterInfo");
			_CompletionSession = completionSession;
			_AutoPopupResult = autoPopupResult;
			_ParameterInfo = parameterInfo;
			
			// Setting the flag here, not in the public constructor, means instances rebuilt by
			// Read get it too. Only the completion-session property is marked; parameterInfo and
			// the signal are not.
			_CompletionSession.Async = true;
		}
		/// <summary>
		/// Both properties use the NullableClass-wrapped serializers, so their value may be null.
		/// The signal uses AutoPopupResult's plain Read and Write.
		/// </summary>
		public LastFocusedTextControl() : this(
			new JetBrains.Platform.RdFramework.Impl.RdProperty<CompletionTuple>(ReadCompletionTupleNullable, WriteCompletionTupleNullable), 
			new JetBrains.Platform.RdFramework.Impl.RdSignal<AutoPopupResult>(JetBrains.Rider.Model.AutoPopupResult.Read, JetBrains.Rider.Model.AutoPopupResult.Write), 
			new JetBrains.Platform.RdFramework.Impl.RdProperty<ParameterInfoModel>(ReadParameterInfoModelNullable, WriteParameterInfoModelNullable)
		) {}
		
		//initializer
		protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
		{
			// All three members share the lifetime given to Init and are bound under the names
			// that Print also uses.
			_CompletionSession.BindEx(lifetime, this, "completionSession");
			_AutoPopupResult.BindEx(lifetime, this, "autoPopupResult");
			_ParameterInfo.BindEx(lifetime, this, "parameterInfo");
		}
		
		//identify
		public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
		{
			_CompletionSession.IdentifyEx(ids);
			_AutoPopupResult.IdentifyEx(ids);
			_ParameterInfo.IdentifyEx(ids);
		}
		
		//printer
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			printer.Println("LastFocusedTextControl (");
			using (printer.IndentCookie()) {
				printer.Print("completionSession = "); _CompletionSession.PrintEx(printer); printer.Println();
				printer.Print("autoPopupResult = "); _AutoPopupResult.PrintEx(printer); printer.Println();
				printer.Print("parameterInfo = "); _ParameterInfo.PrintEx(printer); printer.Println();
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
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<CompletionTuple> ReadCompletionTupleNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<CompletionTuple>(CompletionTuple.Read);
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<ParameterInfoModel> ReadParameterInfoModelNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<ParameterInfoModel>(ParameterInfoModel.Read);
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<LastFocusedTextControl> Read = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader) =>
		{
			// Members are read as completion session, auto-popup signal, then parameter info.
			// Write emits that same order, and the two must change together.
			var completionSession = JetBrains.Platform.RdFramework.Impl.RdProperty<CompletionTuple>.Read(ctx, reader, ReadCompletionTupleNullable, WriteCompletionTupleNullable);
			var autoPopupResult = JetBrains.Platform.RdFramework.Impl.RdSignal<AutoPopupResult>.Read(ctx, reader, JetBrains.Rider.Model.AutoPopupResult.Read, JetBrains.Rider.Model.AutoPopupResult.Write);
			var parameterInfo = JetBrains.Platform.RdFramework.Impl.RdProperty<ParameterInfoModel>.Read(ctx, reader, ReadParameterInfoModelNullable, WriteParameterInfoModelNullable);
			return new LastFocusedTextControl(completionSession, autoPopupResult, parameterInfo);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<CompletionTuple> WriteCompletionTupleNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<CompletionTuple>(CompletionTuple.Write);
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<ParameterInfoModel> WriteParameterInfoModelNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<ParameterInfoModel>(ParameterInfoModel.Write);
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<LastFocusedTextControl> Write = (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, LastFocusedTextControl value) =>
		{
			// Uses the same member order as Read; each property and the signal serializes through
			// the static Write of its own concrete type.
			JetBrains.Platform.RdFramework.Impl.RdProperty<CompletionTuple>.Write(ctx, writer, value._CompletionSession);
			JetBrains.Platform.RdFramework.Impl.RdSignal<AutoPopupResult>.Write(ctx, writer, value._AutoPopupResult);
			JetBrains.Platform.RdFramework.Impl.RdProperty<ParameterInfoModel>.Write(ctx, writer, value._ParameterInfo);
		};
	}
}
