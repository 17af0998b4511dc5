// The WPF stand-in's reader of a view's compiled markup (BAML, the binary form that the build writes into the assembly's
// "<name>.g.resources"), for the tests' output only: it creates the elements that the markup names, puts each child into
// its parent's content property and hands each connected element to the view's generated Connect. Property values (a
// property's attribute, a property element, a template's or dictionary's content) are not read: their records are passed
// over, as is an element of a framework type that the stand-ins don't hold (with its content: it stays unset, as a view's
// elements did before the reader).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Text;

namespace System.Windows
{
  internal class CompiledMarkupReader
  {
    // Record types of the format, and the size of each record that has a fixed one; every other record starts with its size.
    private const byte DocumentEnd = 2, ElementStart = 3, ElementEnd = 4, AssemblyInfo = 28, TypeInfo = 29,
      TypeSerializerInfo = 30, AttributeInfo = 31, ConnectionId = 45, ContentProperty = 46;

    private static readonly Dictionary<byte, int> FixedSizes = new Dictionary<byte, int>
    {
      {1, 6}, {2, 0}, {3, 3}, {4, 0}, {7, 2}, {8, 0}, {9, 2}, {10, 0}, {11, 2}, {12, 0}, {13, 2}, {14, 0}, {26, 0},
      {33, 4}, {34, 4}, {35, 6}, {37, 4}, {39, 9}, {40, 9}, {41, 0}, {42, 0}, {43, 0}, {44, 2}, {45, 4}, {46, 2},
      {47, 3}, {48, 3}, {49, 0}, {50, 2}, {53, 8}, {54, 4}, {55, 3}, {56, 4}
    };

    // Records that open and close a property's value or an element: what lies between them is passed over as a whole
    // where it is a property's value.
    private static readonly HashSet<byte> Opening = new HashSet<byte> {3, 7, 9, 11, 13, 40, 42, 48};
    private static readonly HashSet<byte> Closing = new HashSet<byte> {4, 8, 10, 12, 14, 41, 43, 49};

    // The framework's own types and properties are named by negative ids: the ones this program's markup uses.
    private static readonly Dictionary<short, string> KnownTypes = new Dictionary<short, string>
    {
      {4, "System.Windows.Documents.AdornerDecorator"}, {20, "System.Windows.Data.Binding"},
      {49, "System.Windows.Controls.BooleanToVisibilityConverter"}, {50, "System.Windows.Controls.Border"},
      {55, "System.Windows.Controls.Button"}, {66, "System.Windows.Controls.Canvas"}, {74, "System.Windows.Controls.CheckBox"},
      {90, "System.Windows.Controls.ColumnDefinition"}, {92, "System.Windows.Controls.ComboBox"},
      {100, "System.Windows.Controls.ContentControl"}, {108, "System.Windows.Controls.ControlTemplate"},
      {120, "System.Windows.DataTemplate"}, {163, "System.Windows.Controls.DockPanel"}, {224, "System.Windows.Controls.Frame"},
      {254, "System.Windows.Controls.Grid"}, {258, "System.Windows.Controls.GridView"},
      {259, "System.Windows.Controls.GridViewColumn"}, {271, "System.Windows.HierarchicalDataTemplate"},
      {273, "System.Windows.Documents.Hyperlink"}, {281, "System.Windows.Controls.Image"},
      {329, "System.Windows.Controls.ItemsControl"}, {330, "System.Windows.Controls.ItemsPanelTemplate"},
      {346, "System.Windows.Controls.Label"}, {373, "System.Windows.Controls.ListBox"}, {377, "System.Windows.Controls.ListView"},
      {429, "System.Windows.Data.ObjectDataProvider"}, {483, "System.Windows.Shapes.Polygon"},
      {503, "System.Windows.Controls.RadioButton"}, {514, "System.Windows.Shapes.Rectangle"},
      {516, "System.Windows.Data.RelativeSource"}, {524, "System.Windows.ResourceDictionary"},
      {539, "System.Windows.Input.RoutedUICommand"}, {541, "System.Windows.Controls.RowDefinition"},
      {542, "System.Windows.Documents.Run"}, {556, "System.Windows.Setter"}, {601, "System.Windows.Controls.StackPanel"},
      {620, "System.Windows.Style"}, {638, "System.Windows.Controls.TextBlock"},
      {639, "System.Windows.Controls.TextBox"}, {668, "System.Windows.Controls.Primitives.ToggleButton"},
      {686, "System.Windows.Controls.TreeView"}, {688, "System.Windows.Trigger"}, {691, "System.Windows.Markup.TypeExtension"},
      {706, "System.Windows.Controls.UserControl"}, {739, "System.Windows.Window"}
    };

    private static readonly Dictionary<short, string> KnownContentProperties = new Dictionary<short, string>
    {
      {14, "Content"}, {114, "Text"}, {161, "Child"}, {174, "VisualTree"}, {176, "Columns"}, {192, "Items"},
      {213, "Children"}, {232, "Inlines"}, {238, "Setters"}, {256, "Setters"}
    };

    private static readonly string[] FrameworkAssemblies =
      {"PresentationFramework", "PresentationCore", "WindowsBase", "System.Xaml"};

    private readonly object myComponent;
    private readonly BinaryReader myReader;
    private readonly Dictionary<short, string> myAssemblies = new Dictionary<short, string>();
    private readonly Dictionary<short, (short Assembly, string Name)> myTypes = new Dictionary<short, (short, string)>();
    private readonly Dictionary<short, string> myAttributes = new Dictionary<short, string>();
    private readonly Stack<Element> myElements = new Stack<Element>();

    private class Element
    {
      public object Instance;
      public string ContentProperty;
    }

    private CompiledMarkupReader(object component, Stream markup)
    {
      myComponent = component;
      myReader = new BinaryReader(markup, Encoding.UTF8);
    }

    /// <summary>Reads the markup at the locator ("/Assembly;component/path.xaml") into the component, or into a new root
    /// where there is none; gives the root.</summary>
    public static object Load(object component, Uri resourceLocator)
    {
      var location = Uri.UnescapeDataString(resourceLocator.OriginalString).TrimStart('/');
      var assembly = component?.GetType().Assembly;
      var marker = location.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
      if (marker >= 0)
      {
        assembly = FindAssembly(location.Substring(0, marker).Split(';')[0]);
        location = location.Substring(marker + ";component/".Length);
      }
      if (assembly == null)
        throw new IOException($"Cannot locate resource '{location}': the locator names no assembly.");
      var entry = Path.ChangeExtension(location, ".baml");
      var resources = assembly.GetName().Name + ".g.resources";
      using (var resourceStream = assembly.GetManifestResourceStream(resources))
      {
        if (resourceStream == null)
          throw new IOException($"Cannot locate resource '{location}': {assembly.GetName().Name} holds no {resources}.");
        using (var resourceReader = new ResourceReader(resourceStream))
        {
          var markup = resourceReader.Cast<DictionaryEntry>()
            .FirstOrDefault(pair => string.Equals((string) pair.Key, entry, StringComparison.OrdinalIgnoreCase)).Value as Stream;
          if (markup == null)
            throw new IOException($"Cannot locate resource '{location}' in {resources}.");
          return new CompiledMarkupReader(component, markup).Read();
        }
      }
    }

    private object Read()
    {
      object root = null;
      // The header: the signature's length and signature, then the reader's, updater's and writer's versions.
      myReader.ReadBytes(myReader.ReadInt32() + 12);
      var skipping = 0;
      while (myReader.BaseStream.Position < myReader.BaseStream.Length)
      {
        var type = myReader.ReadByte();
        if (type == DocumentEnd)
          break;
        var data = new BinaryReader(new MemoryStream(ReadRecord(type)), Encoding.UTF8);
        if (Declare(type, data))
          continue;
        if (skipping > 0)
        {
          skipping += Opening.Contains(type) ? 1 : Closing.Contains(type) ? -1 : 0;
          continue;
        }
        switch (type)
        {
          case ElementStart:
            var typeId = data.ReadInt16();
            // An element made from its text by a converter is a value, as is anything inside a property's value.
            if ((data.ReadByte() & 1) != 0 || !StartElement(typeId))
              skipping = 1;
            break;
          case ElementEnd:
            var element = myElements.Pop();
            if (myElements.Count > 0)
              AddToContent(myElements.Peek(), element.Instance);
            else
              root = element.Instance;
            break;
          case ContentProperty:
            var attributeId = data.ReadInt16();
            myElements.Peek().ContentProperty = attributeId < 0 ? KnownContentProperties[(short) -attributeId] : myAttributes[attributeId];
            break;
          case ConnectionId:
            Connect(data.ReadInt32(), myElements.Peek().Instance);
            break;
          default:
            if (Opening.Contains(type))
              skipping = 1;
            break;
        }
      }
      return root;
    }

    private byte[] ReadRecord(byte type)
    {
      if (FixedSizes.TryGetValue(type, out var size))
        return myReader.ReadBytes(size);
      // The size counts its own (7-bit encoded) bytes, not the record's type.
      var start = myReader.BaseStream.Position;
      size = Read7BitEncodedInt(myReader);
      return myReader.ReadBytes(size - (int) (myReader.BaseStream.Position - start));
    }

    private static int Read7BitEncodedInt(BinaryReader reader)
    {
      int value = 0, shift = 0;
      byte part;
      do
      {
        part = reader.ReadByte();
        value |= (part & 0x7F) << shift;
        shift += 7;
      } while ((part & 0x80) != 0);
      return value;
    }

    /// <summary>The tables of assemblies, types and attributes, declared where they are first used.</summary>
    private bool Declare(byte type, BinaryReader data)
    {
      switch (type)
      {
        case AssemblyInfo:
          myAssemblies[data.ReadInt16()] = data.ReadString();
          return true;
        case TypeInfo:
        case TypeSerializerInfo:
          var typeId = data.ReadInt16();
          // The assembly's id keeps flags in its top four bits.
          myTypes[typeId] = ((short) (data.ReadInt16() & 0x0FFF), data.ReadString());
          return true;
        case AttributeInfo:
          var attributeId = data.ReadInt16();
          data.ReadInt16();
          data.ReadByte();
          myAttributes[attributeId] = data.ReadString();
          return true;
      }
      return false;
    }

    /// <summary>An element of a framework type that the stand-ins lack is passed over, with what it holds.</summary>
    private bool StartElement(short typeId)
    {
      var type = ResolveType(typeId);
      if (type == null)
        return false;
      // The root is the component itself, where the markup describes one.
      myElements.Push(new Element {Instance = myElements.Count == 0 && type.IsInstanceOfType(myComponent) ? myComponent : Create(type)});
      return true;
    }

    private Type ResolveType(short typeId)
    {
      if (typeId < 0)
        return KnownTypes.TryGetValue((short) -typeId, out var knownName)
          ? FrameworkAssemblies.Select(name => FindAssembly(name)?.GetType(knownName)).FirstOrDefault(found => found != null)
          : null;
      var (assemblyId, typeName) = myTypes[typeId];
      var assemblyName = new AssemblyName(myAssemblies[assemblyId]).Name;
      var isFramework = FrameworkAssemblies.Contains(assemblyName) || assemblyName.StartsWith("System.Windows.");
      return FindAssembly(assemblyName)?.GetType(typeName, !isFramework) ??
             (isFramework ? null : throw new TypeLoadException($"The markup's type {typeName} is not in {assemblyName}."));
    }

    private static Assembly FindAssembly(string name)
    {
      var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.GetName().Name == name);
      if (loaded != null)
        return loaded;
      try
      {
        return Assembly.Load(name);
      }
      catch (FileNotFoundException)
      {
        return null;
      }
    }

    /// <summary>A child goes into its parent's content property: added where the property holds a collection, else set.</summary>
    private static void AddToContent(Element parent, object child)
    {
      var property = parent.ContentProperty == null ? null : parent.Instance.GetType().GetProperty(parent.ContentProperty);
      if (property == null)
        throw new NotSupportedException($"The markup puts a {child.GetType().Name} into a {parent.Instance.GetType().Name}, which names no content property the stand-in has.");
      var value = property.GetValue(parent.Instance);
      var add = value?.GetType().GetMethod("Add", new[] {child.GetType()});
      if (add != null)
        add.Invoke(value, new[] {child});
      else
        property.SetValue(parent.Instance, child);
    }

    /// <summary>Hands the element to the component's generated connector, which sets its field or hooks its events.</summary>
    private void Connect(int connectionId, object target)
    {
      var connector = myComponent?.GetType().GetInterface("System.Windows.Markup.IComponentConnector");
      Unwrapped(() => connector?.GetMethod("Connect").Invoke(myComponent, new[] {connectionId, target}));
    }

    /// <summary>An element of the type, made with its constructor; what that throws comes through as thrown (also for a
    /// template's factory).</summary>
    internal static object Create(Type type) => Unwrapped(() => Activator.CreateInstance(type));

    /// <summary>What the element's own code throws, not the reflection's wrapper of it.</summary>
    private static object Unwrapped(Func<object> call)
    {
      try
      {
        return call();
      }
      catch (TargetInvocationException e)
      {
        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        throw;
      }
    }
  }
}
