/*
 * Width values equal each name's numeric part; None is 0.
 */
namespace LC_DWGJson
{
    public enum eWidth
    {
        None =  0,
        G018 =  18,
        G025 =  25,
        G035 =  35,
        G050 =  50,
        G070 =  70,
        G100 = 100
    }
}
