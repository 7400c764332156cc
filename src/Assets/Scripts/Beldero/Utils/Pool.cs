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
			public virtual T Show( T obj, object args = null, bool force = false ) { return obj; }

			// put a released object aside
			public virtual void Hide( T obj ) {}

			public virtual void Destroy( T obj ) {}
		}

		readonly Gate gate;
		readonly string name;
		readonly int standby;			// free objects kept regardless of eviction
		readonly float eviction_time;	// seconds a free object may stay unused
		readonly bool force_reuse;		// when no free object fits, force one to fit instead of creating anew
		readonly bool verbose;

		readonly List<T> free = new List<T>();
		readonly List<float> free_since = new List<float>();

		public Pool( Gate gate, string name, int standby, float eviction_time, bool force_reuse, bool verbose, float reserved ) // reserved: taken for the callers, not used
		{
			this.gate = gate;
			this.name = name;
			this.standby = standby;
			this.eviction_time = eviction_time;
			this.force_reuse = force_reuse;
			this.verbose = verbose;
		}

		public T Take( object args = null )
		{
			Evict();

			// drop objects destroyed behind the pool's back (e.g. by a scene change)
			for( int i = free.Count-1; i >= 0; i-- )
			{
				if( free[i] is Object o && o == null ) RemoveFree(i);
			}

			for( int i = free.Count-1; i >= 0; i-- )
			{
				T obj = gate.Show( free[i], args, false );
				if(obj == null) continue;
				RemoveFree(i);
				return obj;
			}

			if( force_reuse && free.Count != 0 )
			{
				int i = free.Count-1;
				T obj = free[i];
				RemoveFree(i);
				return gate.Show( obj, args, true );
			}

			if(verbose) Debug.Log( name + ": create" );
			return gate.Create( args );
		}

		// always returns null, for "x = pool.Release(x)"
		public T Release( T obj )
		{
			if(obj == null) return null;
			gate.Hide(obj);
			free.Add(obj);
			free_since.Add(Time.realtimeSinceStartup);
			Evict();
			return null;
		}

		void Evict()
		{
			float t = Time.realtimeSinceStartup - eviction_time;
			while( free.Count > standby && free_since[0] < t )
			{
				if(verbose) Debug.Log( name + ": evict" );
				gate.Destroy( free[0] );
				RemoveFree(0);
			}
		}

		void RemoveFree( int i )
		{
			free.RemoveAt(i);
			free_since.RemoveAt(i);
		}
	}
}
