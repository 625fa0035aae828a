/*
 * Filters the features of an editable main layer by a spatial relation to features written in from
 * elsewhere. Each written feature goes to Operate, which tests every main-layer feature with
 * Predicate, adjusts the result with Filter and records matches in a shared list. Nothing in the
 * layer changes until Dispose, which calls UpdateLayer to keep or remove the recorded features
 * depending on the operation, then invalidates the layer. Init must run first, since Operate,
 * UpdateLayer and Dispose read the edit writer and the operation it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Readers;
using Core.Layers.IO.Scripts;
using Core.Layers.IO.Writers;
using GeoAPI.Geometries;
using GeoAPI.Operation.Buffer;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation;
using NetTopologySuite.Operation.Linemerge;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Operation.Polygonize;


namespace Core.Layers.Scripting.GIS
{

    public class GeoScript : ILayerScript, IFeatureWriter, IDisposable
    {
        /// <summary>
        /// Chooses both the geometry test in Predicate and whether UpdateLayer keeps or removes the
        /// matched features.
        /// </summary>
        public enum SetOperation
        {
            /* overlaps are NOT supported. 
            equals is an exact operation, i.e. no spatial tolerance. */
            DISJOINT,
            CONTAINS,
            WITHIN,
            INTERSECTS,
            EQUALS,
            NOTEQUALS,
        };

        public IFeatureReader Reader { get; private set; }
        public IFeatureWriter Writer { get; private set; }

        public override string ToString()
        {
            return "GeoScripting [" + ((GeoScriptSettings)Settings).Operation + "]";
        }

        private SetOperation _operation;
        /// <summary>
        /// Main-layer features matched so far. The list grows across Write calls, holds each
        /// feature at most once, and is applied to the layer only in UpdateLayer.
        /// </summary>
        private List<Feature> _predicateFeatures = new List<Feature>();

        /// <summary>
        /// Created in Init over the main layer; when it is null, Dispose skips the layer update.
        /// </summary>
        private EditFeatureWriter _editWriter;

        public ILayerScriptSettings Settings { get; private set; }


        /// <summary>
        /// Feeds each feature straight to Operate, so matches build up over several calls while the
        /// layer itself is left untouched here.
        /// </summary>
        public void Write(IEnumerable<Feature> features)
        {

            // this one handles a whole layer at once. 
            // we don't care about that. And, we don't want lags in the player!!!
            foreach (var f in features)
            {
                Operate(f);
            }
        }

        /// <summary>
        /// The getter always returns null and the setter ignores its value, so no progress handler
        /// is ever kept.
        /// </summary>
        public System.ComponentModel.ProgressChangedEventHandler ProgressChanged
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// As with ProgressChanged, assignments are discarded and null is returned.
        /// </summary>
        public EventHandler ScriptCompleted
        {
            get { return null; }
            set { }
        }

        public void Init(ILayerScriptSettings settings)
        {

            Settings = settings;


            // The main layer is cast with as, so a layer that is not an IEditLayer gives the
            // writer a null layer.
            _editWriter = new EditFeatureWriter(settings.MainLayer as IEditLayer);
            _editWriter.SetMergeType(EditFeatureWriter.MergeType.HOMOGENEOUS);
            _operation = ((GeoScriptSettings)Settings).Operation;

            // The script is its own writer, so features written to Writer end up in Operate.
            Writer = this;
            // Reader is built from the values of the additional layers.
            Reader = ReaderProvider.Get(settings.AdditionalLayers.Select(x => x.Value));
        }


        public GeoScript(ILayerScriptSettings settings)
        {
            Init(settings);
        }


        /// <summary>
        /// Always reports EPSG.UNKOWN.
        /// </summary>
        public EPSG Epsg { get { return EPSG.UNKOWN; } }



        #region IDisposable Members

        /// <summary>
        /// Applies the collected matches to the layer and then invalidates it; if Dispose is never
        /// called, the layer stays unchanged.
        /// </summary>
        public void Dispose()
        {
            if (_editWriter != null)
            {
                UpdateLayer();
                _editWriter.Layer.Invalidate();
                _editWriter.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Tests the relation chosen by _operation with lhs as the receiver. EQUALS and NOTEQUALS
        /// both return EqualsExact; for NOTEQUALS the equal features are collected and later
        /// removed by RemovePredicate.
        /// </summary>
        public bool Predicate(Feature lhs, Feature rhs)
        {

            // clone geometries to avoid changing the inputs. 
            IGeometry lhsG = (IGeometry)lhs.Geometry.Copy();
            IGeometry rhsG = (IGeometry)rhs.Geometry.Copy();

            // remove Z so that only x,y take part in the comparison.
            foreach (var c in lhsG.Coordinates.OfType<CoordinateZ>())
                c.Z = double.NaN;

            foreach (var c in rhsG.Coordinates.OfType<CoordinateZ>())
                c.Z = double.NaN;

            // now do operations
            switch (_operation)
            {

                case SetOperation.CONTAINS:
                    return lhsG.Contains(rhsG);

                case SetOperation.DISJOINT:
                    return lhsG.Disjoint(rhsG);

                case SetOperation.WITHIN:
                    return lhsG.Within(rhsG);

                case SetOperation.INTERSECTS:
                    return lhsG.Intersects(rhsG);

                case SetOperation.NOTEQUALS:
                    return lhsG.EqualsExact(rhsG);

                case SetOperation.EQUALS:
                    return lhsG.EqualsExact(rhsG);

                default: // error
                    return false;
            }
        }

        /// <summary>
        /// With two external features A and B, a layer feature matching both is recorded once, on
        /// A, and skipped for B.
        /// </summary>
        public void Operate(Feature externalF)
        {

            // find all that satisfy condition. 
            foreach (var activeFeature in _editWriter.Layer.FeatureCollection.Features)
            {

                // already added as from predicate? 
                if (_predicateFeatures.Contains(activeFeature))
                    continue;

                // apply predicate condition
                if (Filter(Predicate(activeFeature, externalF)))
                    _predicateFeatures.Add(activeFeature);
            }
        }

        /// <summary>
        /// Turns the raw predicate into a decision to record the feature. Only DISJOINT inverts it:
        /// the list then holds features that are not disjoint from some external feature, and
        /// UpdateLayer removes them, leaving those disjoint from all of them.
        /// </summary>
        public bool Filter(bool pred)
        {
            switch (_operation)
            {

                case SetOperation.CONTAINS:
                    return pred;

                case SetOperation.DISJOINT:
                    return !pred;

                case SetOperation.WITHIN:
                    return pred;

                case SetOperation.INTERSECTS:
                    return pred;

                case SetOperation.NOTEQUALS:
                    return pred;

                case SetOperation.EQUALS:
                    return pred;

                default: // error
                    return false;
            }
        }



        /// <summary>
        /// Keeps only the recorded features for CONTAINS, WITHIN, INTERSECTS and EQUALS, and
        /// removes the recorded ones for DISJOINT and NOTEQUALS. An unknown operation leaves the
        /// layer as it is. For example, with EQUALS and no matches, the layer ends empty.
        /// </summary>
        public void UpdateLayer()
        {
            // remove all not found in predicate. 
            switch (_operation)
            {

                case SetOperation.CONTAINS:
                    KeepPredicate();
                    break;

                case SetOperation.DISJOINT:
                    RemovePredicate();
                    break;

                case SetOperation.WITHIN:
                    KeepPredicate();
                    break;

                case SetOperation.INTERSECTS:
                    KeepPredicate();
                    break;

                case SetOperation.NOTEQUALS:
                    RemovePredicate();
                    break;

                case SetOperation.EQUALS:
                    KeepPredicate();
                    break;

                default: // error
                    break;
            }

        }

        public void RemovePredicate()
        {

            // Iterates over a ToList copy because the loop removes from the same feature
            // collection it walks.
            foreach (var activeFeature in _editWriter.Layer.FeatureCollection.Features.ToList())
            {
                if (_predicateFeatures.Contains(activeFeature))
                    _editWriter.Layer.FeatureCollection.Features.Remove(activeFeature);
            }
        }


        public void KeepPredicate()
        {

            foreach (var activeFeature in _editWriter.Layer.FeatureCollection.Features.ToList())
            {
                if (!_predicateFeatures.Contains(activeFeature))
                    _editWriter.Layer.FeatureCollection.Features.Remove(activeFeature);
            }
        }

        /// <summary>
        /// Empty, so attribute definitions passed to this writer are ignored.
        /// </summary>
        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<string, Type>> attributeDefinitions)
        {
           
        }


    }


}
