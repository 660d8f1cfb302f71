/*
 * Builds WPF bindings for named text boxes of the road obstacle, each bound to one numeric
 * property reached from the road view model and checked against a range. The label name picks both
 * the property path and the limits. The limits come from the road data's border values, the trench
 * and sidewalk objects, fields of the view model itself, or fixed numbers. A view model of another
 * type or an unknown label yields null.
 */
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.UI.Shared.ValidationRules;
using System.Windows.Data;
using System.Windows.Controls;

namespace BridgeVarGen.Obstacles.Road.ViewModels
{
    /// <summary>
    /// Keeps no state, so one instance can serve any number of requests.
    /// </summary>
    public class RoadTextBoxBindingProvider : ITextBoxBindingProvider
    {
        /// <summary>
        /// Returns a new Binding whose source is the given view model and whose path is relative to
        /// it. The limits are read once, here, so later changes to them do not alter a binding
        /// already made.
        /// </summary>
        public Binding CreateBinding(string labelName, IObstacleViewModel obstacleViewModel)
        {
            // Only road view models are handled; any other obstacle view model gets null instead
            // of a binding.
            if (obstacleViewModel is not RoadObstacleViewModel roadVm)
                return null;

            var binding = new Binding();
            binding.Source = roadVm;

            // Label names are matched exactly and case-sensitively, so a label differing only in
            // case falls to the default.
            switch (labelName)
            {
                // Cases bound under CurrentRoadData read their limits from its Borders object.
                // Both must be set when such a label is requested, or reading the limits throws
                // NullReferenceException.
                case "PBL":
                    binding.Path = new("CurrentRoadData.PBL");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.PBmin, Max = roadVm.CurrentRoadData.Borders.PBmax });
                    break;
                // PBP shares the PB limits with PBL; the switch pairs labels this way throughout.
                case "PBP":
                    binding.Path = new("CurrentRoadData.PBP");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.PBmin, Max = roadVm.CurrentRoadData.Borders.PBmax });
                    break;
                // OZL and OZP use one OZ range read from the same Borders object.
                case "OZL":
                    binding.Path = new("CurrentRoadData.OZL");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.OZmin, Max = roadVm.CurrentRoadData.Borders.OZmax });
                    break;
                case "OZP":
                    binding.Path = new("CurrentRoadData.OZP");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.OZmin, Max = roadVm.CurrentRoadData.Borders.OZmax });
                    break;
                // The four SPL fields share one SPL range, and the four SPP fields below share
                // another.
                case "SPL1":
                    binding.Path = new("CurrentRoadData.SPL1");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.SPLmin, Max = roadVm.CurrentRoadData.Borders.SPLmax });
                    break;
                case "SPL2":
                    binding.Path = new("CurrentRoadData.SPL2");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.SPLmin, Max = roadVm.CurrentRoadData.Borders.SPLmax });
                    break;
                case "SPL3":
                    binding.Path = new("CurrentRoadData.SPL3");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.SPLmin, Max = roadVm.CurrentRoadData.Borders.SPLmax });
                    break;
                case "SPL4":
                    binding.Path = new("CurrentRoadData.SPL4");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.SPLmin, Max = roadVm.CurrentRoadData.Borders.SPLmax });
                    break;
                case "SPP1":
                    binding.Path = new("CurrentRoadData.SPP1");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.SPPmin, Max = roadVm.CurrentRoadData.Borders.SPPmax });
                    break;
                case "SPP2":
                    binding.Path = new("CurrentRoadData.SPP2");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.SPPmin, Max = roadVm.CurrentRoadData.Borders.SPPmax });
                    break;
                case "SPP3":
                    binding.Path = new("CurrentRoadData.SPP3");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.SPPmin, Max = roadVm.CurrentRoadData.Borders.SPPmax });
                    break;
                case "SPP4":
                    binding.Path = new("CurrentRoadData.SPP4");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.SPPmin, Max = roadVm.CurrentRoadData.Borders.SPPmax });
                    break;
                // PAL and PAP both take the PA range from Borders.
                case "PAL":
                    binding.Path = new("CurrentRoadData.PAL");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.PAmin, Max = roadVm.CurrentRoadData.Borders.PAmax });
                    break;
                case "PAP":
                    binding.Path = new("CurrentRoadData.PAP");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.PAmin, Max = roadVm.CurrentRoadData.Borders.PAmax });
                    break;
                // The OW limits come from fields of the view model itself rather than from
                // Borders, though the value still lives in CurrentRoadData.
                case "OWL":
                    binding.Path = new("CurrentRoadData.OWL");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.OW_min, Max = roadVm.OW_max });
                    break;
                case "OWP":
                    binding.Path = new("CurrentRoadData.OWP");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.OW_min, Max = roadVm.OW_max });
                    break;
                // PDZ is a single value with no paired label, checked against its own Borders
                // range.
                case "PDZ":
                    binding.Path = new("CurrentRoadData.PDZ");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.CurrentRoadData.Borders.PDZmin, Max = roadVm.CurrentRoadData.Borders.PDZmax });
                    break;
                // All four Sk values use one SK range held on the view model.
                case "Sk1L":
                    binding.Path = new("CurrentRoadData.Sk1L");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SKmin, Max = roadVm.SKmax });
                    break;
                case "Sk2L":
                    binding.Path = new("CurrentRoadData.Sk2L");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SKmin, Max = roadVm.SKmax });
                    break;
                case "Sk1P":
                    binding.Path = new("CurrentRoadData.Sk1P");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SKmin, Max = roadVm.SKmax });
                    break;
                case "Sk2P":
                    binding.Path = new("CurrentRoadData.Sk2P");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SKmin, Max = roadVm.SKmax });
                    break;
                // HSK also takes its range from the view model rather than from the road data.
                case "HSK":
                    binding.Path = new("CurrentRoadData.HSK");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.HSKmin, Max = roadVm.HSKmax });
                    break;
                // NxL, NxP and WJx bind to properties of the view model itself. Their lower limit
                // is valueZero and their upper limit is a total width read from the road data.
                case "NxL":
                    binding.Path = new("RoadProfileLineDx_L");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.valueZero, Max = roadVm.CurrentRoadData.JLtotalWidth });
                    break;
                case "NxP":
                    binding.Path = new("RoadProfileLineDx_R");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.valueZero, Max = roadVm.CurrentRoadData.JPtotalWidth });
                    break;
                // WJx takes its upper limit from the JL total width, the same one NxL uses.
                case "WJx":
                    binding.Path = new("RoadCrownDx");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.valueZero, Max = roadVm.CurrentRoadData.JLtotalWidth });
                    break;
                // Trench labels bind to a property of the left or right trench and take their
                // limits from that same object, so each side can have its own range.
                case "RLd":
                    binding.Path = new("TrenchLeft.BottomWidth");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.TrenchLeft.BotWidth_min, Max = roadVm.TrenchLeft.BotWidth_max });
                    break;
                case "RPd":
                    binding.Path = new("TrenchRight.BottomWidth");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.TrenchRight.BotWidth_min, Max = roadVm.TrenchRight.BotWidth_max });
                    break;
                case "RLN":
                    binding.Path = new("TrenchLeft.TerrainLevel");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.TrenchLeft.TerrainLev_min, Max = roadVm.TrenchLeft.TerrainLev_max });
                    break;
                case "RPN":
                    binding.Path = new("TrenchRight.TerrainLevel");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.TrenchRight.TerrainLev_min, Max = roadVm.TrenchRight.TerrainLev_max });
                    break;
                case "RLH":
                    binding.Path = new("TrenchLeft.BottomLevel");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.TrenchLeft.BotLev_min, Max = roadVm.TrenchLeft.BotLev_max });
                    break;
                case "RPH":
                    binding.Path = new("TrenchRight.BottomLevel");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.TrenchRight.BotLev_min, Max = roadVm.TrenchRight.BotLev_max });
                    break;
                // Sidewalk labels follow the trench pattern: the value and both limits come from
                // the same left or right sidewalk object.
                case "CL":
                    binding.Path = new("SidewalkLeft.SidewalkWidth");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SidewalkLeft.SidewalkWidth_min, Max = roadVm.SidewalkLeft.SidewalkWidth_max });
                    break;
                case "CP":
                    binding.Path = new("SidewalkRight.SidewalkWidth");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SidewalkRight.SidewalkWidth_min, Max = roadVm.SidewalkRight.SidewalkWidth_max });
                    break;
                case "CLs":
                    binding.Path = new("SidewalkLeft.ClearanceOverSidewalk");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SidewalkLeft.ClearanceOverSidewalk_min, Max = roadVm.SidewalkLeft.ClearanceOverSidewalk_max });
                    break;
                case "CPs":
                    binding.Path = new("SidewalkRight.ClearanceOverSidewalk");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SidewalkRight.ClearanceOverSidewalk_min, Max = roadVm.SidewalkRight.ClearanceOverSidewalk_max });
                    break;
                case "CLd":
                    binding.Path = new("SidewalkLeft.ClearanceSpacing");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SidewalkLeft.ClearanceSpacing_min, Max = roadVm.SidewalkLeft.ClearanceSpacing_max });
                    break;
                case "CPd":
                    binding.Path = new("SidewalkRight.ClearanceSpacing");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SidewalkRight.ClearanceSpacing_min, Max = roadVm.SidewalkRight.ClearanceSpacing_max });
                    break;
                case "HSL":
                    binding.Path = new("SidewalkLeft.ClearanceHeight");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SidewalkLeft.ClearanceHeight_min, Max = roadVm.SidewalkLeft.ClearanceHeight_max });
                    break;
                case "HSP":
                    binding.Path = new("SidewalkRight.ClearanceHeight");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = roadVm.SidewalkRight.ClearanceHeight_min, Max = roadVm.SidewalkRight.ClearanceHeight_max });
                    break;
                // The only case with fixed limits, 0.0 to 2.0, not taken from any model data.
                case "SUN":
                    binding.Path = new("DistanceGaugeSuperstructure");
                    binding.ValidationRules.Add(new DoubleValidation() { Min = 0.0, Max = 2.0 });
                    break;
                // An unknown label gives null, the same result as a view model of the wrong type.
                default:
                    return null;
            }
            return binding;
        }
    }
}
