/*
 * Request1 pairs a fixed EditableEntityId with a reactive boolean result property. Only the result
 * is a bindable member: Init binds it and Identify passes ids to it. Document is plain data that
 * Write serializes before the property and Read reads back in that same order. The public
 * constructor creates the result property with OptimizeNested set.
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
	public class Request1 : RdBindableBase
	{
		/// <summary>
		/// Document is never bound or identified. It only takes part in printing and in the Read
		/// and Write layout.
		/// </summary>
		[NotNull] public EditableEntityId Document { get; private set; }
		[NotNull] private readonly RdProperty<bool> _result;
		
		[NotNull] public IRdProperty<bool> Result => _result;
		
		internal Request1([NotNull] EditableEntityId document, [NotNull] RdProperty<bool> result)
		{
			if (document == null) throw new ArgumentNullException("document");
			if (result == null) throw new ArgumentNullException("result");
			Document = document;
			_result = result;
		}
		/// <summary>
		/// This constructor does not check document itself, but the chained internal constructor
		/// throws ArgumentNullException for null.
		/// </summary>
		public Request1(EditableEntityId document) : this(document, new RdProperty<bool>{OptimizeNested = true}){}
		protected override void Init(Lifetime lifetime)
		{
			_result.Bind(lifetime, this, "result");
		}
		
		public override void Identify(IIdentities ids)
		{
			_result.Identify(ids);
		}
		
		public override void Print(PrettyPrinter printer)
		{
			printer.Println("Request1 (");
			using (printer.IndentCookie())
			{
				printer.Print("document = "); Document.PrintEx(printer);
				printer.Println();
				printer.Print("result = "); _result.PrintEx(printer);
				printer.Println();
			}
			printer.Print(")");
		}
		
		//reader preparation
		public static Request1 Read(SerializationCtx ctx, UnsafeReader reader)
		{
			// Document is read before the result property, matching Write.
			var document = EditableEntityId.Read(ctx, reader);
			var result = RdProperty<bool>.Read(ctx, reader);
			return new Request1(document, result);
		}
		
		//writer preparation
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, Request1 value)
		{
			EditableEntityId.Write(ctx, writer, value.Document);
			RdProperty<bool>.Write(ctx, writer, value._result);
		}
	}
}
