using System;
using System.Windows;
using zaldaNia.Geometry;

namespace zaldaNia.Controls
{ 
	/// <summary>
	/// Flags for possible behaviors of the mouse wheel event.
	/// </summary>
	[Flags]
	public enum MouseWheelBehaviors
	{
		/// <summary>
		/// The mouse wheel has no effect.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// The mouse wheel is used for zooming the graph component.
		/// </summary>
		Zoom = 0x1,

		/// <summary>
		/// The mouse wheel is used for scrolling the graph component.
		/// </summary>
		Scroll = 0x2,

		/// <summary>
		/// The mouse wheel behavior is only used when the graph component is focused.
		/// </summary>
		OnlyWhenFocused = 0x4,
	}
}
