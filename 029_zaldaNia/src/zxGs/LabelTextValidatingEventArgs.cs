/*
 * Carries a label and its proposed new text through validation. Handlers may change NewText, set
 * Cancel or supply an asynchronous ValidatedText. GetResultText resolves these in priority order:
 * Cancel first, then a supplied task, then NewText.
 */
using System.Threading.Tasks;
using zaldaNia.Annotations;
using zaldaNia.Controls.Input;
using zaldaNia.Controls.Utils;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;

namespace zxGs
{
    public sealed class LabelTextValidatingEventArgs : vx7n
    {
        private sxyv label;
        private string newText;
        private bool cancel;
        private Task<string> validatedText;

        [Fxfb]
        public sxyv Label
        {
            get
            {
                return label;
            }
            private set
            {
                label = value;
            }
        }

        [Fxfb]
        public string NewText
        {
            get
            {
                return newText;
            }
            set
            {
                newText = value;
            }
        }

        public LabelTextValidatingEventArgs([Fxfb] ex9E context, [Fxfb] sxyv label, [Fxfb] string newText)
            : base(context)
        {
            this.Label = label;
            this.NewText = newText;
            // Validation passes unless a handler sets Cancel.
            this.Cancel = false;
        }

        public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }

        /// <summary>
        /// Null by default; when set, it is returned in place of NewText unless Cancel is also set.
        /// </summary>
        [CanBeNull]
        public Task<string> ValidatedText
        {
            get
            {
                return validatedText;
            }
            set
            {
                validatedText = value;
            }
        }

        /// <summary>
        /// Example: with Cancel true and a ValidatedText set, null is still passed to
        /// TVyb&lt;string&gt;.bVyR; with Cancel false and no task, NewText is read at call time, so
        /// a handler's change from "A" to "B" yields "B".
        /// </summary>
        [Fxfb]
        internal Task<string> GetResultText()
        {
            if (this.Cancel)
            {
                return TVyb<string>.bVyR(null);
            }
            if (ValidatedText == null)
            {
                return TVyb<string>.bVyR(NewText);
            }
            return ValidatedText;
        }
    }
}
