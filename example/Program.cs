// The library's example: lists a .dcp file's global variables in natural order, then resolves
// each expression given to its address and type, and with =VALUE writes the value into the
// virtual machine stand-in and reads it back.
using System;
using System.Collections.Generic;
using CPSim.Classes;
using VMClass;

namespace CPSim.Example
{
    public static class Program
    {
        /// <summary>
        /// Returns 2 when no file is given, 1 when Create gives null because the specification the
        /// file names cannot be loaded, and 0 otherwise, even when some expressions fail.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Example.exe FILE.dcp [EXPR[=VALUE] ...]");
                return 2;
            }

            STExpressionResolver resolver = STExpressionResolver.Create(args[0]);
            if (resolver == null)
            {
                Console.Error.WriteLine("Cannot load the virtual machine specification of {0}", args[0]);
                return 1;
            }

            List<Variable> variables = new List<Variable>(resolver.GetVariables());
            // Digit runs compare by value, so T2 comes before T10; false keeps ascending order and
            // true reverses it.
            variables.Sort(new NaturalComparer(false));
            foreach (Variable v in variables)
            {
                VariableArray array = v as VariableArray;
                // Arrays print with their bounds, e.g. grid[0..2][0..3]; the address is padded to
                // four hex digits.
                Console.WriteLine("{0,-20} {1,-8} {2:X4}", array != null ? array.DisplayName : v.Name, v.TypeName, v.Address);
            }

            VirtualMachine vm = new VirtualMachine();
            for (int i = 1; i < args.Length; i++)
            {
                // The count of 2 splits only at the first '=', so "T10=abc" gives "T10" and "abc",
                // and any later '=' stays in the value.
                string[] parts = args[i].Split(new[] { '=' }, 2);
                try
                {
                    uint address = resolver.GetExpressionAddress(parts[0]);
                    string type = resolver.GetExpressionType(parts[0]);
                    if (parts.Length == 1)
                    {
                        Console.WriteLine("{0} @{1:X4} {2}", parts[0], address, type);
                        continue;
                    }

                    // CPType.Parse throws for a type that is not elementary, such as a struct
                    // type, and the catch below reports it; the cast keeps only the address's low
                    // 16 bits.
                    Variable v = new Variable() { Name = parts[0], TypeName = type, Type = (int)ProcDCP.CPType.Parse(type), Address = (ushort)address, Value = parts[1] };
                    // Reading back puts the stored text into v.Value, so "grid[1,2]=-7" prints "=
                    // -7". A value SetData rejects, like abc for a DINT, leads to the message
                    // below.
                    if (!ICPSim_TargetExtension.SetData(vm, v) || !ICPSim_TargetExtension.GetData(vm, v))
                    {
                        throw new Exception(string.Format("cannot write {0} as {1}", parts[1], type));
                    }
                    Console.WriteLine("{0} @{1:X4} {2} = {3}", parts[0], address, type, v.Value);
                }
                catch (Exception ex)
                {
                    // Each failing argument gets one line on standard output, and the loop goes on
                    // with the next one.
                    Console.WriteLine("{0}: {1}", args[i], ex.Message);
                }
            }
            return 0;
        }
    }
}
