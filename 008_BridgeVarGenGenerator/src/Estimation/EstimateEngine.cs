/*
 * Prices a bridge element by element and then flattens the result into a display table.
 * CalculateSuperstructure, CalculateSupport and CalculateEquipment each append a
 * BridgeElementEstimate to bridgeEstimate.Elements and add every priced entry's TotalCost to
 * TotalCostPLN. Quantities come from consumption records in BridgesData, picked by nearest span or
 * body height. Unit prices come from ImportedPriceData, under keys built as
 * ElementType_ElementSubtype_ComponentType_MaterialType. GiveDynamicTableOfEstimatedElements later
 * reads Elements back, listing superstructure entries and summing supports per subtype. Piles are
 * attached to whichever element is last in Elements, so they are priced right after their support
 * is added.
 */
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator.CostData;
using BridgeVarGen.Generator.CostData.CSV;
using BridgeVarGen.Generator.Models;
using BridgeVarGen.Generator.Settings;
using LC_CDM;

namespace BridgeVarGen.Generator.Estimation
{
    using BridgesData = BridgeVarGen.Generator.Models.BridgesData;
    /// <summary>
    /// Udostępnia metody do kosztorysowania posczególnych elementów lub cażych obiektów.
    /// </summary>
    public static class EstimateEngine
    {
        /// <summary>
        /// Przygotowuje dynamiczną tablicę szacowanych elementów na podstawie obiektu BridgeEstimate.
        /// </summary>
        /// <param name="bridgeEstimate">Obiekt BridgeEstimate zawierający dane o elementach obiektu mostowego.</param>
        /// <param name="fundType">Rodzaj fundamentowania obiektu (B / P).</param>
        /// <returns>Tablica dynamiczna poszczególnych pozycji wykorzystywanych w tabelce obiektu EstimatedValuesTable.</returns>
        public static List<EstimateItemBase> GiveDynamicTableOfEstimatedElements(BridgeEstimate bridgeEstimate, FoundationType fundType)
        {
            // The list is returned empty, with not even section headers, when there is no estimate
            // or no element list; otherwise every step below appends to this same list.
            List<EstimateItemBase> result = new List<EstimateItemBase>();
            if (bridgeEstimate == null || bridgeEstimate.Elements == null)
            {
                return result;
            }
            // Sections are appended in a fixed order that becomes the table order: concrete,
            // reinforcing steel, prestressing steel, structural steel, then equipment. The two
            // concrete and reinforcing-steel calls always add their header, even when no row
            // follows it.
            AddData_Concrete_ReinforcedSteel(bridgeEstimate, MaterialType.Concrete, fundType, ref result);
            AddData_Concrete_ReinforcedSteel(bridgeEstimate, MaterialType.ReinforcingSteel, fundType, ref result);
            // Prestressing steel appears only when the superstructure subtype is BelPref or
            // BelKabl, and structural steel only for RamZesp or BelZesp. For any other subtype
            // these calls add neither a header nor rows.
            AddData_Steel(bridgeEstimate, new List<ElementType?>() { ElementType.BelPref, ElementType.BelKabl }, MaterialType.PrestressingSteel, "STAL SPRĘŻAJĄCA", ref result);
            AddData_Steel(bridgeEstimate, new List<ElementType?>() { ElementType.RamZesp, ElementType.BelZesp }, MaterialType.StructuralSteel, "STAL KONSTRUKCYJNA", ref result);
            // Equipment rows are read from the element CalculateEquipment adds, minus its sidewalk
            // component, whose concrete and steel already appear as the Kapy chodnikowe rows of
            // the material sections.
            AddData_Equipment(bridgeEstimate, ref result);
            return result;
        }


        /// <summary>
        /// Dopisuje dane o betonie / stali zbrojeniowej do tablicy tymczasowej.
        /// </summary>
        /// <param name="bridgeEstimate">Obiekt zawierający pozycje konstrukcyjne obiektu mostowego.</param>
        /// <param name="material">Typ materiału brany pod uwagę.</param>
        /// <param name="fundType">Wybrany rodzaj fundamentu obiektu (Bezpośredni / Palowy).</param>
        /// <param name="table">Tablica do której dokonujemy dopisania poszczególnych elementów.</param>
        private static void AddData_Concrete_ReinforcedSteel(BridgeEstimate bridgeEstimate, MaterialType material, FoundationType fundType, ref List<EstimateItemBase> table)
        {
            // The header is added before any lookup, so a material with no matching data still
            // shows as an empty titled section. Only Concrete yields BETON; any other material
            // passed here is titled as reinforcing steel.
            table.Add(new EstimateSection()
            {
                Title = material == MaterialType.Concrete ? "BETON" : "STAL ZBROJENIOWA",
            });

            // nadbudowa
            BridgeElementEstimate? superstructureElement = bridgeEstimate.Elements?.FirstOrDefault(a => a.ElementType == ElementType.Superstructure);
            // Only the first element typed Superstructure is read. Its entries are not summed but
            // listed one by one, one row per entry of the material, in component order.
            if (superstructureElement != null)
            {
                foreach (EstimateComponent component in superstructureElement.Components)
                {
                    // Filtering by MaterialType keeps concrete rows out of the steel section and
                    // the other way round; a component with no entry of this material contributes
                    // no row.
                    List<EstimateEntry> estimateEntries = component.EstimateEntries.Where(a => a.MaterialType == material).ToList();
                    foreach (EstimateEntry entry in estimateEntries)
                    {
                        table.Add(entry);
                    }
                }
            }

            // podpory
            EstimateEntry? abutmentEntry = GiveSingleSummaryEntry(bridgeEstimate, ElementType.Abutment, material, "Przyczółki", ComponentType.ApproachSlab, ComponentType.Pile);
            if (abutmentEntry != null)
            {
                table.Add(abutmentEntry);
            }

            // Walls, the frame supports priced by EstimateWall, get one merged row on the same
            // rules; null means no element has the Wall subtype, so no row is added.
            EstimateEntry? wallEntry = GiveSingleSummaryEntry(bridgeEstimate, ElementType.Wall, material, "Ściany", ComponentType.ApproachSlab, ComponentType.Pile);
            if (wallEntry != null)
            {
                table.Add(wallEntry);
            }

            // The same two exclusions apply to pillars, so any pile component priced under a
            // pillar stays out of this row and is counted only in the pile row.
            EstimateEntry? pillarEntry = GiveSingleSummaryEntry(bridgeEstimate, ElementType.Pillar, material, "Filary", ComponentType.ApproachSlab, ComponentType.Pile);
            if (pillarEntry != null)
            {
                table.Add(pillarEntry);
            }

            // Approach slabs of abutments and of walls are summed separately, so a bridge having
            // both subtypes shows two rows under the same name Płyty przejściowe.
            EstimateEntry? approachSlabAbutmentEntry = GiveSumOfSingleSpecificComponentEntry(bridgeEstimate, ElementType.Abutment, ComponentType.ApproachSlab, material, "Płyty przejściowe");
            if (approachSlabAbutmentEntry != null)
            {
                table.Add(approachSlabAbutmentEntry);
            }

            EstimateEntry? approachSlabWallEntry = GiveSumOfSingleSpecificComponentEntry(bridgeEstimate, ElementType.Wall, ComponentType.ApproachSlab, material, "Płyty przejściowe");
            if (approachSlabWallEntry != null)
            {
                table.Add(approachSlabWallEntry);
            }

            // Piles are listed only for deep foundations; with any other foundation type, pile
            // components are left out of the table altogether.
            if (fundType == FoundationType.deep)
            {
                // One row sums the piles of every abutment, pillar and wall together, whichever
                // support they were attached to.
                EstimateEntry? pilesEntry = GiveSumOfPilesEntry(bridgeEstimate, material, "Pale fundamentowe");
                if (pilesEntry != null)
                {
                    table.Add(pilesEntry);
                }
            }

            // wyposażenie
            EstimateEntry? sidewalksEntry = GiveSumOfSingleSpecificComponentEntry(bridgeEstimate, ElementType.None, ComponentType.Sidewalk, material, "Kapy chodnikowe");
            if (sidewalksEntry != null)
            {
                table.Add(sidewalksEntry);
            }
        }

        /// <summary>
        /// Dopisuje dane o stali do tablicy tymczasowej.
        /// </summary>
        /// <param name="bridgeEstimate">Obiekt zawierający pozycje konstrukcyjne obiektu mostowego.</param>
        /// <param name="validTypes">Lista prawidłowych typów elementów pod uwagę których będziemy sprawdzać czy wyświetlić daną pozycję w tablicy wynikowej.</param>
        /// <param name="material">Typ materiału brany pod uwagę.</param>
        /// <param name="title">Tytuł tablicy dodawany przed pozycjami pojawiającymi się w tablicy.</param>
        /// <param name="table">Tablica do której dokonujemy dopisania poszczególnych elementów.</param>
        private static void AddData_Steel(BridgeEstimate bridgeEstimate, List<ElementType?> validTypes, MaterialType material, string title, ref List<EstimateItemBase> table)
        {
            // nadbudowa
            BridgeElementEstimate? superstructureElement = bridgeEstimate.Elements?.FirstOrDefault(a => a.ElementType == ElementType.Superstructure);
            // No superstructure element means no section at all; only the first Superstructure
            // element found is considered.
            if (superstructureElement != null)
            {
                // sprawdzamy czy ustrój nośny należy do jednego z prawidłowych / wymaganych typów
                if (validTypes != null && validTypes.Contains(superstructureElement.ElementSubtype))
                {
                    // The header is added only once the superstructure subtype qualifies, so
                    // bridges of other types show no such section. A qualifying superstructure
                    // with no entries of the material still gets an empty header.
                    table.Add(new EstimateSection()
                    {
                        Title = title,
                    });
                    // Rows are the superstructure's own entries of the given material, listed
                    // unsummed in component order, as in the concrete and reinforcing-steel
                    // sections.
                    foreach (EstimateComponent component in superstructureElement.Components)
                    {
                        List<EstimateEntry> estimateEntries = component.EstimateEntries.Where(a => a.MaterialType == material).ToList();
                        foreach (EstimateEntry entry in estimateEntries)
                        {
                            table.Add(entry);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dopisuje dane o wyposażeniu do tablicy tymczasowej.
        /// </summary>
        /// <param name="bridgeEstimate">Obiekt zawierający pozycje konstrukcyjne obiektu mostowego.</param>
        /// <param name="table">Tablica do której dokonujemy dopisania poszczególnych elementów.</param>
        private static void AddData_Equipment(BridgeEstimate bridgeEstimate, ref List<EstimateItemBase> table)
        {
            // The equipment header is added unconditionally, so a bridge priced without
            // CalculateEquipment still shows an empty WYPOSAŻENIE section.
            table.Add(new EstimateSection()
            {
                Title = "WYPOSAŻENIE"
            });

            // wyposażenie
            // nie dodajemy kap chodnikowych - liczone są one odrębnie
            BridgeElementEstimate? equipmentEstimate = bridgeEstimate.Elements?.FirstOrDefault(a => a.ElementType == ElementType.Equipment);
            // Only the first element typed Equipment is read.
            if (equipmentEstimate != null)
            {
                // Every remaining component contributes all its entries, whatever their material,
                // so equipment rows are not split by material like the sections above.
                List<EstimateComponent> components = equipmentEstimate.Components.Where(a => a.ComponentType != ComponentType.Sidewalk).ToList();
                foreach (EstimateComponent component in components)
                {
                    foreach (EstimateEntry entry in component.EstimateEntries)
                    {
                        table.Add(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Dopisuje dane o innych elementach.
        /// </summary>
        /// <param name="bridgeEstimate">Obiekt zawierający pozycje konstrukcyjne obiektu mostowego.</param>
        /// <param name="table">Tablica do której dokonujemy dopisania poszczególnych elementów.</param>
        private static void AddData_Others(BridgeEstimate bridgeEstimate, ref List<EstimateItemBase> table)
        {
            // Only the INNE header is appended; no entries are read from bridgeEstimate.
            table.Add(new EstimateSection()
            {
                Title = "INNE"
            });
        }

        /// <summary>
        /// Zwraca podsumowane pozycje dla konkretnego typu elementu i podanego materiału.
        /// </summary>
        /// <param name="bridgeEstimate">Rozpatrywany element z którego brane są dane.</param>
        /// <param name="elemSubType">Typ elemtenu brany pod uwagę przy sumowaniu.</param>
        /// <param name="materialType">Typ materiału.</param>
        /// <param name="name">Nazwa elementu, która zostanie propagowana dalej.</param>
        /// <param name="excludedCompType1">Pierszy typ komponentu, który zostanie pominiętyw obliczeniach</param>
        /// <param name="excludedCompType2">Drugi typ komponentu, który zostanie pominiętyw obliczeniach</param>
        /// <returns>Obiekt EstimateEntry lub null jeżeli nie znajdzie danych o typie elementu.</returns>
        private static EstimateEntry? GiveSingleSummaryEntry(BridgeEstimate bridgeEstimate, ElementType elemSubType, MaterialType materialType, string name, ComponentType excludedCompType1 = ComponentType.ApproachSlab, ComponentType excludedCompType2 = ComponentType.Pile)
        {
            // The result starts as a fresh entry, and every matching entry is folded into it with
            // EstimateEntry's + operator. The name is set after the loop, so the row carries the
            // given title once summing is done.
            EstimateEntry result = new EstimateEntry();

            // Matching is by ElementSubtype, so several supports of the same subtype, for example
            // two abutments, fold into the single returned row.
            // GiveDynamicTableOfEstimatedElements checks Elements for null before calling.
            List<BridgeElementEstimate> elemEstimateList = bridgeEstimate.Elements.FindAll(a => a.ElementSubtype == elemSubType);
            // Null is returned only when no element has the subtype. If such elements exist but
            // hold no entry of the material, a named entry with nothing summed into it is still
            // returned and becomes a row.
            if (elemEstimateList == null || elemEstimateList.Count == 0)
            {
                return null;
            }

            foreach (var item in elemEstimateList)
            {
                foreach (var component in item.Components)
                {
                    // Components of the two excluded types are skipped whole, so with the defaults
                    // an abutment's approach slab and piles are not counted again beside their own
                    // rows.
                    if (component.ComponentType != excludedCompType1 && component.ComponentType != excludedCompType2)
                    {
                        var entries = component.EstimateEntries.Where(a => a.MaterialType == materialType).ToList();
                        foreach (var entry in entries)
                        {
                            result += entry;
                        }
                    }
                }
            }

            result.Name = name;
            return result;
        }

        /// <summary>
        /// Zwraca podsumowany wpis dla konkretnego typu elementu, konkretnego typu komponentu i podanego materiału.
        /// </summary>
        /// <param name="bridgeEstimate">Rozpatrywany element z którego brane są dane.</param>
        /// <param name="elemSubType">OTyp elemtenu brany pod uwagę przy sumowaniu.</param>
        /// <param name="compType">Typ komponentu w obrębie elementu brany pod uwagę przy sumowaniu.</param>
        /// <param name="materialType">Typ materiału.</param>
        /// <param name="name">Nazwa elementu, która zostanie propagowana dalej.</param>
        /// <returns>Obiekt EstimateEntry lub null jeżeli nie znajdzie danych o typie elementu.</returns>
        private static EstimateEntry? GiveSumOfSingleSpecificComponentEntry(BridgeEstimate bridgeEstimate, ElementType elemSubType, ComponentType compType, MaterialType materialType, string name)
        {
            // Same pattern as GiveSingleSummaryEntry, but inverted: only components of compType
            // are summed, across every element of the subtype.
            EstimateEntry result = new EstimateEntry();

            // Null when no element has the subtype; with no abutments, for instance, the abutment
            // approach-slab row is dropped. Elements that exist but lack a compType component
            // still yield an empty named row.
            List<BridgeElementEstimate> elemEstimateList = bridgeEstimate.Elements.FindAll(a => a.ElementSubtype == elemSubType);
            if (elemEstimateList == null || elemEstimateList.Count == 0)
            {
                return null;
            }

            foreach (var item in elemEstimateList)
            {
                var components = item.Components.Where(a => a.ComponentType == compType).ToList();
                foreach (var component in components)
                {
                    // Both the component type and the material must match, so a sidewalk's
                    // reinforcing steel is excluded from the concrete call and appears only in the
                    // reinforcing-steel call.
                    var entries = component.EstimateEntries.Where(a => a.MaterialType == materialType).ToList();
                    foreach (var entry in entries)
                    {
                        result += entry;
                    }
                }
            }

            result.Name = name;
            return result;
        }

        /// <summary>
        /// Zwraca podsumowany wpis dla przyczółków, filarów i ścian dot. pali fundamentowych podanego typu materiału.
        /// </summary>
        /// <param name="bridgeEstimate">Rozpatrywany element z którego brane są dane.</param>
        /// <param name="materialType">Typ materiału.</param>
        /// <param name="name">Nazwa elementu, która zostanie propagowana dalej.</param>
        /// <returns>Obiekt EstimateEntry lub null jeżeli nie znajdzie danych o typie elementu.</returns>
        private static EstimateEntry? GiveSumOfPilesEntry(BridgeEstimate bridgeEstimate, MaterialType materialType, string name)
        {
            // Sums pile components across all three support subtypes at once, since
            // AddPilesEstimation attaches piles to whichever support element was added just
            // before.
            EstimateEntry result = new EstimateEntry();

            // Null only when the bridge has no abutment, pillar or wall element; supports without
            // pile components still produce a named row with nothing added.
            List<BridgeElementEstimate> elemEstimateList = bridgeEstimate.Elements.FindAll(a => a.ElementSubtype == ElementType.Abutment || a.ElementSubtype == ElementType.Pillar || a.ElementSubtype == ElementType.Wall);
            if (elemEstimateList == null || elemEstimateList.Count == 0)
            {
                return null;
            }

            foreach (var item in elemEstimateList)
            {
                var components = item.Components.Where(a => a.ComponentType == ComponentType.Pile).ToList();
                foreach (var component in components)
                {
                    var entries = component.EstimateEntries.Where(a => a.MaterialType == materialType).ToList();
                    foreach (var entry in entries)
                    {
                        result += entry;
                    }
                }
            }

            result.Name = name;
            return result;
        }

        /// <summary>
        /// Kosztorysowanie elementu typu 'Equipment' na podstawie obiektu BridgeEstimate, parametrów roadWidth, sidewalksWidth oraz bridgeLength.
        /// </summary>
        /// <param name="bridgeEstimate">Obiekt BridgeEstimate zawierający listę elementów obiektu mostowego.</param>
        /// <param name="sidewalksWidth">Szerokość chodników obiektu mostowego.</param>
        /// <param name="roadWidth">Szerokość jezdni obiektu mostowego.</param>
        /// <param name="bridgeLength">Długość obiektu mostowego.</param>
        /// <param name="bridgeWidth">Szerokość konstrukcyjna obiektu.</param>
        /// <param name="nrOfBarriers">Liczba barier ochronnych.</param>
        /// <param name="nrOfHandBarriers">Liczba barierporęczy.</param>
        /// <param name="nrOfBalustrades">Liczba balustrad.</param>
        /// <param name="nrOfAcousticScreens">Liczba ekranów akustycznych.</param>
        /// <param name="totalBearingsNum">Całkowita liczba łożysk.</param>
        public static void CalculateEquipment(
            BridgeEstimate bridgeEstimate,
            double sidewalksWidth,
            double roadWidth,
            double bridgeLength,
            double bridgeWidth,
            int nrOfBarriers,
            int nrOfHandBarriers,
            int nrOfBalustrades,
            int nrOfAcousticScreens,
            int totalBearingsNum)
        {
            // The equipment element is built locally and appended to Elements only at the very
            // end, after all components are priced. Its subtype None is what the sidewalk row of
            // the table searches for.
            BridgeElementEstimate equipmentEstimateData = new BridgeElementEstimate()
            {
                ElementType     = ElementType.Equipment,
                ElementSubtype  = ElementType.None,
                Name            = "Wyposażenie",
            };

            // These locals are reused by every block below; each block overwrites the key, price
            // and component before use.
            string priceLookupKey = string.Empty;
            PriceData priceData                 = null!;
            double unitPrice                    = 0;
            EstimateComponent compEstimateData  = null!;

            /**********************
            *   K A P Y          *
            *     C H O D N I K Ó W  *
            **********************/
            // kapy chodnikowe (beton)
            equipmentEstimateData.Components.Add(new EstimateComponent { ComponentType = ComponentType.Sidewalk });
            // Each block appends a component and then takes it back with Last(), so its entries
            // are written into the component just added.
            compEstimateData    = equipmentEstimateData.Components.Last();
            // Every equipment price key begins with Equipment_None_, followed by the component and
            // material; all four parts must match a key in the imported price data.
            priceLookupKey      = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.Sidewalk}_{MaterialType.Concrete}";
            // When the key is absent, the failure is reported through Guard.IsTrue with a false
            // condition, carrying the key in its message.
            if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
            {
                Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
            }
            unitPrice = priceData!.PriceValue;
            // The sidewalk concrete quantity is the sidewalk width times the bridge length; for
            // example, 2.0 × 30 gives 60, costed as 60 × unit price.
            double totalConcreteMslbsAmount = sidewalksWidth * bridgeLength;
            compEstimateData.EstimateEntries.Add(
                new EstimateEntry
                {
                    DisplayUnit     = "m3",
                    MaterialType    = MaterialType.Concrete,
                    Quantity        = totalConcreteMslbsAmount,
                    UnitPrice       = unitPrice,
                    TotalCost       = totalConcreteMslbsAmount * unitPrice,

                    Unit            = ConsumptionUnit.m3,
                    Name            = "Beton kap chodnikowych",
                }
            );
            // Each entry's cost is added to the running TotalCostPLN as soon as the entry is
            // created; Last() reads back the entry just added.
            bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;

            // kapy chodnikowe (zbrojenie)
            priceLookupKey = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.Sidewalk}_{MaterialType.ReinforcingSteel}";
            if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
            {
                Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
            }
            unitPrice = priceData!.PriceValue;
            // The reinforcement quantity is the concrete quantity times a fixed rate of 120; with
            // the 60 from the example above, that is 7,200 kg. Quantity is computed here directly,
            // not through GiveMaterialCostData.
            double totalConcreteMslbsRate = 120; // stałe założenie
            compEstimateData.EstimateEntries.Add(
                new EstimateEntry
                {
                    DisplayUnit     = "kg",
                    MaterialType    = MaterialType.ReinforcingSteel,
                    Quantity        = totalConcreteMslbsAmount * totalConcreteMslbsRate,
                    UnitPrice       = unitPrice,
                    TotalCost       = totalConcreteMslbsAmount * totalConcreteMslbsRate * unitPrice,

                    Unit            = ConsumptionUnit.kg_m3,
                    Rate            = totalConcreteMslbsRate,
                    Name            = "Zbrojenie kap chodnikowych",
                }
            );
            bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;

            /**********************
            *   I Z O L A C J E  *
            *     C H O D N I K Ó W  *
            **********************/
            equipmentEstimateData.Components.Add(new EstimateComponent { ComponentType = ComponentType.SidewalkSurface });
            compEstimateData    = equipmentEstimateData.Components.Last();
            // Components without a material are priced under MaterialType.None in the key.
            priceLookupKey      = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.SidewalkSurface}_{MaterialType.None}";
            if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
            {
                Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
            }
            unitPrice = priceData!.PriceValue;
            // Sidewalk surfacing covers the same width × length as the caps; for example, 2.0 × 30
            // = 60 m2.
            double totalSidewalkSurfaceAmount = sidewalksWidth * bridgeLength;
            compEstimateData.EstimateEntries.Add(
                new EstimateEntry
                {
                    DisplayUnit     = "m2",
                    MaterialType    = MaterialType.None,
                    Quantity        = totalSidewalkSurfaceAmount,
                    UnitPrice       = unitPrice,
                    TotalCost       = totalSidewalkSurfaceAmount * unitPrice,

                    Unit            = ConsumptionUnit.m2,
                    Name            = "Nawierzchnio-izolacja chodników",
                }
            );
            bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;

            /*********************
            *   I Z O L A C J A  *
            *      M O S T O W A  *
            *********************/
            equipmentEstimateData.Components.Add(new EstimateComponent { ComponentType = ComponentType.Insulation });
            compEstimateData    = equipmentEstimateData.Components.Last();
            priceLookupKey      = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.Insulation}_{MaterialType.None}";
            if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
            {
                Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
            }
            unitPrice = priceData!.PriceValue;
            // Deck waterproofing uses the full structural width rather than the road width; for
            // example, 12.0 × 30 = 360 m2.
            double totalWaterproofingAmount = bridgeWidth * bridgeLength;
            compEstimateData.EstimateEntries.Add(
                new EstimateEntry
                {
                    DisplayUnit     = "m2",
                    MaterialType    = MaterialType.None,
                    Quantity        = totalWaterproofingAmount,
                    UnitPrice       = unitPrice,
                    TotalCost       = totalWaterproofingAmount * unitPrice,

                    Unit            = ConsumptionUnit.m2,
                    Name            = "Izolacja gruba na pomoście",
                }
            );
            bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;

            /**********************
            *   W A R S T W A  *
            *   W I Ą Ż Ą C A  *
            **********************/
            equipmentEstimateData.Components.Add(new EstimateComponent { ComponentType = ComponentType.RoadBinder });
            compEstimateData = equipmentEstimateData.Components.Last();
            priceLookupKey = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.RoadBinder}_{MaterialType.None}";
            if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
            {
                Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
            }
            unitPrice = priceData!.PriceValue;
            // The binder course covers only the carriageway, roadWidth × bridgeLength; for
            // example, 8.0 × 30 = 240 m2.
            double totalBinderLayerAmount = roadWidth * bridgeLength;
            compEstimateData.EstimateEntries.Add(
                new EstimateEntry
                {
                    DisplayUnit     = "m2",
                    MaterialType    = MaterialType.None,
                    Quantity        = totalBinderLayerAmount,
                    UnitPrice       = unitPrice,
                    TotalCost       = totalBinderLayerAmount * unitPrice,

                    Unit            = ConsumptionUnit.m2,
                    Name            = "Nawierzchnia (warstwa wiążąca)",
                }
            );
            bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;

            /**********************
            *   W A R S T W A  *
            *   Ś C I E R A L N A  *
            **********************/
            equipmentEstimateData.Components.Add(new EstimateComponent { ComponentType = ComponentType.RoadSurface });
            compEstimateData = equipmentEstimateData.Components.Last();
            priceLookupKey = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.RoadSurface}_{MaterialType.None}";
            if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
            {
                Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
            }
            unitPrice = priceData!.PriceValue;
            // The wearing course has the same area as the binder course but is priced under its
            // own key.
            double totalWemLayerAmount = roadWidth * bridgeLength;
            compEstimateData.EstimateEntries.Add(
                new EstimateEntry
                {
                    DisplayUnit     = "m2",
                    MaterialType    = MaterialType.None,
                    Quantity        = totalWemLayerAmount,
                    UnitPrice       = unitPrice,
                    TotalCost       = totalWemLayerAmount * unitPrice,

                    Unit            = ConsumptionUnit.m2,
                    Name            = "Nawierzchnia (warstwa ścieralna)",
                }
            );
            bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;

            /**********************
            *   K R A W Ę Ż N I K  *
            *        M O S T O W Y  *
            **********************/
            equipmentEstimateData.Components.Add(new EstimateComponent { ComponentType = ComponentType.BridgeKerb });
            compEstimateData = equipmentEstimateData.Components.Last();
            priceLookupKey = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.BridgeKerb}_{MaterialType.None}";
            if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
            {
                Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
            }
            unitPrice = priceData!.PriceValue;
            // The kerb length is twice the bridge length, so a 30 m bridge gives 60 m of kerb.
            double totalBridgeEdgeAmount = bridgeLength * (2.0);
            compEstimateData.EstimateEntries.Add(
                new EstimateEntry
                {
                    DisplayUnit     = "m",
                    MaterialType    = MaterialType.None,
                    Quantity        = totalBridgeEdgeAmount,
                    UnitPrice       = unitPrice,
                    TotalCost       = totalBridgeEdgeAmount * unitPrice,

                    Unit            = ConsumptionUnit.m,
                    Name            = "Krawężnik mostowy",
                }
            );
            bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;

            /**********************
            *   B A R I E R Y          *
            *     O C H R O N N E            *
            **********************/
            double totalBarrierAmount = nrOfBarriers * bridgeLength;
            // Barriers are counted as runs along the whole bridge: two barriers on a 30 m bridge
            // give 60 m. The component is skipped entirely when the length rounds to 0.00, as with
            // zero barriers, so no price key is needed in that case.
            if (Math.Round(totalBarrierAmount, 2) != 0)
            {
                equipmentEstimateData.Components.Add(new EstimateComponent { ComponentType = ComponentType.Barrier });
                compEstimateData = equipmentEstimateData.Components.Last();
                priceLookupKey = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.Barrier}_{MaterialType.None}";
                if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
                {
                    Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
                }
                unitPrice = priceData!.PriceValue;
                compEstimateData.EstimateEntries.Add(
                    new EstimateEntry
                    {
                        DisplayUnit     = "m",
                        MaterialType    = MaterialType.None,
                        Quantity        = totalBarrierAmount,
                        UnitPrice       = unitPrice,
                        TotalCost       = totalBarrierAmount * unitPrice,

                        Unit            = ConsumptionUnit.m,
                        Name            = "Bariery ochronne",
                    }
                );
                bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;
            }

            /**********************
            *   B A R I E R P O R Ę C Z E      *
            **********************/
            double totalHandBarrierAmount = nrOfHandBarriers * bridgeLength;
            // Hand barriers follow the same rule, count × length, skipped when it rounds to zero;
            // for example, 1 × 30 = 30 m.
            if (Math.Round(totalHandBarrierAmount, 2) != 0)
            {
                equipmentEstimateData.Components.Add(new EstimateComponent { ComponentType = ComponentType.HandBarrier });
                compEstimateData = equipmentEstimateData.Components.Last();
                priceLookupKey = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.HandBarrier}_{MaterialType.None}";
                if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
                {
                    Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
                }
                unitPrice = priceData!.PriceValue;
                compEstimateData.EstimateEntries.Add(
                    new EstimateEntry
                    {
                        DisplayUnit     = "m",
                        MaterialType    = MaterialType.None,
                        Quantity        = totalHandBarrierAmount,
                        UnitPrice       = unitPrice,
                        TotalCost       = totalHandBarrierAmount * unitPrice,

                        Unit            = ConsumptionUnit.m,
                        Name            = "Barieroporęcze",
                    }
                );
                bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;
            }

            /**********************
            *   B A L U S T R A D Y      *
            **********************/
            double totalBalustradeAmount = nrOfBalustrades * bridgeLength;
            // Balustrades are priced under the Railing component type, count × length, and are
            // skipped when the result rounds to zero.
            if (Math.Round(totalBalustradeAmount, 2) != 0)
            {
                equipmentEstimateData.Components.Add(new EstimateComponent { ComponentType = ComponentType.Railing });
                compEstimateData = equipmentEstimateData.Components.Last();
                priceLookupKey = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.Railing}_{MaterialType.None}";
                if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
                {
                    Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
                }
                unitPrice = priceData!.PriceValue;
                compEstimateData.EstimateEntries.Add(
                    new EstimateEntry
                    {
                        DisplayUnit     = "m",
                        MaterialType    = MaterialType.None,
                        Quantity        = totalBalustradeAmount,
                        UnitPrice       = unitPrice,
                        TotalCost       = totalBalustradeAmount * unitPrice,

                        Unit            = ConsumptionUnit.m,
                        Name            = "Balustrady",
                    }
                );
                bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;
            }

            /**********************
            *   Ł O Ż A          *
            **********************/
            if (totalBearingsNum != 0)
            {
                // Bearings are priced per piece from the integer count, without the bridge length;
                // zero bearings add no component and need no price key.
                equipmentEstimateData.Components.Add(new EstimateComponent { ComponentType = ComponentType.Bearing });
                compEstimateData = equipmentEstimateData.Components.Last();
                priceLookupKey = $"{ElementType.Equipment}_{ElementType.None}_{ComponentType.Bearing}_{MaterialType.None}";
                if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out priceData!))
                {
                    Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
                }
                unitPrice = priceData!.PriceValue;
                compEstimateData.EstimateEntries.Add(
                    new EstimateEntry
                    {
                        DisplayUnit     = "szt.",
                        MaterialType    = MaterialType.None,
                        Quantity        = totalBearingsNum,
                        UnitPrice       = unitPrice,
                        TotalCost       = totalBearingsNum * unitPrice,

                        Unit            = ConsumptionUnit.szt,
                        Name            = "Łożyska",
                    }
                );
                bridgeEstimate.TotalCostPLN += compEstimateData.EstimateEntries.Last().TotalCost;
            }

            // Once appended, the equipment element is the last in Elements. CalculateSupport adds
            // an abutment, pillar or frame element before pricing its piles, so for those types
            // the order of these public calls does not matter.
            bridgeEstimate.Elements.Add(equipmentEstimateData);
        }

        /// <summary>
        /// Kosztorysowanie całkowitej ilości materiałów ustroju nośnego na podstawie znormalizowanych danych zużycia dla zadanego typu obiektu, liczby przęseł, klasy drogi oraz całkowitej rozpiętości ustroju.
        /// </summary>
        /// <param name="bridgeEstimate">Obiekt BridgeEstimate zawierający listę elementów obiektu mostowego.</param>
        /// <param name="bridgeType">Typ obiektu mostowego.</param>
        /// <param name="spansNum">Liczba przęseł obiektu mostowego.</param>
        /// <param name="totalSpan">Całkowita rozpiętość normowa ustroju.</param>
        /// <param name="roadClass">Klasa drogi na jakiej posadowiony jest most.</param>
        /// <param name="beamsVolume">Całkowita objętość belek ustroju nośnego.</param>
        /// <param name="slabVolume">Objętość płyty pomostowej ustroju nośnego.</param>
        public static void CalculateSuperstructure(
            BridgeEstimate bridgeEstimate,
            BridgeType bridgeType,
            int spansNum,
            double totalSpan,
            RoadClass roadClass,
            double beamsVolume,
            double slabVolume)
        {
            // A null estimate ends the call with no element added and no change to the total.
            if (bridgeEstimate == null)
            {
                return;
            }

            // Consumption records are filtered by bridge type, road class and exact span count;
            // the one whose Ltot is nearest to totalSpan wins. With records at 20, 25 and 30 and a
            // totalSpan of 24, the 25 record is chosen. On a tie, the record enumerated first
            // stays first, as OrderBy is stable.
            SuperstructureConsumptionData? supConsumptionData = BridgesData.ImportedSuperstructureConsumptionData.Values
                .Where(x => x.BridgeType == bridgeType && x.RoadClass == roadClass && x.SpansNum == spansNum)
                .OrderBy(x => Math.Abs(x.Ltot - totalSpan))
                .FirstOrDefault();
            // If no record matches the type, class and span count, supConsumptionData is null;
            // Guard.NotNull checks it before its members are read below.
            Guard.NotNull(supConsumptionData, "ERR_NULL_REFERENCE", $"Nie odnaleziono danych zużycia materiałów dla: typ obiektu: {bridgeType}, klasa drogi: {roadClass}, liczba przęseł {spansNum}");

            // The type and subtype are copied from the consumption record, not from bridgeType.
            // The subtype is what AddData_Steel later tests for BelPref, BelKabl, RamZesp or
            // BelZesp.
            BridgeElementEstimate supEstimateData = new BridgeElementEstimate
            {
                Name            = "Ustrój nośny",
                ElementType     = supConsumptionData.ElementType,
                ElementSubtype  = supConsumptionData.ElementSubtype,
            };
            // The element is appended before its components are filled in.
            bridgeEstimate.Elements.Add(supEstimateData);
            // Each component of the consumption record becomes one EstimateComponent, and each of
            // its materials becomes one priced entry.
            foreach (Component supComponent in supConsumptionData.Components)
            {
                // This is reset per component, so reinforcement is never computed from another
                // component's concrete. GiveMaterialCostData sets it when pricing the concrete and
                // reads it for kg_m3 materials. Within Materials the concrete must therefore come
                // before the steel, or the steel quantity is computed from 0.
                double concreteComponentVolume = 0.0;
                EstimateComponent compEstimateData = new EstimateComponent
                {
                    ComponentType = supComponent.ComponentType,
                };
                supEstimateData.Components.Add(compEstimateData);
                foreach (Material supMaterial in supComponent.Materials)
                {
                    // The key joins the element type and subtype from the consumption record with
                    // the component and material types.
                    string priceLookupKey = $"{supEstimateData.ElementType}_{supEstimateData.ElementSubtype}_{supComponent.ComponentType}_{supMaterial.Type}";
                    // Here a missing price throws GeneratorException directly, whereas the support
                    // and equipment paths report it through Guard.IsTrue.
                    if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out PriceData? supMaterialPrice))
                    {
                        throw new GeneratorException("ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
                    }

                    // beamsVolume and slabVolume are passed for every material;
                    // GiveMaterialCostData chooses between them by component type and unit.
                    EstimateEntry estimateEntry = GiveMaterialCostData(supComponent, supMaterial, supMaterialPrice, beamsVolume, slabVolume, ref concreteComponentVolume);
                    compEstimateData.EstimateEntries.Add(estimateEntry);
                    bridgeEstimate.TotalCostPLN += estimateEntry.TotalCost;
                }
            }
        }

        /// <summary>
        /// Turns one consumption material into a priced entry. The name comes from the component;
        /// Rate, Unit and DisplayUnit come from the material; the quantity rule is picked by the
        /// material's unit.
        /// </summary>
        private static EstimateEntry GiveMaterialCostData(Component componentData, Material materialData, PriceData priceData, double beamsVolume, double slabVolume, ref double concreteComponentVolume)
        {
            EstimateEntry resultEntry = new EstimateEntry()
            {
                Name            = componentData.Name,
                MaterialType    = materialData.Type,
                Rate            = materialData.Rate,
                Unit            = materialData.Unit,
                DisplayUnit     = materialData.DisplayUnit,
                UnitPrice       = priceData.PriceValue
            };

            // The unit decides how the quantity is derived. Units with no case here leave Quantity
            // as initialised, and TotalCost follows from that value.
            switch (materialData.Unit)
            {
                case ConsumptionUnit.m3: // m3 = grupa konstrukcyjna beton
                    // Only concrete takes a volume; an m3 material of any other type leaves
                    // Quantity as initialised and does not update concreteComponentVolume.
                    if (materialData.Type == MaterialType.Concrete)
                    {
                        // For example, a Slab component with a slabVolume of 40 gets 40 m3, while
                        // a beam or any other component gets beamsVolume.
                        if (componentData.ComponentType == ComponentType.Slab) // objętość betonu w zależności od komponentu 
                        {
                            resultEntry.Quantity = slabVolume;
                        }
                        else
                        {
                            resultEntry.Quantity = beamsVolume;
                        }
                        concreteComponentVolume = resultEntry.Quantity; // wartość ta posłuży do obliczenia objętości stali zbrojeniowej
                    }
                    break;
                case ConsumptionUnit.kg_m3:
                    // Reinforcement by rate is Rate × the concrete volume recorded earlier for
                    // this component; for example, 150 × 40 m3 = 6,000 kg.
                    resultEntry.Quantity = resultEntry.Rate * concreteComponentVolume;
                    break;
                case ConsumptionUnit.kg:
                    // Steel measured in kg is taken as beamsVolume × steelDensity; for example,
                    // 2.5 × 7850 = 19,625 kg.
                    resultEntry.Quantity = beamsVolume * steelDensity;
                    break;
                default:
                    break;
            }
            // The cost is quantity × unit price for every unit, including those whose quantity was
            // not set above.
            resultEntry.TotalCost = resultEntry.Quantity * resultEntry.UnitPrice;

            return resultEntry;
        }

        /// <summary>
        /// Kosztorysowanie całkowitej ilości materiałów podpory o zadanej geometrii na podstawie znormalizowanych danych zużycia oraz rodzaju fundamentowania.
        /// </summary>
        /// <param name="bridgeEstimate">Obiekt BridgeEstimate zawierający listę elementów obiektu mostowego.</param>
        /// <param name="supGeomData">Obiekt klasy SupportGeomData zawierający informacje o geometrii podpory.</param>
        /// <param name="supportNum">Numer kolejny/indeks podpory.</param>
        /// <param name="fundType">Typ fundamentowania (pale / bezpośrednie).</param>
        public static void CalculateSupport(BridgeEstimate bridgeEstimate, SupportGeomData supGeomData, int supportNum, FoundationType fundType)
        {
            // A null estimate returns with nothing added, piles included.
            if (bridgeEstimate == null)
            {
                return;
            }

            // UNWidth extrudes the foundation and is the base for the approach-slab and cantilever
            // widths; it is also the body width for massive bodies.
            double UNWidth     = supGeomData.UN_Width;
            SupportBodyType supportBodyType    = supGeomData.SupBodyType;
            SupportType supportType        = supGeomData.SupType;
            double bodyH       = supGeomData.BodyH;
            RoadClass roadClass      = supGeomData.RoadClass;

            double wingWallThickness = 0.0;
            // Wing wall thickness is worked out only for abutments and frames; for pillars it
            // stays 0.
            if (supportType == SupportType.Abutment || supportType == SupportType.Frame)
            {
                wingWallThickness = GiveWingWallThickness(supGeomData.WingWallType, supGeomData.WingWallLength, bodyH);
            }

            // Massive bodies span the full width. Otherwise the width is StemB × π/4 ×
            // BearingsNum; for example, 1.2 × π/4 × 2 gives about 1.885.
            double supBodyWidth          = supportBodyType == SupportBodyType.Massive ? UNWidth : supGeomData.StemB * Math.PI / 4.0 * supGeomData.BearingsNum;
            double bodyVolumeTotal              = 0.0;
            // The body volume is the cross-section area from BodyPoints times the body width. With
            // no points it stays 0, and the body concrete is priced at zero quantity.
            if (supGeomData.BodyPoints != null && supGeomData.BodyPoints.Count > 0)
            {
                double bodyArea     = CDM.PolygonArea(supGeomData.BodyPoints, true);
                bodyVolumeTotal     = bodyArea * supBodyWidth;
            }
            double foundationVolumeTotal    = 0.0;
            // The foundation is extruded over the full UNWidth, whatever the body type.
            if (supGeomData.FoundationPoints != null && supGeomData.FoundationPoints.Count > 0)
            {
                double foundationArea   = CDM.PolygonArea(supGeomData.FoundationPoints, true);
                foundationVolumeTotal   = foundationArea * UNWidth;
            }
            double cShapedFoundationPartVolume = 0.0;
            // Only abutments and frames get the C-shaped part, which the switch below adds to
            // their foundation volume.
            if (supportType == SupportType.Abutment || supportType == SupportType.Frame)
            {
                if (supGeomData.CShapeFoundationPoints != null && supGeomData.CShapeFoundationPoints.Count > 0)
                {
                    // The C-shaped foundation part is extruded over twice
                    // Variables.cShapeFoundationWidth.
                    double cShapeFoundationWidth    = Variables.cShapeFoundationWidth + Variables.cShapeFoundationWidth;
                    double cShapedFoundationArea    = CDM.PolygonArea(supGeomData.CShapeFoundationPoints, true);
                    cShapedFoundationPartVolume     = cShapedFoundationArea * cShapeFoundationWidth;
                }
            }
            double approachSlabVolumeTotal        = 0.0;
            if (supportType == SupportType.Abutment || supportType == SupportType.Frame)
            {
                if (supGeomData.ApproachSlabPoints != null && supGeomData.ApproachSlabPoints.Count > 0)
                {
                    // The approach slab spans the width between the wing walls, less a further
                    // 0.2; for a UNWidth of 12.0 and wings 0.60 thick, this gives 12.0 − 1.2 − 0.2
                    // = 10.6.
                    double approachSlabWidth   = UNWidth - 2.0 * wingWallThickness - 0.2;
                    double approachSlabArea    = CDM.PolygonArea(supGeomData.ApproachSlabPoints, true);
                    approachSlabVolumeTotal    = approachSlabArea * approachSlabWidth;
                }
            }
            double wingsVolumeTotal         = 0.0;
            if (supportType == SupportType.Abutment || supportType == SupportType.Frame)
            {
                if (supGeomData.WingPoints != null && supGeomData.WingPoints.Count > 0)
                {
                    double wingArea            = CDM.PolygonArea(supGeomData.WingPoints, true);
                    // The wing area is counted for both wings, hence × 2; for example, an area of
                    // 8.0 and a thickness of 0.60 give 9.6 m3.
                    wingsVolumeTotal           = wingArea * wingWallThickness * 2.0;
                }
            }
            double approachSlabCantileverVolumeTotal = 0.0;
            // Only frames have an approach-slab cantilever. Its width is measured between the
            // wings without the 0.2 deduction, and its volume is added to the frame body, not to
            // the slab.
            if (supportType == SupportType.Frame)
            {
                if (supGeomData.ApproachSlabCantileverPoints != null && supGeomData.ApproachSlabCantileverPoints.Count > 0)
                {
                    double approachSlabWidth = UNWidth - 2.0 * wingWallThickness;
                    approachSlabCantileverVolumeTotal = CDM.PolygonArea(supGeomData.ApproachSlabCantileverPoints, true) * approachSlabWidth;
                }
            }

            // Dispatch depends on the support type. Abutments receive the foundation plus C-shape,
            // the wings and the slab. Pillars receive only the body and the plain foundation.
            // Frames go to EstimateWall with the cantilever folded into the body. Other support
            // types add no element.
            switch (supportType)
            {
                case SupportType.Abutment:
                    EstimateAbutment(bridgeEstimate, roadClass, bodyH, supportBodyType, bodyVolumeTotal, foundationVolumeTotal + cShapedFoundationPartVolume, wingsVolumeTotal, approachSlabVolumeTotal, supportNum);
                    break;
                case SupportType.Pillar:
                    EstimatePillar(bridgeEstimate, roadClass, bodyH, supportBodyType, bodyVolumeTotal, foundationVolumeTotal, supportNum);
                    break;
                case SupportType.Frame:
                    EstimateWall(bridgeEstimate, roadClass, bodyH, supportBodyType, bodyVolumeTotal + approachSlabCantileverVolumeTotal, foundationVolumeTotal + cShapedFoundationPartVolume, wingsVolumeTotal, approachSlabVolumeTotal, supportNum);
                    break;
                default:
                    break;
            }

            // Piles are added after the switch, because AddPilesEstimation appends them to the
            // last element in Elements, which for the three handled types is the support just
            // added.
            if (fundType == FoundationType.deep)
            {
                AddPilesEstimation(bridgeEstimate, UNWidth, supGeomData.PileNumber);
            }
        }

        private static void EstimateAbutment(BridgeEstimate bridgeEstimate, RoadClass roadClass, double bodyH, SupportBodyType bodyType, double bodyVolume, double foundationVolumeTotal, double wingsVolumeTotal, double approachSlabVolumeTotal, int supNum)
        {
            // The abutment record is matched on road class and body type, then by nearest body
            // height; with heights 6, 8 and 10 and a bodyH of 7.2, the 8 record wins (a difference
            // of 0.8 against 1.2).
            AbutmentConsumptionData? sourceElemData = BridgesData.ImportedAbutmentConsumptionData.Values
                .Where(x => x.RoadClass == roadClass && x.BodyType == bodyType)
                .OrderBy(x => Math.Abs(x.BodyH - bodyH))
                .FirstOrDefault();
            // If nothing matches, sourceElemData is null; Guard.NotNull checks it before it is
            // used.
            Guard.NotNull(sourceElemData, "ERR_NULL_REFERENCE", $"Nie odnaleziono danych zużycia dla przyczółka");

            // supNum only labels the element name. The type and subtype come from the consumption
            // record and decide both the price keys and the table row the support lands in.
            BridgeElementEstimate supEstimateData = new BridgeElementEstimate
            {
                Name            = $"Przyczółek w osi nr {supNum}",
                ElementType     = sourceElemData.ElementType,
                ElementSubtype  = sourceElemData.ElementSubtype,
            };
            bridgeEstimate.Elements.Add(supEstimateData);
            foreach (Component supComponent in sourceElemData.Components)
            {
                // Both volumes are reset for each component. Component types not handled in the
                // switch get volume 0, so their concrete is priced at zero quantity.
                double concreteComponentVolume = 0.0;
                double componentVolume = 0.0;
                switch (supComponent.ComponentType)
                {
                    case ComponentType.Body:
                        componentVolume = bodyVolume;
                        break;
                    case ComponentType.Foundation:
                        componentVolume = foundationVolumeTotal;
                        break;
                    case ComponentType.WingWall:
                        // Wing walls take their reinforcement rate from the WingWall record of the
                        // other-consumption data, not from the abutment record.
                        componentVolume = wingsVolumeTotal;

                        // pobranie zużycia skrzydeł
                        OtherConsumptionData? sourceWingData = BridgesData.ImportedOtherConsumptionData.Values.Where(x => x.ComponentType == ComponentType.WingWall).FirstOrDefault();
                        Guard.NotNull(sourceWingData, "ERR_NULL_REFERENCE", $"Nie odnaleziono danych zużycia dla skrzydeł");
                        // przepisanie wartości do obliczenia zbrojenia
                        Material? sourceWingReinLine = supComponent.Materials.Where(x => x.Type == MaterialType.ReinforcingSteel).FirstOrDefault();
                        Guard.NotNull(sourceWingReinLine, "ERR_NULL_REFERENCE", $"Nie udało się przepisać wartości zużycia stali zbrojeniowej dla skrzydeł");
                        // The rate is written into the component's reinforcing-steel Material
                        // before the material loop below, so GiveSupportMaterialCostData
                        // multiplies the wing concrete volume by it. The assignment goes into the
                        // Material held by the imported consumption record itself.
                        sourceWingReinLine.Rate = sourceWingData.Rate;
                        break;
                    case ComponentType.ApproachSlab:
                        // Approach slabs take their reinforcement rate from the ApproachSlab
                        // other-consumption record, in the same way as the wings.
                        componentVolume = approachSlabVolumeTotal;

                        // pobranie zużycia płyty przejściowej
                        OtherConsumptionData? sourceApproachSlabData = BridgesData.ImportedOtherConsumptionData.Values.Where(x => x.ComponentType == ComponentType.ApproachSlab).FirstOrDefault();
                        Guard.NotNull(sourceApproachSlabData, "ERR_NULL_REFERENCE", $"Nie odnaleziono danych zużycia dla płyty przejściowej");
                        // przepisanie wartości do obliczenia zbrojenia
                        Material? sourceApproachSlabReinLine = supComponent.Materials.Where(x => x.Type == MaterialType.ReinforcingSteel).FirstOrDefault();
                        Guard.NotNull(sourceApproachSlabReinLine, "ERR_NULL_REFERENCE", $"Nie udało się przepisać wartości zużycia stali zbrojeniowej dla płyty przejściowej");
                        sourceApproachSlabReinLine.Rate = sourceApproachSlabData.Rate;
                        break;
                    default:
                        break;
                }

                // There is one EstimateComponent per consumption component, priced material by
                // material; as in the superstructure path, concrete must come before reinforcement
                // within Materials.
                EstimateComponent compEstimateData = new EstimateComponent
                {
                    ComponentType = supComponent.ComponentType,
                };
                supEstimateData.Components.Add(compEstimateData);
                foreach (Material supMaterial in supComponent.Materials)
                {
                    // Support keys are built from the consumption record's type and subtype, so
                    // each support family is priced under its own keys.
                    string priceLookupKey = $"{supEstimateData.ElementType}_{supEstimateData.ElementSubtype}_{supComponent.ComponentType}_{supMaterial.Type}";
                    if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out PriceData? supMaterialPrice))
                    {
                        Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
                    }

                    // concreteComponentVolume is passed by reference, so the concrete entry priced
                    // first sets the volume that the following kg_m3 entry multiplies.
                    EstimateEntry estimateEntry = GiveSupportMaterialCostData(supComponent, supMaterial, supMaterialPrice, componentVolume, ref concreteComponentVolume);
                    compEstimateData.EstimateEntries.Add(estimateEntry);
                    bridgeEstimate.TotalCostPLN += estimateEntry.TotalCost;
                }
            }
        }
        private static void EstimatePillar(BridgeEstimate bridgeEstimate, RoadClass roadClass, double bodyH, SupportBodyType bodyType, double bodyVolume, double foundationVolume, int supNum)
        {
            // Pillar records use the same nearest-body-height choice as abutments, from their own
            // table.
            PillarConsumptionData? sourceElemData = BridgesData.ImportedPillarConsumptionData.Values
                .Where(x => x.RoadClass == roadClass && x.BodyType == bodyType)
                .OrderBy(x => Math.Abs(x.BodyH - bodyH))
                .FirstOrDefault();
            Guard.NotNull(sourceElemData, "ERR_NULL_REFERENCE", $"Nie odnaleziono danych zużycia dla filara");

            BridgeElementEstimate supEstimateData = new BridgeElementEstimate
            {
                Name            = $"Filar w osi nr {supNum}",
                ElementType     = sourceElemData.ElementType,
                ElementSubtype  = sourceElemData.ElementSubtype,
            };
            bridgeEstimate.Elements.Add(supEstimateData);
            foreach (Component supComponent in sourceElemData.Components)
            {
                double concreteComponentVolume = 0.0;
                double componentVolume = 0.0;
                // Pillars have no wing or approach-slab handling: only Body and Foundation receive
                // volumes, and any other component in the record is priced at zero quantity.
                switch (supComponent.ComponentType)
                {
                    case ComponentType.Body:
                        componentVolume = bodyVolume;
                        break;
                    case ComponentType.Foundation:
                        componentVolume = foundationVolume;
                        break;
                    default:
                        break;
                }

                EstimateComponent compEstimateData = new EstimateComponent
                {
                    ComponentType = supComponent.ComponentType,
                };
                supEstimateData.Components.Add(compEstimateData);
                foreach (Material supMaterial in supComponent.Materials)
                {
                    string priceLookupKey = $"{supEstimateData.ElementType}_{supEstimateData.ElementSubtype}_{supComponent.ComponentType}_{supMaterial.Type}";
                    if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out PriceData? supMaterialPrice))
                    {
                        Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
                    }

                    EstimateEntry estimateEntry = GiveSupportMaterialCostData(supComponent, supMaterial, supMaterialPrice, componentVolume, ref concreteComponentVolume);
                    compEstimateData.EstimateEntries.Add(estimateEntry);
                    bridgeEstimate.TotalCostPLN += estimateEntry.TotalCost;
                }
            }
        }
        private static void EstimateWall(BridgeEstimate bridgeEstimate, RoadClass roadClass, double bodyH, SupportBodyType bodyType, double bodyVolume, double foundationVolumeTotal, double wingsVolumeTotal, double approachSlabVolumeTotal, int supNum)
        {
            // Frame walls use their own consumption table but otherwise repeat the abutment
            // procedure, including the wing and approach-slab rate overwrites.
            FrameSupportConsumptionData? sourceElemData = BridgesData.ImportedFrameSupportConsumptionData.Values
                .Where(x => x.RoadClass == roadClass && x.BodyType == bodyType)
                .OrderBy(x => Math.Abs(x.BodyH - bodyH))
                .FirstOrDefault();
            Guard.NotNull(sourceElemData, "ERR_NULL_REFERENCE", $"Nie odnaleziono danych zużycia dla ścian ram");

            // The table summing in GiveDynamicTableOfEstimatedElements looks for the Wall subtype,
            // so these rows appear there only if the frame record carries that subtype.
            BridgeElementEstimate supEstimateData = new BridgeElementEstimate
            {
                Name            = $"Ściana w osi nr {supNum}",
                ElementType     = sourceElemData.ElementType,
                ElementSubtype  = sourceElemData.ElementSubtype,
            };
            bridgeEstimate.Elements.Add(supEstimateData);
            foreach (Component supComponent in sourceElemData.Components)
            {
                double concreteComponentVolume = 0.0;
                double componentVolume = 0.0;
                switch (supComponent.ComponentType)
                {
                    case ComponentType.Body:
                        // bodyVolume here already includes the approach-slab cantilever that
                        // CalculateSupport added for frames.
                        componentVolume = bodyVolume;
                        break;
                    case ComponentType.Foundation:
                        componentVolume = foundationVolumeTotal;
                        break;
                    case ComponentType.WingWall:
                        // The wing handling is the same as in EstimateAbutment: the volume comes
                        // from CalculateSupport, and the rate comes from the WingWall
                        // other-consumption record.
                        componentVolume = wingsVolumeTotal;

                        // pobranie zużycia skrzydeł
                        OtherConsumptionData? sourceWingData = BridgesData.ImportedOtherConsumptionData.Values.Where(x => x.ComponentType == ComponentType.WingWall).FirstOrDefault();
                        Guard.NotNull(sourceWingData, "ERR_NULL_REFERENCE", $"Nie odnaleziono danych zużycia dla skrzydeł");
                        // przepisanie wartości do obliczenia zbrojenia
                        Material? sourceWingReinLine = supComponent.Materials.Where(x => x.Type == MaterialType.ReinforcingSteel).FirstOrDefault();
                        Guard.NotNull(sourceWingReinLine, "ERR_NULL_REFERENCE", $"Nie udało się przepisać wartości zużycia stali zbrojeniowej dla skrzydeł");
                        sourceWingReinLine.Rate = sourceWingData.Rate;
                        break;
                    case ComponentType.ApproachSlab:
                        componentVolume = approachSlabVolumeTotal;

                        // pobranie zużycia płyty przejściowej
                        OtherConsumptionData? sourceApproachSlabData = BridgesData.ImportedOtherConsumptionData.Values.Where(x => x.ComponentType == ComponentType.ApproachSlab).FirstOrDefault();
                        Guard.NotNull(sourceApproachSlabData, "ERR_NULL_REFERENCE", $"Nie odnaleziono danych zużycia dla płyty przejściowej");
                        // przepisanie wartości do obliczenia zbrojenia
                        Material? sourceApproachSlabReinLine = supComponent.Materials.Where(x => x.Type == MaterialType.ReinforcingSteel).FirstOrDefault();
                        Guard.NotNull(sourceApproachSlabReinLine, "ERR_NULL_REFERENCE", $"Nie udało się przepisać wartości zużycia stali zbrojeniowej dla płyty przejściowej");
                        sourceApproachSlabReinLine.Rate = sourceApproachSlabData.Rate;
                        break;
                    default:
                        break;
                }

                EstimateComponent compEstimateData = new EstimateComponent
                {
                    ComponentType = supComponent.ComponentType,
                };
                supEstimateData.Components.Add(compEstimateData);
                foreach (Material supMaterial in supComponent.Materials)
                {
                    string priceLookupKey = $"{supEstimateData.ElementType}_{supEstimateData.ElementSubtype}_{supComponent.ComponentType}_{supMaterial.Type}";
                    if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out PriceData? supMaterialPrice))
                    {
                        Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
                    }

                    EstimateEntry estimateEntry = GiveSupportMaterialCostData(supComponent, supMaterial, supMaterialPrice, componentVolume, ref concreteComponentVolume);
                    compEstimateData.EstimateEntries.Add(estimateEntry);
                    bridgeEstimate.TotalCostPLN += estimateEntry.TotalCost;
                }
            }
        }

        /// <summary>
        /// This is the support counterpart of GiveMaterialCostData. Concrete takes the single
        /// volume passed for the component, and there is no kg case, so a kg material keeps its
        /// initial quantity.
        /// </summary>
        private static EstimateEntry GiveSupportMaterialCostData(Component componentData, Material materialData, PriceData priceData, double elemVolume, ref double concreteComponentVolume)
        {
            EstimateEntry resultEntry = new EstimateEntry()
            {
                Name            = componentData.Name,
                MaterialType    = materialData.Type,
                Rate            = materialData.Rate,
                Unit            = materialData.Unit,
                DisplayUnit     = materialData.DisplayUnit,
                UnitPrice       = priceData.PriceValue
            };

            switch (materialData.Unit)
            {
                case ConsumptionUnit.m3: // m3 = grupa konstrukcyjna beton
                    if (materialData.Type == MaterialType.Concrete)
                    {
                        // For example, a foundation volume of 45 m3 becomes both the concrete
                        // quantity and the base for the reinforcement that follows.
                        resultEntry.Quantity = elemVolume;
                        concreteComponentVolume = resultEntry.Quantity; // wartość ta posłuży do obliczenia objętości stali zbrojeniowej
                    }
                    break;
                case ConsumptionUnit.kg_m3:
                    // With a wing rate of 120 and 9.6 m3 of wing concrete, this gives 1,152 kg.
                    resultEntry.Quantity = resultEntry.Rate * concreteComponentVolume;
                    break;
                default:
                    break;
            }
            // The cost is quantity × unit price for every unit, including those whose quantity was
            // left as initialised.
            resultEntry.TotalCost = resultEntry.Quantity * resultEntry.UnitPrice;

            return resultEntry;
        }

        private static double GiveWingWallThickness(WingWallType wingWallType, double wingWallLength, double bodyH)
        {
            // Wall and Mixed wings thicken in 0.05 steps per one-metre band of body height. Below
            // 6 gives 0.50; 7.5 falls in the under-8 band and gives 0.60; exactly 12 still gives
            // 0.80; anything above 12 gives 0.85.
            if (wingWallType == WingWallType.Wall || wingWallType == WingWallType.Mixed)
            {
                if (bodyH < 6)
                {
                    return 0.50;
                }
                else if (bodyH < 7)
                {
                    return 0.55;
                }
                else if (bodyH < 8)
                {
                    return 0.60;
                }
                else if (bodyH < 9)
                {
                    return 0.65;
                }
                else if (bodyH < 10)
                {
                    return 0.70;
                }
                else if (bodyH < 11)
                {
                    return 0.75;
                }
                else if (bodyH <= 12)
                {
                    return 0.80;
                }
                else
                {
                    return 0.85;
                }
            }
            else if (wingWallType == WingWallType.Cantilever)
            {
                // Cantilever wings depend only on their length, ignoring body height: up to and
                // including 3 gives 0.50, and longer gives 0.70.
                if (wingWallLength <= 3)
                {
                    return 0.50;
                }
                else
                {
                    return 0.70;
                }
            }
            // Any other wing type yields 0, so the wings add no volume and the approach slab width
            // loses only the 0.2 deduction.
            return 0.0;
        }

        private static void AddPilesEstimation(BridgeEstimate bridgeEstimate, double UNWidth, int pilesNumber)
        {
            // Piles form one Pile component with a concrete entry and a reinforcement entry,
            // attached to the support element priced just before.
            EstimateComponent compEstimateData = new EstimateComponent
            {
                ComponentType = ComponentType.Pile,
            };

            int nrOfPiles   = pilesNumber;
            // Pile diameter and length come from the global settings, so every support is priced
            // with the same pile size; only the count varies per support.
            double pileFi   = SettingsService.Instance.Settings.PileFI;
            double pileL    = SettingsService.Instance.Settings.PileLength;

            // beton
            EstimateEntry concreteMatEstimateData = new EstimateEntry
            {
                MaterialType = MaterialType.Concrete,
            };

            // Pile prices use a Support_None key, independent of the support family's own type and
            // subtype.
            string priceLookupKey = $"{ElementType.Support}_{ElementType.None}_{ComponentType.Pile}_{MaterialType.Concrete}";
            if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out PriceData? concreatePriceData))
            {
                Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
            }
            concreteMatEstimateData.UnitPrice   = concreatePriceData!.PriceValue;
            concreteMatEstimateData.DisplayUnit = "m3";
            concreteMatEstimateData.Unit        = ConsumptionUnit.m3;
            // The concrete volume is the circle area π·d²/4 times the length and the count; for d
            // 1.2, length 15 and 8 piles, 1.131 × 15 × 8 ≈ 135.7 m3.
            concreteMatEstimateData.Quantity    = Math.PI * Math.Pow(pileFi, 2) / 4.0 * pileL * nrOfPiles;
            concreteMatEstimateData.TotalCost   = concreteMatEstimateData.UnitPrice * concreteMatEstimateData.Quantity;

            compEstimateData.EstimateEntries.Add(concreteMatEstimateData);

            // zbrojenie
            EstimateEntry reinforcementMatEstimateData = new EstimateEntry
            {
                MaterialType = MaterialType.ReinforcingSteel,
            };

            priceLookupKey = $"{ElementType.Support}_{ElementType.None}_{ComponentType.Pile}_{MaterialType.ReinforcingSteel}";
            if (!BridgesData.ImportedPriceData.TryGetValue(priceLookupKey, out PriceData? steelPriceData))
            {
                Guard.IsTrue(false, "ERR_NULL_REFERENCE", $"Nie odnaleziono ceny dla klucza {priceLookupKey}", true);
            }
            reinforcementMatEstimateData.UnitPrice = steelPriceData!.PriceValue;
            // załadowanie wartości współczynnika zbrojenia pali
            OtherConsumptionData? sourceData = BridgesData.ImportedOtherConsumptionData.Values.Where(x => x.ComponentType == ComponentType.Pile).FirstOrDefault();
            Guard.NotNull(sourceData, "ERR_NULL_REFERENCE", $"Nie odnaleziono danych zużycia dla pali");
            // The rate is taken from the first other-consumption record whose component type is
            // Pile.
            reinforcementMatEstimateData.Rate = sourceData.Rate;

            reinforcementMatEstimateData.DisplayUnit    = "kg";
            reinforcementMatEstimateData.Unit           = ConsumptionUnit.kg_m3;
            // Reinforcement is the rate × the pile concrete volume; at a rate of 100, the 135.7 m3
            // above gives about 13,570 kg.
            reinforcementMatEstimateData.Quantity       = concreteMatEstimateData.Quantity * reinforcementMatEstimateData.Rate;
            reinforcementMatEstimateData.TotalCost      = reinforcementMatEstimateData.UnitPrice * reinforcementMatEstimateData.Quantity;

            // Next the component goes onto Elements.Last(), so the caller must have added the
            // support element first, as CalculateSupport does.
            compEstimateData.EstimateEntries.Add(reinforcementMatEstimateData);

            // dodajemy estymację do ostatniego w liście elementu typu Support
            bridgeEstimate.Elements.Last().Components.Add(compEstimateData);

            // dodajemy kwoty do sumy estymacji
            bridgeEstimate.TotalCostPLN += concreteMatEstimateData.TotalCost;
            // Both pile costs join the running total only after both entries are built and
            // attached.
            bridgeEstimate.TotalCostPLN += reinforcementMatEstimateData.TotalCost;
        }


        /// <summary>
        /// GiveMaterialCostData uses this density to turn beamsVolume into kilograms for materials
        /// measured in kg. It is a mutable static field, so a change affects every later estimate.
        /// </summary>
        private static double steelDensity = 7850;
    }
}
