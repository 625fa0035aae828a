/*
 * Turns a list of coloured model points into a visible, non-editable point layer, keeping the
 * model, camera position and camera direction lists as given. The constructor converts each model
 * point with rdnap2etrs and stores one NetTopologySuite point feature per successfully converted
 * point, with its coordinates, colour and a fresh GUID as attributes. The ILayer members give
 * fixed answers: no attribute definitions, no new features, features selectable, and Invalidate
 * and Selected do nothing.
 */
using System;
using NetTopologySuite.Features;

namespace Core.Layers.Types
{
    public class Model3DLayer :  Core.Layers.Interfaces.ILayer
    {
        #region Members
        //1. Layerchanged Event
        public event Core.Layers.Interfaces.LayerChangedDelegate LayerChangedEvent;
        //2.FeatureSelected Event
        public event Core.Layers.Interfaces.FeatureSelectedDelegate FeatureSelectedEvent;

        public System.Collections.Generic.List<Core.Utils.Types.ColorPoint> Model { get; set; }
        public System.Collections.Generic.List<Core.Utils.Types.ColorPoint> CameraPositions { get; set; }
        public System.Collections.Generic.List<Core.Utils.Types.ColorPoint> CameraDirections { get; set; }
        public int CurrentFrameIndex { get;set;}
        #endregion

        #region Constructors

        /// <summary>
        /// model must not be null because it is enumerated; the camera lists are only stored. Name
        /// is not set by this constructor.
        /// </summary>
        public Model3DLayer(System.Collections.Generic.List<Core.Utils.Types.ColorPoint> model, System.Collections.Generic.List<Core.Utils.Types.ColorPoint> cameraPositions, System.Collections.Generic.List<Core.Utils.Types.ColorPoint> cameraDirections)
        {
            this.Model = model;
            this.CameraPositions = cameraPositions;
            this.CameraDirections = cameraDirections;
            this.FeatureCollection = new Core.Layers.Interfaces.FeatureCollection();

            double latitude;
            double longtitude;
            double height;

            foreach (Core.Utils.Types.ColorPoint cp in model)
            {
                latitude = 0;
                longtitude = 0;
                height = 0;
                // A point whose conversion throws is dropped without any record, so the layer can
                // hold fewer features than model has points.
                try
                {
                Core.Utils.Gis.RDNAP2LatLonAlt.rdnap2etrs(cp.X, cp.Y, cp.Z, out latitude, out longtitude, out height);
                }
                catch(Exception)
                {
                    continue;
                }

                // X is longitude and Y latitude, while Z takes the input cp.Z rather than the
                // converted height; the same values go into the X, Y and Z attributes.
                IPoint g = new NetTopologySuite.Geometries.Point(longtitude, latitude, cp.Z);
                NetTopologySuite.Features.AttributesTable attribs = new NetTopologySuite.Features.AttributesTable();
                attribs.AddAttribute("Y", latitude);
                attribs.AddAttribute("X", longtitude);
                attribs.AddAttribute("Z", cp.Z);
                // The colour is stored both as a Color and as separate A, R, G and B channels, so
                // readers can use either form.
                attribs.AddAttribute("COLOR", System.Drawing.Color.FromArgb(cp.A, cp.R, cp.G, cp.B));
                attribs.AddAttribute("COLOR_A", cp.A);
                attribs.AddAttribute("COLOR_R", cp.R);
                attribs.AddAttribute("COLOR_G", cp.G);
                attribs.AddAttribute("COLOR_B", cp.B);
                // A new GUID per feature means that building the layer twice from the same model
                // gives different ids.
                attribs.AddAttribute("GUID", Guid.NewGuid().ToString());
                NetTopologySuite.Features.Feature f = new NetTopologySuite.Features.Feature(g, attribs);

                this.FeatureCollection.Features.Add(f);
            }

        }
        #endregion
        #region ILayer Members

        public string GeometryFieldName
        {
            get;
            private set;
        }
        public bool Hidden
        {
            get 
            {
                return false;
            }
        }
        /// <summary>
        /// Name of this layer
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// <see cref="NetTopologySuite.Features.FeatureCollection"/> of this <see cref="ILayer"/>.
        /// </summary>
        public Core.Layers.Interfaces.FeatureCollection FeatureCollection { get; set; }
        public bool AcceptsNewFeatures { get { return false; } }

        public void Invalidate(){}
        public void Selected(System.Collections.Generic.List<NetTopologySuite.Features.Feature> features){}
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Type>> AttributeDefinitions
        {
            // A fresh empty list on each read.
            get { return new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string,Type>>();
            }
        }

        public bool FeaturesSelectable
        {
            get { return true; }
        }
        #endregion
    }


}
