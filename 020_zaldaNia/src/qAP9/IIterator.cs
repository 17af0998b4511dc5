/*
 * Declares an object iterator with Next, HasNext and Remove.
 */
using System.Runtime.CompilerServices;

namespace qAP9
{
	internal interface IIterator
	{
		object Next();
		void Remove();
		bool HasNext();
	}
}
