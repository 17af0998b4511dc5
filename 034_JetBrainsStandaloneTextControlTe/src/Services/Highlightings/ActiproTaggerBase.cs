/*
 * Base tagger that reads tags from an attached range container and raises tags-changed events,
 * merging them while batches are open. GetTags yields nothing until AttachContainer has set a
 * container. While a batch from CreateBatch is open, NotifyTagsChanged only widens one pending
 * range. Disposing the outermost batch fires a single event for that range. The batch level and
 * pending range are guarded by a lock, and events are raised outside it.
 */
using System;
using System.Collections.Generic;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Tagging.Implementation;
using ActiproSoftware.Text.Utility;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
	public abstract class ActiproTaggerBase<T> : TaggerBase<T>, IRangeableTagger<T> where T : class, ITag
	{
		private readonly object mySyncObject = new object();
		private int myBatchLevel = 0;
		/// <summary>
		/// Deleted marks that no change is pending.
		/// </summary>
		private TextSnapshotRange myPendingSnapshotRange = TextSnapshotRange.Deleted;
		private IRangeableActiproTagContainer<T> myActiproTagContainer;

		protected ActiproTaggerBase(string key, IEnumerable<Ordering> orderings, ICodeDocument document, bool isForLanguage) : base(key, orderings, document, isForLanguage)
		{			
		}

		public override IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter)
		{
			if (snapshotRanges == null || snapshotRanges.Count <= 0) yield break;
			if(myActiproTagContainer == null) yield break;
			foreach (var snapshotRange in snapshotRanges)
			{
				var tags = myActiproTagContainer.GetBySnapshotRange(snapshotRange);
				foreach (var tag in tags)
				{
					yield return tag;
				}
			}
		}

		public void NotifyTagsChanged(TextSnapshotRange textRange)
		{
			lock (mySyncObject)
			{
				if (myBatchLevel > 0)
				{
					// The merged range takes the newest snapshot; for example, pending 10–20
					// followed by 30–40 becomes 10–40.
					myPendingSnapshotRange = myPendingSnapshotRange.IsDeleted
						? textRange
						: new TextSnapshotRange(textRange.Snapshot, TextRange.Union(myPendingSnapshotRange.TextRange, textRange.TextRange));
					return;
				}
			}
			OnTagsChanged(new TagsChangedEventArgs(textRange));
		}

		private void StartBatch()
		{
			lock (mySyncObject)
			{
				myBatchLevel++;
			}
		}

		private void EndBatch()
		{
			TextSnapshotRange snapshotRange;
			bool needToFire;
			lock (mySyncObject)
			{
				snapshotRange = myPendingSnapshotRange;
				// Ending more batches than were started cannot drive the level below zero.
				if (myBatchLevel > 0)
				{
					myBatchLevel--;
				}
				needToFire = myBatchLevel == 0;
				if (needToFire)
				{
					myPendingSnapshotRange = TextSnapshotRange.Deleted;
				}
			}
			// An outermost batch that saw no notification raises no event.
			if (needToFire && !snapshotRange.IsDeleted)
			{
				OnTagsChanged(new TagsChangedEventArgs(snapshotRange));
			}
		}

		public IDisposable CreateBatch()
		{
			return new Batch(this);
		}


		private class Batch : DisposableObject
		{
			private ActiproTaggerBase<T> myTagger;

			public Batch(ActiproTaggerBase<T> tagger)
			{
				myTagger = tagger;
				tagger.StartBatch();
			}

			protected override void Dispose(bool disposing)
			{
				// Clearing the reference makes a second dispose end the batch only once.
				if (myTagger != null)
				{
					myTagger.EndBatch();
					myTagger = null;
				}
				base.Dispose(disposing);
			}
		}

		public void AttachContainer(IRangeableActiproTagContainer<T> tagContainer)
		{
			if (myActiproTagContainer == null)
			{
				myActiproTagContainer = tagContainer;
				return;
			}
			// Attaching the same container again is accepted, but a different one throws.
			if(!ReferenceEquals(myActiproTagContainer, tagContainer))
				throw new System.ApplicationException("Another container already attached");
		}
	}
}
