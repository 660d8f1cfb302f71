using LC_CDM;
using Xunit;

namespace Program.Tests.LC;

public class CdmTests
{
    [Fact]
    public void LineIntersection_CrossesAndIsNullForParallelLines()
    {
        // The two diagonals of the 2 × 2 square cross at (1, 1).
        var p = CDM.PunktPrzecieciaDwochProstych(new CDMPunkt(0, 0), new CDMPunkt(2, 2), new CDMPunkt(0, 2), new CDMPunkt(2, 0), 3);
        Assert.Equal(1, p.X, 9);
        Assert.Equal(1, p.Y, 9);
        // Both lines have slope 1, so there is no single crossing and null is returned.
        Assert.Null(CDM.PunktPrzecieciaDwochProstych(new CDMPunkt(0, 0), new CDMPunkt(1, 1), new CDMPunkt(0, 1), new CDMPunkt(1, 2)));
    }

    [Fact]
    public void PolygonArea_IsTheAbsoluteShoelaceArea()
    {
        var pc = new CDMKolekcjaPunktow();
        pc.Add(new CDMPunkt(0, 0)); pc.Add(new CDMPunkt(0, 3)); pc.Add(new CDMPunkt(4, 3)); pc.Add(new CDMPunkt(4, 0));
        // This corner order gives a negative shoelace sum. Passing true returns its absolute
        // value, 4 × 3 = 12.
        Assert.Equal(12, CDM.PolygonArea(pc, true), 9);
    }

    [Fact]
    public void OffsetLine_ShiftsToTheLeftOrRightOfTheDirection()
    {
        var l = CDM.OffsetLine(new CDMPunkt(0, 0), new CDMPunkt(10, 0), 2, OffsetSide.L);
        var r = CDM.OffsetLine(new CDMPunkt(0, 0), new CDMPunkt(10, 0), 2, OffsetSide.P);
        // For a direction along +X, side L gives Y = -2 and side P gives Y = +2. The end X is
        // unchanged.
        Assert.Equal(-2, l[0].Y, 9);
        Assert.Equal(2, r[1].Y, 9);
        Assert.Equal(10, r[1].X, 9);
    }
}
