/*
 * Registers an adornment manager provider with each syntax language it is given, so
 * ActiproCustomAdornmentManager instances draw custom adornment tags in views using that language.
 */
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation;
using JetBrains.Application;
using JetBrains.Standalone.TextControl.TextControl.Services.Syntax;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
	[ShellComponent]
	public class SyntaxLanguageCustomAdornmentServiceProvider : ISyntaxLanguageServiceProvider
	{
		public void RegisterServices(ISyntaxLanguage syntaxLanguage)
		{
			syntaxLanguage.RegisterService(new AdornmentManagerProvider<ActiproCustomAdornmentManager>(typeof (ActiproCustomAdornmentManager)));
		}
	}
}
