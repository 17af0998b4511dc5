/*
 * Supplies one tagger per document for a given key. The first request builds the tagger with the
 * supplied creator and stores it in the document's properties as a singleton, so later requests
 * reuse it.
 */
using System;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Tagging.Implementation;
using ActiproSoftware.Text.Utility;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
	internal class ActiproDynamicTaggerProvider<TTag> : TaggerProviderBase<CollectionTagger<TTag>>, ICodeDocumentTaggerProvider where TTag : class, ITag
	{
		private readonly Func<ICodeDocument,ITagger<TTag>> myCreator;
		private readonly object myKey;

		public ActiproDynamicTaggerProvider (object singletonKey, Func<ICodeDocument,ITagger<TTag>> creator)
		{
			myCreator = creator;
			myKey = singletonKey;
		}

		public ITagger<T> GetTagger<T>(ICodeDocument document) where T : ITag
		{
			// The as cast gives null when the created tagger is not an ITagger<T> for the
			// requested T.
			return document.Properties.GetOrCreateSingleton(myKey, () => myCreator(document) as ITagger<T>);
		}
	}
}
