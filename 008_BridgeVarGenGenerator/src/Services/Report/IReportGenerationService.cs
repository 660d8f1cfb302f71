/*
 * Contract for an asynchronous report over single variants. The caller supplies a callback that
 * renders a variant's image to a string asynchronously, plus a progress reporter and a
 * cancellation token.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator;
using BridgeVarGen.Generator.Estimation;
using BridgeVarGen.Generator.Models;

namespace BridgeVarGen.Generator.Services.Report;


public interface IReportGenerationService
{
	Task GenerateReport(
		List<BridgeSingleVariant> bridgesData,
		List<IObstacle>? obstacles,
		GenDTO genDTO,
		System.Func<BridgeSingleVariant, Task<string>> renderBridgeImage,
		System.IProgress<int> progress,
		CancellationToken token
	);
}
