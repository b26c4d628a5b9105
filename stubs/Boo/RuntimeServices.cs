// Stand-in for Boo.Lang.Runtime (the Boo language runtime): late binding by reflection.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Boo.Lang.Runtime
{
	/// <summary>
	/// Resolves member access, method calls, operators and indexing on untyped values at run time
	/// through reflection. Lookups of members, overloads and conversion operators by type and name
	/// are kept in concurrent dictionaries, so each combination is searched only once. Overloads
	/// are ranked by the summed Score of converting each argument to its parameter; the lowest
	/// score wins, and Coerce converts the arguments before the call. Property reads and writes,
	/// method calls and operator calls go through Call, which rethrows the called code's own
	/// exception rather than the reflection wrapper. Arithmetic works at the wider of int, long,
	/// float or double, and `+` with a string concatenates. Other operators use an op_ method
	/// declared on an operand's type.
	/// </summary>
	public static class RuntimeServices
	{
		const BindingFlags InstanceFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const BindingFlags StaticFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		static readonly object[] NoArgs = new object[0];

		// ---------------------------------------------------------------- members

		// Finds a field or (non-indexed) property named `name`; a Type target means its static members,
		// falling back to the members of the Type object itself. An instance target falls back to static
		// members of its type (the scripts reach statics through instances). Static members clear `target`.
		static MemberInfo FindMember(ref object target, string name)
		{
			if (target is Type t)
			{
				MemberInfo s = FindMember(t, name, true);
				if (s != null) { target = null; return s; }
			}
			MemberInfo m = FindMember(target.GetType(), name, false);
			if (m == null && (m = FindMember(target.GetType(), name, true)) != null) target = null;
			return m;
		}

		static readonly ConcurrentDictionary<(Type, string, bool), MemberInfo> memberCache = new ConcurrentDictionary<(Type, string, bool), MemberInfo>();

		static MemberInfo FindMember(Type type, string name, bool isStatic)
		{
			return memberCache.GetOrAdd((type, name, isStatic), key =>
			{
				BindingFlags flags = key.Item3 ? StaticFlags : InstanceFlags;
				for (Type t = key.Item1; t != null; t = t.BaseType)
				{
					foreach (PropertyInfo p in t.GetProperties(flags))
						if (p.Name == key.Item2 && p.GetIndexParameters().Length == 0) return p;
					FieldInfo f = t.GetField(key.Item2, flags);
					if (f != null) return f;
				}
				return null;
			});
		}

		// The methods named `name` on a type and its bases, most derived first.
		static readonly ConcurrentDictionary<(Type, string, bool), MethodInfo[]> methodCache = new ConcurrentDictionary<(Type, string, bool), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name, bool isStatic)
		{
			return methodCache.GetOrAdd((type, name, isStatic), key =>
			{
				List<MethodInfo> r = new List<MethodInfo>();
				for (Type t = key.Item1; t != null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(key.Item3 ? StaticFlags : InstanceFlags))
						if (m.Name == key.Item2 && !m.IsGenericMethodDefinition) r.Add(m);
				return r.ToArray();
			});
		}

		static object Length(object target)
		{
			if (target is string s) return s.Length;
			if (target is System.Array a) return a.Length;
			if (target is ICollection c) return c.Count;
			return null;
		}

		static string TypeName(object target) { return target is Type t ? t.FullName : target.GetType().FullName; }

		public static object GetProperty(object target, string name)
		{
			if (target == null) throw new NullReferenceException("Cannot get '" + name + "' of null.");
			object self = target;
			MemberInfo m = FindMember(ref self, name);
			if (m is PropertyInfo p)
			{
				if (p.GetMethod == null) throw new MemberAccessException(TypeName(target) + "." + name + " cannot be read.");
				return Call(() => p.GetValue(self));
			}
			if (m is FieldInfo f) return f.GetValue(self);
			if (name == "length" || name == "Length")
			{
				object len = Length(target);
				if (len != null) return len;
			}
			throw new MissingMemberException(TypeName(target), name);
		}

		public static object SetProperty(object target, string name, object value)
		{
			if (target == null) throw new NullReferenceException("Cannot set '" + name + "' of null.");
			object self = target;
			MemberInfo m = FindMember(ref self, name);
			if (m is PropertyInfo p)
			{
				if (p.SetMethod == null) throw new MemberAccessException(TypeName(target) + "." + name + " is read-only.");
				object v = Coerce(value, p.PropertyType);
				Call(() => { p.SetValue(self, v); return null; });
				return value;
			}
			if (m is FieldInfo f)
			{
				if (f.IsLiteral) throw new MemberAccessException(TypeName(target) + "." + name + " is a constant.");
				f.SetValue(self, Coerce(value, f.FieldType));
				return value;
			}
			throw new MissingMemberException(TypeName(target), name);
		}

		// Runs a reflective call and rethrows what the called code threw, not the reflection wrapper.
		static object Call(Func<object> call)
		{
			try { return call(); }
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// ---------------------------------------------------------------- methods

		public static object Invoke(object target, string name, object[] args)
		{
			MethodInfo method;
			return Invoke(target, name, args, out method);
		}

		internal static object Invoke(object target, string name, object[] args, out MethodInfo method)
		{
			if (target == null) throw new NullReferenceException("Cannot call '" + name + "' on null.");
			if (args == null) args = NoArgs;
			object[] callArgs = null;
			object self = target;
			method = null;
			if (target is Type t && (method = FindMethod(t, name, args, true, out callArgs)) != null) self = null;
			if (method == null) method = FindMethod(target.GetType(), name, args, false, out callArgs);
			if (method == null && (method = FindMethod(target.GetType(), name, args, true, out callArgs)) != null) self = null;
			if (method == null)
				throw new MissingMethodException("No method " + TypeName(target) + "." + name + "(" + ArgTypes(args) + ") fits the arguments.");
			MethodInfo mi = method;
			return Call(() => mi.Invoke(self, callArgs));
		}

		static string ArgTypes(object[] args)
		{
			string[] names = new string[args.Length];
			for (int i = 0; i < args.Length; i++) names[i] = args[i] == null ? "null" : args[i].GetType().Name;
			return string.Join(", ", names);
		}

		// The best method (by summed conversion cost) named `name` on the type or its bases, with the
		// arguments converted to its parameters (optional parameters and params arrays filled in).
		static MethodInfo FindMethod(Type type, string name, object[] args, bool isStatic, out object[] callArgs)
		{
			MethodInfo best = null;
			int bestScore = int.MaxValue;
			bool bestExpanded = false;
			foreach (MethodInfo m in Methods(type, name, isStatic))
			{
				bool expanded;
				int score = Match(m.GetParameters(), args, out expanded);
				if (score >= 0 && score < bestScore) { best = m; bestScore = score; bestExpanded = expanded; }
			}
			callArgs = best == null ? null : ConvertArgs(best.GetParameters(), args, bestExpanded);
			return best;
		}

		static MethodInfo FindOperator(string opName, object[] args)
		{
			MethodInfo best = null;
			int bestScore = int.MaxValue;
			foreach (object a in args)
			{
				if (a == null) continue;
				foreach (MethodInfo m in Methods(a.GetType(), opName, true))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length != args.Length) continue;
					int score = 0;
					for (int i = 0; i < ps.Length && score >= 0; i++)
					{
						int s = Score(args[i], ps[i].ParameterType);
						score = s < 0 ? -1 : score + s;
					}
					if (score >= 0 && score < bestScore) { best = m; bestScore = score; }
				}
			}
			return best;
		}

		static object CallOperator(MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] conv = new object[args.Length];
			for (int i = 0; i < args.Length; i++) conv[i] = Coerce(args[i], ps[i].ParameterType);
			return Call(() => m.Invoke(null, conv));
		}

		// Cost of passing the arguments to these parameters, or -1 when they do not fit; `expanded` tells
		// whether the trailing arguments go into a params array.
		static int Match(ParameterInfo[] ps, object[] args, out bool expanded)
		{
			int n = ps.Length;
			bool hasParams = n > 0 && ps[n - 1].IsDefined(typeof(ParamArrayAttribute), false);
			expanded = false;
			if (args.Length <= n)
			{
				int score = 0;
				for (int i = 0; i < n && score >= 0; i++)
				{
					int s = i < args.Length ? Score(args[i], ps[i].ParameterType)
						: ps[i].HasDefaultValue || (hasParams && i == n - 1) ? 1 : -1;
					score = s < 0 ? -1 : score + s;
				}
				if (score >= 0) return score;
			}
			if (!hasParams || args.Length < n - 1) return -1;
			expanded = true;
			int total = 1;
			Type elem = ps[n - 1].ParameterType.GetElementType();
			for (int i = 0; i < args.Length; i++)
			{
				int s = Score(args[i], i < n - 1 ? ps[i].ParameterType : elem);
				if (s < 0) return -1;
				total += s;
			}
			return total;
		}

		static object[] ConvertArgs(ParameterInfo[] ps, object[] args, bool expanded)
		{
			int n = ps.Length;
			object[] r = new object[n];
			int fixedCount = expanded ? n - 1 : n;
			for (int i = 0; i < fixedCount; i++)
			{
				Type pt = ps[i].ParameterType.IsByRef ? ps[i].ParameterType.GetElementType() : ps[i].ParameterType;
				if (i < args.Length) r[i] = Coerce(args[i], pt);
				else if (ps[i].HasDefaultValue) r[i] = ps[i].DefaultValue;
				else r[i] = System.Array.CreateInstance(pt.GetElementType(), 0); // an omitted params array
			}
			if (expanded)
			{
				Type elem = ps[n - 1].ParameterType.GetElementType();
				System.Array rest = System.Array.CreateInstance(elem, args.Length - fixedCount);
				for (int i = fixedCount; i < args.Length; i++) rest.SetValue(Coerce(args[i], elem), i - fixedCount);
				r[n - 1] = rest;
			}
			return r;
		}

		// Cost of converting one argument to a parameter type, or -1 when it cannot be: exact, then base
		// classes, interfaces, widening numbers (nearest first), narrowing numbers, conversions, object.
		static int Score(object arg, Type to)
		{
			if (to.IsByRef) to = to.GetElementType();
			if (arg == null) return !to.IsValueType || Nullable.GetUnderlyingType(to) != null ? 1 : -1;
			Type from = arg.GetType();
			if (from == to) return 0;
			if (to == typeof(object)) return 30;
			if (to.IsInstanceOfType(arg))
			{
				if (to.IsInterface) return 4;
				int d = 0;
				for (Type t = from; t != null && t != to; t = t.BaseType) d++;
				return Math.Min(d, 3);
			}
			if (IsNumberType(to) && IsNumber(arg))
			{
				int diff = Rank(to) - Rank(from);
				return diff >= 0 ? 5 + diff : 15 - diff;
			}
			if (to.IsArray && arg is IList) return 25;
			if (FindConversion(from, to, false) != null) return 25;
			return -1;
		}

		static int Rank(Type t)
		{
			if (t.IsEnum) t = Enum.GetUnderlyingType(t);
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.SByte: case TypeCode.Byte: return 1;
				case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Char: return 2;
				case TypeCode.Int32: case TypeCode.UInt32: return 3;
				case TypeCode.Int64: case TypeCode.UInt64: return 4;
				case TypeCode.Single: return 5;
				case TypeCode.Double: return 6;
				default: return 7;
			}
		}

		static readonly ConcurrentDictionary<(Type, Type, bool), MethodInfo> conversionCache = new ConcurrentDictionary<(Type, Type, bool), MethodInfo>();

		// A user-defined conversion operator from `from` to `to`, declared on either type or their bases.
		static MethodInfo FindConversion(Type from, Type to, bool implicitOnly)
		{
			return conversionCache.GetOrAdd((from, to, implicitOnly), key =>
			{
				foreach (Type side in new[] { key.Item2, key.Item1 })
					for (Type t = side; t != null; t = t.BaseType)
						foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly))
						{
							if (m.Name != "op_Implicit" && (key.Item3 || m.Name != "op_Explicit")) continue;
							if (m.ReturnType != key.Item2) continue;
							ParameterInfo[] ps = m.GetParameters();
							if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(key.Item1)) return m;
						}
				return null;
			});
		}

		// ---------------------------------------------------------------- conversions

		static bool IsNumberType(Type t)
		{
			if (t.IsEnum) return true;
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return true;
				default: return false;
			}
		}

		static bool IsNumber(object o) { return o != null && IsNumberType(o.GetType()); }

		static bool IsFloating(object o) { return o is float || o is double || o is decimal; }

		// Converts a number, enum, bool, char or numeric string to a number, enum, bool or char type,
		// with the semantics of a cast (floating to integral truncates).
		static object ConvertPrimitive(object v, Type to)
		{
			Type target = to.IsEnum ? Enum.GetUnderlyingType(to) : to;
			object r;
			if (v is string s)
			{
				double d = double.Parse(s, NumberStyles.Float, Inv);
				r = FromDouble(d, target);
			}
			else if (IsFloating(v)) r = FromDouble(Convert.ToDouble(v, Inv), target);
			else
			{
				long l = v is bool b ? (b ? 1 : 0) : v is ulong ul ? unchecked((long)ul) : Convert.ToInt64(v, Inv);
				r = FromLong(l, target);
			}
			return to.IsEnum ? Enum.ToObject(to, r) : r;
		}

		static object FromDouble(double d, Type t)
		{
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.Double: return d;
				case TypeCode.Single: return (float)d;
				case TypeCode.Decimal: return (decimal)d;
				case TypeCode.Boolean: return d != 0;
				default: return FromLong(unchecked((long)d), t);
			}
		}

		static object FromLong(long l, Type t)
		{
			unchecked
			{
				switch (Type.GetTypeCode(t))
				{
					case TypeCode.Int32: return (int)l;
					case TypeCode.Single: return (float)l;
					case TypeCode.Double: return (double)l;
					case TypeCode.Int64: return l;
					case TypeCode.Boolean: return l != 0;
					case TypeCode.Byte: return (byte)l;
					case TypeCode.SByte: return (sbyte)l;
					case TypeCode.Int16: return (short)l;
					case TypeCode.UInt16: return (ushort)l;
					case TypeCode.UInt32: return (uint)l;
					case TypeCode.UInt64: return (ulong)l;
					case TypeCode.Char: return (char)l;
					case TypeCode.Decimal: return (decimal)l;
				}
			}
			throw new InvalidCastException("Cannot convert a number to " + t.FullName + ".");
		}

		static bool IsPrimitiveTarget(Type t) { return IsNumberType(t) || t == typeof(bool) || t == typeof(char); }

		public static object Coerce(object value, Type toType)
		{
			if (toType == null || toType == typeof(object)) return value;
			Type under = Nullable.GetUnderlyingType(toType);
			if (value == null) return toType.IsValueType && under == null ? Activator.CreateInstance(toType) : null;
			if (under != null) toType = under;
			if (toType.IsInstanceOfType(value)) return value;
			if (IsPrimitiveTarget(toType) && (IsNumber(value) || value is bool || value is char)) return ConvertPrimitive(value, toType);
			MethodInfo conv = FindConversion(value.GetType(), toType, false);
			if (conv != null) return Call(() => conv.Invoke(null, new[] { value }));
			if (toType.IsArray && value is IEnumerable e && !(value is string))
			{
				Type elem = toType.GetElementType();
				List<object> items = new List<object>();
				foreach (object o in e) items.Add(Coerce(o, elem));
				System.Array arr = System.Array.CreateInstance(elem, items.Count);
				for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
				return arr;
			}
			throw new InvalidCastException("Cannot convert " + value.GetType().FullName + " to " + toType.FullName + ".");
		}

		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool b) return b;
			if (value is string s) return s.Length != 0;
			if (IsNumber(value)) return IsFloating(value) ? Convert.ToDouble(value, Inv) != 0 : ToLong(value) != 0;
			MethodInfo op = FindConversion(value.GetType(), typeof(bool), true);
			if (op != null) return (bool)Call(() => op.Invoke(null, new[] { value }));
			return true;
		}

		static long ToLong(object v) { return v is ulong ul ? unchecked((long)ul) : Convert.ToInt64(v, Inv); }

		static object Unbox(object value, Type to)
		{
			if (value == null) throw new NullReferenceException("Cannot use null as " + to.Name + ".");
			if (value is bool || value is char || value is string || IsNumber(value)) return ConvertPrimitive(value, to);
			return Coerce(value, to);
		}

		public static int UnboxInt32(object value) { return value is int i ? i : (int)Unbox(value, typeof(int)); }

		public static float UnboxSingle(object value) { return value is float f ? f : (float)Unbox(value, typeof(float)); }

		public static bool UnboxBoolean(object value) { return value is bool b ? b : (bool)Unbox(value, typeof(bool)); }

		// ---------------------------------------------------------------- operators

		// String concatenation as the compiler emits it for `string + anything`.
		public static string op_Addition(string a, string b) { return a + b; }

		public static string op_Addition(string a, object b) { return a + ToStr(b); }

		public static string op_Addition(object a, string b) { return ToStr(a) + b; }

		static string ToStr(object o)
		{
			if (o == null) return "";
			if (o is IFormattable f) return f.ToString(null, Inv);
			return o.ToString();
		}

		enum NumKind { Int, Long, Float, Double }

		static NumKind Kind(object o)
		{
			if (o is double || o is decimal) return NumKind.Double;
			if (o is float) return NumKind.Float;
			if (o is long || o is uint || o is ulong) return NumKind.Long;
			if (o is Enum && Rank(o.GetType()) >= 4) return NumKind.Long;
			return NumKind.Int;
		}

		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			switch (operatorName)
			{
				case "op_Equality": return EqualityOperator(lhs, rhs);
				case "op_Inequality": return !EqualityOperator(lhs, rhs);
			}
			if (operatorName == "op_Addition" && (lhs is string || rhs is string)) return ToStr(lhs) + ToStr(rhs);
			if (IsNumber(lhs) && IsNumber(rhs)) return NumericOperator(operatorName, lhs, rhs);
			if (lhs is string sa && rhs is string sb)
			{
				int c = string.CompareOrdinal(sa, sb);
				switch (operatorName)
				{
					case "op_LessThan": return c < 0;
					case "op_GreaterThan": return c > 0;
					case "op_LessThanOrEqual": return c <= 0;
					case "op_GreaterThanOrEqual": return c >= 0;
				}
			}
			object[] args = { lhs, rhs };
			MethodInfo op = FindOperator(operatorName, args);
			if (op != null) return CallOperator(op, args);
			throw new InvalidOperationException("Operator " + operatorName + " cannot be applied to (" + ArgTypes(args) + ").");
		}

		static object NumericOperator(string op, object a, object b)
		{
			NumKind k = (NumKind)Math.Max((int)Kind(a), (int)Kind(b));
			if (k == NumKind.Double || k == NumKind.Float)
			{
				double x = Convert.ToDouble(a, Inv), y = Convert.ToDouble(b, Inv);
				if (k == NumKind.Float) { x = (float)x; y = (float)y; }
				double r;
				switch (op)
				{
					case "op_Addition": r = x + y; break;
					case "op_Subtraction": r = x - y; break;
					case "op_Multiply": r = x * y; break;
					case "op_Division": r = x / y; break;
					case "op_Modulus": r = x % y; break;
					case "op_Exponentiation": r = Math.Pow(x, y); break;
					case "op_LessThan": return x < y;
					case "op_GreaterThan": return x > y;
					case "op_LessThanOrEqual": return x <= y;
					case "op_GreaterThanOrEqual": return x >= y;
					default: throw new InvalidOperationException("Operator " + op + " cannot be applied to (" + ArgTypes(new[] { a, b }) + ").");
				}
				return k == NumKind.Float ? (object)(float)r : r;
			}
			long p = ToLong(a), q = ToLong(b), v;
			unchecked
			{
				switch (op)
				{
					case "op_Addition": v = p + q; break;
					case "op_Subtraction": v = p - q; break;
					case "op_Multiply": v = p * q; break;
					case "op_Division": v = p / q; break;
					case "op_Modulus": v = p % q; break;
					case "op_Exponentiation": return Math.Pow(p, q);
					case "op_BitwiseAnd": v = p & q; break;
					case "op_BitwiseOr": v = p | q; break;
					case "op_ExclusiveOr": v = p ^ q; break;
					case "op_ShiftLeft": v = k == NumKind.Int ? (int)p << (int)q : p << (int)q; break;
					case "op_ShiftRight": v = k == NumKind.Int ? (int)p >> (int)q : p >> (int)q; break;
					case "op_LessThan": return p < q;
					case "op_GreaterThan": return p > q;
					case "op_LessThanOrEqual": return p <= q;
					case "op_GreaterThanOrEqual": return p >= q;
					default: throw new InvalidOperationException("Operator " + op + " cannot be applied to (" + ArgTypes(new[] { a, b }) + ").");
				}
				return k == NumKind.Int ? (object)(int)v : v;
			}
		}

		public static object InvokeUnaryOperator(string operatorName, object operand)
		{
			if (operatorName == "op_LogicalNot") return !ToBool(operand);
			if (IsNumber(operand))
			{
				NumKind k = Kind(operand);
				switch (operatorName)
				{
					case "op_UnaryPlus": return operand;
					case "op_UnaryNegation":
						switch (k)
						{
							case NumKind.Double: return -Convert.ToDouble(operand, Inv);
							case NumKind.Float: return -Convert.ToSingle(operand, Inv);
							case NumKind.Long: return unchecked(-ToLong(operand));
							default: return unchecked(-(int)ToLong(operand));
						}
					case "op_OnesComplement":
						if (k == NumKind.Int) return ~(int)ToLong(operand);
						if (k == NumKind.Long) return ~ToLong(operand);
						break;
				}
			}
			object[] args = { operand };
			MethodInfo op = FindOperator(operatorName, args);
			if (op != null) return CallOperator(op, args);
			throw new InvalidOperationException("Operator " + operatorName + " cannot be applied to (" + ArgTypes(args) + ").");
		}

		// `a == b` on untyped values: numbers by value, strings by content, user-defined == when a type has one
		// (the engine's destroyed objects equal null through it), else Equals.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				NumKind k = (NumKind)Math.Max((int)Kind(lhs), (int)Kind(rhs));
				if (k == NumKind.Float) return Convert.ToSingle(lhs, Inv) == Convert.ToSingle(rhs, Inv);
				if (k == NumKind.Double) return Convert.ToDouble(lhs, Inv) == Convert.ToDouble(rhs, Inv);
				return ToLong(lhs) == ToLong(rhs);
			}
			if (lhs is string sa && rhs is string sb) return sa == sb;
			object[] args = { lhs, rhs };
			MethodInfo op = FindOperator("op_Equality", args);
			if (op != null && op.ReturnType == typeof(bool)) return (bool)CallOperator(op, args);
			if (lhs == null || rhs == null) return false;
			return lhs.Equals(rhs);
		}

		// ---------------------------------------------------------------- indexing

		static int Index(object i) { return i is int n ? n : UnboxInt32(i); }

		static int[] Indices(object[] args, int count)
		{
			int[] r = new int[count];
			for (int i = 0; i < count; i++) r[i] = Index(args[i]);
			return r;
		}

		// target[args] when name is empty, else target.name[args].
		public static object GetSlice(object target, string name, object[] args)
		{
			object c = string.IsNullOrEmpty(name) ? target : GetProperty(target, name);
			if (c == null) throw new NullReferenceException("Cannot index null" + (string.IsNullOrEmpty(name) ? "." : " (" + name + ")."));
			if (c is System.Array a) return a.Rank == 1 && args.Length == 1 ? a.GetValue(Index(args[0])) : a.GetValue(Indices(args, args.Length));
			if (args.Length == 1)
			{
				if (c is string s) return s[Index(args[0])];
				if (c is IDictionary d) return d[Coerce(args[0], DictionaryTypes(d)[0])];
				if (c is IList l) return l[Index(args[0])];
			}
			PropertyInfo p = FindIndexer(c.GetType(), args);
			if (p == null) throw new MissingMemberException(c.GetType().FullName, "indexer[" + ArgTypes(args) + "]");
			return Call(() => p.GetValue(c, IndexArgs(p, args, args.Length)));
		}

		// target[indices] = value, with the value as the last element of args.
		public static object SetSlice(object target, string name, object[] args)
		{
			object c = string.IsNullOrEmpty(name) ? target : GetProperty(target, name);
			if (c == null) throw new NullReferenceException("Cannot index null" + (string.IsNullOrEmpty(name) ? "." : " (" + name + ")."));
			int n = args.Length - 1;
			object value = args[n];
			if (c is System.Array a)
			{
				object v = Coerce(value, a.GetType().GetElementType());
				if (a.Rank == 1 && n == 1) a.SetValue(v, Index(args[0])); else a.SetValue(v, Indices(args, n));
				return value;
			}
			if (n == 1)
			{
				if (c is IDictionary d) { Type[] kv = DictionaryTypes(d); d[Coerce(args[0], kv[0])] = Coerce(value, kv[1]); return value; }
				if (c is IList l) { l[Index(args[0])] = Coerce(value, ListType(l)); return value; }
			}
			PropertyInfo p = FindIndexer(c.GetType(), args, n);
			if (p == null || p.SetMethod == null) throw new MissingMemberException(c.GetType().FullName, "indexer[" + ArgTypes(args) + "] setter");
			object cv = Coerce(value, p.PropertyType);
			Call(() => { p.SetValue(c, cv, IndexArgs(p, args, n)); return null; });
			return value;
		}

		static Type ListType(IList l)
		{
			foreach (Type i in l.GetType().GetInterfaces())
				if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)) return i.GetGenericArguments()[0];
			return typeof(object);
		}

		static Type[] DictionaryTypes(IDictionary d)
		{
			foreach (Type i in d.GetType().GetInterfaces())
				if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)) return i.GetGenericArguments();
			return new[] { typeof(object), typeof(object) };
		}

		static PropertyInfo FindIndexer(Type type, object[] args, int count = -1)
		{
			if (count < 0) count = args.Length;
			for (Type t = type; t != null; t = t.BaseType)
				foreach (PropertyInfo p in t.GetProperties(InstanceFlags))
				{
					ParameterInfo[] ps = p.GetIndexParameters();
					if (ps.Length != count) continue;
					bool ok = true;
					for (int i = 0; i < count && ok; i++) ok = Score(args[i], ps[i].ParameterType) >= 0;
					if (ok) return p;
				}
			return null;
		}

		static object[] IndexArgs(PropertyInfo p, object[] args, int count)
		{
			ParameterInfo[] ps = p.GetIndexParameters();
			object[] r = new object[count];
			for (int i = 0; i < count; i++) r[i] = Coerce(args[i], ps[i].ParameterType);
			return r;
		}
	}
}
