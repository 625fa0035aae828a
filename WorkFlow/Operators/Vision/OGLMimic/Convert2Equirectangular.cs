using System;
using System.Collections.Generic;
using System.Linq;
using Core.Models.Types;
using Core.Utils.Types;
using Vertex = Core.Utils.Types.Vertex;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;

namespace WorkFlow.Operators.Vision.OGLMimic
{
    /// <summary>
    /// Draws the camera images of a frame into one equirectangular panorama, the way the OpenGL
    /// view draws them: every camera window's mesh quad is put on the sphere and filled with its
    /// part of the image of the camera whose stream index it carries. The panorama is a BGR image
    /// of the configured width and height (keys "width" and "height", 2048 x 1024 by default).
    /// </summary>
    public class Convert2Equirectangular : BaseOperator, IHasCameraServerConfiguration, IHasDictionary, IOperatorModifiable
    {
        private CameraServerConfiguration _configuration;
        private int _width = 2048;
        private int _height = 1024;
        private LordeTec _panorama;

        public override void Init(IPacket p)
        {
            if (p == null)
                return;
            // Without a camera configuration nothing can be drawn, so the images are let go.
            if (_configuration == null || !"List<Pair<int, LordeTec>>".Equals(p.DataType()) || p.Data() == null)
            {
                p.Release();
                return;
            }
            PacketList.Add(p);
            Ready();
        }

        public override void Work()
        {
            var images = (PacketList.Last().Data() as List<Pair<int, LordeTec>>)
                .Where(pair => pair.second != null && pair.second.Data != null)
                .GroupBy(pair => pair.first).ToDictionary(g => g.Key, g => g.Last().second);
            _panorama = new LordeTec { Width = _width, Height = _height, Stride = _width * 3, BytesPerChannel = 1, Format = LordeTecFormat.Bgr, Data = new byte[_width * 3 * _height] };

            foreach (var window in _configuration.CameraServers.Where(cs => cs.CameraWindowConfiguration != null).SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows))
            {
                LordeTec image;
                if (window.Mesh == null || !images.TryGetValue(window.StreamIndex, out image))
                    continue;
                // The mesh is a list of quads, each drawn as two triangles.
                for (int q = 0; q + 3 < window.Mesh.Count; q += 4)
                {
                    DrawTriangle(image, window.Mesh[q], window.Mesh[q + 1], window.Mesh[q + 2]);
                    DrawTriangle(image, window.Mesh[q], window.Mesh[q + 2], window.Mesh[q + 3]);
                }
            }
        }

        public override IPacket Result()
        {
            return _panorama == null ? null : new Packet(_panorama, Packet.DISPOSE_TYPE.DISPOSABLE, "LordeTec");
        }

        public void Set<T>(T obj)
        {
            if (typeof(T) == typeof(CameraServerConfiguration))
                _configuration = obj as CameraServerConfiguration;
            else if (typeof(T) == typeof(IDictionary<string, string>))
                Config(obj as IDictionary<string, string>);
        }

        public void Config(IDictionary<string, string> config)
        {
            foreach (var pair in config)
            {
                switch (pair.Key.ToLower())
                {
                    case "width":
                        _width = int.Parse(pair.Value);
                        break;
                    case "height":
                        _height = int.Parse(pair.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Panorama position of a mesh point: its longitude (atan2 of -X over Z: the view looks
        /// along Z with Y up, so X is on its left) across the width and its latitude (Y up) down
        /// the height.
        /// </summary>
        private double[] Project(Vertex v)
        {
            double longitude = System.Math.Atan2(-v.X, v.Z);
            double latitude = System.Math.Atan2(v.Y, System.Math.Sqrt(v.X * v.X + v.Z * v.Z));
            return new[] { (longitude / (2 * System.Math.PI) + 0.5) * _width, (0.5 - latitude / System.Math.PI) * _height, v.S, v.T };
        }

        private void DrawTriangle(LordeTec image, Vertex v0, Vertex v1, Vertex v2)
        {
            var a = Project(v0);
            var b = Project(v1);
            var c = Project(v2);
            // A triangle across the back seam is drawn on the far side and wrapped around.
            if (System.Math.Max(a[0], System.Math.Max(b[0], c[0])) - System.Math.Min(a[0], System.Math.Min(b[0], c[0])) > _width / 2.0)
            {
                foreach (var p in new[] { a, b, c }.Where(p => p[0] < _width / 2.0))
                    p[0] += _width;
            }
            double area = (b[0] - a[0]) * (c[1] - a[1]) - (c[0] - a[0]) * (b[1] - a[1]);
            if (System.Math.Abs(area) < 1e-9)
                return;

            int channels = image.Format == LordeTecFormat.Gray ? 1 : (image.Format == LordeTecFormat.Bgra || image.Format == LordeTecFormat.Rgba ? 4 : 3);
            bool rgb = image.Format == LordeTecFormat.Rgb || image.Format == LordeTecFormat.Rgba;
            int minX = (int)System.Math.Floor(System.Math.Min(a[0], System.Math.Min(b[0], c[0])));
            int maxX = (int)System.Math.Ceiling(System.Math.Max(a[0], System.Math.Max(b[0], c[0])));
            int minY = System.Math.Max(0, (int)System.Math.Floor(System.Math.Min(a[1], System.Math.Min(b[1], c[1]))));
            int maxY = System.Math.Min(_height - 1, (int)System.Math.Ceiling(System.Math.Max(a[1], System.Math.Max(b[1], c[1]))));

            for (int y = minY; y <= maxY; y++)
            {
                for (int x = minX; x <= maxX; x++)
                {
                    double px = x + 0.5, py = y + 0.5;
                    double wa = ((b[0] - px) * (c[1] - py) - (c[0] - px) * (b[1] - py)) / area;
                    double wb = ((c[0] - px) * (a[1] - py) - (a[0] - px) * (c[1] - py)) / area;
                    double wc = 1 - wa - wb;
                    if (wa < 0 || wb < 0 || wc < 0)
                        continue;
                    int sx = System.Math.Min(image.Width - 1, System.Math.Max(0, (int)((wa * a[2] + wb * b[2] + wc * c[2]) * image.Width)));
                    int sy = System.Math.Min(image.Height - 1, System.Math.Max(0, (int)((wa * a[3] + wb * b[3] + wc * c[3]) * image.Height)));
                    int source = sy * image.Stride + sx * channels * System.Math.Max(1, image.BytesPerChannel);
                    int target = y * _panorama.Stride + (((x % _width) + _width) % _width) * 3;
                    for (int k = 0; k < 3; k++)
                    {
                        int channel = channels == 1 ? 0 : (rgb ? 2 - k : k);
                        _panorama.Data[target + k] = image.Data[source + channel * System.Math.Max(1, image.BytesPerChannel)];
                    }
                }
            }
        }
    }
}
