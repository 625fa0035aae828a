/*
 * Holds a 3D point; Dist measures only the x–y planar distance and ignores z.
 */
namespace Core.Visualizers.MasterMind {
	using System;

	public class Vector {
		public double x;
		public double y;
		public double z;

		public static double Dist(Vector a, Vector b) {
			return Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}
	}
}
