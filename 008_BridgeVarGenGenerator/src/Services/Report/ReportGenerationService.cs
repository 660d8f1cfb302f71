/*
 * Produces the generator report in two stages. First it renders images of the obstacles, the
 * canvases and each chosen bridge variant. Then it builds and shows a Word document on a separate
 * thread. Progress climbs through fixed steps during rendering, and the same token can cancel
 * either stage. The inputs are also kept in private properties.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Services;
using BridgeVarGen.Generator.BridgesData.CSV;
using BridgeVarGen.Generator.Estimation;
using BridgeVarGen.Generator.Models;
using SelvoFen;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BridgeVarGen.Generator.Services.Report
{
    public class ReportGenerationService : IReportGenerationService
    {
        IReportRenderService _renderer;
        private List<BridgeSingleVariant> BridgesData { get; set; }
        private List<IObstacle> ObstaclesList { get; set; }
        private GenDTO genDTO { get; set; }

        public ReportGenerationService(IReportRenderService renderer)
        {
            _renderer = renderer;
        }

        /// <summary>
        /// Rendering is awaited to completion before the document is started, so a cancellation or
        /// exception during rendering means no document is created.
        /// </summary>
        public async Task GenerateReport(List<BridgeSingleVariant> bridgesData, List<IObstacle> obstacles, GenDTO genDTO, Func<BridgeSingleVariant, Task<string>> renderBridgeImage, IProgress<int> progress, CancellationToken token)
        {
            BridgesData = bridgesData;
            ObstaclesList = obstacles;
            this.genDTO = genDTO;
            await RenderBitmaps(bridgesData, obstacles, renderBridgeImage, progress, token);
            await GenerateDocReport(token, progress, bridgesData, obstacles, genDTO);
        }

        private async Task RenderBitmaps(List<BridgeSingleVariant> bridgesData, List<IObstacle> obstacles, Func<BridgeSingleVariant, Task<string>> renderBridgeImage, IProgress<int> progress, CancellationToken token)
        {
            progress?.Report(5);
            token.ThrowIfCancellationRequested();
            // A null obstacle list is treated as empty. Progress goes to 5, to 15 after the
            // obstacles, to 25 after both canvases, then 5 more per bridge variant, so four
            // variants end at 45.
            foreach (IObstacle obs in obstacles ?? new List<IObstacle>())
            {
                _renderer.RenderObstacle(obs, 150);
            }
            progress?.Report(15);

            _renderer.RenderCanvas(CanvasNames.TopView, 150);
            _renderer.RenderCanvas(CanvasNames.Levels, 150);

            progress?.Report(25);
            token.ThrowIfCancellationRequested();
            int prog = 25;
            foreach (BridgeSingleVariant item in bridgesData)
            {
                token.ThrowIfCancellationRequested();
                // The caller's delegate renders each variant's image. The images are awaited one
                // at a time, and cancellation is checked before each one.
                await renderBridgeImage(item);
                prog += 5;
                progress?.Report(prog);
            }
        }

        private Task GenerateDocReport(CancellationToken token, IProgress<int> progress, List<BridgeSingleVariant> bridgesData, List<IObstacle> obstacles, GenDTO genDTO)
        {
            // RunContinuationsAsynchronously keeps the awaiting code from running on the document
            // thread when the result is set.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            WordDocument? document = null;

            var thread = new Thread(() =>
            {
                try
                {
                    token.ThrowIfCancellationRequested();
                    progress?.Report(30);

                    document = new WordDocument();
                    document.Ustawienia._UstawStyle("Calibri", 11, Color.Black, 14, 12, 11, 11, Color.Black, 9, Color.Black, false, false, false, "Calibri", 11, Color.Violet);

                    document.Paragraf._Enter(10);
                    document.Paragraf._WstawNowyParagraf("RAPORT Z GENERATORA WARIANTÓW ", HeadingType.none, ListType.none, HorizontalAligment.center, true, false, false, Color.None, Color.None, 22, "", 0, -1, false, false);
                    document.Paragraf._WstawNowyParagraf("OBIEKTÓW MOSTOWYCH", HeadingType.none, ListType.none, HorizontalAligment.center, true, false, false, Color.None, Color.None, 22, "", -1, 0, false, false);
                    document.Paragraf._Enter(10);
                    // Uses local time, year first with dots, then hours and minutes in 24-hour
                    // format.
                    string date = DateTime.Now.ToString("yyyy.MM.dd, HH:mm");
                    document.Paragraf._WstawNowyParagraf($"Raport wygenerowano dnia: {date}", HeadingType.none, ListType.none, HorizontalAligment.right, false, false, true, Color.None, Color.None, 12, "", -1, -1, false, false);

                    // The result is set only after the document is shown, so the returned task
                    // completes once showing has finished.
                    document.Ustawienia._PokazDokument();
                    tcs.SetResult(true);
                }
                catch (OperationCanceledException)
                {
                    // On cancellation or failure, the document, if one was created, is closed
                    // together with its process before the task is marked canceled or faulted.
                    document?._ZamknijOrazUsunProces();
                    tcs.SetCanceled(token);
                }
                catch (Exception ex)
                {
                    document?._ZamknijOrazUsunProces();
                    tcs.SetException(ex);
                }
            });

            // The apartment state has to be set before Start. The document is created and used
            // only on this single-threaded-apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            return tcs.Task;
        }
    }
}
