/*
 * Groups the remote parts tied to a focused text control. These are a completion session that
 * takes CompletionParameters and produces a CompletionSessionModel, a signal carrying a
 * TextControlId, and a nested ParameterInfoModel. The public constructor creates all three fresh.
 * Read instead rebuilds them from the stream in the order completion session, signal, parameter
 * info, which is the same order Write uses. Init binds all three to this object under their names,
 * and Identify hands the identity source to each, so every member joins this object's binding.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
	public class FocusedTextControl : RdBindableBase
	{
		[NotNull] private readonly RdSession<CompletionParameters, CompletionSessionModel> _completionSession;
		[NotNull] private readonly RdSignal<TextControlId> _fireAutoPopup;
		/// <summary>
		/// The setter is private and is assigned only in the constructor, so the nested model stays
		/// the same object for this instance's life.
		/// </summary>
		[NotNull] public ParameterInfoModel ParameterInfo { get; private set; }
		
		[NotNull] public IRdSession<CompletionParameters, CompletionSessionModel> CompletionSession => _completionSession;
		/// <summary>
		/// The signal is exposed through the narrower ISource&lt;TextControlId&gt; interface rather
		/// than as the RdSignal held in the field.
		/// </summary>
		[NotNull] public ISource<TextControlId> FireAutoPopup => _fireAutoPopup;
		
		/// <summary>
		/// Each of the three arguments is checked for null before any field is assigned, so a
		/// partly filled instance is never created.
		/// </summary>
		internal FocusedTextControl([NotNull] RdSession<CompletionParameters, CompletionSessionModel> completionSession, [NotNull] RdSignal<TextControlId> fireAutoPopup, [NotNull] ParameterInfoModel parameterInfo)
		{
			if (completionSession == null) throw new ArgumentNullException("completionSession");
			if (fireAutoPopup == null) throw new ArgumentNullException("fireAutoPopup");
			if (parameterInfo == null) throw new ArgumentNullException("parameterInfo");
			_completionSession = completionSession;
			_fireAutoPopup = fireAutoPopup;
			ParameterInfo = parameterInfo;
		}
		/// <summary>
		/// The members created here start unbound. They become connected only when this object is
		/// bound and Init binds them to it.
		/// </summary>
		public FocusedTextControl() : this(new RdSession<CompletionParameters, CompletionSessionModel>(), new RdSignal<TextControlId>(), new ParameterInfoModel()){}
		protected override void Init(Lifetime lifetime)
		{
			_completionSession.Bind(lifetime, this, "completionSession");
			_fireAutoPopup.Bind(lifetime, this, "fireAutoPopup");
			// ParameterInfo is bound with the same call shape as the two reactive members, using
			// this object as parent and a fixed name.
			ParameterInfo.Bind(lifetime, this, "parameterInfo");
		}
		
		public override void Identify(IIdentities ids)
		{
			_completionSession.Identify(ids);
			_fireAutoPopup.Identify(ids);
			ParameterInfo.Identify(ids);
		}
		
		public override void Print(PrettyPrinter printer)
		{
			printer.Println("FocusedTextControl (");
			using (printer.IndentCookie())
			{
				printer.Print("completionSession = "); _completionSession.PrintEx(printer);
				printer.Println();
				printer.Print("fireAutoPopup = "); _fireAutoPopup.PrintEx(printer);
				printer.Println();
				printer.Print("parameterInfo = "); ParameterInfo.PrintEx(printer);
				printer.Println();
			}
			printer.Print(")");
		}
		
		//reader preparation
		public static FocusedTextControl Read(SerializationCtx ctx, UnsafeReader reader)
		{
			// The read order must match Write: session, then signal, then parameter info.
			var completionSession = RdSession<CompletionParameters, CompletionSessionModel>.Read(ctx, reader);
			var fireAutoPopup = RdSignal<TextControlId>.Read(ctx, reader);
			var parameterInfo = ParameterInfoModel.Read(ctx, reader);
			return new FocusedTextControl(completionSession, fireAutoPopup, parameterInfo);
		}
		
		//writer preparation
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, FocusedTextControl value)
		{
			RdSession<CompletionParameters, CompletionSessionModel>.Write(ctx, writer, value._completionSession);
			RdSignal<TextControlId>.Write(ctx, writer, value._fireAutoPopup);
			ParameterInfoModel.Write(ctx, writer, value.ParameterInfo);
		}
	}
}
