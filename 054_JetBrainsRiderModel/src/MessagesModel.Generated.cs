/*
 * Declares a shell-level protocol model with no members: Init, Identify and Register do nothing,
 * yet the protocol constructor still registers serializers and binds the model under its type
 * name, and Print renders it as an empty block.
 */
using JetBrains.Application;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model {
	/// <summary>
	/// <p>Root: MessagesModel.</p>
	/// </summary>
	[ShellComponent]
	public class MessagesModel : RdBindableBase {
		#region Members
		
		/// <summary>
		/// Called by the protocol constructor below, which adds the registration and binding steps.
		/// </summary>
		private MessagesModel() {
			
		}
		#endregion
		
		#region Primary constructor
		
		#endregion
		
		#region Construction
		
		protected override void Init(Lifetime lifetime)  {
		}
		
		public override void Identify(IIdentities ids) {
		}
		
		#endregion
		
		
		public override void Print(PrettyPrinter printer)  { 
			printer.Println("MessagesModel (");
			using (printer.IndentCookie()) {
			}
			printer.Print(")");
		}
		
		public override string ToString()  {
			var printer = new SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		
		
		private void Register(ISerializers serializers) {
		}
		
		/// <summary>
		/// Register is empty, but the order matches the other models: serializers first, then Bind.
		/// </summary>
		public MessagesModel(Lifetime lifetime, IProtocol protocol) : this()
		{
			Register(protocol.Serializers);
			
			Bind(lifetime, protocol, GetType().Name);
		}
	}
}
