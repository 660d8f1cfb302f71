/*
 * Reports progress to a separate pasekCDM.exe process by writing values under a per-program key in
 * the current user's registry, since the launched program gets only the program name as its
 * argument. Start writes the configuration (maximum, time, zero value, empty text, cleared cancel
 * flag) and then launches the process. Report first reads the cancel flag, then writes the current
 * value and text, then advances a fractional accumulator. Finish writes the maximum. Start must
 * run before Report so the maximum is stored and the cancel flag is cleared.
 */
using System;
using Microsoft.Win32;
using CadTools.Core.Abstractions;

namespace CadTools.Infrastructure.Progress;
public class CadProgressReporter : IProgressReporter
{
    private readonly string _programName;
    private readonly string _regPath;

    private long _maxProgressInt;
    /// <summary>
    /// Running sum of step multipliers; fractional steps build up here until they cross a whole
    /// number.
    /// </summary>
    private double _progressAcc = 0;
    /// <summary>
    /// Whole part of the accumulator; this is the value written to the registry on the next Report.
    /// </summary>
    private long _progressInt = 0;

    public CadProgressReporter (string programName)
    {
        _programName = programName;
        _regPath = $@"Software\DRADEREX\pasekCDM\{_programName}";
    }

    public void Start (long max, int maxTime = 60, int? left = null, int? top = null)
    {
        _maxProgressInt = max;

        // konfiguracja paska postępu w rejestrze
        using var reg = Registry.CurrentUser.CreateSubKey(_regPath)
                         ?? throw new Exception ("Nie można utworzyć klucza rejestru");
        reg.SetValue ("Max", max.ToString ());
        reg.SetValue ("MaxTime", maxTime.ToString ());
        reg.SetValue ("Val", 0.ToString ());
        reg.SetValue ("Txt", "");
        // Clearing the flag keeps a "1" left from an earlier run from cancelling the first Report.
        reg.SetValue ("CzyAnuluj", 0.ToString ());

        if (left.HasValue) reg.SetValue ("Left", left.Value.ToString ());
        if (top.HasValue) reg.SetValue ("Top", top.Value.ToString ());

        StartProgressApp ();
    }

    private void StartProgressApp ()
    {
        try
        {
            var psi = new System.Diagnostics.ProcessStartInfo
            {
                FileName = "pasekCDM.exe",
                Arguments = _programName,
                UseShellExecute = true
            };

            System.Diagnostics.Process.Start (psi);
        }
        catch (Exception ex)
        {
            throw new Exception ("Nie udało się uruchomić pasekCDM.exe", ex);
        }
    }

    public void Finish (string text = "Zakończono")
    {
        _progressInt = _maxProgressInt;

        using var reg = Registry.CurrentUser.CreateSubKey (_regPath);
        if (reg == null)
            return;

        reg.SetValue ("Val", _maxProgressInt.ToString ());
        reg.SetValue ("Txt", text);
    }

    public void Report (double stepMultiplier, string text)
    {
        if (IsCancelled ())
            throw new OperationCanceledException ("Operacja anulowana przez użytkownika.");

        // The value is written before it is advanced, so each Report shows progress from earlier
        // calls; with steps of 0.4 the first four calls show 0, 0, 0, 1.
        SetValue (_progressInt, text);

        _progressAcc += stepMultiplier;
        _progressInt = (long)Math.Floor (_progressAcc);
    }


    private bool IsCancelled ()
    {
        using var reg = Registry.CurrentUser.OpenSubKey (_regPath);
        if (reg == null)
            return false;

        // A missing or non-string value counts as not cancelled.
        string? value = reg.GetValue ("CzyAnuluj") as string;
        return value == "1";
    }

    private void SetValue (long value, string text)
    {
        using var reg = Registry.CurrentUser.CreateSubKey (_regPath);
        if (reg == null)
            return;

        reg.SetValue ("Val", value.ToString ());
        reg.SetValue ("Txt", text);
    }
}
