/*
 * TooltipProvider wraps a single RdEndpoint that takes an int and returns a string. The public
 * constructor makes a fresh endpoint. Init binds it to this object under the name getTooltip, and
 * Identify passes the identity source to it. Read and Write carry it through the stream as the
 * only field.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
	public class TooltipProvider : RdBindableBase
	{
		/// <summary>
		/// The endpoint is exposed by its concrete RdEndpoint type rather than an interface. Its
		/// private setter is used only by the constructor.
		/// </summary>
		[NotNull] public RdEndpoint<int, string> GetTooltip { get; private set; }
		
		internal TooltipProvider([NotNull] RdEndpoint<int, string> getTooltip)
		{
			if (getTooltip == null) throw new ArgumentNullException("getTooltip");
			GetTooltip = getTooltip;
		}
		public TooltipProvider() : this(new RdEndpoint<int, string>()){}
		protected override void Init(Lifetime lifetime)
		{
			GetTooltip.Bind(lifetime, this, "getTooltip");
		}
		
		public override void Identify(IIdentities ids)
		{
			GetTooltip.Identify(ids);
		}
		
		public override void Print(PrettyPrinter printer)
		{
			printer.Println("TooltipProvider (");
			using (printer.IndentCookie())
			{
				printer.Print("getTooltip = "); GetTooltip.PrintEx(printer);
				printer.Println();
			}
			printer.Print(")");
		}
		
		//reader preparation
		public static TooltipProvider Read(SerializationCtx ctx, UnsafeReader reader)
		{
			// The endpoint is the whole serialized layout, so Read consumes exactly what Write
			// emits for it.
			var getTooltip = RdEndpoint<int, string>.Read(ctx, reader);
			return new TooltipProvider(getTooltip);
		}
		
		//writer preparation
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, TooltipProvider value)
		{
			RdEndpoint<int, string>.Write(ctx, writer, value.GetTooltip);
		}
	}
}
