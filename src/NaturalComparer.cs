/*
 * Orders Variables by ShortName so that digit runs compare as numbers, putting "in2" before
 * "in10". Each name's split parts are cached until Dispose clears the cache, and descending flips
 * every result.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CPSim
{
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
			string[] xParts, yParts;
			if (!table.TryGetValue(x, out xParts))
			{
				// After spaces are removed, the captured group keeps digit runs as separate parts:
				// "in10a" splits into "in", "10", "a".
				xParts = Regex.Split(x.Replace(" ", ""), "([0-9]+)");
				table.Add(x, xParts);
			}
			if (!table.TryGetValue(y, out yParts))
			{
				yParts = Regex.Split(y.Replace(" ", ""), "([0-9]+)");
				table.Add(y, yParts);
			}
			for (int i = 0; i < xParts.Length && i < yParts.Length; i++)
			{
				// Parts such as "01" and "1" compare equal, so a later part decides.
				int part = (xParts[i] != yParts[i]) ? PartCompare(xParts[i], yParts[i]) : 0;
				if (part != 0)
					return ((descending)?-1:1) * part;
			}
			// When every shared part ties, the name with more parts comes first in ascending order
			// and last in descending order.
			if (yParts.Length > xParts.Length)
			{
				if (!descending)
					return 1;
				else
					return -1;
			}
			else if (xParts.Length > yParts.Length)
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
		private static int PartCompare(string left, string right)
		{
			int x, y;
			// If either part is not an int, including digit runs too long for int, the pair falls
			// back to culture-sensitive string order.
			if (!int.TryParse(left, out x))
				return left.CompareTo(right);

			if (!int.TryParse(right, out y))
				return left.CompareTo(right);

			return x.CompareTo(y);
		}
	}
}
