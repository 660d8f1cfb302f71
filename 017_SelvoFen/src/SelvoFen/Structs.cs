/*
 * Pairs caller-chosen integer ids with Word tables, inline shapes and tables of contents, so
 * WordDocument's lists can be searched by id.
 */
namespace SelvoFen
{
    internal struct TableInfo
    {
        public int Id;
        public Microsoft.Office.Interop.Word.Table Tbl;
    }

    internal struct ShapeInfo
    {
        public int Id;
        public Microsoft.Office.Interop.Word.InlineShape shape;
    }

    internal struct SpisTresciInfo
    {
        public int Id;
        public Microsoft.Office.Interop.Word.TableOfContents tblOfContents;
    }
}
