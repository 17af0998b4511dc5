using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Resources;
using System.Xml;
using System.Xml.Linq;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;
using zaldaNia.GraphML;
using zxGs;
#pragma warning disable IDE0051 // prevent "Remove unused private member" informational messages. Privat members might be used through reflection
#pragma warning disable IDE0060 // prevent "Remove unused parameter" informational messages. Unused parameters are provided by Visual Studio code completion for event handlers

namespace zxGs {
  /// <summary>
  /// Provides registration of the folding view GraphML extensions.
  /// </summary>
  internal static class c3pq
    {
        internal static readonly SxfK<o3Ps> c3p6 = new SxfK<o3Ps>("DefaultFoldingView", null);
        internal static readonly SxfK<W3xJ> E3pp = new SxfK<W3xJ>("FoldingManager", null);

      /// <summary>
      /// Registers output handlers for the current scope. Node view data is written only when a
      /// folding view is present in the context. Edge, node and port states are written only when a
      /// folding manager is present.
      /// </summary>
      public static void m3pO(object a_sender, p3n2 args) {
        if (args.Context.i0Ln<o3Ps>(c3p6) != null && args.Scope == S3Di.Node) {
          args.a3nH(new v3nm());
        }
        if (u3pN(args.Context) != null) {
          if (args.Scope == S3Di.Edge) {
            args.a3nH(new D3Dj());
          }
          if (args.Scope == S3Di.Node) {
            args.a3nH(new q3nD());
          }
          if (args.Scope == S3Di.Port) {
            args.a3nH(new U3ns());
          }
        }
      }

      public static void P3p7(object a_sender, k3nn args) {
        // Each data key is checked against both the plain folding namespace and the 1.1 variant,
        // so files of either format load. Only keys with the expected scope and data type get an
        // input handler.
        if (!args.b3nu()) {
          if (Y3DF.k3ms(args.h3nt, S3Di.Node, "Expanded", "http://www.zaldania.com/xml/jalsatro-common/2.0/folding") ||
              Y3DF.k3ms(args.h3nt, S3Di.Node, "Expanded", "http://www.zaldania.com/xml/jalsatro-common/2.0/folding/1.1")) {
            // Expanded is read as a boolean. The map is handed to the context and also registered
            // to run z3nQ after parsing, so the collected states are applied once the graph is
            // complete.
            if (Y3DF.K3m2(args.h3nt, z3D6.Boolean)) {
              var tmp = new C3n9();
              Y3DF.p3mu<INode, bool>(args, tmp);
              args.k3nF(tmp);
              args.Context.l0yK.Y0Ik(new EventHandler<G3nO>(tmp.z3nQ));
            }
          }
          if (Y3DF.k3ms(args.h3nt, S3Di.Node, "NodeViewState", "http://www.zaldania.com/xml/jalsatro-common/2.0/folding") ||
              Y3DF.k3ms(args.h3nt, S3Di.Node, "NodeViewState", "http://www.zaldania.com/xml/jalsatro-common/2.0/folding/1.1")) {
            if (Y3DF.K3m2(args.h3nt, z3D6.Complex)) {
              var tmp = new J3pm();
              Y3DF.p3mu<INode, INode>(args, tmp);
              args.k3nF(tmp);
            }
          }
          if (Y3DF.k3ms(args.h3nt, S3Di.Edge, "EdgeViewState", "http://www.zaldania.com/xml/jalsatro-common/2.0/folding") ||
              Y3DF.k3ms(args.h3nt, S3Di.Edge, "EdgeViewState", "http://www.zaldania.com/xml/jalsatro-common/2.0/folding/1.1")) {
            if (Y3DF.K3m2(args.h3nt, z3D6.Complex)) {
              var tmp = new G3Tu();
              Y3DF.p3mu<txO9, IDictionary<G3Tu.D3pG, FoldingEdgeStateExtension>>(args, tmp);
              args.k3nF(tmp);
            }
          }
          if (Y3DF.k3ms(args.h3nt, S3Di.Port, "PortViewState", "http://www.zaldania.com/xml/jalsatro-common/2.0/folding") ||
              Y3DF.k3ms(args.h3nt, S3Di.Port, "PortViewState", "http://www.zaldania.com/xml/jalsatro-common/2.0/folding/1.1")) {
            if (Y3DF.K3m2(args.h3nt, z3D6.Complex)) {
              var tmp = new B3FS();
              Y3DF.p3mu<YxZ2, YxZ2>(args, tmp);
              args.k3nF(tmp);
            }
          }
        }
      }

      /// <summary>
      /// Reports "1.1" only when the attr.uri attribute, in either the 3.0 or 2.0 common namespace,
      /// starts with the 1.1 folding namespace. Otherwise it returns null.
      /// </summary>
      internal static string L3pU(XElement a_sourceNode) {
        XAttribute prop;
        if ((prop = a_sourceNode.k3XM("attr.uri", "http://www.zaldania.com/xml/jalsatro-common/3.0")) != null
            || (prop = a_sourceNode.k3XM("attr.uri", "http://www.zaldania.com/xml/jalsatro-common/2.0")) != null) {
          if (prop.Value.StartsWith("http://www.zaldania.com/xml/jalsatro-common/2.0/folding/1.1")) {
           return "1.1";
          }
        }
        return null;
      }

      internal static W3xJ u3pN(exai context) {
        return context.i0Ln<W3xJ>(E3pp);
      }

      /// <summary>
      /// Escapes a text so that '|' can be used as a separator. Backslashes are doubled before '|'
      /// is escaped so the backslashes added for '|' are not doubled again. For example, a|b\c
      /// becomes a\|b\\c.
      /// </summary>
      internal static string F3pI(string text) {
        if (text.IndexOf('|') >= 0 || text.IndexOf('\\') >= 0) {
          text = text.Replace("\\", "\\\\");
          text = text.Replace("|", "\\|");
        }
        return text;
      }

      /// <summary>
      /// Reverses the escaping of F3pI, so a\|b\\c becomes a|b\c again. Texts without a backslash
      /// are returned unchanged, because nothing in them can be escaped.
      /// </summary>
      internal static string e3pi(string text) {
        if (text.IndexOf('\\') >= 0) {
          text = text.Replace("\\|", "|");
          text = text.Replace("\\\\", "\\");
        }
        return text;
      }

      
      /// <summary>
      /// A boolean data map that ensures the delayed assignment of node states.
      /// </summary>
      /// <remarks>
      /// Ordinary boolean maps are not able to distinguish between not defined and default data. In order to make
      /// sure that the setter is called, although the data is not defined we just have to save the specification and
      /// do the assignment later on.
      /// </remarks>
      internal class C3n9 : M3pP<INode, bool> {
        readonly List<INode> wrapped = new List<INode>();
        readonly List<INode> unwrapped = new List<INode>();
        
        public C3n9() {
          e3pe(P3pr.e3p9);
        }
        
        /// <summary>
        /// A false value must be recorded just like true. Otherwise a collapsed state could not be
        /// told apart from a node with no state, and it would never be applied. The actual expand
        /// or collapse is deferred to z3nQ. A null key means the value is not node data, so it goes
        /// to the shared store under "Expanded".
        /// </summary>
        protected override void SetValue(YxaD context, INode key, bool data) {
          if (key != null) {
            if (data) unwrapped.Add(key);
            else wrapped.Add(key);
          } else {
            // not node data
            PxaH.ixa1<M3Xo>(context)["Expanded"] = data;
          }
        }

        protected override bool ParseDataCore(YxaD context, XObject domNode) {
          return XmlConvert.ToBoolean(((XElement)domNode).l3X0());
        }

        /// <summary>
        /// Runs when loading has finished, because only then does the view contain the group nodes
        /// to expand or collapse. If there is no folding view, the recorded states are ignored.
        /// </summary>
        public void z3nQ(object sender, G3nO args) {
          // update the view only if there is one
          o3Ps view = args.Context.C0y8<o3Ps>(c3pq.c3p6);
          if (view != null) {
            // ensure expansion of all expanded nodes
            foreach (INode node in unwrapped) {
              INode groupNode = view.q0CT(node);
              if (groupNode != null){
                if (!view.IsExpanded(groupNode)) {
                  view.d0CH(groupNode);
                }
              }
            }
            // ensure collapsing of all collapsed nodes
            foreach (INode node in wrapped) {
              INode groupNode = view.q0CT(node);
              if (groupNode != null){
                if (view.IsExpanded(groupNode)) {
                  view.T0CJ(groupNode);
                }
              }
            }
          }
        }
      }
    }

  /// <summary>
  /// A data map storing and retrieving the node styles of both group and non-group nodes in the graph.
  /// </summary>
  internal class J3pm : M3pP<INode, INode> {

    public J3pm() : base(P3pr.e3p9) { }

    internal static W3xJ W3ps(YxaD context) {
      return context.C0y8(c3pq.E3pp);
    }

    /// <summary>
    /// Existing labels are removed first, so reading the state replaces the labels rather than
    /// adding to them. Style and layout are only set when the saved data defines them.
    /// </summary>
    protected virtual void a(W3xJ manager, INode key, INode data) {
      N3SU localGroupNode = manager.j0CF(key);
      // remove existing labels
      localGroupNode.A0qM();

      // set style and geometry
      if (data.Style != J3pm.D3FM.K3FB) {
        localGroupNode.O3Sp = data.Style;
      }
      if (!mxor.RxoH(data.Layout)) {
        localGroupNode.Layout = (GxoV) mxor.cxoI(data.Layout);
      }

      // and transfer the labels
      g3pn(localGroupNode, data, manager.Q3g8, key);
    }

    /// <summary>
    /// A label whose parameter, style or preferred size is unspecified takes the default from the
    /// graph for the original node. The preferred size is computed only after the parameter and
    /// style are resolved, because the computation uses them.
    /// </summary>
    internal static void g3pn(N3SU node, INode nodeInfo, ox6I graph, INode originalNode) {
      foreach (sxyv label in nodeInfo.Labels) {
        Tx8L layoutParameter = label.LayoutParameter == UnspecifiedLabelStyle.UnspecifiedParameter
                                 ? Xx6i.zxvo(graph, originalNode)
                                 : label.LayoutParameter;
        WxZ6 style = label.Style == UnspecifiedLabelStyle.Instance ? Xx6i.kxvQ(graph, originalNode) : label.Style;
        SizeD preferredSize = label.PreferredSize.IsEmpty
                                ? Xx6i.Px6u(graph, originalNode, label.Text, layoutParameter, style, label.Tag)
                                : label.PreferredSize;
        node.AddLabel(label.Text, layoutParameter, style, preferredSize, label.Tag);
      }
    }

    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    protected override INode ParseDataCore(YxaD context, XObject domNode) {
      XElement element = domNode as XElement;
      if (element == null || element.d() == 0) {
        return null;
      }
      var viewStateNode = element.A3Xe() as XElement;
      if (viewStateNode == null || viewStateNode.B3XS() != "ViewState" || viewStateNode.d() == 0) {
        return null;
      }

      foreach (XElement groupNode in viewStateNode.Elements()) {
        XAttribute keyAttribute = groupNode.k3XM("Key", "http://www.zaldania.com/xml/jalsatro-common/markup/3.0")
                                  ?? groupNode.k3XM("Key", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0")
                                  ?? groupNode.k3XM("Key", "http://schemas.microsoft.com/winfx/2006/xaml");
        if (keyAttribute != null) {
          string key = (string) Pxam.vxah(context, keyAttribute.Value, typeof(string), true);
          XObject groupNodeStateNode = null;
          // enable compatibility mode
          if (groupNode.B3XS() == "GraphMLReference") {
            if (groupNode.y3pu() == "http://www.zaldania.com/xml/jalsatro-common/3.0"
                || groupNode.y3pu() == "http://www.zaldania.com/xml/jalsatro-common/2.0") {
              groupNodeStateNode = groupNode.A3Xe();
            } else {
              groupNodeStateNode = groupNode;
            }
          } else {
            groupNodeStateNode = groupNode;
          }
          if (key != null && groupNodeStateNode != null) {
            FolderNodeStateExtension extension =
              context.b3Xl<FolderNodeStateExtension>(groupNodeStateNode);
            if (extension != null) {
              // The labels are copied into a new list, so the returned node holds its own list of
              // labels. A missing style becomes the empty D3FM instance, which a() treats as "keep
              // the current style".
              var copiedLabels = new List<sxyv>(extension.Labels);
              return new S3Co {
                               Layout = (GxoV) extension.Layout,
                               Style = extension.Style ?? J3pm.D3FM.K3FB,
                               Labels = new zxAp<sxyv>(copiedLabels)
                             };
            }
          }
        }
      }
      return null;
    }

    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    protected override void SetValue(YxaD context, INode key, INode data) {
      if (data != null) {
        // node data
        if (key != null) {
          a(J3pm.W3ps(context),key,data);
        } else {
          // not node data
          PxaH.ixa1<M3Xo>(context)["NodeViewState"] = data;
        }
      }
    }

    /// <summary>
    /// Represents an empty style that does nothing.
    /// </summary>
    internal sealed class O3pF : ExDs, ICloneable {
      private O3pF() {
      }

      /// <summary>
      /// The instance has no state, so cloning returns the same shared instance.
      /// </summary>
      public object Clone() {
        return this;
      }

      public cxDn Renderer => O3pY;

      internal static readonly O3pF U3ph = new O3pF();
      private static readonly cxDn O3pY = VoidEdgeStyleRenderer.Instance;
    }

    /// <summary>
    /// Represents an empty style that does nothing.
    /// </summary>
    internal sealed class D3FM : Fxkm, ICloneable {
      private D3FM() {
      }

      public object Clone() {
        return this;
      }

      public Nxna Renderer => N3Fb;

      internal static readonly D3FM K3FB = new D3FM();
      private static readonly Nxna N3Fb = VoidNodeStyleRenderer.Instance;
    }
  }
}

namespace zaldaNia.Markup.Common {
  [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
  internal sealed class UnspecifiedLabelStyle : zxGs.WxZ6, ICloneable {
    public object Clone() {
      return this;
    }
    public zxGs.bxTa Renderer => zaldaNia.Graph.Styles.VoidLabelStyleRenderer.Instance;
    
    /// <summary>
    /// Marker values. A label holding these references is given the graph defaults in g3pn, so they
    /// are compared by reference, not by content.
    /// </summary>
    internal static readonly Tx8L UnspecifiedParameter = new InteriorStretchLabelModel().CreateParameter(InteriorStretchLabelModel.Position.Center);
    internal static readonly WxZ6 Instance = new UnspecifiedLabelStyle();
  }
}

namespace zxGs {
  
  /// <summary>
  /// Helper methods for the <see cref="System.Xml.Linq"/> API.
  /// </summary>
  internal static class a3pt {

    internal static string y3pu(this XElement c_node) {
      return c_node.Name.NamespaceName;
    }
    
    /// <summary>
    /// Returns the Root element of the XML document.
    /// </summary>
    /// <param name="c_node">The document.</param>
    /// <returns>the Root element</returns>
    internal static XElement W3pz(this XDocument c_node) {
      return c_node.Root;
    }

    /// <summary>
    /// Returns the document this Node belongs to.
    /// </summary>
    /// <param name="c_node">The node.</param>
    /// <returns>the document of this node or <see langword="null" /> if the node does not belong to a document.</returns>
    internal static XDocument J3XW(this XObject c_node) {
      return c_node.Document;
    }

    /// <summary>
    /// Creates an empty attribute with a fully qualified name created from name and namespace.
    /// </summary>
    /// <param name="prefix">The namespace prefix.</param>
    /// <param name="name">The name.</param>
    /// <param name="_namespace">The namespace.</param>
    /// <returns></returns>
    internal static XAttribute C3XP(this XDocument c_node,string prefix, string name, string _namespace) {
      return new XAttribute(XName.Get(name,_namespace),""); 
    }

    /// <summary>
    /// Creates an element with a fully qualified name created from name and NS.
    /// </summary>
    /// <param name="prefix">The namespace prefix.</param>
    /// <param name="name">The name.</param>
    /// <param name="_namespace">The namespace.</param>
    /// <returns></returns>
    internal static XElement o3XE(this XDocument c_node, string prefix, string name, string _namespace) {
      return new XElement(XName.Get(name,_namespace)); 
    }

    
    /// <summary>
    /// Returns the first node in this sequence or <see langword="null" /> if the sequence is empty.
    /// </summary>
    /// <param name="c_Nodes">The nodes.</param>
    /// <returns></returns>
    internal static XObject s3Xc(this IEnumerable<XNode> c_Nodes) {
      // The sequence is enumerated twice, once to test for emptiness and once to build a list that
      // yields the first item.
      if (c_Nodes.GetEnumerator().MoveNext()) {
        return c_Nodes.ToList()[0];
      } else {
        return null;
      }
    }

    /// <summary>
    /// Adds the specified attribute to this element.
    /// </summary>
    /// <param name="c_node">The element.</param>
    /// <param name="c_newValue">The attribute to add.</param>
    internal static void u3Xw(this XElement c_node, XAttribute c_newValue) {
      c_node.Add(c_newValue);
    }

        internal static string Y3Xx(this XObject _node)
        {
            if (_node is XText text)
            {
                return text.Value;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the XML prefix used for the namespace of this element
        /// </summary>
        /// <returns>The XML prefix used for this namespace or null</returns>
        internal static string i(this XElement _node)
        {
            return _node.GetPrefixOfNamespace(_node.Name.Namespace);
        }

        /// <summary>
        /// Returns the sequence of attributes for this xml element.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> containing this element's attributes.</returns>
        internal static IEnumerable<XAttribute> u3X3(this XElement _node)
        {
            return _node.Attributes();
        }

        /// <summary>
        /// Returns the prefix of this attribute's namespace
        /// </summary>
        /// <returns>The prefix used for this attribute's namespace or null</returns>
        internal static string E3XV(this XAttribute _at)
        {
            // The attribute must belong to an element. A detached attribute has no parent, so the
            // access throws.
            return _at.Parent.GetPrefixOfNamespace(_at.Name.Namespace);
        }

        /// <summary>
        /// Returns the part of the name after the namespace.
        /// </summary>
        /// <returns>The local part of this name</returns>
        internal static string T3Xg(this XAttribute _at)
        {
            return _at.Name.LocalName;
        }

        internal static string B3XS(this XElement _e)
        {
            return _e.Name.LocalName;
        }

        internal static string l3X0(this XElement _node)
        {
            return _node.Value;
        }

        /// <summary>
        /// Gets the child nodes of this element.
        /// </summary>
        /// <returns>The child nodes of this element</returns>
        internal static IEnumerable<XNode> e(this XElement _node)
        {
            return _node.Nodes();
        }

        /// <summary>
        /// Gets the number of child nodes.
        /// </summary>
        /// <returns>Number of child nodes in the node.</returns>
        internal static int d(this XElement _node)
        {
            return _node.Nodes().Count();
        }

        /// <summary>
        /// Returns this node's first child.
        /// </summary>
        /// <returns>
        /// First child of the node. If there is no such node, null is returned.
        /// </returns>
        internal static XObject A3Xe(this XElement _node)
        {
            return _node.FirstNode;
        }

        /// <summary>
        /// Returns the attribute node.
        /// </summary>
        /// <param name="_localName">The local name of the attribute.</param>
        /// <param name="_namespaceName">Namespace of the attribute.</param>
        /// <returns>XmlAttribute with the requested name.</returns>
        internal static XAttribute k3XM(this XObject _node, string _localName, string _namespaceName)
        {
            // Attributes exist only on elements, so any other node type yields null instead of
            // failing the cast.
            if (_node.NodeType != XmlNodeType.Element)
            {
                return null;
            }
            XNamespace _namespace = _namespaceName;
            return ((XElement)_node).Attribute(_namespace + _localName);
        }

        /// <summary>
        /// Returns the attribute node.
        /// </summary>
        /// <param name="_name">The name of the qualified attribute.</param>
        /// <returns>XmlAttribute with the requested name.</returns>
        internal static XAttribute C3XB(this XObject _node, string _name)
        {
            if (_node.NodeType != XmlNodeType.Element)
            {
                return null;
            }
            return ((XElement)_node).Attribute(_name);
        }

        /// <summary>
        /// Gets the parent of this node (from node the property is accessed).
        /// </summary>
        /// <returns>
        /// Parent of this node. If there is no parent, null is returned.
        /// </returns>
        internal static XElement n3Xb(this XElement _node)
        {
            return _node.Parent;
        }


        /// <summary>
        /// Returns the sequence of attributes for this xml element.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> containing this element's attributes.</returns>
        internal static IEnumerable<XAttribute> b3XR(this XElement _node)
        {
            return _node.Attributes();
        }

        /// <summary>
        /// Add a child node.
        /// </summary>
        /// <param name="newNode">The node to add.</param>
        internal static void b3XG(this XElement c_node, XElement newNode)
        {
            c_node.Add(newNode);
        }

        /// <summary>
        /// When depth is false, the copy keeps the name and attributes but loses all child nodes.
        /// </summary>
        internal static XElement h3XK(this XElement _node, bool _depth) 
        {
            if (_depth) {
                return new XElement(_node);
            }
            XElement _newNode = new XElement(_node);
            _newNode.RemoveNodes();
            return _newNode;
        }

        /// <summary>
        /// Counts the child nodes.
        /// </summary>
        /// <returns>The number of child nodes of the document.</returns>  
        internal static int p3Xj(this XDocument _node)
        {
            return _node.Nodes().Count();
        }

        /// <summary>
        /// Removes the given element from its parent.
        /// </summary>
        /// <param name ="newNode">The element to remove.</param>
        internal static void F3X8(this XElement c_node, XElement newNode) {
            newNode.Remove();
        }

        /// <summary>
        /// Remove this attribute.
        /// </summary>
        internal static void n3Xa(this XElement _node, XAttribute _attrib)
        {
            _attrib.Remove();
        }

        /// <summary>
        /// Returns the namespace name of this name.
        /// </summary>
        /// <returns>The namespace of this name.</returns>
        internal static string S3Xf(this XAttribute _at)
        {
            return _at.Name.Namespace.NamespaceName;
        }

        /// <summary>
        /// Creates a sequence over the elements of the document.
        /// </summary>
        /// <returns>A new sequence of nodes.</returns>
        internal static IEnumerable<XNode> I3Xd(this XDocument _node)
        {
            // Wraps only the document's element children, so other top-level nodes such as
            // comments are left out.
            return new v3tg<XElement, XNode>(_node.Elements());
        }

        /// <summary>
        /// Gets an attribute with the specified name.
        /// </summary>
        /// <param name="c_attributes">The attributes in which we search the attribute with the specified name.</param>
        /// <param name="c_name">The name of the attribute to get.</param>
        /// <returns>The first attribute with the specified name or null, if the attribute was not found.</returns>
        internal static XAttribute D3XL(this IEnumerable<XAttribute> c_attributes, string c_name)
        {
            foreach (XAttribute attribute in c_attributes)
            {
                // The string is converted to an XName without a namespace, so only attributes with
                // no namespace can match.
                if (attribute.Name == c_name)  
                {
                    return attribute;
                }
            }  
            return null;
        }

        internal static TEnum[] p3Xy<TEnum>()
        {
            Type _type = typeof(TEnum);

            // Can't use type constraints on value types, so have to do check like this
            if (!_type.IsEnum)
            {
                throw new ArgumentException("Type '" + _type.Name + "' is not an enum");
            }

            List<TEnum> enumValueList = new List<TEnum>();
            // Only literal fields are taken, which skips the instance field that holds an enum's
            // value. The values come back in the order of the declared fields.
            foreach (FieldInfo fi in _type.GetFields().Where(fi => fi.IsLiteral))
            {
                object value = fi.GetValue(_type);
                enumValueList.Add((TEnum)value);
            }
            return enumValueList.ToArray();
        }
    }

  public static class c3XZ {
    [CanBeNull]
    public static keyK b3Xl<keyK>([Fxfb] this YxaD context, [Fxfb] XObject targetNode) {
      return context.G0ya<keyK>(context, targetNode);
    }
  }
  
  /// <summary>
  /// Represents a simple dictionary that delegates to an underlying map.
  /// </summary>
  public class M3Xo : V3BR<object, object> {
    private readonly u3YR<object, object> _wrapped = new u3YR<object, object>();
    
    /// <summary>
    /// Returns the entries in this dictionary.
    /// </summary>
    [Fxfb]
    public IEnumerable<KeyValuePair<object, object>> X3XQ => _wrapped.I3Yf;

    /// <summary>
    /// Removes all entries from this dictionary.
    /// </summary>
    public void U3X5() {
      _wrapped.v3YG();
    }

    /// <summary>
    /// Removes the entry with the specified key from this dictionary.
    /// </summary>
    /// <param name="key">The key.</param>
    public void y3X4([Fxfb] object key)
    {
      _wrapped.H3Yj(key);
    }

    /// <summary>
    /// Gets or sets the value that is associated with the specified key in this dictionary.
    /// </summary>
    /// <param name="key">The key of the value to get or set.</param>
    /// <returns>
    /// The value of the key/value pair that matches the key.
    /// </returns>
    public object this[[Fxfb] object key] {
      get {
        return _wrapped[key];
      }
      set {
        _wrapped[key] = value;
      }
    }
  }
}

#pragma warning restore IDE0051 // prevent "Remove unused private member" informational messages. Privat members might be used through reflection
#pragma warning restore IDE0060 // prevent "Remove unused parameter" informational messages. Unused parameters are provided by Visual Studio code completion for event handlers
