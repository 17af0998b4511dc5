using System;
using System.Collections;

namespace qAP9
{
	/// <summary>
	/// Stack with a fixed capacity.
	/// </summary>
	internal class FixedCapacityStack
	{
		// This implementation keeps the position in the array where
		// the top of the stack lies, and an array which holds
		// the data on the stack.
		private int top;
		private System.Object[] items;
		
		/// <summary>
		/// Builds a stack with the given size.
		/// </summary>
		/// <param name="capacity">Its size</param>
		public FixedCapacityStack(int capacity)
		{
			items = new System.Object[capacity];
			top = - 1;
		}

		/// <summary>
		/// Returns the top of the stack to the user.
		/// </summary>
		/// <returns>The object on the top of the stack</returns>
		public virtual System.Object Peek()
		{
			return items[top];
		}
		
		/// <summary>
		/// Returns the top of the stack and removes it from the stack.
		/// </summary>
		/// <returns>The object on the top of the stack</returns>
		public virtual System.Object Pop()
		{
			return items[top--];
		}
		
		/// <summary>
		/// Places the object value on the top of the stack.
		/// </summary>
		/// <param name="value">Object value to add</param>
		public virtual void Push(System.Object value)
		{
			items[++top] = value;
		}
		
		/// <summary>
		/// Removes all items from the stack.
		/// </summary>
		public virtual void Clear()
		{
			top = - 1;
		}

		/// <summary>
		/// Returns the number of elements on the stack
		/// </summary>
		/// <returns>the size of the stack.</returns>
        public virtual int Size()
		{
			return (top + 1);
		}

		/// <summary>
		/// Returns the total number of available elements (stack capacity) on the
		/// stack. The stack may grow to this number of elements and not more.
		/// </summary>
		/// <returns>the capacity of the stack.</returns>
        public virtual int Capacity()
		{
			return items.Length;
		}

		/// <summary>
		/// Returns <code>true</code> if the stack is empty.
		/// </summary>
		/// <returns>if the stack is empty.</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsEmpty()
		{
			return top < 0;
		}
	}
}
