/*
 * Keeps an ordered list of CAD entities and moves that list to and from JSON. The _fromCDM methods
 * turn CDM points into plain coordinate arrays, optionally negating Y, wrap them in a geometry
 * object tagged with a type string such as "LINE", and append the resulting CadEntity through Add.
 * When a point they check is null, or a polyline or hatch has fewer than two points, they return
 * without adding anything instead of throwing. SaveToJson and LoadFromJson both use
 * JsonDefaults.Options and code page 1250, so a file written by one can be read by the other.
 * ToJson gives the same JSON as a string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using LC_CDM;
using LC_DWGJson.Geometry;
using LC_DWGJson.Helpers;
using LC_DWGJson.Serialization;

namespace LC_DWGJson.Document
{
    public class CadDocument
    {
        /// <summary>
        /// The list is serialized as it stands, so the JSON keeps entities in the order they were
        /// added.
        /// </summary>
        public List<CadEntity> Entities { get; } = new List<CadEntity>();

        public CadDocument()
        { }

        public void Add(CadEntity entity)
        {
            // Only Add rejects null; the _fromCDM callers check their inputs first and return
            // quietly instead.
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            Entities.Add(entity);
        }

        public void AddRange(IEnumerable<CadEntity> entities)
        {
            // Items are appended in enumeration order directly, without going through Add.
            Entities.AddRange(entities);
        }

        public void SaveToJson(string filePath)
        {
            // The code-page provider must be registered before GetEncoding(1250), because .NET
            // Core and later do not include code-page encodings by default and GetEncoding would
            // throw.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string json = JsonSerializer.Serialize(Entities, JsonDefaults.Options);
            // The text is written in code page 1250 rather than UTF-8, so it must be read back
            // with the same encoding, as LoadFromJson does.
            File.WriteAllText(filePath, json, Encoding.GetEncoding(1250));
        }

        public string ToJson()
        {
            // Same serializer and options as SaveToJson, with no file or encoding step.
            return JsonSerializer.Serialize(Entities, JsonDefaults.Options);
        }

        public static CadDocument LoadFromJson(string filePath)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Must match the code page used by SaveToJson, or characters outside ASCII would be
            // read differently.
            string json = File.ReadAllText(filePath, Encoding.GetEncoding(1250));
            // Deserialize returns null when the file holds the JSON literal null; the check below
            // then leaves the document empty.
            var list = System.Text.Json.JsonSerializer.Deserialize<System.Collections.Generic.List<LC_DWGJson.CadEntity>>(json, LC_DWGJson.Serialization.JsonDefaults.Options);

            // Each load builds a new document and leaves existing documents untouched.
            var doc = new LC_DWGJson.Document.CadDocument();
            if (list != null)
                doc.Entities.AddRange(list);

            return doc;
        }

        public void AddPolyline_fromCDM(CDMKolekcjaPunktow pc, bool addFirstPointAtTheEnd, bool revert_coordY, String layer, eWidth lineWidth, String sLinetype = "Continuous", int iColor = 0, double rGlobalWidth = 0)
        {
            // A null collection, or one with fewer than two points, adds no entity.
            if (pc == null || pc.listaPkt.Count < 2)
                return;

            // The closing copy of the first point is added before OdwrocZnakWspY is applied, so it
            // gets the same transformation as the other points.
            if (addFirstPointAtTheEnd)
                pc.Add(pc.listaPkt[0]);

            // When revert_coordY is false, pc itself is read directly.
            CDMKolekcjaPunktow pcRev = revert_coordY ? pc.OdwrocZnakWspY() : pc;

            List<double[]> lstPt = new List<double[]>();
            foreach (CDMPunkt p in pcRev.listaPkt)
            {
                // Only X and Y are kept, so each vertex becomes a two-element array; a point (10,
                // 5) becomes [10, 5].
                lstPt.Add(new double[] { p.X, p.Y });
            }
            var pGeom = new LwPolylineGeometry(rGlobalWidth, lstPt);

            // The type tag string is stored alongside the geometry, together with the width,
            // layer, colour and linetype.
            CadEntity ent = new CadEntity("LWPOLYLINE", pGeom, lineWidth, layer, iColor, sLinetype);
            Add(ent);
        }

        public void AddHatch_fromCDM(CDMKolekcjaPunktow pc, bool addFirstPointAtTheEnd, bool revert_coordY, String layer, eWidth lineWidth, string sPatern, double rScale, int iColorR, int iColorG, int iColorB, double angleDeg, String sLinetype = "Continuous", int iColor = 0, double rGlobalWidth = 0)
        {
            // The hatch boundary goes through the same steps as in AddPolyline_fromCDM: a size
            // check, optional closing, an optional Y flip and conversion to arrays.
            if (pc == null || pc.listaPkt.Count < 2)
                return;

            if (addFirstPointAtTheEnd)
                pc.Add(pc.listaPkt[0]);

            CDMKolekcjaPunktow pcRev = revert_coordY? pc.OdwrocZnakWspY() : pc;

            List<double[]> lstPt = new List<double[]>();
            foreach (CDMPunkt p in pcRev.listaPkt)
            {
                lstPt.Add(new double[] { p.X, p.Y });
            }
            // Pattern, scale, RGB components and angle go to HatchGeometry unchanged; nothing is
            // range-checked here.
            var pGeom = new HatchGeometry(sPatern, rScale, iColorR, iColorG, iColorB, angleDeg, lstPt);

            CadEntity ent = new CadEntity("HATCH", pGeom, lineWidth, layer, iColor, sLinetype);
            Add(ent);
        }

        public void AddLine_fromCDM(CDMPunkt p1, CDMPunkt p2, bool revert_coordY, String layer, eWidth lineWidth, String sLinetype = "Continuous", int iColor = 0)
        {
            if (p1 == null || p2 == null)
                return;

            // Flipping creates a new CDMPunkt, so the caller's points are not modified; (3, 4)
            // becomes (3, -4).
            CDMPunkt pR1 = revert_coordY? new CDMPunkt(p1.X, -p1.Y) : p1;
            CDMPunkt pR2 = revert_coordY ? new CDMPunkt(p2.X, -p2.Y) : p2;

            var pGeom = new LineGeometry(new[] { pR1.X, pR1.Y }, new[] {pR2.X, pR2.Y});
            CadEntity ent = new CadEntity("LINE", pGeom, lineWidth, layer, iColor, sLinetype);
            Add(ent);
        }

        public void AddGrade_fromCDM(CDMPunkt p, bool revert_coordY, double rGrade, String layer, eWidth lineWidth, int iColor = 0)
        {
            if (p == null)
                return;

            CDMPunkt pR = revert_coordY ? new CDMPunkt(p.X, -p.Y) : p;

            // lineWidth goes both into the geometry and into the entity below.
            var pGeom = new GradeGeometry(new[] { pR.X, pR.Y }, rGrade, lineWidth, .8);

            // The linetype is always "Continuous"; unlike most other methods, this one takes no
            // linetype parameter.
            CadEntity ent = new CadEntity("GRADE", pGeom, lineWidth, layer, iColor, "Continuous");
            Add(ent);
        }

        public void AddSlope_fromCDM(CDMPunkt p, bool revert_coordY, double rSlope, String layer, eWidth lineWidth, int iColor = 0)
        {
            if (p == null)
                return;

            CDMPunkt pR = revert_coordY ? new CDMPunkt(p.X, -p.Y) : p;

            var pGeom = new SlopeGeometry(new[] { pR.X, pR.Y }, rSlope, lineWidth, .8);

            CadEntity ent = new CadEntity("SLOPE", pGeom, lineWidth, layer, iColor, "Continuous");
            Add(ent);
        }

        public void AddDimension_fromCDM(bool revert_coordY, CDMPunkt p1, CDMPunkt p2, CDMPunkt pointOnDimLine_level0, int iLevelIndex, double rLevelIndexAngle, double rDimAngle, eWidth lineWidth, String layer, String sLinetype = "Continuous", string sDimStyle = "", int iDimType = 32)
        {
            // All three points are needed; the third one is the point that lies on the dimension
            // line.
            if (p1 == null || p2 == null || pointOnDimLine_level0 == null)
                return;

            CDMPunkt pR1 = revert_coordY? new CDMPunkt(p1.X, -p1.Y): p1;
            CDMPunkt pR2 = revert_coordY ? new CDMPunkt(p2.X, -p2.Y) : p2;
            CDMPunkt pR3 = revert_coordY ? new CDMPunkt(pointOnDimLine_level0.X, -pointOnDimLine_level0.Y) : pointOnDimLine_level0;

            var pGeom = new DimensionGeometry(new[] { pR1.X, pR1.Y }, new[] { pR2.X, pR2.Y }, new[] { pR3.X, pR3.Y }, iLevelIndex, rLevelIndexAngle, rDimAngle, sDimStyle, iDimType);   // DIMENSION
            // The colour is always 0 here, because the method has no colour parameter.
            CadEntity ent = new CadEntity("DIMENSION", pGeom, lineWidth, layer, 0, sLinetype);
            Add(ent);
        }

        public void AddInsert_fromCDM(String sBlockName, CDMPunkt pInsert, bool revert_coordY, double rScaleX, double rScaleY, double rScaleZ, double rInsertRotation, List<BlockAttribute> lAttributes, String layer, eWidth lineWidth, String sLinetype = "Continuous", int iColor = 0)
        {
            if (pInsert == null)
                return;

            CDMPunkt pR = revert_coordY? new CDMPunkt(pInsert.X, -pInsert.Y) : pInsert;

            var pGeom = new InsertGeometry(sBlockName, new[] { pR.X, pR.Y }, rScaleX, rScaleY, rScaleZ, rInsertRotation, lAttributes);
            CadEntity ent = new CadEntity("INSERT", pGeom, lineWidth, layer, iColor, sLinetype);
            Add(ent);
        }

        public void AddAxisDescriptionInsert_fromCDM(String sBlockName, CDMPunkt pAxis, bool revert_coordY, double rInsertDegRotation, double rAxisDegRotation, string sAttribute, String layer, eWidth lineWidth, String sLinetype = "Continuous", int iColor = 0)
        {
            if (pAxis == null)
                return;

            CDMPunkt pR = revert_coordY ? new CDMPunkt(pAxis.X, -pAxis.Y) : pAxis;

            // This geometry receives a three-element point with Z set to 0, while the other
            // methods pass only X and Y.
            var pGeom = new AxisDescriptionInsertGeometry(sBlockName, new double[] { pR.X, pR.Y, 0 }, rInsertDegRotation, rAxisDegRotation, sAttribute);
            CadEntity ent = new CadEntity("AXISDESCRIPTIONINSERT", pGeom, lineWidth, layer, iColor, sLinetype);
            Add(ent);
        }

        public void AddText_fromCDM(String sText, CDMPunkt pInsert, bool revert_coordY, eWidth textHeight,
            double rotation, MeasurementMode measurementMode, TextHorizontalJustification horizontalJustification, String layer, eWidth lineWidth, double widthFactor, bool isUnderLin, String sLinetype = "Continuous", int iColor = 0)
        {
            if (pInsert == null)
                return;

            CDMPunkt pR = revert_coordY ? new CDMPunkt(pInsert.X, -pInsert.Y) : pInsert;

            // Vertical justification is always Baseline; the text height is passed as an eWidth
            // value.
            var pGeom = new TextGeometry(sText, new[] { pR.X, pR.Y }, textHeight, rotation, measurementMode, horizontalJustification, TextVerticalJustification.Baseline, widthFactor, isUnderLin);
            CadEntity ent = new CadEntity("TEXT", pGeom, lineWidth, layer, iColor, sLinetype);
            Add(ent);
        }

        public void AddData_fromCDM(List<CDMPunkt> lstPtToDist,CDMPunkt pLeftSlope, CDMPunkt pRightSlope, bool revert_coordY, double LeftSlope, double RightSlope, List<CDMPunkt> upperSectionPointsCDM, List<CDMPunkt> lowerSectionPointsCDM)
        {
            // A null distance list or either slope point ends the call without adding an entity.
            if (lstPtToDist == null)
                return;
            if (pLeftSlope == null)
                return;
            if (pRightSlope == null)
                return;

            CDMPunkt pR_L = revert_coordY ? new CDMPunkt(pLeftSlope.X, -pLeftSlope.Y) : pLeftSlope;
            CDMPunkt pR_R = revert_coordY ? new CDMPunkt(pRightSlope.X, -pRightSlope.Y) : pRightSlope;

            List<double[]> upperSectionPoints = new List<double[]>();
            foreach (var p in upperSectionPointsCDM)
            {
                // Section points are flipped the same way as the two slope points, so all geometry
                // in this entity shares one Y convention.
                CDMPunkt pR = revert_coordY ? new CDMPunkt(p.X, -p.Y) : p;
                upperSectionPoints.Add(new double[] { pR.X, pR.Y });
            }

            List<double[]> lowerSectionPoints = new List<double[]>();
            foreach (var p in lowerSectionPointsCDM)
            {
                CDMPunkt pR = revert_coordY ? new CDMPunkt(p.X, -p.Y) : p;
                lowerSectionPoints.Add(new double[] { pR.X, pR.Y });
            }

            List<KeyDistance> lDist = new List<KeyDistance> ();
            foreach (var p in lstPtToDist)
            {
               // Only ID and X are used, so revert_coordY has no effect on distances; a point with
               // X 12.5 gives KeyDistance(p.ID, 12.5).
               lDist.Add(new KeyDistance(p.ID, p.X));
            }

            var pGeom = new CrossBarDataGeometry(lDist, new[] { pR_L.X, pR_L.Y }, new[] { pR_R.X, pR_R.Y }, LeftSlope, RightSlope, upperSectionPoints, lowerSectionPoints);
            // The DATA entity always has no width, an empty layer and linetype, and colour 0,
            // whatever the caller's settings.
            CadEntity ent = new CadEntity("DATA", pGeom, eWidth.None, "", 0, "");
            Add(ent);
        }

        public void AddLegend_fromCDM(CDMPunkt pInsert, List<String> strings, String sLegendTitle, bool revert_coordY, eWidth height, eWidth heightTitle, String layer, eWidth lineWidth, double widthFactor = .8, string sTextStyle="CDMSTYLE", String sLinetype = "Continuous", int iColor = 0)
        {
            if (pInsert == null)
                return;

            CDMPunkt pR = revert_coordY ? new CDMPunkt(pInsert.X, -pInsert.Y) : pInsert;

            // The legend lines and title are passed unchanged, with separate heights for the lines
            // and for the title.
            var pGeom = new LegendGeometry(new[] {pR.X, pR.Y }, strings , sLegendTitle, height, heightTitle, sTextStyle, widthFactor);
            CadEntity ent = new CadEntity("LEGEND", pGeom, lineWidth, layer, iColor, sLinetype);
            Add(ent);
        }

        public void AddLader_fromCDM(CDMPunkt pInsert1, CDMPunkt pInsert2, List<String> strings, bool revert_coordY, eWidth height, String layer, eWidth lineWidth, double widthFactor = .8, string sTextStyle = "CDMSTYLE", String sLinetype = "Continuous", int iColor = 0)
        {
            // Both points are needed; each is flipped on its own before being passed to
            // LaderGeometry.
            if (pInsert1 == null || pInsert2 == null)
                return;

            CDMPunkt pR1 = revert_coordY ? new CDMPunkt(pInsert1.X, -pInsert1.Y) : pInsert1;
            CDMPunkt pR2 = revert_coordY ? new CDMPunkt(pInsert2.X, -pInsert2.Y) : pInsert2;

            var pGeom = new LaderGeometry(new[] { pR1.X, pR1.Y }, new[] { pR2.X, pR2.Y }, strings, height, sTextStyle, widthFactor);
            CadEntity ent = new CadEntity("LADER", pGeom, lineWidth, layer, iColor, sLinetype);
            Add(ent);
        }

    }
}
