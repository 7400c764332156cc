namespace Beldero.Utils
{
	// A reusable box for passing a value type as an object argument without allocating each time.
	public class Boxed<T>
	{
		public T Value;
	}
}
