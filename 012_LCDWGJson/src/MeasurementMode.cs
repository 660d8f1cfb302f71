/*
 * Integer-coded measurement modes, passed with text to TextGeometry.
 */
namespace LC_DWGJson
{
    public enum MeasurementMode : int
    {
        EnumWidth = 0,
        MmPaper = 1,
        MeModel = 2
    }
}
