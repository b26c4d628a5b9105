// Stand-in for UnityScript.Lang.Array (the UnityScript runtime): the dynamic, JavaScript-style list of objects.
using System;
using System.Collections;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	// A CollectionBase, as the compiled scripts cast it to one; Clear, RemoveAt, Count and enumeration come from there.
	[Serializable]
	public class Array : CollectionBase, IList
	{
		public Array() { }

		// Late-bound code (RuntimeServices.Coerce) turns a typed array into an Array through this.
		public static implicit operator Array(System.Array values)
		{
			if (values == null) return null;
			Array a = new Array();
			foreach (object o in values) a.InnerList.Add(o);
			return a;
		}

		public int length { get { return InnerList.Count; } }

		// It holds nulls, as a JavaScript array does (CollectionBase would refuse them in IList.Add).
		protected override void OnValidate(object value) { }

		// Writing past the end grows the array, as in JavaScript.
		public object this[int index]
		{
			get { return InnerList[index]; }
			set
			{
				while (InnerList.Count <= index) InnerList.Add(null);
				InnerList[index] = value;
			}
		}

		object IList.this[int index] { get { return this[index]; } set { this[index] = value; } }

		// Appends and returns the new length.
		public int Push(object value) { InnerList.Add(value); return InnerList.Count; }

		public object Pop()
		{
			if (InnerList.Count == 0) return null;
			object last = InnerList[InnerList.Count - 1];
			InnerList.RemoveAt(InnerList.Count - 1);
			return last;
		}

		public object Shift()
		{
			if (InnerList.Count == 0) return null;
			object first = InnerList[0];
			InnerList.RemoveAt(0);
			return first;
		}

		// Inserts at the front and returns the new length.
		public int Unshift(params object[] values) { InnerList.InsertRange(0, values); return InnerList.Count; }

		// A typed array (T[]) with each element converted to the element type.
		public System.Array ToBuiltin(Type elementType)
		{
			System.Array result = System.Array.CreateInstance(elementType, InnerList.Count);
			for (int i = 0; i < InnerList.Count; i++) result.SetValue(RuntimeServices.Coerce(InnerList[i], elementType), i);
			return result;
		}

		public override string ToString()
		{
			string[] parts = new string[InnerList.Count];
			for (int i = 0; i < parts.Length; i++) parts[i] = InnerList[i] == null ? "" : InnerList[i].ToString();
			return string.Join(",", parts);
		}
	}
}
