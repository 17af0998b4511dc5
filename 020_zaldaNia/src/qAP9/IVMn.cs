/*
 * Holds a grid of ints allocated through gqw7.a with the given row and column counts, and reads or
 * writes single cells by row and column or by the c() values of two CVN3 objects.
 */
using qAP9.fqAc;
using qAP9.mqaX;
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
    /// <summary>
    /// Two dimensional array.
    /// </summary>
    class IVMn
    {
        private int[][] values;

        public IVMn(int size)
        {
            values = (int[][])gqw7.a(Type.GetType("System.Int32"), size, size);
        }

        public IVMn(int rows, int columns)
        {
            values = (int[][])gqw7.a(Type.GetType("System.Int32"), rows, columns);
        }

        public virtual void a(int row, int column, int value)
        {
            values[row][column] = value;
        }

        public virtual int a(int row, int column)
        {
            return values[row][column];
        }

        /// <summary>
        /// The row is first.c() and the column is second.c().
        /// </summary>
        public virtual int a(CVN3 first, CVN3 second)
        {
            return a(first.c(), second.c());
        }

    }
}
