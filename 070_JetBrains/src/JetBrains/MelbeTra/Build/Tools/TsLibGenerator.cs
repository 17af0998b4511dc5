/*
 * Reads an XML library description and writes a TypeScript declaration file from it. Generate
 * walks every class element first and then every trait element, recording the current type name in
 * myCurrentType before each one. A class named Global becomes top-level declare statements. Every
 * other class becomes an interface plus a declare var for its constructor and static side, and a
 * trait becomes an interface only. All type strings pass through FormatType, which maps
 * primitives, arrays, unions and a containing-type placeholder. A parameter union can fan one
 * method out into several overload signatures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Build.Utilities;
using File = System.IO.File;

namespace JetBrains.MelbeTra.Build.Tools
{
  /// <summary>
  /// Extension shorthand for string.Format, so literal braces in a format string must be doubled.
  /// </summary>
  static class FormatUtil
  {
    internal static string FormatEx(this string format, params object[] args)
    {
      return string.Format(format, args);
    }
  }

  public class TsLibGenerator : ILibGenerator
  {
    /// <summary>
    /// Methods with this name are treated as constructors. WriteInterface skips them, and
    /// WritetDeclareVar emits them as construct signatures.
    /// </summary>
    private const string ConstructorPropertyName = "__constructor__";
    private readonly string myInputFile;
    private readonly string myOutputFile;
    private readonly TaskLoggingHelper myLog;
    /// <summary>
    /// Matches "Array.&lt;T&gt;" or "Array[T]" anywhere in the string and captures the element name
    /// in group "type". For example, "Array.&lt;string&gt;" captures "string".
    /// </summary>
    private static readonly Regex ourArrayTypeRegex = new Regex("Array\\.<(?<type>[\\w]*)>|Array\\[(?<type>[\\w]*)\\]");

    /// <summary>
    /// A type string exactly equal to this placeholder is replaced by myCurrentType in FormatType.
    /// </summary>
    private const string ContainingTypeReference = "$__Type__$";
    /// <summary>
    /// Class and trait elements both set this before they are written, so the placeholder
    /// resolves to the type being processed.
    /// </summary>
    private string myCurrentType = null;

    public TsLibGenerator(string inputFile, string outputFile, TaskLoggingHelper log)
    {
      myInputFile = inputFile;
      myOutputFile = outputFile;
      myLog = log;
    }

    /// <summary>
    /// Returns false after logging when the root element is not Library or a class or trait lacks a
    /// name. In that case the output file has already been opened with FileMode.Create, so any
    /// previous content is lost and only part of the file is written.
    /// </summary>
    public bool Generate()
    {
      string text = File.ReadAllText(myInputFile);
      XDocument xdoc = XDocument.Parse(text);
      var dir = Path.GetDirectoryName(myOutputFile);
      // Creates the output directory when the path has one, so the FileStream below can open the
      // file.
      if (!string.IsNullOrEmpty(dir) && ! Directory.Exists(dir))
        Directory.CreateDirectory(dir);

      var libraryNode = xdoc.Element("Library");
      if (libraryNode == null)
      {
        myLog.LogError("Library element not found.");
        return false;
      }

      using(var writer = new StreamWriter(new FileStream(myOutputFile, FileMode.Create, FileAccess.Write, FileShare.Read), Encoding.UTF8))
      {
        FormattingWriter formattingWriter = new FormattingWriter(writer);
        foreach (var classNode in libraryNode.Elements("class"))
        {
          // Each type is preceded by a blank line.
          formattingWriter.WriteLine("");
          XAttribute classNameAttr = classNode.Attribute("name");
          if (classNameAttr == null)
          {
            myLog.LogError("Class element name is not specified");
            return false;
          }

          string className = classNameAttr.Value;

          myCurrentType = className;

          if (className == "Global")
          {
            FormatGlobalMembers(classNode, formattingWriter);
          }
          else
          {
            WriteClass(classNode, formattingWriter);
          }
        }

        // Traits are written only after every class. They get an interface but no declare var, so
        // they have no constructor side.
        foreach (XElement traitElement in libraryNode.Elements("trait"))
        {
          formattingWriter.WriteLine("");
          XAttribute traitNameAttr = traitElement.Attribute("name");
          if (traitNameAttr == null)
          {
            myLog.LogError("Class element name is not specified");
            return false;
          }
          myCurrentType = traitNameAttr.Value;
          WriteTrait(traitElement, formattingWriter);
        }
      }

      return true;
    }

    private void WriteTrait(XElement traitElement, FormattingWriter formattingWriter)
    {
      var traitName = traitElement.Attribute("name").Value;
      var templateTypeAttr = traitElement.Attribute("template");
      string templateTypeName = null;
      if (templateTypeAttr != null)
        templateTypeName = templateTypeAttr.Value;

      var methodElements = traitElement.Elements("method").ToList();

      WriteInterface(traitElement, formattingWriter, traitName, templateTypeName, methodElements);
    }

    /// <summary>
    /// Writes the instance side as an interface and then a declare var of the same name for the
    /// constructor and static members.
    /// </summary>
    private void WriteClass(XElement classElement, FormattingWriter formattingWriter)
    {
      string className = classElement.Attribute("name").Value;
      var templateTypeAttr = classElement.Attribute("template");
      string templateTypeName = null;
      if (templateTypeAttr != null)
        templateTypeName = templateTypeAttr.Value;

      var methodElements = classElement.Elements("method").ToList();

      WriteInterface(classElement, formattingWriter, className, templateTypeName, methodElements);

      WritetDeclareVar(classElement, formattingWriter, className, methodElements, templateTypeAttr, templateTypeName);
    }

    /// <summary>
    /// If no __constructor__ method exists, a zero-argument constructor is synthesized. For
    /// example, class List with template T gives "new &lt;T&gt;(): List&lt;T&gt;;". Otherwise each
    /// overload of each constructor element is written. The prototype is typed with &lt;any&gt; for
    /// generic classes. Properties and methods inside static elements become members of this var.
    /// </summary>
    private void WritetDeclareVar(XElement classElement, FormattingWriter formattingWriter, string className,
      List<XElement> methodElements, XAttribute classTemplateAttr, string templateTypeName)
    {
      formattingWriter.WriteLine("declare var {0}: {{", className);
      IEnumerable<XElement> constructorElements =
        methodElements.Where(method => method.Attribute("name").Value == ConstructorPropertyName).ToList();
      if (!constructorElements.Any())
      {
        if (templateTypeName != null)
          formattingWriter.WriteLine("new <{0}>(): {1}<{0}>;", templateTypeName, className);
        else
          formattingWriter.WriteLine("new (): {0};", className);
      }
      else
      {
        foreach (XElement constructorElement in constructorElements)
        {
          List<string> constructorSignatures = FormatConstructSignatureOverloads(constructorElement, classTemplateAttr, className);
          foreach (string constructorSignature in constructorSignatures)
          {
            formattingWriter.WriteLine("{0};", constructorSignature);
          }
        }
      }

      StringBuilder sb = new StringBuilder();
      sb.Append("prototype: ");
      sb.Append(className);
      if (templateTypeName != null)
        sb.Append("<any>");
      sb.Append(";");
      formattingWriter.WriteLine(sb.ToString());
      IEnumerable<XElement> staticElements = classElement.Elements("static");
      foreach (XElement staticElement in staticElements)
      {
        var propertyElements = staticElement.Elements("property");
        foreach (XElement propertyElement in propertyElements)
        {
          string propertySignature = FormatProperty(propertyElement);
          formattingWriter.WriteLine("{0};", propertySignature);
        }
        var methodElementsInsideStatic = staticElement.Elements("method");
        foreach (XElement methodElement in methodElementsInsideStatic)
        {
          List<string> methodSignatures = FormatMemberSignatureOverloads(methodElement);
          foreach (string methodSignature in methodSignatures)
          {
            formattingWriter.WriteLine("{0};", methodSignature);
          }
        }
      }
      formattingWriter.WriteLine("}}");
    }

    /// <summary>
    /// The base type comes from extends, or from implements when extends is absent. It is formatted
    /// with dontUseLiteralArrays set, so an array base comes out as Array&lt;T&gt; rather than T[].
    /// Properties are written before methods.
    /// </summary>
    private void WriteInterface(XElement typeElement, FormattingWriter formattingWriter, string typeName, string templateTypeName,
      List<XElement> methodElements)
    {
      StringBuilder sb = new StringBuilder();
      var extendsAttr = typeElement.Attribute("extends") ?? typeElement.Attribute("implements");
      sb.AppendFormat("interface {0}", typeName);
      if (templateTypeName != null)
        sb.AppendFormat("<{0}>", templateTypeName);

      if (extendsAttr != null)
        sb.AppendFormat(" extends {0}", FormatType(extendsAttr.Value, true));
      sb.Append(" {{");

      formattingWriter.WriteLine(sb.ToString());

      var propertyElements = typeElement.Elements("property");
      foreach (XElement propertyElement in propertyElements)
      {
        string propertySignature = FormatProperty(propertyElement);
        formattingWriter.WriteLine("{0};", propertySignature);
      }

      
      foreach (XElement methodElement in methodElements)
      {
        if (methodElement.Attribute("name").Value == ConstructorPropertyName)
          continue;
        List<string> methodSignatures = FormatMemberSignatureOverloads(methodElement);
        foreach (string methodSignature in methodSignatures)
        {
          formattingWriter.WriteLine("{0};", methodSignature);
        }
      }

      formattingWriter.WriteLine("}}");
    }

    /// <summary>
    /// The constructor's return type is the owner, with the class template appended. For class Map,
    /// template T and a param key of type string, the base signature is "(key: string):
    /// Map&lt;T&gt;", and this method prefixes it to give "new &lt;T&gt;(key: string):
    /// Map&lt;T&gt;".
    /// </summary>
    private List<string> FormatConstructSignatureOverloads(XElement constructorElement, XAttribute classTemplateAttr, string ownerType)
    {
      if (classTemplateAttr != null)
      ownerType = "{0}<{1}>".FormatEx(ownerType, classTemplateAttr.Value);
      string classNameFormatted = ownerType;

      var methodOverloads = FormatSignatureWithoutName(constructorElement, classNameFormatted);
      List<string> res = new List<string>();

      foreach (string getResult in methodOverloads) 
      {
        StringBuilder sb = new StringBuilder();
        sb.Append("new ");
        if (classTemplateAttr != null)
          sb.AppendFormat("<{0}>", classTemplateAttr.Value);
        sb.Append(getResult);
        res.Add(sb.ToString());
      }

      return res;
    }

    /// <summary>
    /// Each method overload becomes "declare function name(...): R;", and each property becomes
    /// "declare var name: T;".
    /// </summary>
    private void FormatGlobalMembers(XElement classElement, FormattingWriter writer)
    {
      var methodElements = classElement.Elements("method");
      foreach (XElement methodElement in methodElements)
      {
        var functionSignature = FormatFunctionSignatureOverloads(methodElement);
        foreach (string signature in functionSignature)
        {
          writer.WriteLine("declare {0};", signature);    
        }
          
      }

      var varElements = classElement.Elements("property");
      foreach (XElement varEl in varElements)
      {
        string signature = FormatVar(varEl);
        writer.WriteLine("declare {0};", signature);
      }
    }

    private string FormatVar(XElement propertyElement)
    {
      string signature = FormatProperty(propertyElement);
      return "var {0}".FormatEx(signature);
    }

    /// <summary>
    /// A property is optional only when the attribute is exactly "true", and a missing type yields
    /// any. For example, name="length" with type="int" gives "length: number".
    /// </summary>
    private string FormatProperty(XElement propertyElement)
    {
      var name = propertyElement.Attribute("name").Value;
      var optionalAttr = propertyElement.Attribute("optional");
      bool optional = optionalAttr != null && optionalAttr.Value == "true";
      var typeAttr = propertyElement.Attribute("type");
      string type = typeAttr != null ? FormatType(typeAttr.Value, false) : "any";

      StringBuilder sb = new StringBuilder();
      sb.Append(name);
      if (optional)
        sb.Append("?");
      sb.Append(": ");
      sb.Append(type);

      return sb.ToString();
    }

    private List<string> FormatFunctionSignatureOverloads(XElement methodElement)
    {
      var name = methodElement.Attribute("name").Value;
      var methodSignatureWithoutName = FormatSignatureWithoutName(methodElement);
      return methodSignatureWithoutName.Select(overload => "function {0}{1}".FormatEx(name, overload)).ToList();
    }

    private List<string> FormatMemberSignatureOverloads(XElement methodElement)
    {
      var name = methodElement.Attribute("name").Value;
      var methodSignatureWithoutName = FormatSignatureWithoutName(methodElement);
      return methodSignatureWithoutName.Select(overload => "{0}{1}".FormatEx(name, overload)).ToList();
    }

    /// <summary>
    /// Produces one "(params): Return" string per parameter-list variant. A method template
    /// attribute adds a generic prefix. overrideReturnType takes precedence and is used for
    /// constructors, and a missing returnType gives void.
    /// </summary>
    private List<string> FormatSignatureWithoutName(XElement methodElement, string overrideReturnType = null)
    {
      var paramElements = methodElement.Elements("param").ToList();
      List<string> param = FormatParametersWithAlternatives(paramElements);
      List<string> res = new List<string>();
      foreach (string s in param)
      {
        StringBuilder sb = new StringBuilder();
        var templateAttr = methodElement.Attribute("template");
        if (templateAttr != null)
        {
          var templateName = templateAttr.Value;
          sb.AppendFormat("<{0}>", templateName);
        }
        sb.Append("(");
        sb.Append(s);
        sb.Append(")");
        string returnType;
        if (overrideReturnType != null)
        {
          returnType = overrideReturnType;
        }
        else
        {
          var returnTypeAttr = methodElement.Attribute("returnType");
          returnType = returnTypeAttr == null ? "void" : FormatType(returnTypeAttr.Value, false);          
        }
        sb.Append(": ");
        sb.Append(returnType);
        res.Add(sb.ToString());
      }
      return res; 
    }

    /// <summary>
    /// Expands overloads only when exactly one parameter has union alternatives. Example:
    /// a="string|int" and b="boolean" give "a: string, b: boolean" and "a: number, b: boolean".
    /// Duplicates are dropped, so "int|long" yields one overload. With zero or two or more unions,
    /// each parameter takes its single non-alternative type, which makes every union any. No
    /// parameters gives an empty list string.
    /// </summary>
    private List<string> FormatParametersWithAlternatives(List<XElement> parameterElements)
    {
      List<string[]> typeVariants = parameterElements.Select(param => GetParamType(param, true)).ToList();

      if (typeVariants.Count(paramType => paramType.Length > 1) == 1)
      {
        var multipleTypeVariantIndex = typeVariants.FindIndex(paramType => paramType.Length > 1);
        string[] n = typeVariants[multipleTypeVariantIndex];
        // Starts from each parameter's first alternative. For non-union parameters this is their
        // only type, and only the union slot is swapped below.
        var mainVariant = typeVariants.Select(alternatives => alternatives.First()).ToList();
        List<string> res = new List<string>();
        foreach (string s in n)
        {
          mainVariant[multipleTypeVariantIndex] = s;
          var formatParameters = FormatParameters(parameterElements, mainVariant);
          if(!res.Contains(formatParameters))
            res.Add(formatParameters);
        }
        return res.ToList();
      }
      else
      {
        // Single holds because FormatType without makeAlternatives always returns exactly one
        // type.
        var paramTypes = parameterElements.Select(param => GetParamType(param, false).Single()).ToList();
        return new List<string>{ FormatParameters(parameterElements, paramTypes) };
      }
    }

    /// <summary>
    /// When both optional and rest are "true", the optional form wins for the name, but the type
    /// still gets the rest array suffix, giving "name?: T[]". Commas are placed by comparing each
    /// element with the last one by reference.
    /// </summary>
    private string FormatParameters(List<XElement> parameterElements, List<string> paramTypes)
    {
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < parameterElements.Count; i++)
      {
        XElement param = parameterElements[i];
        var name = param.Attribute("name").Value;
        var optionalAttr = param.Attribute("optional");
        var restAttr = param.Attribute("rest");
        bool optional = optionalAttr != null && optionalAttr.Value == "true";
        bool rest = restAttr != null && restAttr.Value == "true";
        var typeAttr = param.Attribute("type");
        string type = paramTypes[i];
        if (optional)
          sb.Append("{0}?".FormatEx(name));
        else if (rest)
          sb.Append(("...{0}".FormatEx(name)));
        else
        {
          sb.Append(name);
        }

        sb.Append(": ");
        if (rest)
          sb.AppendFormat("{0}[]", type);
        else
          sb.Append(type);
        

        if (param != parameterElements.Last())
          sb.Append(", ");
      }
      return sb.ToString();
    }

    private string[] GetParamType(XElement param, bool makeAlternatives)
    {
      var typeAttr = param.Attribute("type");
      if (typeAttr == null)
        return new []{"any"};

      return FormatType(typeAttr.Value, false, makeAlternatives);
    }

    private string FormatType(string type, bool dontUseLiteralArrays)
    {
      return FormatType(type, dontUseLiteralArrays, false).Single();
    }

    /// <summary>
    /// Checks run in a fixed order. A leading "{" gives any, a trailing "?" is removed, and then
    /// primitive names are matched case-insensitively. After that come function types, unions,
    /// arrays, a bare case-sensitive "Array" and the placeholder, and any other name passes through
    /// unchanged. Because unions are tested before arrays, "Array.&lt;int&gt;|string" is split or
    /// made any before the array regex sees it.
    /// </summary>
    private string[] FormatType(string type, bool dontUseLiteralArrays, bool makeAlternatives)
    {
      if (type.StartsWith("{"))
        return new []{"any"};

      if (type.EndsWith("?"))
        type = type.Substring(0, type.Length - 1);

      switch (type.ToLower())
      {
        case "*":
          return new []{"any"};
        case "number":
        case "int":
        case "long":
        case "byte":
        case "double":
        case "float":
          return new []{"number"};
        case "string":
          return new []{"string"};
        case "boolean":
          return new []{"boolean"};        
      }

      if (type.StartsWith("function"))
      {
        return new []{"Function"};
      }

      if (type.Contains("|"))
      {
        if (makeAlternatives)
        {
          string[] typeVariants = type.Split(new []{'|'});
          // Each alternative is formatted with the single-result overload. The split has already
          // removed every "|", so alternatives cannot nest.
          return typeVariants.Select(s => FormatType(s, dontUseLiteralArrays)).ToArray();
        }

        return new []{"any"};
      }

      Match arrayMatch = ourArrayTypeRegex.Match(type);
      if (arrayMatch.Success)
      {
        string elementType = arrayMatch.Groups["type"].Value;
        // The element type is formatted recursively. For example, "Array.<int>" becomes
        // "number[]", or "Array<number>" when dontUseLiteralArrays is set.
        string elementTypeFormatted = FormatType(elementType, dontUseLiteralArrays);
        return new []{(dontUseLiteralArrays ? "Array<{0}>".FormatEx(elementTypeFormatted) : "{0}[]".FormatEx(elementTypeFormatted))};
      }

      if (type == "Array")
        return new []{(dontUseLiteralArrays ? "Array<any>" : "any[]")};

      // The placeholder is left as written while no type has been set yet.
      if (type == ContainingTypeReference && myCurrentType != null)
        return new []{myCurrentType};

      return new []{type};
    }
  }
}
