using System;
using System.Collections.Generic;
using System.IO;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using JetBrains.Application;
using JetBrains.DocumentModel;
using JetBrains.Standalone.TextControl.TextControl.Services.Syntax;

namespace JetBrains.Standalone.TextControl.TextControl.Syntax
{
  /// <summary>
  /// The editor's languages: one per kind of document (the extension of its name), made when first asked for, with the
  /// services of each shell component that provides some registered on it. Written from its caller (the view factory).
  /// </summary>
  [ShellComponent]
  public class SyntaxLanguageProvider
  {
    private readonly IEnumerable<ISyntaxLanguageServiceProvider> myServiceProviders;
    private readonly Dictionary<string, ISyntaxLanguage> myLanguages = new Dictionary<string, ISyntaxLanguage>(StringComparer.OrdinalIgnoreCase);

    public SyntaxLanguageProvider(IEnumerable<ISyntaxLanguageServiceProvider> serviceProviders)
    {
      myServiceProviders = serviceProviders;
    }

    public ISyntaxLanguage GetLanguage(IDocument document)
    {
      var key = Path.GetExtension(document.Moniker ?? "");
      lock (myLanguages)
      {
        if (!myLanguages.TryGetValue(key, out var language))
        {
          language = new SyntaxLanguage(key.Length == 0 ? "PlainText" : key.TrimStart('.'));
          foreach (var provider in myServiceProviders)
            provider.RegisterServices(language);
          myLanguages.Add(key, language);
        }
        return language;
      }
    }
  }
}
