/*
 * Supplies a document's text from a file on disk and remembers the encoding that read produced.
 * Text and encoding come from a shared per-path cache, with an optional encoding provider's answer
 * passed in as a hint. Edits are never written back to the file; they are forwarded to the
 * document under the shell write lock. Whether the file exists is sampled once, at construction.
 */
using System;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Infra;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh
{
	public class FileSystemDocumentOperationsHandler : IDocumentOperationsHandler
	{
		private readonly IShellLocks myLocks;
		/// <summary>
		/// Overwritten by every GetText call and null until the first one.
		/// </summary>
		private Encoding myDetectedEncoding;

		[CanBeNull] private readonly IFileEncodingProvider myFileEncodingProvider;

		[CanBeNull]
		public Encoding DetectedEncoding => myDetectedEncoding;

		public bool FileDidNotExist { get; }
		
		public FileSystemDocumentOperationsHandler([NotNull] VirtualFileSystemPath fileSystemPath, [NotNull] IShellLocks locks, [CanBeNull] IFileEncodingProvider fileEncodingProvider = null)
		{
			if (fileSystemPath == null) throw new ArgumentNullException(nameof(fileSystemPath));
            Location = fileSystemPath;
			myLocks = locks ?? throw new ArgumentNullException(nameof(locks));
			myFileEncodingProvider = fileEncodingProvider;
			// If the existence check throws, CatchSilent yields the fallback true, so an
			// unreadable path counts as a missing file.
			FileDidNotExist = Logger.CatchSilent(() => !Location.ExistsFile, true);
		}

		public readonly VirtualFileSystemPath Location;

		public bool ContainsReadOnlyRegions() => false;

		public virtual string GetText(out Encoding encoding)
		{
			var fileEncoding = myFileEncodingProvider?.GetEncodingForFile(Location);
			// The provider's encoding, or null without a provider, goes to the cache as a hint;
			// the cache hands back the text together with the encoding it settled on.
			var (text, cachedEncoding) = ReadTextFromFileCache.GetCache().GetOrCreateFileTextAndEncoding(Location, fileEncoding);
			myDetectedEncoding = cachedEncoding;
			encoding = cachedEncoding;
			return text;
		}

		public void ApplyChange([NotNull] DocumentChange change)
		{
			// Changes whose document is not a DocumentBase are dropped without effect.
			if (change.Document is DocumentBase document)
			{
				using (myLocks.UsingWriteLock())
				{
					document.HandleExternalChange(change, TimeStamp.NextValue);
				}
			}
		}

		public string Moniker
		{
			get
			{
				try
				{
					return Location.FullPath;
				}
				catch (Exception e)
				{
					// The getter never throws; a failing path lookup turns into a message string
					// used as the moniker instead.
					return "Error getting document moniker. " +
						   ExceptionRenderer.RenderException(e).Message;
				}
			}
		}
	}
}
