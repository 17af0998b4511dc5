/*
 * Defines an empty record type with no fields: it reads and writes nothing, prints as an empty
 * block and treats every non-null instance of the same type as equal.
 */
using System;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.ExampleModel {
	/// <summary>
	/// <p>Root: FooBar.</p>
	/// </summary>
	public class FooBar : IEquatable<FooBar>, IPrintable {
		#region Primary constructor
		
		public FooBar() {
			
		}
		#endregion
		
		
		public void Print(PrettyPrinter printer)  { 
			printer.Println("FooBar (");
			using (printer.IndentCookie()) {
			}
			printer.Print(")");
		}
		
		public override string ToString()  {
			var printer = new SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		
		
		/// <summary>
		/// Consumes no bytes from the reader, so Write must write none for the stream to stay
		/// aligned.
		/// </summary>
		public static FooBar Read(SerializationCtx ctx, UnsafeReader reader) {
			
			return new FooBar();
		}
		
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, FooBar value) {
			
		}
		
		#region Equals
		
		/// <summary>
		/// The exact-type check makes an instance of a subclass unequal, even though Equals(FooBar)
		/// would accept it.
		/// </summary>
		public override bool Equals(object obj) { 
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true; 
			if (obj.GetType() != GetType()) return false; 
			return Equals((FooBar)obj);
		} 
		/// <summary>
		/// With no fields to compare, any non-null FooBar counts as equal.
		/// </summary>
		public bool Equals(FooBar other) { 
			if (ReferenceEquals(null, other)) return false; 
			if (ReferenceEquals(this, other)) return true; 
			return true;
		}
		
		#endregion
		
		#region Hash code
		
		/// <summary>
		/// Returns 0 for every instance, which agrees with Equals treating all instances as equal.
		/// </summary>
		public override int GetHashCode() { 
			unchecked { 
				var hash = 0; 
				return hash;
			}
		}
		#endregion
	}
}
