/*
 * Moves features from a local grid onto geographic coordinates. The grid is described by a
 * reference point, a local origin and a units-in-meters factor. These come either from the layer
 * settings options or from a key/value sidecar file, and both constructors end in Init, which
 * turns them into a translation row and a TransformModel. Transform takes each feature's first
 * coordinate, shifts it by the negated origin, scales it to meters, reprojects it and writes the
 * result back into the same geometry. Transforms decides which source applies and returns an empty
 * list when none applies or anything fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Gis;
using NetTopologySuite.Features;

namespace Core.Utils.Gis.Projections
{
    public class GridProjection : BaseProjection
    {
        /// <summary>
        /// The sidecar file sits in the same directory and is named after the data file without its
        /// extension, plus this suffix.
        /// </summary>
        public static readonly string GRID_FILE_EXTENSION = ".gridproj";

        private readonly ILayerIOSettings _settings;

        private double _grx;
        private double _gry;
        private double _grz;
        private double _glx;
        private double _gly;
        private double _glz;
        public double _units;

        private GeneralMatrix _translate;
        private GeneralMatrix _reference;
        private TransformModel _model;
        private FileInfo fileInfo;

        public GridProjection(ILayerIOSettings settings)
        {
            _settings = settings;
            _grx = Get(Constants.GRID_REFERENCE_X);
            _gry = Get(Constants.GRID_REFERENCE_Y);
            _grz = Get(Constants.GRID_REFERENCE_Z);
            _glx = Get(Constants.GRID_LOCAL_X);
            _gly = Get(Constants.GRID_LOCAL_Y);
            _glz = Get(Constants.GRID_LOCAL_Z);
            _units = Get(Constants.GRID_UNITS_IN_METERS);
            Init();
        }

        public GridProjection(FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;

            string[] lines = File.ReadAllLines(fileInfo.FullName);
            // key to value dictionary
            Dictionary<string, double> dict = new Dictionary<string, double>();
            // Each usable line is a key and a number separated by whitespace. Lines starting with
            // # are skipped, and so is any line that does not split into exactly two parts; for
            // example, a line with leading whitespace yields an empty first part and is skipped.
            foreach (string line in lines)
            {
                if (line.StartsWith("#")) continue;
                string[] parts = Regex.Split(line, @"\s+");
                if (parts.Count() != 2)
                    continue;

                // Numbers are parsed in the invariant culture, so decimals need a dot. A repeated
                // key makes Add throw, and a missing required key throws on the lookups below.
                dict.Add(parts[0], double.Parse(parts[1], CultureInfo.InvariantCulture));
            }

            _grx = (dict[Constants.GRID_REFERENCE_X]);
            _gry = (dict[Constants.GRID_REFERENCE_Y]);
            _grz = (dict[Constants.GRID_REFERENCE_Z]);
            _glx = (dict[Constants.GRID_LOCAL_X]);
            _gly = (dict[Constants.GRID_LOCAL_Y]);
            _glz = (dict[Constants.GRID_LOCAL_Z]);
            _units = (dict[Constants.GRID_UNITS_IN_METERS]);
            Init();
        }

        /// <summary>
        /// Must run only after all seven values are set. The reference row is ordered Y, X, Z,
        /// which matches Transform reading column 1 as X and column 0 as Y.
        /// </summary>
        public void Init()
        {
            _translate = new GeneralMatrix(new List<double> { -_glx, -_gly, -_glz }.ToArray(), 3).Transpose();
            _reference = new GeneralMatrix(new List<double> { _gry, _grx, _grz }.ToArray(), 3).Transpose();
            _model = new TransformModel(_reference);
        }
        
        public override IEnumerable<Feature> Transform(IEnumerable<Feature> features)
        {
            List<Feature> feats = features.ToList();
            GeneralMatrix target = new GeneralMatrix(features.Count(), 3);

            for (int i = 0; i != features.Count(); i++)
            {
                var f = feats[i];
                // Only the first coordinate of each geometry is used.
                var c = f.Geometry.Coordinate;
                target.SetElement(i, 0, c.X);
                target.SetElement(i, 1, c.Y);
                target.SetElement(i, 2, c.Z);
            }

            // The local origin is moved to zero first, and then _units scales grid units to
            // meters; with _units 0.5, a shifted value of 20 becomes 10.
            target.Translate(_translate);
            target.MultiplyEquals(_units);
            var newTarget = _model.ReProject(target);

            for (int i = 0; i != feats.Count; i++)
            {
                IGeometry geom = feats[i].Geometry;
                // Result columns come back with Y first, matching the reference order set in Init.
                geom.Coordinate.X = newTarget.A[i][1];
                geom.Coordinate.Y = newTarget.A[i][0];
                if (geom.Coordinate is global::NetTopologySuite.Geometries.CoordinateZ) geom.Coordinate.Z = newTarget.A[i][2];
            }
            return feats;
        }

        private double Get(string key)
        {
            return double.Parse(_settings.Options[key], CultureInfo.InvariantCulture);
        }

        public static IEnumerable<IProjectionTransform> Transforms(FileInfo f)
        {
            // Returns an empty list whatever the file holds.
            return new List<IProjectionTransform>();
        }

        public static IEnumerable<IProjectionTransform> Transforms(ILayerIOSettings settings)
        {
            if(settings == null)
                return new List<IProjectionTransform>();

            List<IProjectionTransform> transforms = new List<IProjectionTransform>();
            // Any exception, such as a bad number, a missing key or an unreadable file, discards
            // every transform found so far and yields an empty list.
            try
            {
                bool useGrid = false;
                if (settings.Options.ContainsKey(Constants.ConnectionString))
                {
                    var file = new FileInfo(settings.Options[Constants.ConnectionString]);
                    string gridProjFile = Path.GetFileNameWithoutExtension(file.FullName) + GRID_FILE_EXTENSION;
                    FileInfo grid = new FileInfo(Path.Combine(file.Directory.FullName, gridProjFile));
                    // A sidecar file takes precedence; the settings are consulted only when no
                    // such file exists.
                    if (useGrid = grid.Exists)
                    {
                        GridProjection gridProj = new GridProjection(grid);
                        transforms.Add(gridProj);
                    }
                }
                if (!useGrid && settings.Options.ContainsKey(Constants.IS_LOCAL_GRID))
                {
                    GridProjection gridProj = new GridProjection(settings);
                    transforms.Add(gridProj);
                }
            }
            catch (Exception) {
                // Fail silently
                return new List<IProjectionTransform>();
            }
            return transforms;
        }
    }
}
