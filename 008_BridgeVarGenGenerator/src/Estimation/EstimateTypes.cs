/*
 * Defines the items of a cost estimate: a common base for priced entries and section titles.
 * EstimateEntry supports + to merge two entries into one combined line.
 */
namespace BridgeVarGen.Generator.Estimation
{
    public abstract class EstimateItemBase
    {
        protected EstimateItemBase() { }
    }

    public class EstimateEntry : EstimateItemBase
    {
        public string Name { get; set; }
        public MaterialType MaterialType { get; set; }
        public ConsumptionUnit Unit { get; set; }
        public string DisplayUnit { get; set; }
        public double Quantity { get; set; }
        public double UnitPrice { get; set; }
        public double TotalCost { get; set; }
        public double Rate { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Quantities and costs add up, and Name, MaterialType and the unit fields come from b.
        /// Rate resets to 0 and Description to empty. The unit price becomes cost over quantity: 2
        /// units costing 100 plus 3 costing 200 give 5 units, 300 total and 60 per unit.
        /// </summary>
        public static EstimateEntry operator +(EstimateEntry a, EstimateEntry b)
        {
            // Sprawdzenie na null przed dostępem do właściwości
            if (a == null && b == null)
                return null;

            // When only one side is null, the other operand is returned as the same instance, not
            // a copy.
            if (a == null)
                return b;

            if (b == null)
                return a;

            // Suma ilości
            double newQuantity = a.Quantity + b.Quantity;

            // Suma kosztów
            double newTotalCost = a.TotalCost + b.TotalCost;

            // Przeliczenie ceny jednostkowej (unikanie dzielenia przez zero)
            double newUnitPrice = (newQuantity == 0.0) ? 0.0 : (newTotalCost / newQuantity);

            // Tworzenie nowego obiektu
            EstimateEntry result = new EstimateEntry()
            {
                Name = b.Name,
                MaterialType = b.MaterialType,
                Unit = b.Unit,
                DisplayUnit = b.DisplayUnit,
                Quantity = newQuantity,
                TotalCost = newTotalCost,
                UnitPrice = newUnitPrice,
                Rate = 0.0,
                Description = string.Empty
            };

            return result;
        }
    }

    public class EstimateSection : EstimateItemBase
    {
        public string Title { get; set; }
    }
}
