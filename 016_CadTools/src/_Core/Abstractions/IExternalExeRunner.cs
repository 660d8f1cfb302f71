/*
 * Declares Run, taking regSubPath and optionally an integer, returning text.
 */
namespace CadTools._Core.Abstractions
{
    public interface IExternalExeRunner
    {
        string Run(string regSubPath);
        string Run(string regSubPath, int parameter);
    }
}
