/*
 * Chooses how SplineInterpolator weighs points: straight blend or Hermite curve.
 */
namespace Beldero.Utils
{
	public enum SplineType
	{
		Linear,
		Hermite
	}
}
