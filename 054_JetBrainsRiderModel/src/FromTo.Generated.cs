/*
 * Defines a value holding a source path, a target path and an overwrite flag, used as the argument
 * type of the move and copy calls. Only the constructor sets its fields. Read and Write encode it
 * as two strings and a Boolean in that order, and Equals and GetHashCode compare all three fields.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model {
	/// <summary>
	/// <p>Model 'FileSystemModel'.</p>
	/// </summary>
	public class FromTo : IEquatable<FromTo>, IPrintable {
		#region Primary constructor
		
		/// <summary>
		/// Both paths must be non-null, though an empty string is accepted. Overwrite is a bool, so
		/// it needs no check.
		/// </summary>
		public FromTo([NotNull] System.String from, [NotNull] System.String to, System.Boolean overwrite) {
			if (from == null) throw new System.ArgumentNullException("from");
			if (to == null) throw new System.ArgumentNullException("to");
			
			From = from;
			To = to;
			Overwrite = overwrite;
		}
		#endregion
		
		#region Properties
		
		
		/// <summary>
		/// <p>Property From with type String.</p>
		/// </summary>
		[NotNull] public System.String From { get; private set; }
		
		/// <summary>
		/// <p>Property To with type String.</p>
		/// </summary>
		[NotNull] public System.String To { get; private set; }
		
		/// <summary>
		/// <p>Property Overwrite with type Boolean.</p>
		/// </summary>
		public System.Boolean Overwrite { get; private set; }
		#endregion
		
		
		public void Print(PrettyPrinter printer)  { 
			printer.Println("FromTo (");
			using (printer.IndentCookie()) {
				printer.Print("from = "); From.PrintEx(printer);   printer.Println();
				printer.Print("to = "); To.PrintEx(printer);   printer.Println();
				printer.Print("overwrite = "); Overwrite.PrintEx(printer);   printer.Println();
			}
			printer.Print(")");
		}
		
		public override string ToString()  {
			var printer = new SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		
		
		public static FromTo Read(SerializationCtx ctx, UnsafeReader reader) {
			
			// Fields are read in the order Write emits them: from, to, then overwrite.
			var from = reader.ReadString();
			var to = reader.ReadString();
			var overwrite = reader.ReadBoolean();
			return new FromTo(from, to, overwrite);
		}
		
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, FromTo value) {
			
			writer.Write(value.From);
			writer.Write(value.To);
			writer.Write(value.Overwrite);
		}
		
		#region Equals
		
		/// <summary>
		/// The exact-type check makes an instance of a subclass unequal to a plain FromTo.
		/// </summary>
		public override bool Equals(object obj) { 
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true; 
			if (obj.GetType() != GetType()) return false; 
			return Equals((FromTo)obj);
		} 
		public bool Equals(FromTo other) { 
			if (ReferenceEquals(null, other)) return false; 
			if (ReferenceEquals(this, other)) return true; 
			// String == compares text by value, so two separately built instances for ("a", "b",
			// true) are equal, while ("a", "b", false) is not equal to either.
			return From == other.From && To == other.To && Overwrite == other.Overwrite;
		}
		
		#endregion
		
		#region Hash code
		
		/// <summary>
		/// Mixes the three field hashes by multiplying by 397 and XORing, in field order; unchecked
		/// lets the products wrap regardless of the project's overflow setting. Traced: the first
		/// step yields hash(From) because 0*397 is 0, the second yields hash(From)*397 ^ hash(To),
		/// and the third multiplies that by 397 and XORs in hash(Overwrite).
		/// </summary>
		public override int GetHashCode() { 
			unchecked { 
				var hash = 0; 
				hash = hash * 397 ^ From.GetHashCode();
				hash = hash * 397 ^ To.GetHashCode();
				hash = hash * 397 ^ Overwrite.GetHashCode();
				return hash;
			}
		}
		#endregion
	}
}
