// Stand-in for the X# runtime (XSharp.Core and XSharp.RT): only the types and functions that the
// report viewer calls, written for this project.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
#pragma warning disable 1591
namespace XSharp
{
	/// <summary>
	/// A loosely typed value: NIL, int, double, bool, string, array or any object.
	/// </summary>
	public struct __Usual
	{
		internal readonly object oValue;
		public static readonly __Usual _NIL = default(__Usual);
		internal __Usual(object oValue) { this.oValue = oValue; }
		public static implicit operator __Usual(int n) => new __Usual(n);
		public static implicit operator __Usual(double n) => new __Usual(n);
		public static implicit operator __Usual(bool l) => new __Usual(l);
		public static implicit operator __Usual(string c) => new __Usual(c);
		public static implicit operator __Usual(__Array a) => new __Usual(a);
		public static implicit operator bool(__Usual u) => u.oValue is bool l && l;
		public static explicit operator int(__Usual u) => Convert.ToInt32(u.oValue, CultureInfo.InvariantCulture);
		public static explicit operator string(__Usual u) => (string)u.oValue;
		public static explicit operator __Array(__Usual u) => (__Array)u.oValue;
	}

	/// <summary>
	/// An array of usuals, indexed from zero as the viewer indexes it.
	/// </summary>
	public class __Array
	{
		internal readonly __Usual[] aItems;
		public __Array(__Usual[] aItems) { this.aItems = aItems; }
		public __Usual this[int nIndex]
		{
			get { return this.aItems[nIndex]; }
			set { this.aItems[nIndex] = value; }
		}
	}

	/// <summary>
	/// A symbol is a name; casting it to string gives that name.
	/// </summary>
	public sealed class __Symbol
	{
		readonly string cName;
		public __Symbol(string cName) { this.cName = cName; }
		public static explicit operator string(__Symbol oSymbol) => oSymbol.cName;
	}
}

namespace XSharp.Core
{
	/// <summary>
	/// The runtime settings that the application sets at start-up; nothing here reads them, so
	/// setting them does nothing.
	/// </summary>
	public static class Functions
	{
		public static void SetAnsi(bool lValue) { }
		public static void SetCentury(bool lValue) { }
		public static void SetDeleted(bool lValue) { }
		public static void SetCollation(string cValue) { }
		public static void SetEpoch(int nValue) { }
	}
}

namespace XSharp.RT
{
	public static class Functions
	{
		/// <summary>
		/// True for NIL, "", a string of blanks, 0 and false.
		/// </summary>
		public static bool Empty(__Usual uValue)
		{
			switch (uValue.oValue)
			{
				case null: return true;
				case string c: return c.Trim() == "";
				case int n: return n == 0;
				case double n: return n == 0;
				case bool l: return !l;
				default: return false;
			}
		}

		public static string AsString(__Usual uValue) => Convert.ToString(uValue.oValue, CultureInfo.InvariantCulture);

		/// <summary>
		/// The number that the string starts with, 0 when it starts with none.
		/// </summary>
		public static double Val(string cValue)
		{
			double nValue;
			double.TryParse(Regex.Match(cValue, @"^\s*[-+]?\d*\.?\d*").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out nValue);
			return nValue;
		}
	}
}

namespace Classmate_Function
{
	public static class Functions
	{
		public static string Int2Str(int nValue) => nValue.ToString(CultureInfo.InvariantCulture);
	}
}
