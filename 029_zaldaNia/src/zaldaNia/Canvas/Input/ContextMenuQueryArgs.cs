using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Arguments for querying a context menu. Listeners fill ContextMenu and decide, through
    /// ShowMenu and Handled, whether it is displayed.
    /// </summary>
    public class ContextMenuQueryArgs : InputModeEventArgs
    {
        private readonly PointD queryLocation;
        private readonly ContextMenu contextMenu;
        private bool handled;
        private bool showMenu = true;

        public ContextMenuQueryArgs([NotNull] InputModeContext2 context, PointD queryLocation, [NotNull] ContextMenu contextMenu)
          : base(context)
        {
            this.queryLocation = queryLocation;
            this.contextMenu = contextMenu;
        }

        /// <summary>
        /// Gets the world coordinate of the query location.
        /// </summary>
        /// <value>The world coordinate of the query location.</value>
        public PointD QueryLocation
        {
            get { return queryLocation; }
        }

        /// <summary>
        /// Gets the menu that has been created by the mode.
        /// </summary>
        /// <value>The menu that has been created by the mode.</value>
        [NotNull]
        public ContextMenu ContextMenu
        {
            get { return contextMenu; }
        }

        /// <summary>
        /// Gets and sets whether some other component of the UI has already processed the menu.
        /// </summary>
        /// <value><see langword="true"/> if the view has already handled this event, otherwise <see langword="false"/>. The default value initially <see langword="false"/>.</value>
        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the menu.
        /// Setting this value marks the query as handled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if to show the menu; otherwise, <c>false</c>.
        /// </value>
        public bool ShowMenu
        {
            get { return showMenu; }
            set
            {
                // Any assignment marks the query as handled, even setting ShowMenu to true. A
                // later Handled = false can undo this without changing showMenu.
                showMenu = value;
                handled = true;
            }
        }
    }
}
