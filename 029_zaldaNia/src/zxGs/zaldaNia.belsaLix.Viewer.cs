/*
 * Writes XML through an XmlWriter while tracking namespace prefix bindings in nested scopes, and
 * resolves shared resource definitions read from SharedData elements. xVEy forwards each call to
 * its XmlWriter, pushing a namespace scope when an element starts and popping it when the element
 * ends, and emits each new prefix binding as an xmlns attribute. RVEl replays LINQ to XML nodes
 * through those same calls, recursing into attributes and children. FVEv collects keyed SharedData
 * entries into a GVE1, which turns an id into an object through its Y3DF resolver, refid chains
 * and a cache of shared instances. sVEi routes serialized values through a reference handler, and
 * aVEs is a string pair with value equality.
 */
namespace zxGs
{
  /// <summary>
  /// Every public writing method returns this, so calls can be chained. The namespace manager is
  /// created lazily on the first call to B0yR and shared by all later calls.
  /// </summary>
  public class xVEy : Xxa2
  {
      /// <summary>
      /// Indent and Encoding go into XmlWriterSettings. The encoding decides the bytes written to
      /// the stream and the encoding named in the declaration.
      /// </summary>
      public xVEy([Fxfb] System.IO.Stream os, [Fxfb] System.Text.Encoding enc, bool indent = true)
      {
          System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings()
          {
              Indent = indent, Encoding = enc
          };
          writer = System.Xml.XmlWriter.Create(os, settings);
      }

      /// <summary>
      /// No encoding is set here because an XmlWriter over a TextWriter writes characters and takes
      /// its encoding from the TextWriter.
      /// </summary>
      public xVEy([Fxfb] System.IO.TextWriter os, bool indent = true)
      {
          System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings()
          {
              Indent = indent
          };
          writer = System.Xml.XmlWriter.Create(os, settings);
      }

      /// <summary>
      /// Wraps an existing writer as it is, so that writer's own settings apply unchanged. A null
      /// writer is rejected here rather than failing on the first write.
      /// </summary>
      public xVEy([Fxfb] System.Xml.XmlWriter delegateWriter)
      {
          if ((delegateWriter == null)) {
              throw new System.ArgumentNullException("delegateWriter");
          }
          writer = delegateWriter;
      }

      internal xVEy()
      {
      }

      [Fxfb]
      public System.Xml.XmlWriter sVEo
      {
          get
          {
              return writer;
          }
      }

      /// <summary>
      /// Factory for the namespace scope manager, called once by B0yR. A subclass that overrides it
      /// replaces the ScopedNamespaceManager.
      /// </summary>
      [Fxfb]
      protected virtual xxav o06N()
      {
          return new xVEy.ScopedNamespaceManager(this);
      }

      /// <summary>
      /// Writes the XML declaration and marks the document as started, so x068 does not write a
      /// second declaration.
      /// </summary>
      public virtual Xxa2 e0yM()
      {
          writer.WriteStartDocument();
          documentStarted = true;
          return this;
      }

      public virtual void e0yB()
      {
          writer.Flush();
      }

      /// <summary>
      /// Creates the manager on first access and returns the same instance after that, so all
      /// elements and attributes share one stack of scopes.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      public xxav B0yR()
      {
          if ((namespaceManager == null)) {
              namespaceManager = o06N();
          }
          return namespaceManager;
      }

      public virtual Xxa2 C0yG(string text)
      {
          writer.WriteString(text);
          return this;
      }

      public virtual Xxa2 R0yw(string comment)
      {
          writer.WriteComment(comment);
          return this;
      }

      /// <summary>
      /// WriteEndDocument closes any elements still open. Clearing documentStarted makes the next
      /// element start write a new declaration.
      /// </summary>
      public virtual void y0yx()
      {
          writer.WriteEndDocument();
          documentStarted = false;
      }

      /// <summary>
      /// Pushes a scope before writing the element, so a binding recorded below belongs to this
      /// element and is dropped by the matching Y0ye. The binding is recorded only for a non-null
      /// namespace with a prefix other than xml that the scope does not already map to that prefix.
      /// E0Lu then also writes the declaration. Example: prefix g with an unbound namespace makes
      /// E0Lu emit xmlns:g and bind g.
      /// </summary>
      public virtual Xxa2 N0y3(string prefix, string localName, string namespaceUri)
      {
          xxav scope = B0yR();
          scope.o0Lz();
          x068(prefix, localName, namespaceUri);
          if (((namespaceUri != null) 
                      && ((prefix != "xml") 
                      && (prefix != null) 
                      && (scope.t0Lh(namespaceUri) != prefix)))) {
              scope.E0Lu(namespaceUri, prefix);
          }
          return this;
      }

      internal virtual void x068(string prefix, string localName, string namespaceUri)
      {
          // Starts the document on demand, so a caller may begin directly with an element. e0yM
          // already sets the flag.
          if ((documentStarted == false)) {
              e0yM();
              documentStarted = true;
          }
          writer.WriteStartElement(prefix, localName, namespaceUri);
      }

      internal virtual void x068(string localName, string namespaceUri)
      {
          if ((documentStarted == false)) {
              e0yM();
              documentStarted = true;
          }
          writer.WriteStartElement(localName, namespaceUri);
      }

      /// <summary>
      /// The XmlWriter chooses the prefix here, so no binding is recorded in the scope. Y0ye still
      /// pops the scope pushed here.
      /// </summary>
      public virtual Xxa2 N0y3(string localName, string namespaceUri)
      {
          this.B0yR().o0Lz();
          this.x068(localName, namespaceUri);
          return this;
      }

      internal virtual void O06a(string prefix, string localName, string namespaceUri, string value)
      {
          writer.WriteAttributeString(prefix, localName, namespaceUri, value);
      }

      /// <summary>
      /// Writes the attribute first, then records its prefix binding. Declarations that E0Lu writes
      /// through this method use the prefix xmlns and so are not registered again.
      /// </summary>
      public virtual Xxa2 K0yV(string prefix, string localName, string namespaceUri, string value)
      {
          this.O06a(prefix, localName, namespaceUri, value);
          if ((prefix != null)) {
              xxav scope = B0yR();
              if ((((namespaceUri != null) 
                          && (prefix != "xmlns")) 
                          && (prefix != "xml") 
                          && (scope.t0Lh(namespaceUri) != prefix))) {
                  scope.E0Lu(namespaceUri, prefix);
              }
          }
          return this;
      }

      public virtual Xxa2 H0yg(System.Xml.Linq.XDocument fragment)
      {
          return IVEZ(fragment, this);
      }

      /// <summary>
      /// Replays each node that a3pt.I3Xd yields for the document, in order, onto target. It
      /// returns target for chaining.
      /// </summary>
      internal static Xxa2 IVEZ(System.Xml.Linq.XDocument fragment, Xxa2 target)
      {
          foreach (System.Xml.Linq.XObject node in a3pt.I3Xd(fragment)) {
              RVEl(target, node);
          }
          return target;
      }

      public virtual Xxa2 V0yS(string name, string data)
      {
          writer.WriteProcessingInstruction(name, data);
          return this;
      }

      public virtual Xxa2 x0y0(string text)
      {
          writer.WriteCData(text);
          return this;
      }

      internal virtual void R06f()
      {
          writer.WriteEndElement();
      }

      /// <summary>
      /// Must pair with an earlier N0y3: it closes the element and pops the scope that N0y3 pushed.
      /// </summary>
      public virtual Xxa2 Y0ye()
      {
          this.R06f();
          B0yR().r0yW();
          return this;
      }

      /// <summary>
      /// Translates one LINQ to XML node into calls on target, recursing into the attributes and
      /// children of elements. Every call wraps its work in a scope of target.Q0yb that is pushed
      /// here and popped at the end. For an element, this scope encloses the one that N0y3 pushes.
      /// A node type without a case, such as a document type, causes only the push and the pop.
      /// </summary>
      internal static void RVEl(Xxa2 target, System.Xml.Linq.XObject node)
      {
          System.Xml.XmlNodeType nodeType = node.NodeType;
          target.Q0yb.o0Lz();
          string namespaceUri;
          string prefix;
          string localName;
          string value;
          System.Xml.Linq.XCData cdata;
          System.Xml.Linq.XComment comment;
          System.Xml.Linq.XProcessingInstruction instruction;
          System.Xml.Linq.XText text;
          switch (nodeType)
          {
              case System.Xml.XmlNodeType.Text:
                  text = ((System.Xml.Linq.XText)(node));
                  target.C0yG(text.Value);
                  break;
              case System.Xml.XmlNodeType.DocumentFragment:
                  target.H0yg(((System.Xml.Linq.XDocument)(node)));
                  break;
              case System.Xml.XmlNodeType.Element:
                  System.Xml.Linq.XElement element = (node as System.Xml.Linq.XElement);
                  namespaceUri = a3pt.y3pu(element);
                  prefix = a3pt.i(element);
                  localName = a3pt.B3XS(element);
                  // With a prefix, N0y3 records the binding. Without one, the XmlWriter picks the
                  // prefix for the namespace.
                  if ((prefix != null)) {
                      target.N0y3(prefix, localName, namespaceUri);
                  }
                  else {
                      target.N0y3(localName, namespaceUri);
                  }
                  // This first pass registers the element's own declarations before any attribute
                  // is written, so prefixes the attributes use are already bound. A default
                  // declaration (local name xmlns, empty prefix) binds the empty prefix. A
                  // prefixed one such as xmlns:g binds g, taken from the attribute's local name.
                  // E0Lu writes each declaration itself.
                  foreach (System.Xml.Linq.XAttribute declaration in element.Attributes()) {
                      bool isDefaultDeclaration = ((a3pt.T3Xg(declaration) == "xmlns") 
                                  && (a3pt.E3XV(declaration) == string.Empty));
                      if ((isDefaultDeclaration 
                                  || (a3pt.S3Xf(declaration) == "http://www.w3.org/2000/xmlns/"))) {
                          value = declaration.Value;
                          if ((a3pt.E3XV(declaration) == string.Empty)) {
                              target.Q0yb.E0Lu(value, a3pt.E3XV(declaration));
                          }
                          else {
                              target.Q0yb.E0Lu(value, a3pt.T3Xg(declaration));
                          }
                      }
                  }
                  // This second pass writes the attributes. The Attribute case skips declarations,
                  // because the first pass already emitted them through E0Lu.
                  foreach (System.Xml.Linq.XAttribute childAttribute in element.Attributes()) {
                      RVEl(target, childAttribute);
                  }
                  foreach (System.Xml.Linq.XObject child in a3pt.e(element)) {
                      RVEl(target, child);
                  }
                  // Runs after all children, closing the element and popping the scope that N0y3
                  // pushed.
                  target.Y0ye();
                  break;
              case System.Xml.XmlNodeType.Comment:
                  comment = ((System.Xml.Linq.XComment)(node));
                  target.R0yw(comment.Value);
                  break;
              case System.Xml.XmlNodeType.ProcessingInstruction:
                  instruction = ((System.Xml.Linq.XProcessingInstruction)(node));
                  target.V0yS(instruction.Target, instruction.Data);
                  break;
              case System.Xml.XmlNodeType.CDATA:
                  cdata = ((System.Xml.Linq.XCData)(node));
                  target.x0y0(cdata.Value);
                  break;
              case System.Xml.XmlNodeType.Attribute:
                  System.Xml.Linq.XAttribute attribute = ((System.Xml.Linq.XAttribute)(node));
                  namespaceUri = a3pt.S3Xf(attribute);
                  prefix = a3pt.E3XV(attribute);
                  localName = a3pt.T3Xg(attribute);
                  value = attribute.Value;
                  // Skips declarations, meaning the default xmlns attribute or any attribute in
                  // the reserved xmlns namespace. Other attributes that have a namespace go
                  // through K0yV so their prefix gets bound. Attributes without a namespace go to
                  // K3zz.UVWW with only their name and value.
                  if (((localName != "xmlns") 
                              || (prefix != string.Empty))) {
                      switch (namespaceUri)
                      {
                          case "http://www.w3.org/2000/xmlns/":
                              break;
                          default:
                              if ((string.IsNullOrEmpty(namespaceUri) == false)) {
                                  target.K0yV(prefix, localName, namespaceUri, value);
                              }
                              else {
                                  K3zz.UVWW(target, localName, value);
                              }
                              break;
                      }
                  }
                  break;
          }
          target.Q0yb.r0yW();
      }

      /// <summary>
      /// Keeps prefix bindings in an XmlNamespaceManager whose scopes follow the element nesting.
      /// Whenever it makes a new binding, it writes an xmlns attribute through owner.
      /// </summary>
      private sealed class ScopedNamespaceManager : xxav
      {
          public ScopedNamespaceManager(Xxa2 writer)
          {
              namespaces = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
              owner = writer;
          }

          public string t0Lh(string namespaceUri)
          {
              return namespaces.LookupPrefix(namespaceUri);
          }

          public string V0LY(string prefix)
          {
              return namespaces.LookupNamespace(prefix);
          }

          /// <summary>
          /// Returns the prefix already bound to the namespace, or else the first candidate x0, x1,
          /// ... that is not bound. Example: with x0 and x1 bound, it returns x2. The candidate is
          /// not bound here, so the caller must pass it to E0Lu. After 32767 unsuccessful
          /// candidates it throws InvalidOperationException.
          /// </summary>
          public string O0Lt(string namespaceUri)
          {
              string existing = t0Lh(namespaceUri);
              if (string.IsNullOrEmpty(existing)) {
                  int index = 0;
                  while ((index < 32767)) {
                      string candidate = ("x" + index.ToString());
                      if (string.IsNullOrEmpty(V0LY(candidate))) {
                          return candidate;
                      }
                      index = (index + 1);
                  }
                  throw new System.InvalidOperationException(("Unable to create unique mapping for namespace " + namespaceUri));
              }
              return existing;
          }

          /// <summary>
          /// A prefix first seen with a namespace that is absent from mappings is entered in
          /// prefixStates as false. On a later call with such a namespace, that namespace is mapped
          /// to the prefix in mappings and the state flips to true. Neither xml nor xmlns is
          /// recorded.
          /// </summary>
          public void E0Lu(string namespaceUri, string prefix)
          {
              if (((prefix != "xmlns") 
                          && (prefix != "xml"))) {
                  if (prefixStates.ContainsKey(prefix)) {
                      bool mapped;
                      prefixStates.TryGetValue(prefix, out mapped);
                      if (((mapped == false) 
                                  && (string.IsNullOrEmpty(namespaceUri) == false) 
                                  && (mappings.ContainsKey(namespaceUri) == false))) {
                          mappings[namespaceUri] = prefix;
                          prefixStates[prefix] = true;
                      }
                  }
                  else {
                      if (((string.IsNullOrEmpty(namespaceUri) == false) 
                                  && (mappings.ContainsKey(namespaceUri) == false))) {
                          prefixStates[prefix] = false;
                      }
                  }
              }
              // Nothing is written when the lookup already yields this prefix. An empty or null
              // prefix declares the default namespace with an unprefixed xmlns attribute and is
              // stored under the empty prefix. A null namespace is written but not stored.
              if ((t0Lh(namespaceUri) != prefix)) {
                  if ((string.IsNullOrEmpty(prefix) == false)) {
                      owner.K0yV("xmlns", prefix, "http://www.w3.org/2000/xmlns/", namespaceUri);
                  }
                  else {
                      K3zz.UVWW(owner, "xmlns", namespaceUri);
                  }
                  if ((namespaceUri != null)) {
                      string effectivePrefix;
                      if ((string.IsNullOrEmpty(prefix) == false)) {
                          effectivePrefix = prefix;
                      }
                      else {
                          effectivePrefix = string.Empty;
                      }
                      namespaces.AddNamespace(effectivePrefix, namespaceUri);
                  }
              }
          }

          /// <summary>
          /// Binds in the current scope without writing an xmlns attribute, unlike E0Lu.
          /// </summary>
          public void W0yP(string namespaceUri, string prefix)
          {
              namespaces.AddNamespace(prefix, namespaceUri);
          }

          public void o0Lz()
          {
              namespaces.PushScope();
          }

          public void r0yW()
          {
              namespaces.PopScope();
          }

          /// <summary>
          /// Returns the live mappings dictionary itself, so changes made through it affect this
          /// manager.
          /// </summary>
          [System.Runtime.CompilerServices.SpecialName]
          public System.Collections.Generic.IDictionary<string, string> v0yc()
          {
              return mappings;
          }

          private readonly System.Xml.XmlNamespaceManager namespaces;
          private readonly Xxa2 owner;
          private readonly System.Collections.Generic.IDictionary<string, string> mappings = new System.Collections.Generic.Dictionary<string, string>();
          private readonly System.Collections.Generic.IDictionary<string, bool> prefixStates = new System.Collections.Generic.Dictionary<string, bool>();
      }
      private xxav namespaceManager;
      private readonly System.Xml.XmlWriter writer;
      private bool documentStarted;
  }

  internal sealed class sVEi : M3ui
  {
      /// <summary>
      /// Sets kxfZ.hxfp to 2 and kxfZ.axfN to Graphml through v0iU, and registers the reference
      /// handler through h0CR as a zVWI.
      /// </summary>
      public sVEi([Fxfb] exai context, [Fxfb] DVWL referenceHandler)
          : base(context)
      {
          v0iU<int>(kxfZ.hxfp, 2);
          v0iU<S3Di>(kxfZ.axfN, S3Di.Graphml);
          h0CR<zVWI>(referenceHandler);
          this.referenceHandler = referenceHandler;
      }

      /// <summary>
      /// When referenceHandler.Q0oI returns a reference, r3Dk.R3DA writes it, unless the value is
      /// the very object stored in the context under kVPS.KVPK. In that case the base class writes
      /// the reference's k06j instead. A value with no reference goes straight to the base class.
      /// </summary>
      public override void Y0LF<T>(exai context, T value)
      {
          bVWH reference = referenceHandler.Q0oI(context, value);
          if ((reference != null)) {
              object current = value;
              if ((context.i0Ln<object>(kVPS.KVPK) != current)) {
                  r3Dk.R3DA<bVWH>(context, reference);
              }
              else {
                  base.Y0LF<object>(context, reference.k06j);
              }
          }
          else {
              base.Y0LF<T>(context, value);
          }
      }

      private readonly DVWL referenceHandler;
  }

  internal class FVEv : H3XI
  {
      internal FVEv([Fxfb] GVE1 resources)
      {
          this.resources = resources;
          // Priority is the lowest int value cast to P3pr.
          priority = (P3pr)int.MinValue;
      }

      [Fxfb]
      private readonly GVE1 resources;
      private readonly P3pr priority;
      /// <summary>
      /// Accepts an element only when Y3DF.k3ms matches it with Graphml, the SharedData name and
      /// the 2.0 common namespace. V0N0 itself also handles the 3.0 namespace.
      /// </summary>
      public bool wVE2(YxaD context, System.Xml.Linq.XElement element)
      {
          return Y3DF.k3ms(element, S3Di.Graphml, "SharedData", "http://www.zaldania.com/xml/jalsatro-common/2.0");
      }

      [System.Runtime.CompilerServices.SpecialName]
      public P3pr y0NS()
      {
          return priority;
      }

      /// <summary>
      /// Takes the element from a3pt.A3Xe and, if it is a SharedData element in the 2.0 or 3.0
      /// common namespace, registers each child entry that has a Key attribute. Children without a
      /// key are skipped.
      /// </summary>
      public void V0N0(YxaD context, System.Xml.Linq.XObject node)
      {
          System.Xml.Linq.XElement sharedData = (a3pt.A3Xe((node as System.Xml.Linq.XElement)) 
                      as System.Xml.Linq.XElement);
          if ((sharedData != null)) {
              switch (a3pt.y3pu(sharedData))
              {
                  case "http://www.zaldania.com/xml/jalsatro-common/3.0":
                  case "http://www.zaldania.com/xml/jalsatro-common/2.0":
                      if ((a3pt.B3XS(sharedData) == "SharedData")) {
                          foreach (System.Xml.Linq.XElement entry in sharedData.Elements()) {
                              if ((entry.NodeType != System.Xml.XmlNodeType.Element)) {
                                  continue;
                              }
                              string key = null;
                              System.Xml.Linq.XObject content = null;
                              // Looks for Key in the 3.0 markup namespace, then the 2.0 markup
                              // namespace, then the third namespace listed. The first one found
                              // wins.
                              System.Xml.Linq.XAttribute keyAttribute = a3pt.k3XM(entry, "Key", "http://www.zaldania.com/xml/jalsatro-common/markup/3.0");
                              if ((keyAttribute == null)) {
                                  keyAttribute = a3pt.k3XM(entry, "Key", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0");
                                  if ((keyAttribute == null)) {
                                      keyAttribute = a3pt.k3XM(entry, "Key", "http://schemas.microsoft.com/winfx/2006/xaml");
                                  }
                              }
                              if ((keyAttribute != null)) {
                                  // The key's text goes through Pxam.vxah with the target type
                                  // string, and the result is cast to string.
                                  key = ((string)(Pxam.vxah(context, keyAttribute.Value, typeof(string), true)));
                                  // For a GraphMLReference entry in either common namespace, the
                                  // value a3pt.A3Xe returns for the entry is stored instead of the
                                  // entry itself.
                                  if (((a3pt.B3XS(entry) == "GraphMLReference") 
                                              && ((a3pt.y3pu(entry) == "http://www.zaldania.com/xml/jalsatro-common/3.0") 
                                              || (a3pt.y3pu(entry) == "http://www.zaldania.com/xml/jalsatro-common/2.0")))) {
                                      content = a3pt.A3Xe(entry);
                                  }
                                  else {
                                      content = entry;
                                  }
                              }
                              if (((key != null) 
                                          && (content != null))) {
                                  // NVEk uses Dictionary.Add, so a key that is already registered
                                  // throws ArgumentException and ends the loop.
                                  resources.NVEk(key, content);
                              }
                          }
                      }
                      break;
              }
          }
      }

      public void q0Ne(YxaD context)
      {
      }
  }

  internal sealed class GVE1
  {
      private readonly Y3DF resolver;
      private readonly System.Collections.Generic.IDictionary<string, System.Xml.Linq.XObject> definitions;
      /// <summary>
      /// Cache of created objects by id. It is filled only for definitions whose Shared attribute
      /// is missing or reads as true.
      /// </summary>
      private readonly System.Collections.Generic.IDictionary<string, object> sharedInstances = new System.Collections.Generic.Dictionary<string, object>();
      public GVE1([Fxfb] Y3DF resolver)
      {
          this.resolver = resolver;
          definitions = new System.Collections.Generic.Dictionary<string, System.Xml.Linq.XObject>();
      }

      /// <summary>
      /// The definition may be null, and FindDefinition then treats the key as having none.
      /// </summary>
      public void NVEk(
          [Fxfb]
          string key, 
          [CanBeNull]
          System.Xml.Linq.XObject definition)
      {
          definitions.Add(key, definition);
      }

      [CanBeNull]
      private System.Xml.Linq.XObject FindDefinition([Fxfb] string id, bool followReferences)
      {
          System.Xml.Linq.XObject definition;

          if ((definitions.ContainsKey(id) == false)) {
              definition = null;
          }
          else {
              definitions.TryGetValue(id, out definition);
          }
          if ((definition == null)) {
              return null;
          }
          // A refid attribute redirects to another definition and is followed in turn.
          // Definitions that refer to each other in a cycle yield no definition.
          if ((definition.NodeType == System.Xml.XmlNodeType.Element)) {
              System.Xml.Linq.XAttribute reference = (definition as System.Xml.Linq.XElement).Attribute("refid");
              // Seeding the set with id makes a chain that returns to the start count as a cycle,
              // so a → b → a gives null. Example: a → b → c, where c has no refid, returns c. A
              // refid naming a missing key ends with null. With followReferences false, the stored
              // entry is returned unchanged.
              System.Collections.Generic.HashSet<string> visited = new System.Collections.Generic.HashSet<string>();
              visited.Add(id);
              while ((reference != null) 
                          && followReferences) {
                  if ((visited.Add(reference.Value) == false)) {
                      return null;
                  }
                  definitions.TryGetValue(reference.Value, out definition);
                  System.Xml.Linq.XElement target = (definition as System.Xml.Linq.XElement);
                  reference = ((target != null) ? target.Attribute("refid") : null);
              }
          }
          return definition;
      }

      /// <summary>
      /// Tries resolver.j3DY, then a definition registered here, then resolver.t3Dh. The first
      /// success wins. If all three fail, it throws ArgumentException naming refid.
      /// </summary>
      [CanBeNull]
      public object EVET([Fxfb] YxaD context, [Fxfb] string id)
      {
          object result;

          if ((resolver.j3DY(context, id, out result) == false)) {
              if ((TryCreateShared(context, id, out result) == false)) {
                  if ((resolver.t3Dh(context, id, out result) == false)) {
                      throw new System.ArgumentException(("No Resource for id " + id + " found."), "refid");
                  }
                  return result;
              }
              return result;
          }
          return result;
      }

      /// <summary>
      /// A cached instance is returned without reading the definition again. Otherwise the
      /// definition, after following refid chains, must be an element, and c3XZ.b3Xl builds the
      /// object from it.
      /// </summary>
      private bool TryCreateShared([Fxfb] YxaD context, [Fxfb] string id, [CanBeNull] out object result)
      {
          object cached;

          if ((sharedInstances.TryGetValue(id, out cached) == false)) {
              System.Xml.Linq.XObject definition = FindDefinition(id, true);
              System.Xml.Linq.XElement element = (definition as System.Xml.Linq.XElement);
              if ((element == null)) {
                  result = null;
                  return false;
              }
              // Shared is looked up in the same three namespaces, in the same order as Key.
              System.Xml.Linq.XAttribute shared = a3pt.k3XM(element, "Shared", "http://www.zaldania.com/xml/jalsatro-common/markup/3.0");
              if ((shared == null)) {
                  shared = a3pt.k3XM(element, "Shared", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0");
                  if ((shared == null)) {
                      shared = a3pt.k3XM(element, "Shared", "http://schemas.microsoft.com/winfx/2006/xaml");
                  }
              }
              result = c3XZ.b3Xl<object>(context, element);
              // A missing Shared attribute means shared. A value that XmlConvert cannot read as a
              // boolean throws FormatException before anything is cached. With Shared="false",
              // each call builds a new object.
              if (((shared == null) 
                          || System.Xml.XmlConvert.ToBoolean(shared.Value))) {
                  sharedInstances[id] = result;
              }
              return true;
          }
          result = cached;
          return true;
      }
  }

  /// <summary>
  /// Immutable ordered pair of strings with value equality, so it can serve as a dictionary key.
  /// </summary>
  internal sealed class aVEs
  {
      public aVEs(string first, string second)
      {
          this.first = first;
          this.second = second;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public string a()
      {
          return first;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public string b()
      {
          return second;
      }

      /// <summary>
      /// Equal when other is the same instance or both members match by object.Equals. Two null
      /// members therefore compare equal.
      /// </summary>
      public bool OVEn(aVEs other)
      {
          if ((other == null)) {
              return false;
          }
          if ((this != other)) {
              if ((object.Equals(other.first, first) == false)) {
                  return false;
              }
              return object.Equals(other.second, second);
          }
          return true;
      }

      public override bool Equals(object obj)
      {
          if ((obj == null)) {
              return false;
          }
          if ((this != obj)) {
              // The exact type check makes an object of any other type unequal, even if it holds
              // the same strings.
              if ((obj.GetType() != typeof(aVEs))) {
                  return false;
              }
              return this.OVEn(((aVEs)(obj)));
          }
          return true;
      }

      /// <summary>
      /// Combines the two hashes as (h1 * 397) ^ h2, with null counting as 0, so two nulls hash to
      /// 0. Swapping the strings generally changes the hash, which fits Equals since it also
      /// depends on order.
      /// </summary>
      public override int GetHashCode()
      {
          return (((first != null) 
                      ? first.GetHashCode()
                      : 0) * 397) ^ ((second != null) 
                      ? second.GetHashCode()
                      : 0);
      }

      private readonly string first;
      private readonly string second;
  }
}
