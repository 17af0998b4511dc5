using System.Windows;
using System.Windows.Controls;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// Provides data for editor events.
    /// </summary>
    public sealed class TextEditingEventArgs : InputContextEventArgs
    {
        private string newText;
        private ILabel label;
        private bool cancel;

        /// <summary>
        /// Gets the label being edited.
        /// </summary>
        [NotNull]
        public ILabel Label { get { return label; } private set { label = value; } }

        /// <summary>
        /// Gets or sets the new text of the <see cref="Label"/>.
        /// </summary>
        [NotNull]
        public string NewText
        {
            // Never returns null; the setter turns null into an empty string.
            get { return newText; }
            set { newText = value ?? string.Empty; }
        }

        /// <summary>
        /// Creates an instance.
        /// </summary>
        public TextEditingEventArgs([NotNull] IInputModeContext context,
            [NotNull]ILabel label, [NotNull] string newText) : base(context)
        {
            // The property setters are used so that a null newText is also stored as empty, and
            // Cancel starts as false.
            this.Label = label;
            this.NewText = newText;
            this.Cancel = false;
        }

        /// <summary>
        /// Gets or sets whether the editing should be canceled.
        /// </summary>
        /// <remarks>
        /// If <c>true</c>, editing of the <see cref="Label"/> will be cancelled.
        /// </remarks>
        public bool Cancel { get { return cancel; } set { cancel = value; } }
    }
}
