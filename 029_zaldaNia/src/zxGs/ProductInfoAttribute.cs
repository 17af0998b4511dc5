/*
 * Assembly attribute holding a text and an integer code, both set by the constructor and exposed
 * read-only; COM cannot see it.
 */
using System;
using System.Runtime.InteropServices;

namespace zxGs
{
    /// <summary>
    /// AllowMultiple keeps its default of false, so an assembly can carry this attribute at most
    /// once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    [ComVisible(false)]
    public sealed class ProductInfoAttribute : Attribute
    {
        private string text;
        private int code;

        public ProductInfoAttribute(string text, int code)
        {
            this.text = text;
            this.code = code;
        }

        public string Text
        {
            get { return text; }
        }

        public int Code
        {
            get { return code; }
        }
    }
}
