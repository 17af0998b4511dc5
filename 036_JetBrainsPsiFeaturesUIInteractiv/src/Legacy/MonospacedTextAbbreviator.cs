using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using JetBrains.Annotations;
using JetBrains.Util;
using JetBrains.Util.Special;
using JetBrains.Util.Text;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
	/// <summary>
	/// Fits item names into a pixel width: measures how many monospaced characters fit, returns the
	/// names unchanged if the longest fits, otherwise hands the limit to StringAbbreviator.
	/// ToDictionary throws on duplicate items.
	/// </summary>
	public static class MonospacedTextAbbreviator<TItem>
	{
		[NotNull]
		public static Dictionary<TItem, string> Run([NotNull] ICollection<TItem> items, [NotNull] Func<TItem, string> FItemName,
			double pixelwidth, TextBlock renderer)
		{
			var itemswithnames = items
				.Select(item => Tuple.Create(item, FItemName(item)))
				.ToList();
			if (itemswithnames.Count == 0)
				return new Dictionary<TItem, string>();

			var nMaxChars = itemswithnames.Max(tuple => tuple.Item2.Length);
			// At least one character is allowed even if none fit in the width.
			var nCharsCanBeDisplayedSinceTheyllFit = Math.Max(1, GetMaxNumberOfCharsInPixels(pixelwidth, renderer, nMaxChars));
			if (nCharsCanBeDisplayedSinceTheyllFit >= nMaxChars) 
				return itemswithnames.ToDictionary(tuple => tuple.Item1, tuple => tuple.Item2);
			return StringAbbreviator<TItem>
				.Run(items, FItemName, nCharsCanBeDisplayedSinceTheyllFit);
		}

		private static int GetMaxNumberOfCharsInPixels(double pixelwidth, TextBlock renderer, int nMaxChars)
		{
			// Fills the renderer with 'M's, one more than the longest name, only when its text is
			// shorter, so the measured run extends past any name; this overwrites the caller's
			// TextBlock text.
			if (renderer.Text.Length < nMaxChars)
				renderer.Text = new string('M', nMaxChars + 1);
			GeneralUtil.With(renderer.ContentStart, EmptyAction<TextPointer>.Instance);
			renderer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			renderer.Arrange(new Rect(new Point(), renderer.DesiredSize));
			// Hit-tests at the target width, half a font size down inside the first line, and
			// counts the characters from the start to the position found.
			var pos = renderer.GetPositionFromPoint(new Point(pixelwidth, renderer.FontSize / 2), true);
			var range = new System.Windows.Documents.TextRange(renderer.ContentStart, pos);
			return range.Text.Length;
		}
	}
}
