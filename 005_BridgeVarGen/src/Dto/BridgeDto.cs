/*
 * Converts bridges to and from a type-tagged JSON envelope. BridgeMapper.ToDto stores the bridge's
 * Type next to its JSON, and BridgeFactory.Create uses only that tag to choose the concrete class
 * to deserialize into, so the tag and the JSON must come from the same bridge.
 */
using BridgeVarGen.Generator;
using System;
using System.Text.Json;
using BridgeVarGen.Generator.Models;
using BridgeVarGen.Generator.BridgesData;
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Core.CoreValidation;

namespace BridgeVarGen.Dto
{
    public class BridgeDto
    {
        public BridgeType Type { get; set; }
        public string JsonData { get; set; } = null!;
    }

    public static class BridgeFactory
    {
        public static IBridge Create(BridgeDto dto)
        {
            // Each BridgeType maps to one concrete class; any other value throws
            // GeneratorException before JsonData is read.
            Type type = dto.Type switch
            {
                BridgeType.RamMono => typeof(Bridge_Z4_RamMono),
                BridgeType.BelPref => typeof(Bridge_Z5_BelPref),
                BridgeType.BelZesp => typeof(Bridge_Z6_BelZesp),
                BridgeType.RamZesp => typeof(Bridge_Z6_RamZesp),
                BridgeType.BelKabl => typeof(Bridge_Z7_BelKabl),
                _ => throw new GeneratorException(
                    "ERR_INVALID_TYPE",
                    $"Nieobsługiwany typ mostu: {dto.Type}",
                    true
                )
            };

            var result = JsonSerializer.Deserialize(dto.JsonData, type);

            Guard.NotNull(result, "ERR_INVALID_DATA",
                $"Nie udało się odtworzyć mostu {dto.Type}.", true);

            return (IBridge)result!;
        }
    }
    public static class BridgeMapper
    {
        public static BridgeDto ToDto(IBridge bridge)
        {
            // Serializing with bridge.GetType() writes the concrete class's public properties,
            // which Create needs in order to rebuild the same class.
            return new BridgeDto
            {
                Type = bridge.Type,
                JsonData = JsonSerializer.Serialize(bridge, bridge.GetType())
            };
        }
    }
}
