/*
 * Checks STExpressionResolver on SAMPLE.dcp. Create must list the same globals as DcpParser, and
 * must give null when the specification file the dcp names is missing or malformed.
 * GetExpressionAddress must compute addresses through indexing and member access, or throw one
 * fixed message. GetExpressionType must name the type, or give an empty string. The last test runs
 * the example's Main with standard output captured and compares its lines.
 */
using System;
using System.IO;
using System.Linq;
using CPSim.Classes;
using Xunit;

public class ResolverTests
{
    private readonly STExpressionResolver resolver = STExpressionResolver.Create("SAMPLE.dcp");

    [Fact]
    public void CreateListsGlobalsOrGivesNullWithoutASpecification()
    {
        Assert.Equal(DcpParser.GetVariables("SAMPLE.dcp").Select(v => v.Name), resolver.GetVariables().Select(v => v.Name));

        string dcp = Path.GetTempFileName();
        // SAMPLE.dcp names VMSPEC.xml, so replacing that text points the copy at a file that does
        // not exist.
        File.WriteAllText(dcp, File.ReadAllText("SAMPLE.dcp").Replace("VMSPEC.xml", dcp + ".missing.xml"));
        Assert.Null(STExpressionResolver.Create(dcp));

        // Size must be an integer; "two" makes loading the specification fail, so Create again
        // gives null.
        File.WriteAllText(dcp + ".bad.xml", "<VMSPEC><TYPE Name=\"INT\" Size=\"two\"/></VMSPEC>");
        File.WriteAllText(dcp, File.ReadAllText("SAMPLE.dcp").Replace("VMSPEC.xml", dcp + ".bad.xml"));
        Assert.Null(STExpressionResolver.Create(dcp));
    }

    /// <summary>
    /// Each expected value is the variable's base plus an offset. GRID[1,2] in the 0..2 by 0..3 INT
    /// grid is (1*4+2)*2 = 12, and the uppercase name shows that names match in any case. temps[-1]
    /// counts from lower bound -2, giving 1*4. pumps[2].speed is one 6-byte element plus member
    /// offset 2. grid[count,2] takes count as 0, giving 2*2 = 4.
    /// </summary>
    [Theory]
    [InlineData("count", 0x00)]
    [InlineData("GRID[1,2]", 0x10 + 12)]
    [InlineData("temps[-1]", 0x28 + 4)]
    [InlineData("pump.speed", 0x40 + 2)]
    [InlineData("pumps[2].speed", 0x48 + 6 + 2)]
    [InlineData("line.main.speed", 0x60 + 2)]
    [InlineData("line.levels[3]", 0x60 + 6 + 6)]
    [InlineData("grid[count,2]", 0x10 + 4)]
    public void GetExpressionAddress(string expression, int address)
    {
        Assert.Equal((uint)address, resolver.GetExpressionAddress(expression));
    }

    /// <summary>
    /// Out-of-bounds indices, the wrong number of indices, unknown names or members, an operator,
    /// an unclosed bracket, a trailing dot and the empty string must all throw.
    /// </summary>
    [Theory]
    [InlineData("grid[3,0]")]
    [InlineData("temps[-3]")]
    [InlineData("grid[1,2,3]")]
    [InlineData("nope")]
    [InlineData("pump.x")]
    [InlineData("pumps[1].x")]
    [InlineData("grid[1]+1")]
    [InlineData("grid[1,2")]
    [InlineData("pump.")]
    [InlineData("")]
    public void GetExpressionAddressThrowsWhenUnresolved(string expression)
    {
        var ex = Assert.Throws<Exception>(() => resolver.GetExpressionAddress(expression));
        Assert.Equal("Cannot determine address of: " + expression, ex.Message);
    }

    /// <summary>
    /// An unknown name gives an empty string instead of throwing, and a variable used as an index
    /// is accepted.
    /// </summary>
    [Theory]
    [InlineData("grid[1,2]", "INT")]
    [InlineData("pumps[3]", "PUMP_T")]
    [InlineData("pumps[3].speed", "REAL")]
    [InlineData("temps[count]", "REAL")]
    [InlineData("line", "LINE_T")]
    [InlineData("nope", "")]
    public void GetExpressionType(string expression, string type)
    {
        Assert.Equal(type, resolver.GetExpressionType(expression));
    }

    [Fact]
    public void ExampleListsResolvesWritesAndReadsBack()
    {
        var output = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            // T10 is a DINT, so abc cannot be written and nope does not resolve; neither stops the
            // run, and Main still returns 0.
            Assert.Equal(0, CPSim.Example.Program.Main(new[] { "SAMPLE.dcp", "grid[1,2]=-7", "pump.speed", "T10=abc", "nope" }));
        }
        finally
        {
            Console.SetOut(stdout);
        }
        var lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        // The first nine lines are the sorted listing, with arrays shown with their bounds; each
        // remaining line belongs to one expression.
        Assert.Equal(new[] { "count", "grid[0..2][0..3]", "label", "line", "pump", "pumps[1..3]", "T2", "T10", "temps[-2..2]" },
            lines.Take(9).Select(l => l.Split(' ')[0]));
        Assert.Equal(new[] {
            "grid[1,2] @001C INT = -7",
            "pump.speed @0042 REAL",
            "T10=abc: cannot write abc as DINT",
            "nope: Cannot determine address of: nope" }, lines.Skip(9));
    }
}
