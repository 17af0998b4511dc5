/*
 * Draws custom adornment tags on a text view in its own adornment layer, placed above squiggles
 * but below the text foreground and the caret. For each tagged range the base manager hands over,
 * the tag builds its own UI element, which is pinned to the range's rounded left edge and raised
 * from its bottom by the tag's thickness.
 */
using System;
using System.Windows;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Utility;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Layout;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
	public class ActiproCustomAdornmentManager : DecorationAdornmentManagerBase<ITextView, ICustomAdornmentTag>
	{
		private static readonly AdornmentLayerDefinition ourCustomLayerDefinition = new AdornmentLayerDefinition
		(
			"CustomAdornmentLayer",
			new Ordering(AdornmentLayerDefinitions.Squiggle.Key, OrderPlacement.After),
			new Ordering(AdornmentLayerDefinitions.TextForeground.Key, OrderPlacement.Before),
			new Ordering(AdornmentLayerDefinitions.Caret.Key, OrderPlacement.Before)
		);

		public ActiproCustomAdornmentManager(ITextView view) : base(view, ourCustomLayerDefinition)
		{
		}

		protected override void AddAdornment(ITextViewLine viewLine, TagSnapshotRange<ICustomAdornmentTag> tagRange, TextBounds bounds)
		{
			var backElement = tagRange.Tag.BuildElement(bounds);
			// A tag can decline to draw by returning no element, and then nothing is added for
			// that range.
			if (backElement == null)
				return;
			// Example: left 10.6, bottom 20 and thickness 2 give the point (11, 18).
			var location = new Point(Math.Round(bounds.Left), bounds.Bottom - tagRange.Tag.Thickness);
			AdornmentLayer.AddAdornment(backElement, location, viewLine);
		}

		protected override void OnClosed()
		{
			AdornmentLayer.RemoveAllAdornments();
		}
	}
}
