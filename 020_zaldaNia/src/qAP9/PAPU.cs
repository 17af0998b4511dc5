/*
 * Defines an assembly-only attribute, hidden from COM, that stores the string and integer given to
 * its constructor and returns them unchanged through getter-only properties.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace qAP9
{
    [AttributeUsage(AttributeTargets.Assembly), ComVisible(false)]
    public sealed class PAPU : Attribute
    {
        private string text;
        private int number;

        public PAPU(string a, int b)
        {
            text = a;
            number = b;
        }

        /// <summary>
        /// The string is stored without checks, so A returns null if the constructor received null.
        /// </summary>
        public string A => text;

        public int C => number;
    }
}
