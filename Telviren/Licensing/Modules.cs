/*
 * Module name constants that HasModule compares against a license's module list, plus one
 * predefined list of names.
 */
using System.Collections.Generic;

namespace Telviren.Licensing
{
    public static class Modules
    {
        /// <summary>
        /// Values must match V2 component names or V1 module name attributes exactly, because
        /// HasModule compares case-sensitively.
        /// </summary>
        public const string ObneNexCore = "Telviren.MoviePlayer.Core";
        public const string ObneNexAnnotations = "Telviren.MoviePlayer.Annotations";
        public const string ObneNexIRTracker = "Telviren.MoviePlayer.IRTracker";
        public const string ObneNexIRColorImaging = "Telviren.MoviePlayer.IRColorImaging";
        public const string ObneNexStreetSmart = "Telviren.MoviePlayer.StreetSmart";
        public const string ObneNexLayerManager = "Telviren.MoviePlayer.LayerManager";
        public const string ObneNexInMeter = "Telviren.MoviePlayer.InMeter";
        public const string ObneNexRecorder = "Telviren.MoviePlayer.Recorder";
        public const string ObneNexHeightProfiler = "Telviren.MoviePlayer.HeightProfiler";
        public const string ObneNexImmersiveViewBuilder = "Telviren.MoviePlayer.ImmersiveViewBuilder";
        /// <summary>
        /// This and the next two constants share the core module's value, so any license granting
        /// Telviren.MoviePlayer.Core also passes checks for these features.
        /// </summary>
        public const string ObneNexSurfaceMeasurement = "Telviren.MoviePlayer.Core";
        public const string ObneNexOrthoProjection = "Telviren.MoviePlayer.Core";
        public const string ObneNexFeatureScreenCapture = "Telviren.MoviePlayer.Core";
        public const string ObneNexPgrPlayback = "Telviren.MoviePlayer.PGR";
        public const string ObneNexTravelPathDesigner = "Telviren.MoviePlayer.TravelPathDesigner";
        public const string ObneNexRecordingMerging = "Telviren.MoviePlayer.RecordingMerging";
        public const string ObneNexGridProjectioning = "Telviren.MoviePlayer.GridPrositioning";
        public const string ObneNexFrameFeed = "Telviren.MoviePlayer.FrameFeed";
        public const string ObneNexLineOfSight = "Telviren.MoviePlayer.LineOfSight";

        /// <summary>
        /// Holds 13 entries but 12 distinct names, since ObneNexCore is listed twice; Recorder,
        /// HeightProfiler, PgrPlayback and RecordingMerging are not in it.
        /// </summary>
        public static readonly IEnumerable<string> AllMoviePlayerModules =
            new List<string>
                {
                    ObneNexAnnotations,
                    ObneNexIRTracker,
                    ObneNexLayerManager,
                    ObneNexInMeter,
                    ObneNexIRColorImaging,
                    ObneNexStreetSmart,
                    ObneNexImmersiveViewBuilder,
                    ObneNexCore,
                    ObneNexCore,
                    ObneNexTravelPathDesigner,
                    ObneNexGridProjectioning,
                    ObneNexFrameFeed,
                    ObneNexLineOfSight
                };
    }
}
