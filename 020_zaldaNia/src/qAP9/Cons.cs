namespace qAP9
{
	using System;

	
	/// <summary> This class is a Cons Pair.</summary>
	[Serializable]
	internal sealed class Cons
	{
		/// <summary> The car part of this Cons</summary>
		public readonly System.Object Car;
		/// <summary> The cdr part of this Cons</summary>
		public readonly System.Object Cdr;
		
		/// <summary> Generate new Cons object for a CAR-CDR Pair.
		/// Keep in mind that this is not an "assoc list" style
		/// container, since each object can have only one value associated
		/// with it.
		/// </summary>
		public Cons(System.Object car, System.Object cdr)
		{
			Car = car;
			Cdr = cdr;
		}
		
		/// <summary> An instance of Cons equals another object iff they are both
		/// instances of Cons, the car parts are equal according ot the
		/// equals() method and the cdr parts are equal according to
		/// equals() method as well.
		/// </summary>
		public sealed override bool Equals(System.Object obj)
		{
			if (obj == this)
			{
				return true;
			}
			else if ((obj is Cons))
			{
				Cons s = (Cons) obj;
				return (Car == null?s.Car == null:Car.Equals(s.Car)) && (Cdr == null?s.Cdr == null:Cdr.Equals(s.Cdr));
			}
			
			return false;
		}
		
		/// <summary> Generates a hash code for the object that is guaranteed to be the
		/// same for all objects that match equals.  This contract is also
		/// guaranteed to be honored by all subtypes,
		/// </summary>
		public sealed override int GetHashCode()
		{
			if (Car != null)
			{
				if (Cdr != null)
					// see Item 9 of Bloch's "Effective Java"
					return Car.GetHashCode() ^ (int) (((uint) Cdr.GetHashCode()) >> 1);
				else
					return Car.GetHashCode();
			}
			else if (Cdr != null)
				// see Item 9 of Bloch's "Effective Java"
				return (int) (((uint) Cdr.GetHashCode()) >> 1);
			else
				return 666;
		}
		
		/// <summary> Generates a descriptive string representation of the pair.  This
		/// <em>should</em> include information about all the pairs within
		/// the Cons cell.
		/// </summary>
		public override System.String ToString()
		{
			System.Text.StringBuilder s = new System.Text.StringBuilder(50);
			s.Append('[');
			s.Append(Car);
			s.Append(':');
			s.Append(Cdr);
			s.Append(']');
			return s.ToString();
		}
		
		/// <summary> Factory method that "flattens" 2 objects into a cons pair.</summary>
		public static System.Object Create(System.Object first, System.Object second)
		{
			return new Cons(first, second);
		}
		
		/// <summary> Factory method that "flattens" 3 objects into a pair of cons pairs.</summary>
		public static System.Object Create(System.Object first, System.Object second, System.Object third)
		{
			return new Cons(first, new Cons(second, third));
		}
		
		/// <summary> Factory method that "flattens" 4 objects into a pair of cons pairs.</summary>
		public static System.Object Create(System.Object first, System.Object second, System.Object third, System.Object fourth)
		{
			return new Cons(first, new Cons(second, new Cons(third, fourth)));
		}
		
		/// <summary> Factory method that "flattens" 5 objects into a pair of cons pairs.</summary>
		public static System.Object Create(System.Object first, System.Object second, System.Object third, System.Object fourth, System.Object fifth)
		{
			return new Cons(first, new Cons(second, new Cons(third, new Cons(fourth, fifth))));
		}
	}
}
