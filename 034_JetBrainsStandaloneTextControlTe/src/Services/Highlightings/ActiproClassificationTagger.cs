/*
 * Tags a document with classification tags through the shared tagger base, forwarding layer name,
 * orderings and document and setting the language flag to true.
 */
using System.Collections.Generic;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Utility;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
	internal class ActiproClassificationTagger : ActiproTaggerBase<IClassificationTag>
	{
		public ActiproClassificationTagger(string layerName, IEnumerable<Ordering> orderings, ICodeDocument document) : base(layerName, orderings, document, true)
		{
		}
	}
}
