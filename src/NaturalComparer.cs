using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CPSim
{
	/// <summary>
	/// Orders variables by ShortName so digit runs compare as numbers, e.g. "T2" before "T10".
	/// Split results are cached per name until Dispose.
	/// </summary>
	public class NaturalComparer : Comparer<Variable>, IDisposable
	{
		Dictionary<string, string[]> table;
		bool descending;
		public NaturalComparer(bool descending)
		{
			this.descending = descending;
			table = new Dictionary<string, string[]>();
		}
		public void Dispose()
		{
			table.Clear();
			table = null;
		}
		public override int Compare(Variable v1, Variable v2)
		{
			var x = v1.ShortName;
			var y = v2.ShortName;
			if (x == y)
				return 0;
			string[] x1, y1;
			if (!table.TryGetValue(x, out x1))
			{
				// The capturing group keeps digit runs in the result, so "T10a" splits to "T",
				// "10", "a". Spaces are removed first, so "A 1" and "A1" split alike.
				x1 = Regex.Split(x.Replace(" ", ""), "([0-9]+)");
				table.Add(x, x1);
			}
			if (!table.TryGetValue(y, out y1))
			{
				y1 = Regex.Split(y.Replace(" ", ""), "([0-9]+)");
				table.Add(y, y1);
			}
			for (int i = 0; i < x1.Length && i < y1.Length; i++)
			{
				// Parts such as "01" and "1" compare equal, so a later part decides.
				int part = (x1[i] != y1[i]) ? PartCompare(x1[i], y1[i]) : 0;
				if (part != 0)
					return ((descending)?-1:1) * part;
			}
			// With all shared parts equal, the name with more parts sorts first in ascending
			// order.
			if (y1.Length > x1.Length)
			{
				if (!descending)
					return 1;
				else
					return -1;
			}
			else if (x1.Length > y1.Length)
			{
				if (!descending)
					return -1;
				else
					return 1;
			}
			else
			{
				return 0;
			}
		}
		/// <summary>
		/// Numbers compare by value only when both parts parse as int; otherwise, and for digit
		/// runs too long for int, ordinal-culture string comparison is used.
		/// </summary>
		private static int PartCompare(string left, string right)
		{
			int x, y;
			if (!int.TryParse(left, out x))
				return left.CompareTo(right);

			if (!int.TryParse(right, out y))
				return left.CompareTo(right);

			return x.CompareTo(y);
		}
	}
}
