/*
 * Static helpers: a reflected CRC-16 over a whole file's bytes, parsing "X,Y" text into a Point,
 * and rewriting a path so it is relative to a directory.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;

namespace CPSim
{
	public class CPUtils
	{
		#region CRC
		/// <summary>
		/// Reads the entire file into memory and folds each byte through crc16_update, starting
		/// from 0xFFFF; a missing file yields 0.
		/// </summary>
		public static UInt16 CalculateCRC(String fileName)
		{
			if (!File.Exists(fileName))
				return 0; 
			BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read));
			byte[] buffer = new byte[reader.BaseStream.Length];
			Int32 len = reader.Read(buffer, 0, buffer.Length);
			reader.Close();
			UInt16 crc = 0xFFFF;
			for (int i = 0; i < len; i++)
				crc = crc16_update(crc, buffer[i]);			
			return crc;
		}
		/// <summary>
		/// Bitwise reflected step: XOR the byte into the low end, then shift right eight times,
		/// XORing 0xA001 whenever the dropped bit was 1. For example, 0xFFFF with byte 0x01 becomes
		/// 0xFFFE, and the first shift gives 0x7FFF.
		/// </summary>
		private static UInt16 crc16_update(ushort crc, Byte a)
		{
			crc ^= a;
			for (int i = 0; i < 8; ++i)
			{
				if ((crc & 1) != 0)
					crc = (ushort)((crc >> 1) ^ 0xA001);
				else
					crc = (ushort)(crc >> 1);
			}
			return crc;
		}
		#endregion
		#region Location Attributes
		/// <summary>
		/// "10,20" gives (10,20); text without exactly one comma gives (0,0), and non-numeric parts
		/// make Int32.Parse throw.
		/// </summary>
		public static Point GetLocationPt(string attr)
		{
			string[] data = attr.Split(new char[] { ',' });
			if (data.Length == 2)
			{
				// Should be a X,Y pair
				return new Point(Int32.Parse(data[0]), Int32.Parse(data[1]));
			}
			return new Point();
		}
		#endregion
		#region Path
		/// <summary>
		/// Example with '\' separators: from "C:\a\b" to "C:\a\c\d.txt" the paths share "C:" and
		/// "a", so "b" becomes ".." and the result is "..\c\d.txt". Segments are compared
		/// case-insensitively.
		/// </summary>
		public static string GetRelativePath(string fromDirectory, string toPath)
		{

			if (fromDirectory == null)
				throw new ArgumentNullException("fromDirectory");

			if (toPath == null)
				throw new ArgumentNullException("toPath");

			bool isRooted = Path.IsPathRooted(fromDirectory) && Path.IsPathRooted(toPath);

			if (isRooted)
			{
				bool isDifferentRoot = String.Compare(Path.GetPathRoot(fromDirectory), Path.GetPathRoot(toPath), true) != 0;

				if (isDifferentRoot)
					return toPath;
			}

			StringCollection relativePath = new StringCollection();

			String[] fromDirectories = fromDirectory.Split(Path.DirectorySeparatorChar);
			String[] toDirectories = toPath.Split(Path.DirectorySeparatorChar);

			int length = Math.Min(fromDirectories.Length, toDirectories.Length);

			int lastCommonRoot = -1;
			int index;

			for(index = 0; index < length; index++)
			{
				if(String.Compare(fromDirectories[index], toDirectories[index], true) != 0)
					break;

				lastCommonRoot = index;
			}
			if(lastCommonRoot == -1)
				return toPath;

			for(index = lastCommonRoot + 1; index < fromDirectories.Length; index++)
			{
				// Empty segments, such as the one a trailing separator leaves, add no "..".
				if(fromDirectories[index].Length > 0)
					relativePath.Add("..");
			}
			for (index = lastCommonRoot + 1; index < toDirectories.Length; index++)
				relativePath.Add(toDirectories[index]);
			
			string[] relativeParts = new string[relativePath.Count];
			relativePath.CopyTo(relativeParts, 0);

			return String.Join(Path.DirectorySeparatorChar.ToString(), relativeParts);
		}
		#endregion
	}
}
