// Stand-in for the Word interop enumerations that SelvoFen uses; only the named members it needs.
namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel { wdAlertsNone }
    public enum WdWindowState { wdWindowStateNormal }
    public enum WdBreakType { wdPageBreak }
    public enum WdCaptionLabelID { wdCaptionFigure, wdCaptionTable }
    public enum WdCaptionPosition { wdCaptionPositionAbove, wdCaptionPositionBelow }
    public enum WdCellVerticalAlignment { wdCellAlignVerticalTop, wdCellAlignVerticalCenter, wdCellAlignVerticalBottom }
    public enum WdCollapseDirection { wdCollapseEnd }
    public enum WdFieldType { wdFieldPage }
    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary, wdHeaderFooterFirstPage }
    public enum WdLineStyle { wdLineStyleNone, wdLineStyleSingle, wdLineStyleDot, wdLineStyleDashDot, wdLineStyleDashDotDot }
    public enum WdLineWidth { wdLineWidth025pt, wdLineWidth050pt, wdLineWidth075pt, wdLineWidth100pt, wdLineWidth150pt, wdLineWidth225pt, wdLineWidth300pt, wdLineWidth450pt, wdLineWidth600pt }
    public enum WdPageNumberAlignment { wdAlignPageNumberLeft, wdAlignPageNumberCenter, wdAlignPageNumberRight }
    public enum WdParagraphAlignment { wdAlignParagraphLeft, wdAlignParagraphCenter, wdAlignParagraphRight, wdAlignParagraphJustify }
    public enum WdRowAlignment { wdAlignRowCenter }
    public enum WdSaveFormat { wdFormatDocument, wdFormatDocumentDefault, wdFormatPDF, wdFormatXMLDocument }
    public enum WdUnderline { wdUnderlineNone, wdUnderlineSingle }
    /// <summary>
    /// Members here are numbered from 0, as C# does by default, unlike Word's interop enums, where
    /// for example wdStyleNormal is -1 and wdStyleHeading1 is -2, so only the names match Word.
    /// </summary>
    public enum WdBuiltinStyle { wdStyleNormal, wdStyleHeading1, wdStyleHeading2, wdStyleHeading3, wdStyleHeading4, wdStyleCaption, wdStylePageNumber }
    public enum WdListGalleryType { wdBulletGallery }

    public enum WdColor
    {
        wdColorAutomatic, wdColorAqua, wdColorBlack, wdColorBlue, wdColorBlueGray, wdColorBrightGreen, wdColorBrown,
        wdColorDarkBlue, wdColorDarkGreen, wdColorDarkRed, wdColorDarkTeal, wdColorDarkYellow, wdColorGold,
        wdColorGray05, wdColorGray10, wdColorGray125, wdColorGray15, wdColorGray20, wdColorGray25, wdColorGray30,
        wdColorGray35, wdColorGray375, wdColorGray40, wdColorGray45, wdColorGray50, wdColorGray55, wdColorGray60,
        wdColorGray625, wdColorGray65, wdColorGray70, wdColorGray75, wdColorGray80, wdColorGray85, wdColorGray875,
        wdColorGray90, wdColorGray95, wdColorGreen, wdColorIndigo, wdColorLavender, wdColorLightBlue, wdColorLightGreen,
        wdColorLightOrange, wdColorLightTurquoise, wdColorLightYellow, wdColorLime, wdColorOliveGreen, wdColorOrange,
        wdColorPaleBlue, wdColorPink, wdColorPlum, wdColorRed, wdColorRose, wdColorSeaGreen, wdColorSkyBlue, wdColorTan,
        wdColorTeal, wdColorTurquoise, wdColorViolet, wdColorWhite, wdColorYellow,
    }
}
