using System;
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Algorithms.Util{
	/// <remarks>Subclasses override only the accessors they support.
	/// </remarks>
	public abstract class DataProvider:IDataProvider{
		/// <summary>Gets the associated user data for the specified graph element.
		/// </summary>
		/// <remarks>The default implementation of this method throws a 
		/// <see cref="System.NotSupportedException"/>.
		/// </remarks>
		public virtual object Get(object dataHolder){
			// Throwing rather than returning null keeps an unsupported lookup from looking like a
			// missing value.
			throw new System.NotSupportedException();
		}
		
		/// <remarks>The default implementation of this method throws a 
		/// <see cref="System.NotSupportedException"/>.
		/// </remarks>
		/// <summary>Returns the value given for key as an int.
		/// </summary>
		/// <seealso cref="GetBool"/>
		public virtual int GetInt(object dataHolder){
			// No numeric default is given, so 0 is never silently reported for an element.
			throw new System.NotSupportedException();
		}
		
		/// <remarks>The default implementation of this method throws a 
		/// <see cref="System.NotSupportedException"/>.
		/// </remarks>
		/// <summary>Returns the value given for key as a double.
		/// </summary>
		/// <seealso cref="GetBool"/>
		public virtual double GetDouble(object dataHolder){
			throw new System.NotSupportedException();
		}
		
		/// <summary> Returns the value given for key as a boolean value. </summary>
		/// <remarks>The default implementation of this method throws a 
		/// <see cref="System.NotSupportedException"/>.
		/// </remarks>
		/// <seealso cref="Get"/>
		/// <seealso cref="GetInt"/>
		public virtual bool GetBool(object dataHolder){
			throw new System.NotSupportedException();
		}
		
		/// <summary> Returns whether this <see cref="DataProvider"/> provides 
		/// specific information for the key. 
		/// The default implementation returns <see langword="false"/>.
		/// </summary>
		public virtual bool IsDefined(object dataHolder){
			// Returning false means no element has its own value, so callers fall back to their
			// defaults. A subclass that overrides a getter should also override this, or its
			// values may be ignored.
			return false;
		}
		
		/// <summary>
		/// Protected, because only subclasses can create instances of the abstract type.
		/// </summary>
		protected DataProvider(){
		}
	}
}
