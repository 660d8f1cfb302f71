/*
 * Contract for builders that generate a support section for a given position and foundation type.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator.Models;

namespace BridgeVarGen.Generator.SupportsData.SectionBuilders;

public interface ISupportSectionBuilder
{
	void GenerateSection(SupportPosition position, FoundationType fundType);
}
