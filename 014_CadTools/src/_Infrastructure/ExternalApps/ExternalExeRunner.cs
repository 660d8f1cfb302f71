/*
 * Runs an executable whose path comes from the EXEPath value under a per-application registry
 * subkey of the current user. It waits for the process to exit and then returns "OK", or returns
 * "ERROR" when the key or value is missing or blank. The two overloads differ only in passing an
 * integer as the command-line argument.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using CadTools._Core.Abstractions;

namespace CadTools._Infrastructure.ExternalApps;
public class ExternalExeRunner : IExternalExeRunner
{
    public string Run (string regSubPath)
    {
        string path = GetExeFile (regSubPath)!;
        if (string.IsNullOrWhiteSpace (path))
            return "ERROR";

        using var process = new Process ();
        process.StartInfo.FileName = path;
        process.Start ();
        // Blocks until the process ends; the exit code is not read, so "OK" does not mean the
        // program succeeded.
        process.WaitForExit ();

        return "OK";
    }

    public string Run (string regSubPath, int parameter)
    {
        string path = GetExeFile (regSubPath)!;
        if (string.IsNullOrWhiteSpace (path))
            return "ERROR";

        using var process = new Process ();
        process.StartInfo.FileName = path;
        process.StartInfo.Arguments = parameter.ToString ();
        process.Start ();
        process.WaitForExit ();

        return "OK";
    }

    private string GetExeFile (string appName)
    {
        string regPath = Path.Combine (
            "SOFTWARE\\DRADEREX\\WymianaZBeStCAD",
            appName
        );

        using RegistryKey? key = Registry.CurrentUser.OpenSubKey (regPath);
        if (key == null)
            return null!;

        return (key.GetValue ("EXEPath") as string)!;
    }
}
