/*
 * Keeps, per syntax language, registries of numbered classification layers and adornment layers,
 * and returns the tagger a document holds for a layer. The first request for a layer number
 * creates a descriptor. The descriptor names the layer, computes its orderings against the layers
 * already known and registers a dynamic tagger provider with the language under a fresh key. Later
 * requests for that number reuse the descriptor, which looks up the tagger in the given properties
 * under that key and throws when none is there. Each registry is locked on its own list while a
 * descriptor is looked up or added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Utility;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Util;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
	public class SyntaxEditorLayerManager
	{
		private readonly IShellLocks myLocks;
		private readonly ISyntaxLanguage myLanguage;

		/// <summary>
		/// Both lists are sorted by layer number, and each tag kind has its own numbering, so the
		/// same number can exist in both.
		/// </summary>
		private readonly SortedList<int,LayerDescriptor<IClassificationTag>> myActiveClassificationLayers = new SortedList<int, LayerDescriptor<IClassificationTag>>();
		private readonly SortedList<int,LayerDescriptor<ICustomAdornmentTag>> myActiveAdornmentLayers = new SortedList<int, LayerDescriptor<ICustomAdornmentTag>>();

		public SyntaxEditorLayerManager([NotNull] IShellLocks locks, ISyntaxLanguage syntaxLanguage)
		{
			if (locks == null)
				throw new ArgumentNullException(nameof(locks));
			myLocks = locks;
			myLanguage = syntaxLanguage;
		}

		public IRangeableTagger<IClassificationTag> GetClassificationTaggerCollection(PropertyDictionary properties, int layer)
		{
			return GetClassificationLayerDescriptor(layer).GetTaggedLayer(properties);
		}

		public IRangeableTagger<ICustomAdornmentTag> GetAdornmentTaggerCollection(PropertyDictionary properties, int layer)
		{
			return GetAdornmentLayerDescriptor(layer).GetTaggedLayer(properties);
		}

		private LayerDescriptor<ICustomAdornmentTag> GetAdornmentLayerDescriptor(int layer)
		{
			lock (myActiveAdornmentLayers)
			{
				LayerDescriptor<ICustomAdornmentTag> descriptor;
				if (!myActiveAdornmentLayers.TryGetValue(layer, out descriptor))
				{
					var layerName = $"DotPeekCustomAdornmentLayer-{layer}";
					// Orderings see only layers that exist now. A later layer that lands between
					// two existing ones is ordered against them, but their own stored orderings
					// stay unchanged.
					var orderings = BuildOrderingsShort(myActiveAdornmentLayers, layer);
					// A fresh object becomes the provider key, so each layer gets its own service
					// registration and its own per-document tagger.
					descriptor = LayerDescriptor<ICustomAdornmentTag>.CreateLayer(myLanguage, layer, layerName, orderings, new object(), (name, orders, doc) =>new ActiproAdornmentTagger(name, orders, doc));
					myActiveAdornmentLayers.Add(layer, descriptor);
				}
				return descriptor;
			}
		}

		private LayerDescriptor<IClassificationTag> GetClassificationLayerDescriptor(int layer)
		{
			lock (myActiveClassificationLayers)
			{
				LayerDescriptor<IClassificationTag> descriptor;
				if (!myActiveClassificationLayers.TryGetValue(layer, out descriptor))
				{
					var layerName = $"DotPeekCustomClassificationLayer-{layer}";
					var orderings = BuildOrderingsShort(myActiveClassificationLayers, layer);
					descriptor = LayerDescriptor<IClassificationTag>.CreateLayer(myLanguage, layer, layerName, orderings, new object(), (name, orders, doc) =>new ActiproClassificationTagger(name, orders, doc));
					myActiveClassificationLayers.Add(layer, descriptor);
				}
				return descriptor;
			}
		}

		/// <summary>
		/// Orders a layer after every lower-numbered layer and before every higher-numbered one.
		/// </summary>
		private static IEnumerable<Ordering> BuildOrderingsFull<TTag>(SortedList<int, LayerDescriptor<TTag>> activeLayers, int layer) where TTag : class, ITag
		{
			foreach (var pair in activeLayers)
			{
				if(pair.Key < layer) yield return new Ordering(pair.Value.LayerName, OrderPlacement.After);
				if(layer < pair.Key) yield return new Ordering(pair.Value.LayerName, OrderPlacement.Before);
			}
		}

		/// <summary>
		/// Orders the layer against the Token layer and only its nearest lower and nearest higher
		/// neighbours. Example: with 1000 and 3000 known, layer 2500 goes after Token, after layer
		/// 1000's name and before layer 3000's name.
		/// </summary>
		private static IEnumerable<Ordering> BuildOrderingsShort<TTag>(SortedList<int, LayerDescriptor<TTag>> activeLayers, int layer) where TTag : class, ITag
		{
			LayerDescriptor<TTag> lesser = null;
			LayerDescriptor<TTag> greater = null;
			foreach (var keyValuePair in activeLayers)
			{
				if (lesser == null || lesser.Layer < keyValuePair.Key)
				{
					if(keyValuePair.Key < layer) lesser = keyValuePair.Value;
				}
				if (greater == null || greater.Layer > keyValuePair.Key)
				{
					if(layer < keyValuePair.Key) greater = keyValuePair.Value;
				}
			}

			// Layers numbered 2000 and up go after Token; lower numbers go before it.
			if (layer >= 2000)
			{
				yield return new Ordering("Token", OrderPlacement.After);
			} else {
				yield return new Ordering("Token", OrderPlacement.Before);
			}
			if (lesser != null) yield return new Ordering(lesser.LayerName, OrderPlacement.After);
			if (greater != null) yield return new Ordering(greater.LayerName, OrderPlacement.Before);
		}

		private class LayerDescriptor<TTag> where TTag : class, ITag
		{
			private readonly int myLayer;
			private readonly string myLayerName;
			private readonly IEnumerable<Ordering> myOrderings;
			private readonly object myProviderKey;

			public static LayerDescriptor<TTag> CreateLayer(ISyntaxLanguage language, int layer, string layerName, IEnumerable<Ordering> orderings, object providerKey, LayerCreator<TTag> creator)
			{
				return new LayerDescriptor<TTag>(language, layer, layerName, orderings, providerKey, creator);
			}


			private LayerDescriptor(ISyntaxLanguage language, int layer, string layerName, IEnumerable<Ordering> orderings, object providerKey, LayerCreator<TTag> creator)
			{
				myLayer = layer;
				myLayerName = layerName;
				myProviderKey = providerKey;
				// ToArray runs the lazy ordering sequence once, here inside the registry lock,
				// fixing it against the registry as it is at creation.
				if (orderings != null) myOrderings = orderings.ToArray();
				try
				{
					// The creator closes over this descriptor's name and orderings, so every
					// document's tagger for the layer gets the same values.
					language.RegisterService(
						providerKey,
						new ActiproDynamicTaggerProvider<TTag>(providerKey, doc => creator(myLayerName, myOrderings, doc)));
				}
				catch (MissingMethodException e)
				{
					// A MissingMethodException gets a listing of the language type, its runtime
					// version and its public methods, passed by its ToString to AddData under
					// "TypeInfo", before the original exception is rethrown.
					var typeInfo = new System.Text.StringBuilder();
					var type = language.GetType();
					typeInfo.AppendFormat("{0} {1}\n", type.AssemblyQualifiedName, type.Assembly.ImageRuntimeVersion);
					foreach (var typeMethod in type.GetMethods())
					{
						typeInfo.AppendFormat("\t{0} ({1})\n", typeMethod, typeMethod.DeclaringType.AssemblyQualifiedName);
					}
					e.AddData("TypeInfo", typeInfo.ToString);
					throw;
				}
			}

			public int Layer => myLayer;

			public string LayerName => myLayerName;

			public IRangeableTagger<TTag> GetTaggedLayer(PropertyDictionary properties)
			{
				IRangeableTagger<TTag> collection;
				// The entry must already exist, put there by the provider's GetOrCreateSingleton
				// with the same key when the document first asked for this layer's tagger.
				if (!properties.TryGetValue(myProviderKey, out collection))
				{
					throw new ApplicationException($"{typeof (TTag)} Tag's layer not found in actipro property dictionary");
				}
				return collection;
			}
		}

		/// <summary>
		/// Factory for one layer's tagger, given the layer name, its orderings and the document.
		/// </summary>
		private delegate ITagger<TTag> LayerCreator<TTag>(string layerName, IEnumerable<Ordering> orderings, ICodeDocument document) where TTag : ITag;
	}
}
