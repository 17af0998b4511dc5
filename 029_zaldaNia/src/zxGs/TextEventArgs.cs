/*
 * Event arguments pairing a context with text fixed at construction; the private setter lets
 * handlers read the text but not replace it.
 */
using zaldaNia.Annotations;
using zaldaNia.Controls.Input;
using zaldaNia.Controls.Utils;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;

namespace zxGs
{
    public class TextEventArgs : vx7n
    {
        private string text;

        [Fxfb]
        public string Text
        {
            get
            {
                return text;
            }
            private set
            {
                text = value;
            }
        }

        public TextEventArgs([Fxfb] ex9E context, [Fxfb] string text)
            : base(context)
        {
            Text = text;
        }
    }
}
