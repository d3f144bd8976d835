/*
 * Tests the library's parts one by one. DcpParser must read SAMPLE.dcp into plain, array and
 * struct variables. SetData must write each elementary type into VirtualMachine memory, per task,
 * and GetData must read the same text back; both must fail without touching memory. Further tests
 * cover NaturalComparer's order, VariableCollection's duplicate handling and lookups, array
 * display names, the display format menu and the CPUtils helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CPDev.Public;
using CPSim;
using CPSim.Classes;
using ProcDCP;
using VMClass;
using Xunit;
using Variable = CPSim.Variable;

public class TargetTests
{
    [Fact]
    public void GetVariablesReadsGlobalsArraysAndStructs()
    {
        var vars = DcpParser.GetVariables("SAMPLE.dcp");
        // The file holds nine globals; an array or a struct is one entry, with its elements or
        // members inside it.
        Assert.Equal(9, vars.Count);
        var count = vars.Single(v => v.Name == "count");
        Assert.Equal("INT", count.TypeName);
        Assert.Equal(0x0000, count.Address);

        var grid = Assert.IsType<VariableArray>(vars.Single(v => v.Name == "grid"));
        Assert.Equal("INT", grid.BaseType);
        Assert.Equal(0x0010, grid.Address);
        // Bounds are kept as declared, giving 3 by 4 INT elements; the resolver's GRID[1,2]
        // address relies on this layout.
        Assert.Equal(new[] { "0..2", "0..3" }, grid.Dimensions.Select(d => d.LoBound + ".." + d.UpBound));

        var line = Assert.IsType<VariableStruct>(vars.Single(v => v.Name == "line"));
        var main = Assert.IsType<VariableStruct>(line.Members[0]);
        // ParentOffset is the byte offset inside the enclosing struct: main's two members sit at 0
        // and 2, and levels sits at 6 in line.
        Assert.Equal(new ushort[] { 0, 2 }, main.Members.Select(m => m.ParentOffset));
        var levels = Assert.IsType<VariableArray>(line.Members[1]);
        Assert.Equal(6, levels.ParentOffset);
        Assert.Equal(5, levels.ArraySize);

        var pumps = Assert.IsType<VariableStructArray>(vars.Single(v => v.Name == "pumps"));
        // The 6-byte element struct is the stride the resolver uses for pumps[2].speed.
        Assert.Equal(6, pumps.BaseStruct.Size);
        Assert.Equal("speed", pumps.BaseStruct.Members[1].Name);

        // GetVMSpecification gives the specification file name written in the dcp, and null for a
        // dcp whose target names none.
        Assert.Equal("VMSPEC.xml", DcpParser.GetVMSpecification("SAMPLE.dcp"));
        string bare = Path.GetTempFileName();
        File.WriteAllText(bare, "<DCP><TARGET><GLOBAL/></TARGET></DCP>");
        Assert.Null(DcpParser.GetVMSpecification(bare));
    }

    /// <summary>
    /// Each row gives a type, the value text and the expected bytes in hex, lowest address first.
    /// WORD 513 is 0x0201, stored 01 02; REAL 1.5 is 0x3FC00000, stored 00 00 C0 3F; STRING "hi" is
    /// its length 02 followed by 68 69.
    /// </summary>
    [Theory]
    [InlineData(CPTypes.BYTE, "200", "C8")]
    [InlineData(CPTypes.USINT, "255", "FF")]
    [InlineData(CPTypes.SINT, "-1", "FF")]
    [InlineData(CPTypes.WORD, "513", "0102")]
    [InlineData(CPTypes.INT, "-2", "FEFF")]
    [InlineData(CPTypes.DWORD, "16909060", "04030201")]
    [InlineData(CPTypes.DINT, "-2", "FEFFFFFF")]
    [InlineData(CPTypes.LWORD, "258", "0201000000000000")]
    [InlineData(CPTypes.LINT, "-2", "FEFFFFFFFFFFFFFF")]
    [InlineData(CPTypes.REAL, "1.5", "0000C03F")]
    [InlineData(CPTypes.LREAL, "-2.25", "00000000000002C0")]
    [InlineData(CPTypes.STRING, "hi", "026869")]
    public void SetDataWritesTheBytesGetDataReadsThemBack(CPTypes type, string value, string bytes)
    {
        var vm = new VirtualMachine();
        Assert.True(ICPSim_TargetExtension.SetData(vm, new Variable() { Type = (int)type, Address = 100, Value = value }));
        Assert.Equal(bytes, Dump(vm, 100, bytes.Length / 2));
        // The byte after the value stays 00, which shows SetData writes exactly the type's size.
        Assert.Equal("00", Dump(vm, (ushort)(100 + bytes.Length / 2), 1));

        var read = new Variable() { Type = (int)type, Address = 100 };
        Assert.True(ICPSim_TargetExtension.GetData(vm, read));
        // The round trip must give the same text, so the FF byte of SINT reads back as -1, not
        // 255.
        Assert.Equal(value, read.Value);
    }

    [Fact]
    public void GetDataReadsFromTheVariablesTask()
    {
        var vm = new VirtualMachine();
        // Both variables use address 8 but different task IDs, so each write lands in its own
        // task's memory.
        var first = new Variable() { Type = (int)CPTypes.INT, Address = 8, Value = "5", Task = new ProcDCP.Task() { ID = 1 } };
        var second = new Variable() { Type = (int)CPTypes.INT, Address = 8, Value = "9", Task = new ProcDCP.Task() { ID = 2 } };
        Assert.True(ICPSim_TargetExtension.SetData(vm, first));
        Assert.True(ICPSim_TargetExtension.SetData(vm, second));
        // Clearing Value makes the assertion below prove that GetData filled it in.
        first.Value = null;
        Assert.True(ICPSim_TargetExtension.GetData(vm, first));
        // "5" rather than "9" shows that GetData switched back to task 1's memory.
        Assert.Equal("5", first.Value);
    }

    [Fact]
    public void BadValueOrUnhandledTypeGivesFalseAndLeavesMemory()
    {
        var vm = new VirtualMachine();
        vm.SetDataWord(4, 0x1234);
        // A non-numeric value, an empty value and 70000, which is outside INT's -32768..32767,
        // must each be refused.
        foreach (var value in new[] { "abc", "", "70000" })
            Assert.False(ICPSim_TargetExtension.SetData(vm, new Variable() { Type = (int)CPTypes.INT, Address = 4, Value = value }));
        // -1 matches no CPTypes code, so neither direction has a case for it.
        var unhandled = new Variable() { Type = -1, Address = 4, Value = "1" };
        Assert.False(ICPSim_TargetExtension.SetData(vm, unhandled));
        Assert.False(ICPSim_TargetExtension.GetData(vm, unhandled));
        // A failed GetData leaves Value as it was.
        Assert.Equal("1", unhandled.Value);
        // The word at 4 is unchanged, so no refused value was partly written.
        Assert.Equal(0x1234, vm.GetDataWord(4));
    }

    [Fact]
    public void GetDataByTypeName()
    {
        var vm = new VirtualMachine();
        // 0xFFFD read as a two's-complement INT is -3.
        vm.SetDataWord(0, 0xFFFD);
        vm.SetDataReal(4, 1.5f);
        vm.SetDataString(8, "abc");
        var v = new ProcDCP.Variable() { Type = "INT", Address = 0 };
        Assert.True(ICPSim_TargetExtension.GetData(vm, v));
        Assert.Equal("-3", v.Value);
        v = new ProcDCP.Variable() { Type = "REAL", Address = 4 };
        Assert.True(ICPSim_TargetExtension.GetData(vm, v));
        Assert.Equal("1.5", v.Value);
        // A sized STRING type name with TypeStatus "string type" reads as a length-prefixed
        // string.
        v = new ProcDCP.Variable() { Type = "STRING[20]", TypeStatus = "string type", Address = 8 };
        Assert.True(ICPSim_TargetExtension.GetData(vm, v));
        Assert.Equal("abc", v.Value);
        // A struct type name gives false rather than an exception.
        Assert.False(ICPSim_TargetExtension.GetData(vm, new ProcDCP.Variable() { Type = "PUMP_T" }));
    }

    [Fact]
    public void NaturalComparerOrdersDigitRunsByValue()
    {
        // PRG.T10 sorts after T2 although P precedes T, so the qualifier before the dot does not
        // decide the order here; true gives exactly the reverse.
        var vars = new[] { "PRG.T10", "T2", "T1" }.Select(n => new Variable() { Name = n }).ToList();
        vars.Sort(new NaturalComparer(false));
        Assert.Equal(new[] { "T1", "T2", "PRG.T10" }, vars.Select(v => v.Name));
        vars.Sort(new NaturalComparer(true));
        Assert.Equal(new[] { "PRG.T10", "T2", "T1" }, vars.Select(v => v.Name));
    }

    [Fact]
    public void VariableCollectionAddGlobalsAndFind()
    {
        var vars = new VariableCollection();
        var a = new Variable() { Name = "a", Address = 2 };
        Assert.True(vars.Add(a));
        Assert.True(vars.Add(new Variable() { Name = "a.b" }));
        Assert.True(vars.Add(new Variable() { Name = "a.b.c" }));
        var error = new StringWriter();
        var stderr = Console.Error;
        Console.SetError(error);
        try
        {
            // The duplicate name "a" is refused and a message naming it goes to standard error;
            // its address 9 is not recorded, as FindByAddress shows below.
            Assert.False(vars.Add(new Variable() { Name = "a", Address = 9 }));
        }
        finally
        {
            Console.SetError(stderr);
        }
        Assert.Contains("a", error.ToString());
        // Globals holds "a" and "a.b" but not "a.b.c".
        Assert.Equal(new[] { "a", "a.b" }, vars.Globals.Keys.OrderBy(k => k));
        Assert.Same(a, vars.FindByName("a"));
        Assert.Null(vars.FindByName("z"));
        Assert.Same(a, vars.FindByAddress(2));
        Assert.Null(vars.FindByAddress(9));
    }

    [Fact]
    public void DisplayNameShowsBoundsOnlyWithABaseType()
    {
        var grid = new VariableArray() { Name = "grid", BaseType = "INT" };
        grid.Dimensions.Add(new ArrayDimensions() { LoBound = 0, UpBound = 2 });
        grid.Dimensions.Add(new ArrayDimensions() { LoBound = 0, UpBound = 3 });
        // Each dimension adds its bounds in its own brackets, but only while BaseType is set; with
        // null, the plain name is shown.
        Assert.Equal("grid[0..2][0..3]", grid.DisplayName);
        grid.BaseType = null;
        Assert.Equal("grid", grid.DisplayName);
    }

    [Fact]
    public void DisplayFormatMenuChecksTheCurrentFormatAndAClickSetsIt()
    {
        var v = new Variable() { Name = "count", TypeName = "INT", DisplayFormat = DisplayFormats.Hexadecimal };
        ContextMenuStrip strip = v.DisplayFormatMenu();
        var items = strip.Items.Cast<ToolStripMenuItem>().ToList();
        // INT offers Decimal, Hexadecimal and Binary in that order, and only the variable's
        // current format is checked.
        Assert.Equal(new[] { "Decimal", "Hexadecimal", "Binary" }, items.Select(i => i.Text));
        Assert.Equal(new[] { "Hexadecimal" }, items.Where(i => i.Checked).Select(i => i.Text));

        // Under Mono PerformClick does not raise ItemClicked, so the strip's own raiser is called.
        typeof(ToolStrip).GetMethod("OnItemClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(strip, new object[] { new ToolStripItemClickedEventArgs(items[2]) });
        // Clicking the third item makes Binary the variable's format.
        Assert.Equal(DisplayFormats.Binary, v.DisplayFormat);
    }

    [Fact]
    public void CPUtilsCrcPointAndRelativePath()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "123456789");
        Assert.Equal(0x4B37, CPUtils.CalculateCRC(file));
        // A missing file gives 0 instead of throwing.
        Assert.Equal(0, CPUtils.CalculateCRC(file + ".missing"));

        Assert.Equal(new System.Drawing.Point(10, -20), CPUtils.GetLocationPt("10,-20"));
        // Text that is not exactly two comma-separated numbers gives the default point (0,0).
        Assert.Equal(new System.Drawing.Point(), CPUtils.GetLocationPt("1,2,3"));

        char s = Path.DirectorySeparatorChar;
        // The path climbs out of b with ".." and then goes down into c.
        Assert.Equal(".." + s + "c" + s + "f.txt", CPUtils.GetRelativePath(s + "a" + s + "b", s + "a" + s + "c" + s + "f.txt"));
        // Relative paths with no common start give the target back unchanged.
        Assert.Equal("x" + s + "y", CPUtils.GetRelativePath("a" + s + "b", "x" + s + "y"));
    }

    private static string Dump(VirtualMachine vm, ushort addr, int count)
    {
        // Formats count bytes from addr as two uppercase hex digits each, lowest address first,
        // matching the byte strings in the theory above.
        return string.Concat(Enumerable.Range(addr, count).Select(a => vm.GetDataByte((ushort)a).ToString("X2")));
    }
}
