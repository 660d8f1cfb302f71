using LC_CDM;
using Xunit;

namespace Program.Tests.LC;

public class CdmTests
{
    [Fact]
    public void Midpoint_LiesHalfwayBetweenThePoints()
    {
        var m = CDM.Symetria(new CDMPunkt(0, 0), new CDMPunkt(4, -2));
        Assert.Equal(2, m.X, 9);
        Assert.Equal(-1, m.Y, 9);
    }

    [Fact]
    public void LineIntersection_CrossesAndIsNullForParallelLines()
    {
        var p = CDM.PunktPrzecieciaDwochProstych(new CDMPunkt(0, 0), new CDMPunkt(2, 2), new CDMPunkt(0, 2), new CDMPunkt(2, 0), 3);
        Assert.Equal(1, p.X, 9);
        Assert.Equal(1, p.Y, 9);
        Assert.Null(CDM.PunktPrzecieciaDwochProstych(new CDMPunkt(0, 0), new CDMPunkt(1, 1), new CDMPunkt(0, 1), new CDMPunkt(1, 2)));
    }

    [Fact]
    public void PolygonArea_IsTheAbsoluteShoelaceArea()
    {
        var pc = new CDMKolekcjaPunktow();
        pc.Add(new CDMPunkt(0, 0)); pc.Add(new CDMPunkt(0, 3)); pc.Add(new CDMPunkt(4, 3)); pc.Add(new CDMPunkt(4, 0));
        Assert.Equal(12, CDM.PolygonArea(pc, true), 9);
    }

    [Fact]
    public void PolarMoves_ReturnNewPointsInScreenDirections_AndAgreeWithPolarAndRotation()
    {
        var p = new CDMPunkt(1, 1);
        var d = p.PolarD(2).PolarP(3);
        Assert.Equal((4.0, 3.0), (d.X, d.Y));
        Assert.Equal((1.0, 1.0), (p.X, p.Y));

        var byPolar = CDM.Polar(p, 0, -5);
        Assert.Equal(p.PolarL(5).X, byPolar.X, 9);

        var rotated = p.PolarP(2).Rotacja(p, 90);
        var polar = CDM.Polar(p, CDM.Deg_Rad(90), 2);
        Assert.Equal(polar.X, rotated.X, 9);
        Assert.Equal(polar.Y, rotated.Y, 9);
        Assert.Equal(CDM.Deg_Rad(90), CDM.angle(p, rotated), 9);
    }

    [Fact]
    public void CollectionCopies_LeaveTheOriginalUnchanged_AndIdMissIsNull()
    {
        var pc = new CDMKolekcjaPunktow();
        pc.Add(new CDMPunkt(1, 2) { ID = "PG" });
        var moved = pc.PolarD(1, wektorZlozony: false, "").OdwrocZnakWspY().SkalujPoX(2);
        Assert.Equal((1.0, 2.0), (pc.listaPkt[0].X, pc.listaPkt[0].Y));
        Assert.Equal((2.0, -3.0), (moved.listaPkt[0].X, moved.listaPkt[0].Y));
        Assert.Same(pc.listaPkt[0], pc.Id("PG"));
        Assert.Null(pc.Id("PU"));
    }

    [Fact]
    public void OffsetLine_ShiftsToTheLeftOrRightOfTheDirection()
    {
        var l = CDM.OffsetLine(new CDMPunkt(0, 0), new CDMPunkt(10, 0), 2, OffsetSide.L);
        var r = CDM.OffsetLine(new CDMPunkt(0, 0), new CDMPunkt(10, 0), 2, OffsetSide.P);
        Assert.Equal(-2, l[0].Y, 9);
        Assert.Equal(2, r[1].Y, 9);
        Assert.Equal(10, r[1].X, 9);
    }
}
