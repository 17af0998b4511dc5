/*
 * Registers a new SyntaxEditorLayerManager on each syntax language it is given, passing on the
 * injected shell locks, so every language gets its own layer registry.
 */
using ActiproSoftware.Text;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Standalone.TextControl.TextControl.Services.Syntax;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
	[ShellComponent]
	public class SyntaxLanguageLayerManagerServiceProvider : ISyntaxLanguageServiceProvider
	{
		private readonly IShellLocks myShellLocks;

		public SyntaxLanguageLayerManagerServiceProvider(IShellLocks shellLocks)
		{
			myShellLocks = shellLocks;
		}

		public void RegisterServices(ISyntaxLanguage syntaxLanguage)
		{
			syntaxLanguage.RegisterService(new SyntaxEditorLayerManager(myShellLocks, syntaxLanguage));
		}
	}
}
