/*
 * Decorator that forwards every write to an inner Xxa2 and inserts a key along the way. Built with
 * a string, it adds the key as an attribute on the first element opened. Built with a type and
 * value, it writes a separate key element through r3Dk.A3DT inside the root. The fields first,
 * depth and typePending record how far writing has got and decide where the insertion happens.
 * Text, raw content or a non-element document written before any element is wrapped in a reference
 * element, so the key has an element to sit on.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace zxGs {
  /// <summary>
  /// Wraps another writer and attaches a key to the first written element,
  /// either as an attribute or, for typed values, as a nested key element.
  /// </summary>
	internal sealed class KeyAttachingWriter : Xxa2 {
    private readonly string keyName = "Key";
    private readonly string markupNamespace = "http://xml.graphvendor.example/xml/jalsatro-common/markup/3.0";
    private readonly string referenceName = "GraphMLReference";
    private readonly string commonNamespace = "http://xml.graphvendor.example/xml/jalsatro-common/3.0";

    private readonly Xxa2 inner;
    private readonly string key;
    private object value;
    private readonly exai context;

    private System.Type type;
    /// <summary>
    /// Count of elements opened through this wrapper and not yet closed; WriteKeyElement writes on
    /// the inner writer and leaves it unchanged.
    /// </summary>
    private int depth;
    /// <summary>
    /// Typed mode only: stays true until the key element has been placed, either before the root's
    /// first child or just before the root closes.
    /// </summary>
    private bool typePending;
    private bool first;

    public KeyAttachingWriter(Xxa2 inner, string key) {
			this.inner = inner;
			this.key = key;
			first = true;
		}

    public KeyAttachingWriter(Xxa2 inner, System.Type type, object value, exai context) {
			this.inner = inner;
			this.type = type;
			this.value = value;
			this.context = context;
			typePending = true;
			first = true;
		}

    public Xxa2 R0yw(string text) {
			inner.R0yw(text);
			return this;
		}

    public void y0yx() {
      inner.y0yx();
    }

    public Xxa2 N0y3(string prefix, string localName, string namespaceUri) {
      depth++;
      // Example: opening the root gives depth 1 and writes nothing extra; opening its first child
      // gives depth 2, so the key element is written inside the root just before that child.
      if (typePending && depth == 2) {
        typePending = false;
        if (type != null) {
          WriteKeyElement();
        }
      }
      inner.N0y3(prefix, localName, namespaceUri);
      // The attribute is written after the inner open so that it lands on the element just
      // started.
      if (first) {
        if (type == null) {
          WriteKeyAttribute();
        }
        first = false;
      }
      return this;
    }

    /// <summary>
    /// This overload never writes the key element; it only writes the attribute in string mode.
    /// </summary>
    public Xxa2 N0y3(string localName, string namespaceUri) {
      inner.N0y3(localName, namespaceUri);
      depth++;
      if (first) {
        first = false;
        if (type == null) {
          WriteKeyAttribute();
        }
      }
      return this;
    }

    public Xxa2 K0yV(string prefix, string localName, string namespaceUri, string value) {
      inner.K0yV(prefix, localName, namespaceUri, value);
      return this;
    }

    public Xxa2 H0yg(XDocument document) {
      if (a3pt.p3Xj(document) == 0) {
        first = false;
        return this;
      }
      if (first) {
        IEnumerable<XNode> nodes = a3pt.I3Xd(document);
        bool notElement = !(a3pt.s3Xc(nodes).NodeType == System.Xml.XmlNodeType.Element);
        if (a3pt.p3Xj(document) == 0 || notElement) {
          inner.N0y3(this.referenceName, commonNamespace);
          if (type == null) {
            WriteKeyAttribute();
          } else {
            WriteKeyElement();
          }
          inner.H0yg(document);
          inner.Y0ye();
        } else {
          // The first element itself takes the key attribute; its namespace declarations are
          // registered with Q0yb before O0Lt is asked for the markup namespace prefix.
          XElement element = (XElement) a3pt.s3Xc(nodes);
          //mark xmlns attributes in scope at current content
          Q0yb.o0Lz();
          foreach (XAttribute attribute in element.Attributes()) {
            if (a3pt.T3Xg(attribute) == "xmlns" && a3pt.E3XV(attribute) == string.Empty) {
              Q0yb.W0yP(attribute.Value, string.Empty);
            } else if ((XNamespace) a3pt.S3Xf(attribute) == XNamespace.Xmlns) {
              Q0yb.W0yP(attribute.Value, attribute.Name.LocalName);
            }
          }
          if (type == null) {
            string prefix = Q0yb.O0Lt(markupNamespace);
            XAttribute keyAttribute = a3pt.C3XP(a3pt.J3XW(element), prefix, keyName, markupNamespace);
            keyAttribute.Value = EscapeKey(key);
            a3pt.u3Xw(element, keyAttribute);
            Q0yb.r0yW();
            inner.H0yg(document);
            // Removing the attribute after the write leaves the caller's document as it was.
            keyAttribute.Remove();
          } else {
            xVEy.IVEZ(document, this);
          }
        }
        first = false;
      } else {
        // A later document written at the root level places the still pending key element ahead of
        // itself.
        if (depth == 1 && typePending) {
          if (type != null) {
            WriteKeyElement();
          }
          typePending = false;
        }
        inner.H0yg(document);
      }
      return this;
    }

    public Xxa2 V0yS(string target, string data) {
      inner.V0yS(target, data);
      return this;
    }

    public Xxa2 x0y0(string text) {
      if (first) {
        inner.N0y3(referenceName, commonNamespace);
        if (type == null) WriteKeyAttribute();
        else WriteKeyElement();
        inner.x0y0(text);
        inner.Y0ye();
        first = false;
      } else
        inner.x0y0(text);
      return this;
    }

    public Xxa2 Y0ye() {
      depth--;
      // A root closed without any child element gets the key element just before its end tag,
      // because the inner root is still open at this point.
      if (depth == 0 && typePending && type != null) {
        WriteKeyElement();
        typePending = false;
      }
      inner.Y0ye();
      return this;
    }

    public Xxa2 e0yM() {
      inner.e0yM();
      return this;
    }

    public void e0yB() {
      inner.e0yB();
    }

    private static string EscapeKey(string text) {
      // A key starting with a brace gets a "{}" prefix, e.g. "{x}" becomes "{}{x}"; other keys
      // pass through unchanged.
      return text.StartsWith("{") ? "{}" + text : text;
    }

		public xxav Q0yb {
			get { return this.inner.Q0yb; }
		}

    public Xxa2 C0yG(string content) {
      if (first) {
        inner.N0y3(referenceName, commonNamespace);
        if (type == null) WriteKeyAttribute();
        else WriteKeyElement();
        inner.C0yG(content);
        inner.Y0ye();
        first = false;
      } else
        inner.C0yG(content);
      return this;
    }

    private void WriteKeyElement() {
      inner.N0y3(this.keyName, this.markupNamespace);
      r3Dk.A3DT(this.context, this.value, this.type);
      inner.Y0ye();
    }

    private Xxa2 WriteKeyAttribute() {
			return this.inner.K0yV(null, this.keyName, this.markupNamespace, EscapeKey(this.key));
		}
  }
}
