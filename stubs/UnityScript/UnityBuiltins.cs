// Stand-in for UnityScript.Lang.UnityBuiltins and UnityScript.Lang.Extensions (the UnityScript runtime): the global
// functions parseInt/parseFloat and the `length` extension the compiler uses for typed arrays.
using System;
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		// The leading number of a string, read as JavaScript does: leading spaces, a sign, digits, and for
		// floats a fraction and an exponent; anything after it is ignored. Returns false when there is none.
		static bool LeadingNumber(string s, bool fraction, out double value)
		{
			value = 0;
			if (s == null) return false;
			int i = 0, n = s.Length;
			while (i < n && char.IsWhiteSpace(s[i])) i++;
			int start = i;
			if (i < n && (s[i] == '+' || s[i] == '-')) i++;
			int digits = 0;
			while (i < n && char.IsDigit(s[i])) { i++; digits++; }
			if (fraction && i < n && s[i] == '.')
			{
				i++;
				while (i < n && char.IsDigit(s[i])) { i++; digits++; }
			}
			if (digits == 0) return false;
			if (fraction && i < n && (s[i] == 'e' || s[i] == 'E'))
			{
				int j = i + 1;
				if (j < n && (s[j] == '+' || s[j] == '-')) j++;
				if (j < n && char.IsDigit(s[j]))
				{
					while (j < n && char.IsDigit(s[j])) j++;
					i = j;
				}
			}
			return double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		// The overloads for numbers are also what late-bound calls (typeof(UnityBuiltins), "parseFloat") pick from.

		// No leading integer gives 0 (an int cannot hold JavaScript's NaN).
		public static int parseInt(string value)
		{
			double d;
			return LeadingNumber(value, false, out d) ? (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, d)) : 0;
		}

		public static int parseInt(int value) { return value; }

		public static int parseInt(float value) { return (int)value; }

		public static int parseInt(double value) { return (int)value; }

		// No leading number gives NaN, as in JavaScript.
		public static float parseFloat(string value)
		{
			double d;
			return LeadingNumber(value, true, out d) ? (float)d : float.NaN;
		}

		public static float parseFloat(int value) { return value; }

		public static float parseFloat(float value) { return value; }

		public static float parseFloat(double value) { return (float)value; }
	}

	public static class Extensions
	{
		public static int get_length(System.Array a) { return a.Length; }
	}
}
