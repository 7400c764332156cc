namespace Beldero.Utils
{
	// Integer rectangle given by its inclusive pixel bounds.
	public struct IntRect
	{
		public int xMin;
		public int yMin;
		public int xMax;
		public int yMax;
	}
}
