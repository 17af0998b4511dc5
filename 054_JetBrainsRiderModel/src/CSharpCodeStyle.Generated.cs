/*
 * Holds two reactive C# style settings, an integer indent size and a tab flag, as RdProperty
 * members of a bindable model. Read builds an instance from two properties read from the stream,
 * and Write emits them in the same order, indentSize then insertTabs. These two orders must stay
 * matched. Once the object is bound, Init attaches each property to it under a fixed name, and
 * Identify passes the identity source to both.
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
	public class CSharpCodeStyle : RdBindableBase
	{
		[NotNull] private readonly RdProperty<int> _indentSize;
		[NotNull] private readonly RdProperty<bool> _insertTabs;
		
		[NotNull] public IRdProperty<int> IndentSize => _indentSize;
		[NotNull] public IRdProperty<bool> InsertTabs => _insertTabs;
		
		/// <summary>
		/// No public constructor is declared, so code outside the assembly cannot construct one
		/// directly. A null for either property throws ArgumentNullException before any field is
		/// set.
		/// </summary>
		internal CSharpCodeStyle([NotNull] RdProperty<int> indentSize, [NotNull] RdProperty<bool> insertTabs)
		{
			if (indentSize == null) throw new ArgumentNullException("indentSize");
			if (insertTabs == null) throw new ArgumentNullException("insertTabs");
			_indentSize = indentSize;
			_insertTabs = insertTabs;
		}
		protected override void Init(Lifetime lifetime)
		{
			// Both properties are bound for the same lifetime this object receives, with this
			// object as their parent.
			_indentSize.Bind(lifetime, this, "indentSize");
			_insertTabs.Bind(lifetime, this, "insertTabs");
		}
		
		public override void Identify(IIdentities ids)
		{
			_indentSize.Identify(ids);
			_insertTabs.Identify(ids);
		}
		
		public override void Print(PrettyPrinter printer)
		{
			printer.Println("CSharpCodeStyle (");
			using (printer.IndentCookie())
			{
				printer.Print("indentSize = "); _indentSize.PrintEx(printer);
				printer.Println();
				printer.Print("insertTabs = "); _insertTabs.PrintEx(printer);
				printer.Println();
			}
			printer.Print(")");
		}
		
		//reader preparation
		public static CSharpCodeStyle Read(SerializationCtx ctx, UnsafeReader reader)
		{
			// This must read indentSize before insertTabs, mirroring Write. Swapping the order on
			// one side only would make each property consume the other's bytes.
			var indentSize = RdProperty<int>.Read(ctx, reader);
			var insertTabs = RdProperty<bool>.Read(ctx, reader);
			return new CSharpCodeStyle(indentSize, insertTabs);
		}
		
		//writer preparation
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, CSharpCodeStyle value)
		{
			RdProperty<int>.Write(ctx, writer, value._indentSize);
			RdProperty<bool>.Write(ctx, writer, value._insertTabs);
		}
	}
}
