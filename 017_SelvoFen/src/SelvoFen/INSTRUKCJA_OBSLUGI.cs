/*
 * Declares a public class that has no members.
 */
namespace SelvoFen
{
    public class INSTRUKCJA_OBSLUGI
    {
    }
}
