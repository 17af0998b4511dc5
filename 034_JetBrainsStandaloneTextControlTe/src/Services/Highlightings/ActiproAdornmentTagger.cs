/*
 * Tags a document with custom adornment tags through the shared tagger base, always passing true
 * for the base's language flag.
 */
using System.Collections.Generic;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Utility;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
	internal class ActiproAdornmentTagger : ActiproTaggerBase<ICustomAdornmentTag>
	{
		public ActiproAdornmentTagger(string layerName, IEnumerable<Ordering> orderings, ICodeDocument document) : base(layerName, orderings, document, true)
		{
		}
	}
}
