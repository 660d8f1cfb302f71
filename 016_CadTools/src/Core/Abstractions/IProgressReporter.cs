/*
 * Contract for reporting progress: Start sets a maximum, Report advances with a text, and Finish
 * ends.
 */
namespace CadTools.Core.Abstractions
{
    public interface IProgressReporter
    {
        void Start(long max, int maxTime = 60, int? left = null, int? top = null);
        void Report(double stepMultiplier, string text);
        void Finish(string text = "Zakończono");
    }
}
