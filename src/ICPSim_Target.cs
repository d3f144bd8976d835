/*
 * Moves variable values between their text form and a simulated target's typed memory. SetData
 * parses Variable.Value according to the variable's CPTypes and calls the byte, word, double-word,
 * long-word, real or string setter at its address. The GetData overloads read the same widths back
 * and format them as text. Signed types travel as their unsigned bit pattern, and each helper
 * reports a parse or target exception as false instead of throwing. ICPTargetCollection keys
 * targets by string.
 */
using System;
using System.Collections.Generic;
using CPDev.Public;
using ProcDCP;
using System.Globalization;

namespace CPSim
{
	/// <summary>
	/// A simulated target: the common target surface plus task selection and string access.
	/// </summary>
	public interface ICPSim_Target : ICPTarget
	{
		/// <summary>
		/// Chooses which task's memory later reads and writes address; SetData and the first
		/// GetData call it before touching a task's variable.
		/// </summary>
		void SelectTask(int task);
		string GetDataString(ushort addr);
		void SetDataString(ushort addr, string val);
	}

	public static class ICPSim_TargetExtension
	{
		public static bool SetData(ICPSim_Target vmtarget, Variable v)
		{
			try
			{
				// Selecting the task first makes the write land in that task's memory; a variable
				// without a task leaves the current selection unchanged.
				if (v.Task != null)
					vmtarget.SelectTask(v.Task.ID);
				switch ((CPTypes)v.Type)
				{
					case CPTypes.BOOL:
					case CPTypes.BYTE:
					case CPTypes.USINT:
						vmtarget.SetDataByte(v.Address, Byte.Parse(v.Value));
						break;
					case CPTypes.SINT:
						// Signed values are parsed within their own range and then cast to the
						// same bits: "-1" stores 0xFF, while "200" fails SByte.Parse and returns
						// false.
						vmtarget.SetDataByte(v.Address, (Byte)SByte.Parse(v.Value));
						break;
					case CPTypes.WORD:
					case CPTypes.UINT:
						vmtarget.SetDataWord(v.Address, UInt16.Parse(v.Value));
						break;
					case CPTypes.INT:
						vmtarget.SetDataWord(v.Address, (UInt16)Int16.Parse(v.Value));
						break;
					case CPTypes.UDINT:
					case CPTypes.TIME_OF_DAY:
					case CPTypes.TOD:
					case CPTypes.TIME:
					case CPTypes.DWORD:
						vmtarget.SetDataDWord(v.Address, UInt32.Parse(v.Value));
						break;
					case CPTypes.DINT:
					case CPTypes.FTIME:
						vmtarget.SetDataDWord(v.Address, (UInt32)Int32.Parse(v.Value));
						break;
					case CPTypes.LWORD:
					case CPTypes.ULINT:
					case CPTypes.DATE_AND_TIME:
						vmtarget.SetDataLWord(v.Address, UInt64.Parse(v.Value));
						break;
					case CPTypes.LINT:
						vmtarget.SetDataLWord(v.Address, (UInt64)Int64.Parse(v.Value));
						break;
					case CPTypes.REAL:
						// Invariant parsing means "1.5" is read with '.' as the decimal separator,
						// whatever the thread culture.
						vmtarget.SetDataReal(v.Address, float.Parse(v.Value, NumberFormatInfo.InvariantInfo));
						break;
					case CPTypes.LREAL:
						vmtarget.SetDataLReal(v.Address, double.Parse(v.Value, NumberFormatInfo.InvariantInfo));
						break;
					case CPTypes.STRING:
					case CPTypes.Custom1:
						vmtarget.SetDataString(v.Address, v.Value);
						break;
					default:
						// Types without a case here return false without writing anything.
						return false;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		public static bool GetData(ICPSim_Target vmtarget, Variable v)
		{
			// A new NumberFormatInfo carries invariant symbols, so REAL text uses '.' like the
			// LREAL branch, whatever the thread culture.
			NumberFormatInfo realFormat = new NumberFormatInfo();
			realFormat.NumberDecimalDigits = 6;
			try
			{
				// The variable's task is selected first, as SetData does, so the read comes from
				// that task's memory.
				if (v.Task != null)
					vmtarget.SelectTask(v.Task.ID);
				switch ((CPTypes)v.Type)
				{
					case CPTypes.BOOL:
					case CPTypes.BYTE:
						v.Value = vmtarget.GetDataByte(v.Address).ToString();
						break;

					case CPTypes.USINT:
						v.Value = vmtarget.GetDataByte(v.Address).ToString();
						break;
					case CPTypes.SINT:
						// Casting back to signed undoes SetData's cast: a stored 0xFF reads as
						// "-1".
						v.Value = ((SByte)vmtarget.GetDataByte(v.Address)).ToString();
						break;
					case CPTypes.WORD:
					case CPTypes.UINT:
						v.Value = vmtarget.GetDataWord(v.Address).ToString();
						break;
					case CPTypes.INT:
						v.Value = ((Int16)vmtarget.GetDataWord(v.Address)).ToString();
						break;
					case CPTypes.UDINT:
					case CPTypes.TIME_OF_DAY:
					case CPTypes.TOD:
					case CPTypes.TIME:
					case CPTypes.DWORD:
						v.Value = vmtarget.GetDataDWord(v.Address).ToString();
						break;
					case CPTypes.DINT:
					case CPTypes.FTIME:
						// DINT and FTIME are read as signed 32-bit values, so 0xFFFFFFFF shows as
						// "-1".
						v.Value = ((Int32)vmtarget.GetDataDWord(v.Address)).ToString();
						break;
					case CPTypes.LWORD:
					case CPTypes.ULINT:
					case CPTypes.DATE_AND_TIME:
						v.Value = vmtarget.GetDataLWord(v.Address).ToString();
						break;
					case CPTypes.LINT:
						v.Value = ((Int64)vmtarget.GetDataLWord(v.Address)).ToString();
						break;
					case CPTypes.REAL:
						v.Value = vmtarget.GetDataReal(v.Address).ToString(realFormat);
						break;
					case CPTypes.LREAL:
						v.Value = vmtarget.GetDataLReal(v.Address).ToString(NumberFormatInfo.InvariantInfo);
						break;
					case CPTypes.STRING:
					case CPTypes.Custom1:
						v.Value = vmtarget.GetDataString(v.Address);
						break;
					default:
						return false;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Overload for ProcDCP variables. It selects no task, so the read uses the target's
		/// current selection, and it finds the type by parsing the type name with CPType.Parse.
		/// </summary>
		public static bool GetData(ICPSim_Target vmtarget, ProcDCP.Variable v)
		{
			NumberFormatInfo realFormat = new NumberFormatInfo();
			realFormat.NumberDecimalDigits = 6;
			try
			{
				// A TypeStatus of "string type" leads straight to a string read before the type
				// name is parsed, so such variables need no parseable Type.
				if (v.TypeStatus == "string type")
				{
					v.Value = vmtarget.GetDataString(v.Address);
					return true;
				}

				switch (CPType.Parse(v.Type))
				{
					case CPTypes.BOOL:
					case CPTypes.BYTE:
						v.Value = vmtarget.GetDataByte(v.Address).ToString();
						break;

					case CPTypes.USINT:
						v.Value = vmtarget.GetDataByte(v.Address).ToString();
						break;
					case CPTypes.SINT:
						v.Value = ((SByte)vmtarget.GetDataByte(v.Address)).ToString();
						break;
					case CPTypes.WORD:
					case CPTypes.UINT:
						v.Value = vmtarget.GetDataWord(v.Address).ToString();
						break;
					case CPTypes.INT:
						v.Value = ((Int16)vmtarget.GetDataWord(v.Address)).ToString();
						break;
					case CPTypes.UDINT:
					case CPTypes.TIME_OF_DAY:
					case CPTypes.TOD:
					case CPTypes.TIME:
					case CPTypes.DWORD:
						v.Value = vmtarget.GetDataDWord(v.Address).ToString();
						break;
					case CPTypes.DINT:
					case CPTypes.FTIME:
						v.Value = ((Int32)vmtarget.GetDataDWord(v.Address)).ToString();
						break;
					case CPTypes.LWORD:
					case CPTypes.ULINT:
					case CPTypes.DATE_AND_TIME:
						v.Value = vmtarget.GetDataLWord(v.Address).ToString();
						break;
					case CPTypes.LINT:
						v.Value = ((Int64)vmtarget.GetDataLWord(v.Address)).ToString();
						break;
					case CPTypes.REAL:
						v.Value = vmtarget.GetDataReal(v.Address).ToString(realFormat);
						break;
					case CPTypes.LREAL:
						v.Value = vmtarget.GetDataLReal(v.Address).ToString(NumberFormatInfo.InvariantInfo);
						break;
					case CPTypes.STRING:
					case CPTypes.Custom1:
						v.Value = vmtarget.GetDataString(v.Address);
						break;
					default:
						return false;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
	public class ICPTargetCollection : Dictionary<string, ICPSim_Target>
	{

	}
}
