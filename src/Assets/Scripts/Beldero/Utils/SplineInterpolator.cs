using UnityEngine;

namespace Beldero.Utils
{
	// Weights of four control points p0..p3 for a point at s (0..1) on the segment from p1 to p2.
	// Hermite: Kochanek-Bartels style tangents from tension and bias (tension 0, bias 0: Catmull-Rom).
	public class SplineInterpolator
	{
		public SplineType spline_type;
		public float tension;
		public float bias;

		public SplineInterpolator( SplineType spline_type )
		{
			this.spline_type = spline_type;
		}

		public Vector4 this[ float s ]
		{
			get
			{
				if(spline_type == SplineType.Linear) return new Vector4( 0, 1-s, s, 0 );

				float s2 = s*s;
				float s3 = s2*s;
				float h00 = 2*s3 - 3*s2 + 1;
				float h10 = s3 - 2*s2 + s;
				float h01 = -2*s3 + 3*s2;
				float h11 = s3 - s2;

				// tangents: m1 = k0*(p1-p0) + k1*(p2-p1), m2 = k0*(p2-p1) + k1*(p3-p2)
				float k0 = (1+bias)*(1-tension)*0.5f;
				float k1 = (1-bias)*(1-tension)*0.5f;
				return new Vector4(
					-h10*k0,
					h00 + h10*(k0-k1) - h11*k0,
					h01 + h10*k1 + h11*(k0-k1),
					h11*k1
				);
			}
		}
	}
}
