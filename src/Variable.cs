/*
 * Models a program's variables as plain values, arrays, arrays of structs and structs, and keeps
 * them in a dictionary keyed by full dotted name. An array's element count comes from its
 * dimension list, and a struct holds its member variables. The collection refuses duplicate names,
 * selects globals by how deep the name is, and looks variables up by name or by address. An
 * extension builds a context menu of the display formats for a variable's type and writes the
 * clicked format back to that variable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ProcDCP;

namespace CPSim
{
    public class Variable
    {
        public string Name { get; set; }
        public string TypeName { get; set; }
        public int Type { get; set; }
        public Task Task { get; set; }
        public ushort Address { get; set; }
        public ushort ParentOffset { get; set; }
        public string Value { get; set; }
        public DisplayFormats DisplayFormat { get; set; }

        /// <summary>
        /// The name after its last '.', so "PRG.T10" gives "T10".
        /// </summary>
        public string ShortName
        {
            get { return Name.Substring(Name.LastIndexOf('.') + 1); }
        }

        /// <summary>
        /// The number of elements: 0 for a plain variable.
        /// </summary>
        public virtual int ArraySize
        {
            get { return 0; }
        }
    }

    public class VariableArray : Variable
    {
        public string BaseType { get; set; }

        /// <summary>
        /// When BaseType is set, each dimension's bounds are appended in list order, so Name "A"
        /// with [0..9] then [1..3] gives "A[0..9][1..3]"; otherwise the bare Name is returned.
        /// </summary>
        public string DisplayName
        {
            get
            {

                if (!String.IsNullOrEmpty(BaseType))
                {
                    var name = this.Name;
                    foreach (var d in Dimensions)
                    {
                        name += String.Format("[{0}..{1}]", d.LoBound, d.UpBound);
                    }
                    return name;
                }
                else
                {
                    return this.Name;
                }
            }
        }

        /// <summary>
        /// The list order sets the order of the bounds in DisplayName.
        /// </summary>
        public List<ArrayDimensions> Dimensions = new List<ArrayDimensions>();

        public override int ArraySize
        {
            // Multiplies the dimension sizes, so [0..9] and [1..3] give 10 * 3 = 30; with no
            // dimensions it returns 0 rather than the empty product 1.
            get
            {
                if (Dimensions.Count == 0)
                    return 0;
                int count = 1;
                foreach (var d in Dimensions)
                    count *= d.Size;
                return count;
            }
        }
    }

    public class VariableStructArray : VariableArray
    {
        public VariableStruct BaseStruct { get; set; }
    }

    public class ArrayDimensions
    {
        public int LoBound { get; set; }
        public int UpBound { get; set; }
        public int Size {
            get
            {
                // The number of elements, so [0..9] gives 10.
                return UpBound - LoBound + 1;
            }
        }
    }

    public class VariableStruct : Variable
    {

        public int Size { get; set; }
        public List<Variable> Members { get; set; }

        public VariableStruct()
            : base()
        {
            this.Members = new List<Variable>();
        }
    }

    public class VariableCollection : Dictionary<string, Variable>
    {
        public VariableCollection()
            : base()
        {
        }

        /// <summary>
        /// Hides Dictionary.Add so that a failed insert returns false and writes to standard error
        /// instead of throwing; on a duplicate name the entry already stored is kept.
        /// </summary>
        new public bool Add(Variable v)
        {
            try
            {
                base.Add(v.Name, v);
                return true;
            }
            catch
            {
                Console.Error.Write(string.Format("A variable with the name {0} already exist !\n", v.Name));
                return false;
            }
        }

        public VariableCollection Globals
        {
            get
            {
                // Builds a new collection on each read and keeps names with fewer than three
                // dotted parts, so "PRG.T10" is kept and "PRG.S.T10" is dropped.
                var res = new VariableCollection();
                foreach (var v in Values)
                {
                    var name = v.Name.Split('.');
                    if (name.Length < 3)
                    {
                        res.Add(v);
                    }
               }
                return res;
            }
        }

        public Variable FindByName(String name)
        {
            if (this.ContainsKey(name))
            {
                return (this[name]);
            }
            else
            {
                return null;
            }
        }

        public Variable FindByAddress(UInt32 address)
        {

            // Linear scan that returns the first match in enumeration order; since Address is a
            // ushort, any address above 65535 never matches.
            foreach (var v in Values)
            {
                if (v.Address == address)
                {
                    return (v);
                }
            }
            return null;
        }
    }

    public static class VariableExtensions
    {
        public static ContextMenuStrip DisplayFormatMenu(this Variable var)
        {            
            // The check mark goes to the format the variable currently has.
            return DisplayFormatMenu(var, var.DisplayFormat);
        } 
        
        public static ContextMenuStrip DisplayFormatMenu(Variable var, DisplayFormats currentFormat)
        {
            ContextMenuStrip strip = new ContextMenuStrip();

            foreach (var format in CPTypeDisplayFormats.GetDisplayFormats(CPType.Parse(var.TypeName)))
            {
                // The item text is the enum name, so the click handler can parse it back into a
                // format.
                var item = new ToolStripMenuItem(Enum.GetName(typeof(DisplayFormats), format));

                // If the current format is not among the type's formats, no item is checked.
                if(currentFormat == format)
                {
                    item.Checked = true;
                }

                strip.Items.Add(item);
            }

            // The handler captures var, so a click changes this variable's format; if the text
            // does not parse, the empty catch leaves the format unchanged.
            strip.ItemClicked += (sender, args) => {
                try
                {
                    var.DisplayFormat = (DisplayFormats)Enum.Parse(typeof(DisplayFormats), args.ClickedItem.Text);
                }
                catch
                {
                }
            };

            return strip;
        }
    }

    
}
