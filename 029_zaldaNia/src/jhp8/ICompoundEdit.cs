/*
 * An interface that extends IDisposable and adds two parameterless void operations.
 */
using System;

namespace jhp8
{
	public interface ICompoundEdit : IDisposable
	{
		void CjNn();

		void TYkS();
	}
}
