/*
 * Holds one material of a component. The constructor sets only type and units, so Rate, Quantity
 * and the price fields stay at 0 or null until assigned. The loaders here set only Rate.
 */
namespace BridgeVarGen.Generator.CostData
{
    public class Material
    {
        public MaterialType Type { get; set; }     
        public string PriceCode { get; set; }     
        public double UnitPrice { get; set; }    
        public ConsumptionUnit Unit { get; set; }     
        public string DisplayUnit { get; set; }    
        public double Rate { get; set; }          
        public double Quantity { get; set; }     
        public double TotalPrice { get; set; }   

        public Material(MaterialType type, ConsumptionUnit unit, string displayUnit)
        {
            Type = type;
            Unit = unit;
            DisplayUnit = displayUnit;
        }
    }
}
