/*
 * Registers a new ActiproQuickInfoProvider on each syntax language it is given, so editors for
 * that language can show hints from the document's hint container.
 */
using ActiproSoftware.Text;
using JetBrains.Application;
using JetBrains.Standalone.TextControl.TextControl.Services.Syntax;
using JetBrains.Standalone.TextControl.TextControl.Services.QuickInfo;

namespace JetBrains.Standalone.TextControl.TextControl.Services.QuickInfo
{
	[ShellComponent]
	public class SyntaxLanguageQuickInfoServiceProvider : ISyntaxLanguageServiceProvider
	{
		public void RegisterServices(ISyntaxLanguage syntaxLanguage)
		{
			syntaxLanguage.RegisterService(new ActiproQuickInfoProvider());
		}
	}
}
