// Stand-in for UnityScript.Lang.UnityRuntimeServices (the UnityScript runtime): late-bound calls with UnityScript's
// coroutine rule, for-in enumeration, and writing modified value types back to where they came from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static object GetProperty(object target, string name) { return RuntimeServices.GetProperty(target, name); }

		// Calls target.name(args). In UnityScript, calling a coroutine function from a script starts it: when the
		// method returns IEnumerator/IEnumerable and the target is a script (an instance of scriptBaseType) with a
		// public StartCoroutine_Auto(IEnumerator) or StartCoroutine(IEnumerator), the routine is started through
		// it and its result (the engine's Coroutine) is returned.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			MethodInfo method;
			object result = RuntimeServices.Invoke(target, name, args, out method);
			if (result == null || target is Type || !IsRoutine(method.ReturnType)) return result;
			if (scriptBaseType != null && !scriptBaseType.IsInstanceOfType(target)) return result;
			MethodInfo start = target.GetType().GetMethod("StartCoroutine_Auto", new[] { typeof(IEnumerator) })
				?? target.GetType().GetMethod("StartCoroutine", new[] { typeof(IEnumerator) });
			if (start == null || start.IsStatic) return result;
			IEnumerator routine = result as IEnumerator ?? ((IEnumerable)result).GetEnumerator();
			try { return start.Invoke(target, new object[] { routine }); }
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		static bool IsRoutine(Type t)
		{
			if (t == typeof(IEnumerator) || t == typeof(IEnumerable)) return true;
			if (!t.IsGenericType) return false;
			Type g = t.GetGenericTypeDefinition();
			return g == typeof(IEnumerator<>) || g == typeof(IEnumerable<>);
		}

		// The enumerator of a for-in loop over an untyped value (an engine Transform enumerates its children).
		public static IEnumerator GetEnumerator(object value)
		{
			if (value == null) throw new NullReferenceException("Cannot iterate over null.");
			if (value is IEnumerable e) return e.GetEnumerator();
			if (value is IEnumerator r) return r;
			throw new InvalidCastException(value.GetType().FullName + " cannot be iterated.");
		}

		// Writes a changed loop variable back into the collection being iterated; nothing in this game
		// iterates value types in place, so there is nothing to write back.
		public static void Update(IEnumerator enumerator, object newValue) { }

		// A value type read through late binding was changed: write it back into its owner, then the owner
		// into its own owner while the owners are value types too (a reference type owner was changed in place).
		public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
		{
			foreach (ValueTypeChange change in changes)
			{
				if (!(change.Value is ValueType)) break;
				change.Apply();
			}
		}

		public abstract class ValueTypeChange
		{
			public readonly object Target;
			public readonly object Value;

			protected ValueTypeChange(object target, object value) { Target = target; Value = value; }

			internal abstract void Apply();
		}

		public class MemberValueTypeChange : ValueTypeChange
		{
			public readonly string Member;

			public MemberValueTypeChange(object target, string member, object value) : base(target, value) { Member = member; }

			internal override void Apply() { RuntimeServices.SetProperty(Target, Member, Value); }
		}

		public class SliceValueTypeChange : ValueTypeChange
		{
			public readonly object Index;

			public SliceValueTypeChange(object target, object index, object value) : base(target, value) { Index = index; }

			internal override void Apply() { RuntimeServices.SetSlice(Target, "", new[] { Index, Value }); }
		}
	}
}
