using System.Collections.Generic;

namespace Beldero.Utils
{
	public static class DictionaryExt
	{
		// value for the key, or the default when there is none
		public static V Get<K,V>( this Dictionary<K,V> dict, K key, V default_value )
		{
			V value;
			return dict.TryGetValue(key, out value) ? value : default_value;
		}
	}
}
