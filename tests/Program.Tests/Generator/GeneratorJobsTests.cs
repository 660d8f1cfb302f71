/*
 * Drives the bridge generator's own steps on data built by hand: expanding catalogue rows into
 * single span variants, placing a pillar against obstacle outlines and deepening its footing, and
 * pricing a pillar. The tests share SettingsService.Instance.Settings and the static BridgesData
 * catalogues, so each test sets the fields it relies on before calling the generator.
 * PrepareBridgesSingleVariants works from ImportedBridgesData and fills each bridge type's
 * CreatedSingleVariants, which the tests then read.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator;
using BridgeVarGen.Generator.BridgesData;
using BridgeVarGen.Generator.BridgesData.CSV;
using BridgeVarGen.Generator.CostData.CSV;
using BridgeVarGen.Generator.Estimation;
using BridgeVarGen.Generator.Models;
using BridgeVarGen.Generator.Settings;
using BridgeVarGen.Generator.SupportsData.CSV;
using LC_CDM;
using Xunit;
using BridgesData = BridgeVarGen.Generator.Models.BridgesData;
using RoadClass = BridgeVarGen.Generator.RoadClass;

namespace Program.Tests.Generator;

/// <summary>
/// The generator's jobs that run here. Catalogue loading cannot: every loader reads through
/// FilesOper.ReadCSVfile, whose catch names the WPF MessageBox; so do the abutment and frame
/// section builders, so the rows, catalogues and prices are given here as the loaders leave them.
/// </summary>
public class GeneratorJobsTests
{
    /// <summary>
    /// Shared settings object; values written here, such as dxUN, stay in force for later tests.
    /// </summary>
    private static readonly AppSettings S = SettingsService.Instance.Settings;

    /// <summary>
    /// Builds four points at one Y: free ground 0..20, an obstacle 20..30, then free ground again
    /// 30..60.
    /// </summary>
    private static CDMKolekcjaPunktow Outline(double y) => new()
    {
        // as BridgeGenerationService marks them: K ends a free zone, P starts the next one
        listaPkt = { new CDMPunkt(typeP_K: "K", x: 0, y: y, z: 0, name: "podp1_min"), new CDMPunkt(typeP_K: "P", x: 20, y: y, z: 0, name: "prz1_grL"),
                     new CDMPunkt(typeP_K: "K", x: 30, y: y, z: 0, name: "prz1_grP"), new CDMPunkt(typeP_K: "P", x: 60, y: y, z: 0, name: "koniec") }
    };

    /// <summary>
    /// Corner points of an axis-aligned rectangle, used as a section outline for area.
    /// </summary>
    private static CDMKolekcjaPunktow Rect(double x0, double y0, double x1, double y1) =>
        new() { listaPkt = { new(x0, y0), new(x1, y0), new(x1, y1), new(x0, y1) } };

    [Fact]
    public void Frame_rows_expand_every_dxUN_and_keep_variants_longer_than_the_obstacles()
    {
        // A step of 1 turns rows at Ls 10 and 12 into Ls 10, 11 and 12.
        S.dxUN = 1.0;
        var frame = new Bridge_Z4_RamMono { ImportedBridgeVariantsData = new() };
        foreach (var (ls, g1) in new[] { (10.0, 0.5), (12.0, 0.7) })
        {
            var row = new Bridge_Z4_RamMono_data { Kod = "Z4", SpansNr = 1, Ls = ls, G1 = g1, G2 = 1.0, G3 = 1.0, G4 = 0.8, G5 = 1.0, G6 = 2.0, B = 4.0 };
            // Fills LT1 and the other derived lengths first, because the key below is built from
            // them.
            row.CalculateMissingParameters_LT1_LT2_G6_KeyName(true);
            row.KeyName = Helpers.GenerateKeyName(1, new[] { row.LT1, row.LT2, row.LT3, row.LT4 });
            frame.ImportedBridgeVariantsData.Add(row.KeyName, row);
        }
        var data = new BridgesData();
        data.ImportedBridgesData.Add(BridgeType.RamMono, frame);

        // 10.8 is the length the variants must be longer than.
        data.PrepareBridgesSingleVariants(10.8);

        // axis length = Ls + 2(G4 - G3/2); 10.6 is not longer than 10.8, Ls 11 is interpolated
        var v = frame.CreatedSingleVariants.Values.Cast<Bridge_Z4_RamMono_data>().ToList();
        // With G4 0.8 and G3 1.0 the axis adds 0.6. Ls 10 gives 10.6 and is dropped, Ls 11 gives
        // 11.6 and Ls 12 gives 12.6.
        Assert.Equal(new[] { 11.6, 12.6 }, v.Select(x => Math.Round(x.TotalAxisLenght, 2)));
        // The interpolated row takes G1 halfway between 0.5 and 0.7.
        Assert.Equal(0.6, v[0].G1, 6);
        Assert.Equal(new[] { SupportType.Frame, SupportType.Frame }, v[0].BridgeSupports.Select(s => s.Type));
    }

    [Fact]
    public void Rows_stepped_at_a_fine_dxUN_leave_the_next_row_its_own_variant()
    {
        S.dxUN = 0.03; // from 20 the step at 29.96 rounds to the next row's 30.0
        var composite = new Bridge_Z6_BelZesp { ImportedBridgeVariantsData = new() };
        var frame = new Bridge_Z6_RamZesp { ImportedBridgeVariantsData = new() };
        var cable = new Bridge_Z7_BelKabl { ImportedBridgeVariantsData = new() };
        foreach (var (lt, h) in new[] { (20.0, 1.2), (30.0, 1.6) })
        {
            // The key depends only on the span count and LT1, so the three bridge types share it.
            string key = Helpers.GenerateKeyName(1, new[] { lt, 0, 0, 0 });
            composite.ImportedBridgeVariantsData.Add(key, new Bridge_Z6_BelZesp_data { Kod = "Z6", SpansNr = 1, LT1 = lt, H_S = h });
            frame.ImportedBridgeVariantsData.Add(key, new Bridge_Z6_RamZesp_data { Kod = "Z6", SpansNr = 1, LT1 = lt, H_S = h });
            cable.ImportedBridgeVariantsData.Add(key, new Bridge_Z7_BelKabl_data { Kod = "Z7", SpansNr = 1, LT1 = lt, G3 = h });
        }
        var data = new BridgesData();
        data.ImportedBridgesData.Add(BridgeType.BelZesp, composite);
        data.ImportedBridgesData.Add(BridgeType.RamZesp, frame);
        data.ImportedBridgesData.Add(BridgeType.BelKabl, cable);

        data.PrepareBridgesSingleVariants(0);

        string upper = Helpers.GenerateKeyName(1, new[] { 30.0, 0, 0, 0 });
        // At the 30 m key each type must keep the upper row's own value, 1.6, rather than a value
        // stepped up from 20.
        Assert.Equal(1.6, ((Bridge_Z6_BelZesp_data)composite.CreatedSingleVariants[upper]).H_S);
        Assert.Equal(1.6, ((Bridge_Z6_RamZesp_data)frame.CreatedSingleVariants[upper]).H_S);
        Assert.Equal(1.6, ((Bridge_Z7_BelKabl_data)cable.CreatedSingleVariants[upper]).G3, 6);
    }

    [Fact]
    public void Precast_beam_bridge_length_reaches_the_outer_faces_of_its_end_crossbeams()
    {
        var precast = new Bridge_Z5_BelPref { ImportedBridgeVariantsData = new() };
        // A single row under the plain key Z5; with no minimum length it yields exactly one
        // variant.
        precast.ImportedBridgeVariantsData.Add("Z5", new Bridge_Z5_BelPref_data { Kod = "Z5", SpansNr = 1, LT1 = 14, BTS = "T15", BTW = "T15", G1 = 1.0 });
        var data = new BridgesData();
        data.ImportedBridgesData.Add(BridgeType.BelPref, precast);

        data.PrepareBridgesSingleVariants(0);

        // the end crossbeams reach G1 - DxPopSeat = 0.7 past each end axis, as drawn
        Assert.Equal(15.4, precast.CreatedSingleVariants.Values.Single().TotalBridgeLength, 9);
    }

    [Fact]
    public void Cable_girder_depth_of_a_step_is_interpolated_from_the_lower_row()
    {
        S.dxUN = 1.0;
        var cable = new Bridge_Z7_BelKabl { ImportedBridgeVariantsData = new() };
        foreach (var (lt, g3) in new[] { (20.0, 1.2), (30.0, 1.6) })
            cable.ImportedBridgeVariantsData.Add(Helpers.GenerateKeyName(1, new[] { lt, 0, 0, 0 }), new Bridge_Z7_BelKabl_data { Kod = "Z7", SpansNr = 1, LT1 = lt, G3 = g3 });
        var data = new BridgesData();
        data.ImportedBridgesData.Add(BridgeType.BelKabl, cable);

        data.PrepareBridgesSingleVariants(0);

        // 21 is a tenth of the way from 20 to 30
        var v = cable.CreatedSingleVariants.Values.Cast<Bridge_Z7_BelKabl_data>().ToList();
        Assert.Equal(new[] { 20.0, 21.0, 22.0 }, v.Take(3).Select(x => x.LT1));
        // G3 rises 0.4 over the 10 m gap, which is 0.04 per metre.
        Assert.Equal(new[] { 1.2, 1.24, 1.28 }, v.Take(3).Select(x => x.G3));
    }

    [Fact]
    public void A_pillar_is_placed_only_in_a_free_zone_and_its_footing_deepened_until_covered()
    {
        // The footing search starts at depth 1.0 and steps 0.1 until cover reaches 1.5. BearSeatH
        // and the asphalt layer are taken off the height above terrain.
        S.InitialFoundationDepth = 1.0; S.MinimumSoilCover = 1.5; S.FoundationDepthStep = 0.1; S.FoundationTopSlope = 0.05;
        S.BearSeatH = 0.4; S.UNasphaltThickness = 0.1;
        // Two column heights for road class G; the footing search picks the row by body height.
        BridgesData.ImportedPillarGeometryData = new()
        {
            ["G_Column_6.00"] = new PillarGeometryData { RoadClass = RoadClass.G, BodyType = SupportBodyType.Column, BodyH = 6, StemB = 1.0, FundB1 = 2, FundB2 = 2, FundH = 1 },
            ["G_Column_10.00"] = new PillarGeometryData { RoadClass = RoadClass.G, BodyType = SupportBodyType.Column, BodyH = 10, StemB = 1.4, FundB1 = 2, FundB2 = 2, FundH = 1 },
        };
        var up = Outline(5); var down = Outline(-5);
        var pillar = new Support(2, SupportType.Pillar, 10);
        pillar.SetAbsoluteInitialSupportPosition(0, 10, 90);

        bool ok = true;
        pillar.MakeInitialAxisVerificationInPlane(15, up, down, ref ok);   // axis at 25, inside the obstacle
        Assert.False(ok);
        // ok is written by each call, not only cleared: the axis at 10, in the free zone 0..20,
        // sets it back to true.
        pillar.MakeInitialAxisVerificationInPlane(0, up, down, ref ok);
        Assert.True(ok);

        var geom = new SupportGeomData(SupportType.Pillar, 0);
        // Top point at (10,110) over flat terrain at 100 through X 5, 10 and 15.
        geom.SetSupportSectionParams(new CDMPunkt(10, 110), new CDMPunkt(5, 100), new CDMPunkt(10, 100), new CDMPunkt(15, 100),
            SupportBodyType.Column, 2, 1.0, 0, RoadClass.G, 10);
        pillar.SetCurrentSupPositionAndVerifyIt(geom, 0, up, down, false, 10, 20, FoundationType.shallow);
        // The position is stored under the text key 0.00 and read back from SupportPositions.
        pillar.AddCurrentSupportPositionToThePositionVariantsList("0.00");

        var g = pillar.SupportPositions["0.00"].GeomData;
        // body above terrain 110-100-0.4-1.0-0.1 = 8.5; cover = depth + 1.5*0.05 reaches 1.5 at depth 1.5,
        // where 8.5 + 1.5 picks the 10 m row
        Assert.Equal(1.5, g.FundD, 6);
        // StemB 1.4 and BodyH 10 come from the 10 m catalogue row, not the 6 m one.
        Assert.Equal(1.4, g.StemB);
        Assert.Equal(10.0, g.BodyH, 6);
        // Total height is the body plus the footing's FundH of 1.
        Assert.Equal(11.0, g.SupportTotalH, 6);
        // Footing bottom: terrain 100 less depth 1.5 less footing height 1 = 97.5.
        Assert.Equal(97.5, g.FoundationBottomLvlAxis.Y, 6);

        // an axis on a terrain vertex gives the middle and right terrain points one X; the footing is still found
        var onVertex = new SupportGeomData(SupportType.Pillar, 0);
        onVertex.SetSupportSectionParams(new CDMPunkt(10, 110), new CDMPunkt(5, 100), new CDMPunkt(10, 100), new CDMPunkt(10, 100),
            SupportBodyType.Column, 2, 1.0, 0, RoadClass.G, 10);
        // Runs on a task with a 10-second limit so that a search that never ends fails the test
        // instead of hanging it.
        var placing = Task.Run(() => pillar.SetCurrentSupPositionAndVerifyIt(onVertex, 0, up, down, false, 10, 20, FoundationType.shallow));
        Assert.True(placing.Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal(1.5, onVertex.FundD, 6);
    }

    [Fact]
    public void A_pillar_estimate_prices_its_concrete_and_the_steel_rate_times_that_concrete()
    {
        var rates = new PillarConsumptionData { RoadClass = RoadClass.G, BodyType = SupportBodyType.Column, BodyH = 8 };
        // Steel rates are given per unit of concrete: 150 for the body, 100 for the footing.
        rates.Components.Single(c => c.ComponentType == ComponentType.Body).Materials.Single(m => m.Type == MaterialType.ReinforcingSteel).Rate = 150;
        rates.Components.Single(c => c.ComponentType == ComponentType.Foundation).Materials.Single(m => m.Type == MaterialType.ReinforcingSteel).Rate = 100;
        // The key joins support type, road class, body type and height to two decimals, matching
        // the geometry below.
        BridgesData.ImportedPillarConsumptionData = new() { ["Pillar_G_Column_8.00"] = rates };
        BridgesData.ImportedPriceData = new();
        foreach (var (comp, concrete) in new[] { (ComponentType.Body, 1200.0), (ComponentType.Foundation, 1000.0) })
        {
            BridgesData.ImportedPriceData[$"Support_Pillar_{comp}_Concrete"] = new PriceData { PriceValue = concrete };
            BridgesData.ImportedPriceData[$"Support_Pillar_{comp}_ReinforcingSteel"] = new PriceData { PriceValue = 5 };
        }
        var geom = new SupportGeomData(SupportType.Pillar, 0)
        {
            SupBodyType = SupportBodyType.Column, RoadClass = RoadClass.G, BodyH = 8, StemB = 1.0, BearingsNum = 2, UN_Width = 10,
            BodyPoints = Rect(0, 0, 1, 8), FoundationPoints = Rect(-2, 0, 2, 1),
        };
        var estimate = new BridgeEstimate();

        EstimateEngine.CalculateSupport(estimate, geom, 2, FoundationType.shallow);

        // body 8 m2 x two columns of 1 m (2*pi/4 m), footing 4 m2 x 10 m
        double body = 8 * Math.PI / 2, fund = 40;
        // Each component costs its concrete volume times the concrete price, plus the steel rate
        // times that volume times the steel price.
        Assert.Equal(body * (1200 + 150 * 5) + fund * (1000 + 100 * 5), estimate.TotalCostPLN, 6);
        var table = EstimateEngine.GiveDynamicTableOfEstimatedElements(estimate, FoundationType.shallow);
        // The first Filary entry holds the concrete volume and the second the steel, the rate
        // times each component's volume.
        var pillars = table.OfType<EstimateEntry>().Where(e => e.Name == "Filary").ToList();
        Assert.Equal(body + fund, pillars[0].Quantity, 6);
        Assert.Equal(body * 150 + fund * 100, pillars[1].Quantity, 6);
    }
}
