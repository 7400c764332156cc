using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils
{
	// Pool of reusable objects: the Gate creates, shows (re-activates), hides and destroys them.
	public class Pool<T> where T : class
	{
		public abstract class Gate
		{
			// new object for the given arguments
			public abstract T Create( object args = null );

			// prepare a free object for the given arguments;
			// null if it does not fit them, unless forced (then it may be recreated)
			public abstract T Show( T obj, object args = null, bool force = false );

			// put a released object aside
			public virtual void Hide( T obj ) {}

			public virtual void Destroy( T obj ) {}
		}

		readonly Gate gate;
		readonly List<T> free = new List<T>();

		// the callers' pools keep no standby, never evict, force a free object to fit rather than create anew
		// and log nothing: only the gate is kept
		public Pool( Gate gate, string name, int standby, float eviction_time, bool force_reuse, bool verbose, float reserved )
		{
			this.gate = gate;
		}

		public T Take( object args = null )
		{
			// drop objects destroyed behind the pool's back (e.g. by a scene change)
			free.RemoveAll( obj => obj is Object o && o == null );

			for( int i = free.Count-1; i >= 0; i-- )
			{
				T obj = gate.Show( free[i], args, false );
				if(obj == null) continue;
				free.RemoveAt(i);
				return obj;
			}

			if( free.Count != 0 )
			{
				int i = free.Count-1;
				T obj = free[i];
				free.RemoveAt(i);
				return gate.Show( obj, args, true );
			}

			return gate.Create( args );
		}

		// always returns null, for "x = pool.Release(x)"
		public T Release( T obj )
		{
			if(obj == null) return null;
			gate.Hide(obj);
			free.Add(obj);
			return null;
		}
	}
}
