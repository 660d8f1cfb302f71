/*
 * Contract for generating variants for a BridgesData from optional obstacles and a GenDTO, with
 * integer progress reporting and a cancellation token.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator;
using BridgeVarGen.Generator.Estimation;
using BridgeVarGen.Generator.Models;

namespace BridgeVarGen.Generator.Services;

public interface IBridgeGenerationService
{
	void GenerateVariants(Models.BridgesData bridgesData, List<IObstacle>? obstacles, GenDTO genDTO, System.IProgress<int> progress, CancellationToken token);
}
