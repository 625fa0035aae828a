/*
 * Defines an edit layer type with no state of its own beyond what the base constructor sets from
 * the name; LayerResolver maps it to FLIGHTPATHLAYER, its last type check before UNKNOWN.
 */
using System;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using GeoAPI.Geometries;
using NetTopologySuite.Features;

namespace Core.Layers.Types
{
    /// <summary>
    /// Always-visible layer type; only Commit is a no-op, and every editing operation throws
    /// NotImplementedException.
    /// </summary>
    public class FlightPathLayer :  AbstractEditLayer
    {
        /// <summary>
        /// The name matters for resolution: LayerResolver checks names such as "cursor layer"
        /// before types, so a FlightPathLayer with such a name resolves to that other type instead.
        /// </summary>
        public FlightPathLayer(string name) : base(name)
        {

        }

        /// <summary>
        /// Overridden so this layer always reports as not hidden.
        /// </summary>
        public override bool Hidden
        {
            get
            {
                // The getter ignores any base-class state, so the result never depends on how the
                // layer was set up.
                return false;
            }
        }

        public override void CancelEditFeature(IEditFeature editFeature)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// With an empty body, committing this layer succeeds, while Rollback on it throws.
        /// </summary>
        public override void Commit()
        {
            
        }

        public override void Delete(Feature feature)
        {
            throw new NotImplementedException();
        }

        public override IEditFeature Edit(Feature feature)
        {
            throw new NotImplementedException();
        }

        public override IEditFeature New(Core.Utils.Types.SerializebleGPSInfo gpsInfo)
        {
            throw new NotImplementedException();
        }

        public override IEditFeature New(IGeometry geometry)
        {
            throw new NotImplementedException();
        }

        public override void Rollback()
        {
            throw new NotImplementedException();
        }

        public override void SaveEditFeature(IEditFeature editFeature)
        {
            throw new NotImplementedException();
        }
    }
}
