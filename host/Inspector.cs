// What the engine's serializer and the inspector give a scene's scripts before they wake: strings,
// arrays and serializable classes are never null, and each piece of art (texture, material, sound,
// font...) or engine component that the scene leaves unassigned gets a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	public static class Inspector
	{
		static GameObject placeholders;

		public static void FillAll()
		{
			placeholders = new GameObject("Placeholders");
			placeholders.transform.position = new Vector3(0, -10000, 0);
			foreach (GameObject g in Engine.AllSceneObjects())
				foreach (Component c in g.GetComponents(typeof(MonoBehaviour)))
					Fill(c, 0, new HashSet<object>(ReferenceEqualityComparer.Instance));
		}

		static void Fill(object target, int depth, HashSet<object> seen)
		{
			if (depth > 6 || !seen.Add(target)) return;
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsNotSerialized || f.IsInitOnly || f.DeclaringType.Namespace == "UnityEngine") continue;
				object v = f.GetValue(target);
				if (v == null || (v is Object o && !o)) f.SetValue(target, v = Blank(f.FieldType, f.Name));
				if (v != null && IsSerializableClass(v.GetType())) Fill(v, depth + 1, seen);
				else if (v is object[] arr && arr.GetType().GetElementType() is Type et && IsSerializableClass(et))
					foreach (object e in arr) if (e != null) Fill(e, depth + 1, seen);
			}
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable
				&& !typeof(IEnumerable).IsAssignableFrom(t) && t.Namespace != "UnityEngine" && t.GetConstructor(Type.EmptyTypes) != null;
		}

		/// <summary>The value an unassigned field of this type gets: empty, default-made or a blank placeholder.</summary>
		public static object Blank(Type t, string name)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t == typeof(GameObject)) return Placeholder(name, typeof(MeshRenderer));
			if (t == typeof(Transform)) return Placeholder(name).transform;
			if (typeof(Component).IsAssignableFrom(t))
				return t.Namespace == "UnityEngine" ? Placeholder(name, t == typeof(Renderer) ? typeof(MeshRenderer) : t == typeof(Collider) ? typeof(BoxCollider) : t).GetComponent(t) : null;
			if (typeof(Object).IsAssignableFrom(t))
			{
				Type make = t == typeof(Texture) ? typeof(Texture2D) : t;
				if (make == typeof(Object) || make.IsAbstract) return null;
				Object a = (Object)Activator.CreateInstance(make, true);
				a.name = name;
				return a;
			}
			if (t == typeof(AnimationCurve)) return new AnimationCurve();
			if (IsSerializableClass(t)) return Activator.CreateInstance(t);
			return null;
		}

		// A blank scene object (a quad that draws nothing), far below the level.
		static GameObject Placeholder(string name, params Type[] components)
		{
			GameObject g = new GameObject(name, components);
			g.transform.parent = placeholders.transform;
			return g;
		}
	}
}
