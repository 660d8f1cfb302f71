/*
 * Exposes three LISP-callable functions that each pair a new ExternalExeRunner with a different
 * run task and execute it through one shared wrapper. The wrapper hands the task's string back to
 * LISP as a text value. On any exception it prints the message to the command line and returns the
 * text "ERROR" instead.
 */
using Gssoft.Gscad.ApplicationServices;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.EditorInput;
using Gssoft.Gscad.Runtime;
using System;
using CadTools._CoreTasks.ExternalApps;
using CadTools._Infrastructure.ExternalApps;
using Application = Gssoft.Gscad.ApplicationServices.Core.Application;

namespace CadTools.GstarCad.Tasks.ExternalApps
{
    public class Commands
    {
        [LispFunction("NiweletaEXEFFF")]
        public ResultBuffer NiweletaEXE(ResultBuffer args)
        {
            // Each call builds a fresh runner and task, so nothing carries over from one
            // invocation to the next.
            return this.RunTask(() =>
            {
                var runner = new ExternalExeRunner();
                var task = new RunNiweletaTask(runner);
                return task.Execute();
            });
        }

        [LispFunction("DrPrzTypEXEFFF")]
        public ResultBuffer DrPrzTypEXE(ResultBuffer args)
        {
            return this.RunTask(() =>
            {
                var runner = new ExternalExeRunner();
                var task = new RunDrPrzTypTask(runner);
                return task.Execute();
            });
        }

        [LispFunction("BridgeVarGenEXEFFF")]
        public ResultBuffer BridgeVarGenEXE(ResultBuffer args)
        {
            return this.RunTask(() =>
            {
                var runner = new ExternalExeRunner();
                var task = new RunBridgeVarGenTask(runner);
                return task.Execute();
            });
        }

        /// <summary>
        /// Runs the delegate and prints a completion message on the active document's editor. The
        /// result is wrapped as a single LISP text value, so the caller gets either the task's
        /// string or the "ERROR" marker.
        /// </summary>
        private ResultBuffer RunTask(Func<string> func)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            try
            {
                string result = func();

                ed.WriteMessage("\n[RunExternalExe] Proces zakończony.");

                return new ResultBuffer(
                    new TypedValue((int)LispDataType.Text, result));
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage("\n[RunExternalExe] Błąd: " + ex.Message);

                return new ResultBuffer(
                    new TypedValue((int)LispDataType.Text, "ERROR"));
            }
        }
    }
}
