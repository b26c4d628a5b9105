// Stand-in for Boo.Lang generators (the Boo language runtime): the base classes of the compiled coroutine/generator state machines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	// A generator: something that can be enumerated; the compiled subclass makes the enumerator.
	[Serializable]
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	// The state machine behind a generator: the compiled subclass overrides MoveNext, switches on _state
	// and returns Yield(nextState, value) for each value, or YieldDefault(doneState) and false at the end.
	[Serializable]
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected T _current;
		protected int _state;

		public T Current { get { return _current; } }

		object IEnumerator.Current { get { return _current; } }

		// A generator whose body is empty yields nothing.
		public virtual bool MoveNext() { return false; }

		public virtual void Reset() { _state = 0; _current = default(T); }

		public void Dispose() { }

		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}

		protected bool YieldDefault(int state)
		{
			_state = state;
			_current = default(T);
			return true;
		}
	}
}
