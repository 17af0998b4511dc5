/*
 * Converts Tx8L label model parameters to nested string-keyed dictionaries and back again.
 * Serialization stores the name of the type of the parameter's D0L6 under "ModelName". It then
 * walks the properties that an fVP9 context reports, usually on a markup object produced by a YxLp
 * factory, and recurses into nested parameters, collections and Rxs3/G3Tq values. Composite models
 * follow their own path. Deserialization switches on the stored name, rebuilds the concrete model,
 * applies the optional "Model" dictionary to it and builds the parameter from the stored keys.
 * Each public entry point creates one fresh fVP9, which every recursive call then shares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;

namespace zxGs
{
  /// <summary>
  /// Provides static methods to serialize and deserialize an instance of an <see cref="ILabelModel"/> implementation
  /// that is either part of the library or derived from a library type.
  /// </summary>
  public static class LabelModelParameterSerializer
  {
    /// <summary>
    /// Provides an internal <see cref="IDictionary{K,V}"/> representation of the given <see cref="ILabelModel">label model parameter</see>
    /// which can be used with <see cref="DeserializeLabelModelParameter(Dictionary{string,object})"/>
    /// to create an equal <see cref="ILabelModelParameter"/> instance.
    /// </summary>
    /// <param name="parameter">The parameter to serialize.</param>
    /// <returns>A serialized representation of the parameter.</returns>
    [Fxfb]
    public static Dictionary<string, object> SerializeLabelModelParameter([Fxfb] Tx8L parameter)
    {
      // One fVP9 is created per call and passed through the whole recursive walk, so nested
      // parameters are handled with the same context.
      return SerializeLabelModelParameterInternal(parameter, new fVP9());
    }

    /// <summary>
    /// Internal helper that will be used for recursive serialization.
    /// This creates a dictionary holding the serialized parameter information.
    /// </summary>
    [Fxfb]
    private static Dictionary<string, object> SerializeLabelModelParameterInternal([Fxfb] Tx8L parameter, fVP9 context)
    {
      Dictionary<string, object> result = new Dictionary<string, object>();
      // The name comes from the runtime type of the parameter's D0L6 object, not from the type of
      // the parameter itself.
      Type parameterType = parameter.D0L6.GetType();

      //Determine the model name, but use the base class name for types derived from another label model
      string modelName;
      // Only the direct base type is checked. For a class whose direct base is an Rxs3 type, the
      // base's name is recorded, so the deserializer's switch sees a known name. A class two
      // levels down records the name of the intermediate class.
      if (parameterType.BaseType != null &&
          typeof(Rxs3).IsAssignableFrom(parameterType.BaseType))
      {
        modelName = parameterType.BaseType.Name;
      }
      else
      {
        modelName = parameterType.Name;
      }

      // This is written before the branch so that both paths emit it. Deserialization accepts it
      // under either "ModelName" or "modelName".
      result["ModelName"] = modelName;
        
      // Only the composite name gets special handling; every other name goes through the generic
      // property walk.
      switch (modelName)
      {
        default:
        {
          // Serialize receives the parameter itself and may swap it for the markup object from
          // GetAnchoredParameter before walking properties.
          Serialize(parameter, result, context);
          return result;
        }
        case "CompositeLabelModel":
        {
          SerializeCompositeLabelModelParameter(parameter, result, context);
          return result;
        }
      }
    }

    /// <summary>
    /// Serializes the properties of the given object into the given dictionary.
    /// </summary>
    private static void Serialize(object source, Dictionary<string, object> target, fVP9 context)
    {
      // When a factory exists and succeeds, its result replaces the source for the whole property
      // walk. The original source is used only when there is no factory or the factory throws.
      var anchoredParameter = GetAnchoredParameter(source, context);
      if (anchoredParameter != null)
      {
        source = anchoredParameter;
        // "Anchored" is written only for these two extension types; any other markup object adds
        // no flag. The FreeLabelModel case of deserialization reads this key.
        if (anchoredParameter is AnchoredLabelModelParameterExtension)
        {
          target["Anchored"] = true;
        }
        else if (anchoredParameter is FixedLabelModelParameterExtension)
        {
          target["Anchored"] = false;
        }
      }

      // The property list comes from context.tVPC for the current source object, which is the
      // markup object when one was obtained.
      foreach (var prop in context.tVPC(source))
      {
        var type = prop.Type;
        bool isCollection = false;
        // Properties failing Wx8D() are skipped outright, whatever their type.
        if (!prop.Wx8D())
        {
          continue;
        }

        // The assignment inside the condition runs only when wx8s() is false. For a property where
        // wx8s() is true, isCollection stays false even for a collection type, so its value goes
        // through the type checks below. A collection property is kept even when wx8s() is false.
        if (!prop.wx8s() && !(isCollection = IsCollectionType(type)))
        {
          continue;
        }

        var value = prop.ax8A(source);

        object serializedValue;
        if (isCollection)
        {
          // The list is assigned before filling, so a null or non-enumerable value still yields an
          // empty list rather than null.
          List<Dictionary<string, object>> l = new List<Dictionary<string, object>>();
          serializedValue = l;
          if (value is IEnumerable enumerable)
          {
            foreach (object v in enumerable)
            {
              Dictionary<string, object> dict;
              // Tx8L elements get a full dictionary including "ModelName"; any other element gets
              // a plain property dictionary without it.
              if (v is Tx8L parameter)
              {
                dict = SerializeLabelModelParameterInternal(parameter, context);
              }
              else
              {
                dict = new Dictionary<string, object>();
                Serialize(v, dict, context);
              }
              l.Add(dict);
            }
          }
        }
        else if (typeof(Rxs3).IsAssignableFrom(type))
        {
          // A nested Rxs3 value becomes a dictionary of its own properties with no "ModelName"
          // entry, which is the shape ApplyProperties consumes on the way back. A null value stays
          // null.
          if (value != null)
          {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            Serialize(value, dict, context);
            serializedValue = dict;
          }
          else
          {
            serializedValue = null;
          }
        }
        else if (typeof(Tx8L).IsAssignableFrom(type))
        {
          var model = value as Tx8L;
          // A nested Tx8L is serialized recursively with its own "ModelName"; a null value is kept
          // as null.
          serializedValue = model != null ? SerializeLabelModelParameterInternal(model, context) : null;
        }
        else if (typeof(jxy3).IsAssignableFrom(type))
        {
          // The value is cast to PointD and converted through PointConverter with the invariant
          // culture, so the stored form does not depend on the current culture. ParsePoint casts
          // the stored value to string when reading it back.
          serializedValue = SerializePointValue((PointD)value);
        }
        else if (typeof(InsetsD).IsAssignableFrom(type))
        {
          // The invariant culture is used here as well. ParseInsets is the counterpart used by
          // ApplyProperties for InsetsD properties.
          serializedValue = InsetsConverter.se((InsetsD)value, CultureInfo.InvariantCulture, null);
        }
        else if (typeof(G3Tq).IsAssignableFrom(type))
        {
          // G3Tq values are nested as property dictionaries in the same way as Rxs3 values.
          if (value != null)
          {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            Serialize(value, dict, context);
            serializedValue = dict;
          }
          else
          {
            serializedValue = null;
          }
        }
        else
        {
          // Any other value, such as numbers, bools and enums, is stored as the boxed object. The
          // deserializer often unboxes with direct casts, so the boxed type must match: a boxed
          // int 1 under a key read as (double) throws InvalidCastException.
          serializedValue = value;
        }

        // Keys are property names, so a second property with the same name would overwrite the
        // first.
        target[prop.Name] = serializedValue;
      }
    }

    /// <summary>
    /// The collection test is delegated to Property.Vx8X and is shared with other code in the
    /// assembly.
    /// </summary>
    internal static bool IsCollectionType(Type type) => zaldaNia.GraphML.Property.Vx8X(type);

    internal static object SerializePointValue(zaldaNia.Geometry.PointD point) => PointConverter.se(point, CultureInfo.InvariantCulture, null);

    /// <summary>
    /// Returns null when no factory is found for the source. Otherwise the factory's d0yd is called
    /// with a null first argument and the source.
    /// </summary>
    internal static MarkupExtension GetAnchoredParameter([Fxfb] object source, [Fxfb] fVP9 context)
    {
      var anchoredParameterFactory = GetAnchoredParameterFactory(source, context);
      if (anchoredParameterFactory == null)
      {
        return null;
      }

      // Any exception from the factory is swallowed and turned into null, so Serialize falls back
      // to walking the source's own properties.
      try
      {
        return anchoredParameterFactory.d0yd(null, source);
      }
      catch
      {
        return null;
      }
    }

    private static YxLp GetAnchoredParameterFactory(object source, fVP9 context)
    {
      // The source serves as its own factory when it is a YxLp; otherwise the factory is looked up
      // through context.sVPQ using the source's runtime type.
      return source as YxLp ?? context.sVPQ(source.GetType()).e();
    }

    /// <summary>
    /// Produces "Model" holding {"Parameters": list}, plus "Index" and "Parameter", which is the
    /// shape the composite case of deserialization expects.
    /// </summary>
    private static void SerializeCompositeLabelModelParameter(Tx8L parameter, Dictionary<string, object> target,
      fVP9 context)
    {
      // This path is chosen by name alone, so the cast expects D0L6 to be the composite model
      // type.
      var labelModelList = ((zaldaNia.Graph.LabelModels.CompositeLabelModel)(object)parameter.D0L6).LabelModels;
      var parameterExtension = (CompositeLabelModelParameterExtension)(object)GetAnchoredParameter(parameter, context);
      // s is the inner parameter that the composite parameter currently selects.
      var s = parameterExtension.Parameter;

      var parameters = new List<Dictionary<string, object>>();
      int index = 0;

      // The selected parameter is serialized once, and the same dictionary instance is used both
      // in the list and under "Parameter".
      var parameterDictionary = SerializeLabelModelParameterInternal(s, context);
      for (int i = 0; i < labelModelList.Count; i++)
      {
        var model = labelModelList[i];
        // The inner model that owns the selected parameter contributes that parameter and records
        // its position. Every other inner model contributes the parameter from its V0LJ().
        // Example: with three models and the selection on the second, Index is 1 and the list's
        // second entry is the Parameter dictionary. If no model matches, Index stays 0.
        if (s.D0L6 == model)
        {
          index = i;
          parameters.Add(parameterDictionary);
        }
        else
        {
          parameters.Add(SerializeLabelModelParameterInternal(model.V0LJ(), context));
        }
      }

      var result = new Dictionary<string, object>();
      // "Model" holds only the list of parameters; the deserializer rebuilds the inner models from
      // it in list order.
      target["Model"] = result;
      result["Parameters"] = parameters;
      target["Index"] = index;
      target["Parameter"] = parameterDictionary;
    }

    /// <summary>
    /// Converts a serialized representation of a <see cref="ILabelModelParameter"/> implementation to a fully featured
    /// <see cref="ILabelModelParameter"/> object instance.
    /// </summary>
    /// <param name="dict">The serialized representation of the <see cref="ILabelModelParameter"/>.</param>
    /// <returns>A fully featured <see cref="ILabelModelParameter"/> object instance.</returns>
    /// <exception cref="c3tD">Thrown if the given serialized parameter is incomplete, corrupt or not supported.</exception>
    [Fxfb]
    public static Tx8L DeserializeLabelModelParameter([Fxfb] Dictionary<string, object> dict)
    {
      // Like serialization, each public call gets its own fVP9 that the recursion shares.
      return DeserializeLabelModelParameterInternal(dict, new fVP9());
    }

    /// <summary>
    /// Internal helper that will be used for recursive deserialization.
    /// </summary>
    /// <param name="dict">The serialized representation of the <see cref="ILabelModelParameter"/>.</param>
    /// <param name="context">The context used to look up the properties.</param>
    /// <returns>A fully featured <see cref="ILabelModelParameter"/> object instance.</returns>
    /// <exception cref="c3tD">Thrown if the given serialized parameter is incomplete, corrupt or not supported.</exception>
    [Fxfb]
    private static Tx8L DeserializeLabelModelParameterInternal([Fxfb] Dictionary<string, object> dict, fVP9 context)
    {
      try
      {

        // A missing name or a non-string value makes GetValue throw c3tD, which the catch below
        // wraps again.
        string text = GetValue<string>(dict, "ModelName", "modelName");
        // "Model" is optional. GetDictionary gives null when the key is absent or holds something
        // other than a dictionary, and several cases then fall back to a shared predefined model.
        var modelDict = GetDictionary(dict, "Model");
        switch (text)
        {
            case "CompositeLabelModel":
            {
              var compositeLabelModel = new zaldaNia.Graph.LabelModels.CompositeLabelModel();
              var compositeLabelModelExtension = new zaldaNia.Markup.Common.CompositeLabelModelParameterExtension();
              compositeLabelModelExtension.Model = compositeLabelModel;
              // The selected parameter is decoded before the list so that it can be reused at its
              // index.
              compositeLabelModelExtension.Parameter = DeserializeLabelModelParameterInternal(GetValue<Dictionary<string, object>>(dict, "Parameter"), context);
              // "Index" must be a boxed int. A missing key throws KeyNotFoundException, which the
              // generic catch turns into c3tD.
              int index = (int)dict["Index"];
              // Without "Model", no inner models are added before the value is provided.
              if (modelDict == null)
              {
                return (Tx8L)compositeLabelModelExtension.ProvideValue(null);
              }

              List<Dictionary<string, object>> modelParameters = (List<Dictionary<string, object>>)modelDict["Parameters"];
              for (int i = 0; i < modelParameters.Count; i++)
              {
                // At the stored index, the already decoded selected parameter is reused instead of
                // decoding the list entry. This makes its D0L6 the same object that LabelModels
                // holds. Example: Index 1 with three entries decodes entries 0 and 2, reuses
                // Parameter for entry 1, and adds three models in list order.
                Tx8L parameter = i == index
                  ? compositeLabelModelExtension.Parameter
                  : DeserializeLabelModelParameterInternal(modelParameters[i], context);
                compositeLabelModel.LabelModels.Add(parameter.D0L6);
              }

              // ProvideValue runs only after every inner model has been added.
              return (Tx8L)compositeLabelModelExtension.ProvideValue(null);
            }
            case "ExteriorLabelModel":
              zaldaNia.Graph.LabelModels.ExteriorLabelModel exteriorLabelModel;
              // A fresh model is built only when "Model" is present. Otherwise the D0L6 of
              // ExteriorLabelModel.North is used as a shared model.
              if (modelDict != null)
              {
                exteriorLabelModel = new zaldaNia.Graph.LabelModels.ExteriorLabelModel();
                ApplyProperties(exteriorLabelModel, modelDict, context);
              }
              else
              {
                exteriorLabelModel = (zaldaNia.Graph.LabelModels.ExteriorLabelModel)(object)zaldaNia.Graph.LabelModels.ExteriorLabelModel.North.D0L6;
              }

              // "Position" is unboxed directly, so it must hold a boxed value of the enum or of
              // its underlying type.
              return exteriorLabelModel.CreateParameter((zaldaNia.Graph.LabelModels.ExteriorLabelModel.Position)dict["Position"]);
            case "GenericLabelModel":
            {
              zaldaNia.Markup.Common.GenericLabelModelExtension parameterExtension = new zaldaNia.Markup.Common.GenericLabelModelExtension();
              if (modelDict != null)
              {
                List<object> parameters = parameterExtension.Parameters;
                // The "Parameters" value must be an IEnumerable of dictionaries; the
                // List<Dictionary<string, object>> that Serialize writes qualifies.
                foreach (Dictionary<string, object> modelParameter in GetValue<IEnumerable<Dictionary<string, object>>>(modelDict, "Parameters"))
                {
                  // An entry carrying a model name is a complete parameter and is added as is. Any
                  // other entry is a pair with a required "Parameter" and an optional
                  // "Descriptor".
                  if (modelParameter.ContainsKey("ModelName") || modelParameter.ContainsKey("modelName"))
                  {
                    parameters.Add(DeserializeLabelModelParameterInternal(modelParameter, context));
                    continue;
                  }

                  Tx8L innerModelParameter = DeserializeLabelModelParameterInternal(GetValue<Dictionary<string, object>>(modelParameter, "Parameter"), context);
                  var descriptorDict = GetDictionary(modelParameter, "Descriptor");
                  zaldaNia.Graph.LabelModels.LabelCandidateDescriptor descriptor;
                  if (descriptorDict == null)
                  {
                    descriptor = null;
                  }
                  else
                  {
                    descriptor = new zaldaNia.Graph.LabelModels.LabelCandidateDescriptor();
                    ApplyProperties(descriptor, descriptorDict, context);
                  }

                  parameters.Add(new zaldaNia.Markup.Common.GenericLabelModelParameterPair()
                  {
                    Parameter = innerModelParameter,
                    Descriptor = descriptor
                  });
                }

                // "Default" is read only when "Model" exists and must be an int.
                parameterExtension.Default = GetInt(modelDict, "Default");
              }

              // The provided value is cast to CVHX, and EVHm picks the result using the stored
              // "Index".
              return (Tx8L)((CVHX)parameterExtension.ProvideValue(null)).EVHm((int)dict["Index"]);
            }
            case "EdgeSegmentLabelModel":
            {
              zaldaNia.Graph.LabelModels.EdgeSegmentLabelModel edgeSegmentLabelModel = new zaldaNia.Graph.LabelModels.EdgeSegmentLabelModel();
              // ApplyProperties returns at once for a null dictionary, so "Model" is optional in
              // this case too.
              ApplyProperties(edgeSegmentLabelModel, modelDict, context);
              // These are direct unboxing casts, so "SegmentRatio" must be a boxed double and
              // "SegmentIndex" a boxed int.
              double offsetRatio = (double)dict["SegmentRatio"];
              int segmentIndex = (int)dict["SegmentIndex"];
              zaldaNia.Graph.LabelModels.EdgeSides sideOfEdge = (zaldaNia.Graph.LabelModels.EdgeSides)dict["SideOfEdge"];
              // AtTarget and AtSource use the segment index; AtCenter uses only the ratio and
              // side. Any other value leaves through the break and ends in the final c3tD.
              switch ((zaldaNia.Graph.LabelModels.PlaceAlongEdge)dict["PlaceAlongEdge"])
              {
                case zaldaNia.Graph.LabelModels.PlaceAlongEdge.AtTarget:
                  return edgeSegmentLabelModel.EV2m(segmentIndex, offsetRatio, sideOfEdge);
                case zaldaNia.Graph.LabelModels.PlaceAlongEdge.AtSource:
                  return edgeSegmentLabelModel.KV2D(segmentIndex, offsetRatio, sideOfEdge);
                case zaldaNia.Graph.LabelModels.PlaceAlongEdge.AtCenter:
                  return edgeSegmentLabelModel.uV2s(offsetRatio, sideOfEdge);
              }

              break;
            }
            case "EdgePathLabelModel":
            {
              zaldaNia.Graph.LabelModels.EdgePathLabelModel edgePathLabelModel = new zaldaNia.Graph.LabelModels.EdgePathLabelModel();
              ApplyProperties(edgePathLabelModel, modelDict, context);
              double offsetRatio = (double)dict["SegmentRatio"];
              zaldaNia.Graph.LabelModels.EdgeSides sideOfEdge = (zaldaNia.Graph.LabelModels.EdgeSides)dict["SideOfEdge"];
              return edgePathLabelModel.QVvn(offsetRatio, sideOfEdge);
            }
            case "BezierEdgeSegmentLabelModel":
            {
              zaldaNia.Graph.LabelModels.BezierEdgeSegmentLabelModel bezierEdgeSegmentLabelModel = new zaldaNia.Graph.LabelModels.BezierEdgeSegmentLabelModel();
              ApplyProperties(bezierEdgeSegmentLabelModel, modelDict, context);
              // The GetValue helpers report a c3tD naming the key when it is missing or has the
              // wrong type, whereas direct indexing fails with a generic exception.
              double offsetRatio = GetDouble(dict, "SegmentRatio");
              int segmentIndex = GetInt(dict, "SegmentIndex");
              double distance = GetDouble(dict, "Distance");
              var placeAlongEdge = GetValue<zaldaNia.Graph.LabelModels.PlaceAlongEdge>(dict, "PlaceAlongEdge");

              // Only AtSource selects yVv2; every other value, AtCenter included, goes to JVvH.
              if (placeAlongEdge == zaldaNia.Graph.LabelModels.PlaceAlongEdge.AtSource)
              {
                return bezierEdgeSegmentLabelModel.yVv2(segmentIndex, offsetRatio, distance);
              }

              return bezierEdgeSegmentLabelModel.JVvH(segmentIndex, offsetRatio, distance);
            }
            case "BezierEdgePathLabelModel":
            {
              zaldaNia.Graph.LabelModels.BezierEdgePathLabelModel model = new zaldaNia.Graph.LabelModels.BezierEdgePathLabelModel();
              ApplyProperties(model, modelDict, context);

              var ratio = GetDouble(dict, "Ratio");
              var distance = GetDouble(dict, "Distance");
              var absolute = GetBool(dict, "Absolute");

              return model.CVvr(ratio, distance, absolute);
            }
            case "SmartEdgeLabelModel":
            {
              zaldaNia.Graph.LabelModels.SmartEdgeLabelModel smartEdgeLabelModel =
                new zaldaNia.Graph.LabelModels.SmartEdgeLabelModel();
              ApplyProperties(smartEdgeLabelModel, modelDict, context);

              var segmentRatio = GetDouble(dict, "SegmentRatio");
              var segmentIndex = GetInt(dict, "SegmentIndex");
              var distance = GetDouble(dict, "Distance");
              var location = GetValue<SliderParameterLocation>(dict, "Location");

              // FromSource selects MVJ2 and any other location selects MVJH. Both take distance
              // before ratio, an order unlike the one in which the values are read.
              if (location == SliderParameterLocation.FromSource)
              {
                return smartEdgeLabelModel.MVJ2(segmentIndex, distance, segmentRatio);
              }

              return smartEdgeLabelModel.MVJH(segmentIndex, distance, segmentRatio);
            }
            case "FreeLabelModel":
            {
              // "Anchored" must be present as a bool. It comes from Serialize's check for the two
              // extension types and selects between p3OW and z3qu.
              if ((bool)dict["Anchored"])
              {
                var anchorLocation = ParsePoint(dict["AnchorLocation"]);
                return zaldaNia.Graph.LabelModels.FreeLabelModel.Instance.p3OW(anchorLocation, (double)dict["Angle"]);
              }

              var offset = ParsePoint(dict["AnchorLocation"]);
              return zaldaNia.Graph.LabelModels.FreeLabelModel.Instance.z3qu(offset, (double)dict["Angle"]);
            }
            case "FreeNodeLabelModel":
            {
              // ParsePoint casts each value to string first, so a non-string value throws
              // InvalidCastException, which is rewrapped as c3tD.
              var layoutRatio = ParsePoint(dict["LayoutRatio"]);
              var layoutOffset = ParsePoint(dict["LayoutOffset"]);
              var labelRatio = ParsePoint(dict["LabelRatio"]);
              var labelOffset = ParsePoint(dict["LabelOffset"]);
              var angle = (double)dict["Angle"];

              return zaldaNia.Graph.LabelModels.FreeNodeLabelModel.Instance.JVHI(
                layoutRatio, 
                layoutOffset, 
                labelRatio, 
                labelOffset, 
                angle);
            }
            case "FreeEdgeLabelModel":
            {
              zaldaNia.Graph.LabelModels.FreeEdgeLabelModel instance;
              // A fresh model is built only when "Model" is present; otherwise the shared
              // FreeEdgeLabelModel.Instance is used.
              if (modelDict != null)
              {
                instance = new zaldaNia.Graph.LabelModels.FreeEdgeLabelModel();
                ApplyProperties(instance, modelDict, context);
              }
              else
              {
                instance = zaldaNia.Graph.LabelModels.FreeEdgeLabelModel.Instance;
              }

              var ratio = (double)dict["Ratio"];
              var distance = (double)dict["Distance"];
              var angle = (double)dict["Angle"];

              return instance.qVHZ(ratio, distance, angle);
            }
            case "FreePortLabelModel":
            {
              // All three points are stored as strings and parsed with the invariant culture.
              var locationOffset = ParsePoint(dict["LocationOffset"]);
              var labelRatio = ParsePoint(dict["LabelRatio"]);
              var labelOffset = ParsePoint(dict["LabelOffset"]);
              var angle = (double)dict["Angle"];

              return zaldaNia.Graph.LabelModels.FreePortLabelModel.Instance.aVHA(
                locationOffset,
                labelRatio,
                labelOffset, 
                angle);
            }
            case "InteriorLabelModel":
            {
              zaldaNia.Graph.LabelModels.InteriorLabelModel labelModel;
              // The fallback takes the model behind InteriorLabelModel.North, so parameters
              // decoded without "Model" share that instance.
              if (modelDict != null)
              {
                labelModel = new zaldaNia.Graph.LabelModels.InteriorLabelModel();
                ApplyProperties(labelModel, modelDict, context);
              }
              else
              {
                labelModel = (zaldaNia.Graph.LabelModels.InteriorLabelModel)(object)zaldaNia.Graph.LabelModels.InteriorLabelModel.North.D0L6;
              }
              return labelModel.CreateParameter((zaldaNia.Graph.LabelModels.InteriorLabelModel.Position)dict["Position"]);
            }
            case "InteriorStretchLabelModel":
            {
              zaldaNia.Graph.LabelModels.InteriorStretchLabelModel labelModel;
              // The fallback mirrors the interior case, using the model behind
              // InteriorStretchLabelModel.North.
              if (modelDict != null)
              {
                labelModel = new zaldaNia.Graph.LabelModels.InteriorStretchLabelModel();
                ApplyProperties(labelModel, modelDict, context);
              }
              else
              {
                labelModel = (zaldaNia.Graph.LabelModels.InteriorStretchLabelModel)(object)zaldaNia.Graph.LabelModels.InteriorStretchLabelModel.North.D0L6;
              }

              return labelModel.CreateParameter((zaldaNia.Graph.LabelModels.InteriorStretchLabelModel.Position)dict["Position"]);
            }
            case "InsideOutsidePortLabelModel":
            {
              var insideOutsidePortLabelModel = new zaldaNia.Graph.LabelModels.InsideOutsidePortLabelModel();
              ApplyProperties(insideOutsidePortLabelModel, modelDict, context);
              // "Outside" must be a boxed bool: true selects TVJ0 and false selects hVJe.
              if ((bool)dict["Outside"])
              {
                return insideOutsidePortLabelModel.TVJ0();
              }

              return insideOutsidePortLabelModel.hVJe();
            }
            case "NinePositionsEdgeLabelModel":
            {
              zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel labelModel;
              // Without "Model", the model behind CenterCentered is used; the position is read
              // through GetValue, so a wrong type yields a named c3tD.
              if (modelDict != null)
              {
                labelModel = new zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel();
                ApplyProperties(labelModel, modelDict, context);
              }
              else
              {
                labelModel = (zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel)(object)zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.CenterCentered.D0L6;
              }

              return labelModel.CreateParameter(GetValue<zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.Position>(dict, "Position"));
            }
            case "SandwichLabelModel":
            {
              zaldaNia.Graph.LabelModels.SandwichLabelModel labelModel;
              if (modelDict != null)
              {
                labelModel = new zaldaNia.Graph.LabelModels.SandwichLabelModel();
                ApplyProperties(labelModel, modelDict, context);
              }
              else
              {
                labelModel = (zaldaNia.Graph.LabelModels.SandwichLabelModel)(object)zaldaNia.Graph.LabelModels.SandwichLabelModel.North.D0L6;
              }
              // The position is unboxed as ExteriorLabelModel.Position. Zero selects b0Hm, and any
              // other value selects j0Hs.
              var position = (zaldaNia.Graph.LabelModels.ExteriorLabelModel.Position)dict["Position"];
              if (position == 0)
              {
                return labelModel.b0Hm();
              }

              return labelModel.j0Hs();
            }
            case "StretchStripeLabelModel":
            {
              zaldaNia.Graph.LabelModels.StretchStripeLabelModel labelModel;
              // The fallback uses the model behind StretchStripeLabelModel.North when no "Model"
              // dictionary exists.
              if (modelDict != null)
              {
                labelModel = new zaldaNia.Graph.LabelModels.StretchStripeLabelModel();
                ApplyProperties(labelModel, modelDict, context);
              }
              else
              {
                labelModel = (zaldaNia.Graph.LabelModels.StretchStripeLabelModel)(object)
                  zaldaNia.Graph.LabelModels.StretchStripeLabelModel.North.D0L6;
              }

              return labelModel.CreateParameter(GetValue<zaldaNia.Graph.LabelModels.StretchStripeLabelModel.Position>(dict, "Position"));
            }
            case "StripeLabelModel":
            {
              zaldaNia.Graph.LabelModels.StripeLabelModel labelModel;
              // The fallback uses the model behind StripeLabelModel.North when no "Model"
              // dictionary exists.
              if (modelDict != null)
              {
                labelModel = new zaldaNia.Graph.LabelModels.StripeLabelModel();
                ApplyProperties(labelModel, modelDict, context);
              }
              else
              {
                labelModel = (zaldaNia.Graph.LabelModels.StripeLabelModel)(object)zaldaNia.Graph.LabelModels.StripeLabelModel.North.D0L6;
              }

              return labelModel.CreateParameter(GetValue<zaldaNia.Graph.LabelModels.StripeLabelModel.Position>(dict, "Position"));
            }
            case "GroupNodeLabelModel":
            {
              var instance = new zaldaNia.Graph.LabelModels.GroupNodeLabelModel();
              ApplyProperties(instance, modelDict, context);

              // "PlaceOnTab" must be a boxed bool: true selects V0LJ and false selects L3Ti.
              if ((bool)dict["PlaceOnTab"])
              {
                return instance.V0LJ();
              }

              return instance.L3Ti();
            }
            case "DescriptorWrapperLabelModel":
            {
              var model = new zaldaNia.Graph.LabelModels.DescriptorWrapperLabelModel();

              // A descriptor is set only when "Model" exists and its "Descriptor" entry is a
              // dictionary.
              var descriptorDictionary = modelDict != null ? GetDictionary(modelDict, "Descriptor") : null;
              var descriptorDictionaryValue = descriptorDictionary;
              if (descriptorDictionaryValue != null)
              {
                var descriptor = new zaldaNia.Graph.LabelModels.LabelCandidateDescriptor();
                ApplyProperties(descriptor, descriptorDictionaryValue, context);

                model.Descriptor = descriptor;
              }

              var innerParameterDictionary = GetValue<Dictionary<string, object>>(dict, "Parameter");

              Tx8L innerParameter = DeserializeLabelModelParameterInternal(innerParameterDictionary, context);
              // Only the inner parameter's D0L6 is kept as InnerModel. The returned value comes
              // from the wrapper's own V0LJ, not from the inner parameter.
              model.InnerModel = innerParameter.D0L6;

              return model.V0LJ();
            }
            case "NodeLabelModelStripeLabelModelAdapter":
            {
              // "WrappedParameter" is required, and the parameter decoded from it is passed to the
              // adapter's shared instance.
              var labelModelDict = GetValue<Dictionary<string, object>>(dict, "WrappedParameter");
              Tx8L innerModelParameter = DeserializeLabelModelParameterInternal(labelModelDict, context);

              return zaldaNia.Graph.LabelModels.NodeLabelModelStripeLabelModelAdapter.Instance.EVJ4(innerModelParameter);
            }
        }
      }
      catch (c3tD ex)
      {
        // Each recursion level rewraps a c3tD and keeps its message, so messages accumulate. A
        // failure two parameters deep reaches the caller with the prefix repeated once per level.
        throw new c3tD(
          "Parameter could not be deserialized. " + ex.Message + " Only library types are supported.", ex);
      }
      catch (Exception ex)
      {
        // Other exceptions, such as casts or missing keys, are wrapped without their message; the
        // original remains available as the inner exception.
        throw new c3tD(
          "Parameter could not be deserialized. Only library types are supported.", ex);
      }

      // This is reached when the name matches no case, or when a case leaves the switch without
      // returning.
      throw new c3tD(
        "Parameter could not be deserialized. Only library types are supported.");
    }

    /// <summary>
    /// The alternative key is consulted only when the primary key is missing. The type test does
    /// not convert, so a stored int 1 requested as double throws "wrong type". A stored null also
    /// fails the test and throws.
    /// </summary>
    internal static T GetValue<T>(Dictionary<string, object> dict, string key, string alternativeKey = null)
    {
      if (!dict.TryGetValue(key, out var value) &&
          (alternativeKey == null || !dict.TryGetValue(alternativeKey, out value)))
      {
        throw new c3tD("Key not found: " + key);
      }

      if (value is T val)
      {
        return val;
      }

      throw new c3tD("Value " + key + " has the wrong type.");
    }

    internal static bool GetBool(Dictionary<string, object> dict, string key)
    {
      return GetValue<bool>(dict, key);
    }

    internal static double GetDouble(Dictionary<string, object> dict, string key)
    {
      return GetValue<double>(dict, key);
    }

    internal static int GetInt(Dictionary<string, object> dict, string key)
    {
      return GetValue<int>(dict, key);
    }

    /// <summary>
    /// Returns null both for a missing key and for a value of any other type, so a malformed entry
    /// is treated as absent.
    /// </summary>
    internal static Dictionary<string, object> GetDictionary(Dictionary<string, object> dict, string key)
    {
      if (!dict.TryGetValue(key, out var value))
      {
        return null;
      }

      return value as Dictionary<string, object>;
    }

    internal static zaldaNia.Geometry.PointD ParsePoint(object value) => PointConverter.sc((string)value, CultureInfo.InvariantCulture, null);

    private static zaldaNia.Geometry.InsetsD ParseInsets(object value)
    {
      return InsetsConverter.sc((string)value, CultureInfo.InvariantCulture, null);
    }

    /// <summary>
    /// A null dictionary is a no-op. Keys for which context.QVPO finds no property are skipped
    /// silently, so unknown or extra entries do not fail.
    /// </summary>
    internal static void ApplyProperties(object target, Dictionary<string, object> values, fVP9 context)
    {
      if (values == null)
      {
        return;
      }

      foreach (var item in values)
      {
        var prop = context.QVPO(target, item.Key);

        if (prop == null)
        {
          continue;
        }

        // InsetsD and PointD properties are parsed from their stored string form, which mirrors
        // the conversions in Serialize.
        if (typeof(InsetsD).IsAssignableFrom(prop.Type))
        {
          prop.Yx8T(target, ParseInsets(item.Value));
          continue;
        }

        if (typeof(PointD).IsAssignableFrom(prop.Type))
        {
          prop.Yx8T(target, ParsePoint(item.Value));
          continue;
        }

        // Every other value is assigned exactly as stored, without conversion.
        prop.Yx8T(target, item.Value);
      }
    }

    /// <summary>
    /// Both converters are shared static instances used for writing and reading, always with the
    /// invariant culture.
    /// </summary>
    private static readonly sxlN PointConverter = new sxlN();
    private static readonly Nx50 InsetsConverter = new Nx50();
  }
}
