/*
 * Adornment tag that draws through a caller-supplied builder delegate. The delegate gets the text
 * bounds, a brush made from the effect's colour and the effect's thickness.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Annotations;
using JetBrains.TextControl.DocumentMarkup;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
	internal class CustomAdornmentTag : ICustomAdornmentTag, ITag
	{
		private readonly CustomAdornmentUiElementBuilder myUiElementBuilder;
		private readonly Effect myEffect;
		private Brush myBrush;

		public CustomAdornmentTag(Effect effect, [NotNull]CustomAdornmentUiElementBuilder uiElementBuilder)
		{
			// Only the builder is checked for null; the effect is stored as given.
			if (uiElementBuilder == null)
				throw new ArgumentNullException(nameof(uiElementBuilder));
			myEffect = effect;
			myUiElementBuilder = uiElementBuilder;
		}

		public double Thickness => myEffect.Thickness;

		public UIElement BuildElement(TextBounds bounds)
		{
			return myUiElementBuilder(bounds, GetForegroundBrush(), myEffect.Thickness);
		}

		private Brush GetForegroundBrush()
		{
			// The brush is built on first use and frozen, and later calls return that same brush.
			if (myBrush == null)
			{
				var color = Color.FromArgb(myEffect.Color.A, myEffect.Color.R, myEffect.Color.G, myEffect.Color.B);
				myBrush = new SolidColorBrush(color);
				myBrush.Freeze();
			}
			return myBrush;
		}
	}
}
