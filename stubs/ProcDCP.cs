// Stand-in for the outside library ProcDCP: a variable read by type name, a task, the parse of
// a type name into its code, and the formats a value of each type can be shown in.
using System;
using CPDev.Public;

namespace ProcDCP
{
    public class Variable
    {
        public string Type { get; set; }
        public string TypeStatus { get; set; }
        public ushort Address { get; set; }
        public string Value { get; set; }
    }

    public class Task
    {
        public int ID { get; set; }
    }

    public enum DisplayFormats
    {
        Decimal, Hexadecimal, Binary, Boolean, Float, Text
    }

    public static class CPType
    {
        /// <summary>
        /// Gives the code of an elementary type name, in any case; an unknown name throws
        /// ArgumentException.
        /// </summary>
        public static CPTypes Parse(string typeName)
        {
            CPTypes type;
            if (!Enum.TryParse(typeName.Trim(), true, out type))
                throw new ArgumentException(string.Format("{0} is not an elementary type", typeName));
            return type;
        }
    }

    public static class CPTypeDisplayFormats
    {
        public static DisplayFormats[] GetDisplayFormats(CPTypes type)
        {
            switch (type)
            {
                case CPTypes.BOOL:
                    return new[] { DisplayFormats.Boolean, DisplayFormats.Decimal };
                case CPTypes.REAL:
                case CPTypes.LREAL:
                    return new[] { DisplayFormats.Float };
                case CPTypes.STRING:
                case CPTypes.Custom1:
                    return new[] { DisplayFormats.Text };
                default:
                    return new[] { DisplayFormats.Decimal, DisplayFormats.Hexadecimal, DisplayFormats.Binary };
            }
        }
    }
}
