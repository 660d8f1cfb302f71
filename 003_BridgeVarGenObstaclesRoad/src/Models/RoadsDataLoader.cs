/*
 * Reads the road-type table from RoadObstacleDataBC.csv and turns each data row into a
 * SingleRoadData keyed by its KOD column. It returns null, not an empty dictionary, when the file
 * is missing, cannot be read, has no data row, or its first data row lacks exactly 35 columns.
 * RoadsData calls LoadData when built or restored and then removes one entry as its unusual road.
 */
using BridgeVarGen.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace BridgeVarGen.Obstacles.Road.Models;

public class RoadsDataLoader
{
    public static Dictionary<string, SingleRoadData>? LoadData()
    {
        Dictionary<string, SingleRoadData> result = new Dictionary<string, SingleRoadData>();
        // The file is looked up in the Models subdirectory of the folder
        // FilesOper.DajSciezkeDoPodfolderuAplikacji returns for a null argument.
        string path = Path.Combine(FilesOper.DajSciezkeDoPodfolderuAplikacji(null), "Models", "RoadObstacleDataBC.csv");
        if (!File.Exists(path))
            return null;

        List<List<string>>? wynikOdczytu = FilesOper.ReadCSVfile(path);

        if (wynikOdczytu == null) return null;

        // Row 0 is the header; only row 1 is checked for the 35 columns (indices 0 to 34) read
        // below.
        if (wynikOdczytu.Count < 2 || wynikOdczytu[1].Count != 35) return null;

        //// Umieszczam interator od 1 ponieważ dane do odczytu rozpoczynają się od 2. wiersza tabeli CSV
        for (int i = 1; i < wynikOdczytu.Count; i++)
        {
            SingleRoadData tmpSingleRoadData = new SingleRoadData();

            // Column 0 is not read; columns 1 to 4 are kept as text, and all later columns are
            // parsed with HelpMet.ConvertToDouble.
            tmpSingleRoadData.Name = wynikOdczytu[i][1];
            tmpSingleRoadData.KLD = wynikOdczytu[i][2];
            tmpSingleRoadData.TPR = wynikOdczytu[i][3];
            tmpSingleRoadData.KOD = wynikOdczytu[i][4];

            tmpSingleRoadData.PBL = HelpMet.ConvertToDouble(wynikOdczytu[i][5]);
            tmpSingleRoadData.Borders.PBmin = HelpMet.ConvertToDouble(wynikOdczytu[i][6]);
            tmpSingleRoadData.Borders.PBmax = HelpMet.ConvertToDouble(wynikOdczytu[i][7]);
            tmpSingleRoadData.PAL = HelpMet.ConvertToDouble(wynikOdczytu[i][8]);
            tmpSingleRoadData.Borders.PAmin = HelpMet.ConvertToDouble(wynikOdczytu[i][9]);
            tmpSingleRoadData.Borders.PAmax = HelpMet.ConvertToDouble(wynikOdczytu[i][10]);
            tmpSingleRoadData.OZL = HelpMet.ConvertToDouble(wynikOdczytu[i][11]);
            tmpSingleRoadData.Borders.OZmin = HelpMet.ConvertToDouble(wynikOdczytu[i][12]);
            tmpSingleRoadData.Borders.OZmax = HelpMet.ConvertToDouble(wynikOdczytu[i][13]);
            tmpSingleRoadData.LPL = HelpMet.ConvertToDouble(wynikOdczytu[i][14]);
            double tmpLPLSPL = HelpMet.ConvertToDouble(wynikOdczytu[i][15]);
            // One value from column 15 fills up to four slots according to LPL: with LPL 2 and
            // 3.5, SPL1 and SPL2 are 3.5 and SPL3 and SPL4 are 0. SPL1 always gets the value, even
            // when LPL is 0 or 1.
            tmpSingleRoadData.SPL1 = tmpLPLSPL;
            tmpSingleRoadData.SPL2 = tmpSingleRoadData.LPL > 1 ? tmpLPLSPL : 0;
            tmpSingleRoadData.SPL3 = tmpSingleRoadData.LPL > 2 ? tmpLPLSPL : 0;
            tmpSingleRoadData.SPL4 = tmpSingleRoadData.LPL > 3 ? tmpLPLSPL : 0;
            tmpSingleRoadData.Borders.SPLmin = HelpMet.ConvertToDouble(wynikOdczytu[i][16]);
            tmpSingleRoadData.Borders.SPLmax = HelpMet.ConvertToDouble(wynikOdczytu[i][17]);
            tmpSingleRoadData.JZL = HelpMet.ConvertToDouble(wynikOdczytu[i][18]);
            tmpSingleRoadData.OWL = HelpMet.ConvertToDouble(wynikOdczytu[i][19]);
            tmpSingleRoadData.PDZ = HelpMet.ConvertToDouble(wynikOdczytu[i][20]);
            tmpSingleRoadData.Borders.PDZmin = HelpMet.ConvertToDouble(wynikOdczytu[i][21]);
            tmpSingleRoadData.Borders.PDZmax = HelpMet.ConvertToDouble(wynikOdczytu[i][22]);
            tmpSingleRoadData.OWP = HelpMet.ConvertToDouble(wynikOdczytu[i][23]);
            tmpSingleRoadData.LPP = HelpMet.ConvertToDouble(wynikOdczytu[i][24]);
            double tmpLPPSPP = HelpMet.ConvertToDouble(wynikOdczytu[i][25]);
            // The same scheme fills SPP1 to SPP4 from column 25, counted by LPP.
            tmpSingleRoadData.SPP1 = tmpLPPSPP;
            tmpSingleRoadData.SPP2 = tmpSingleRoadData.LPP > 1 ? tmpLPPSPP : 0;
            tmpSingleRoadData.SPP3 = tmpSingleRoadData.LPP > 2 ? tmpLPPSPP : 0;
            tmpSingleRoadData.SPP4 = tmpSingleRoadData.LPP > 3 ? tmpLPPSPP : 0;
            tmpSingleRoadData.Borders.SPPmin = HelpMet.ConvertToDouble(wynikOdczytu[i][26]);
            tmpSingleRoadData.Borders.SPPmax = HelpMet.ConvertToDouble(wynikOdczytu[i][27]);
            tmpSingleRoadData.JZP = HelpMet.ConvertToDouble(wynikOdczytu[i][28]);
            tmpSingleRoadData.OZP = HelpMet.ConvertToDouble(wynikOdczytu[i][29]);
            tmpSingleRoadData.PAP = HelpMet.ConvertToDouble(wynikOdczytu[i][30]);
            tmpSingleRoadData.PBP = HelpMet.ConvertToDouble(wynikOdczytu[i][31]);
            tmpSingleRoadData.HSK = HelpMet.ConvertToDouble(wynikOdczytu[i][32]);

            // Columns 33 and 34 each feed both the L and P variants, so both start with identical
            // values.
            tmpSingleRoadData.Sk1L = HelpMet.ConvertToDouble(wynikOdczytu[i][33]);
            tmpSingleRoadData.Sk2L = HelpMet.ConvertToDouble(wynikOdczytu[i][34]);
            tmpSingleRoadData.Sk1P = HelpMet.ConvertToDouble(wynikOdczytu[i][33]);
            tmpSingleRoadData.Sk2P = HelpMet.ConvertToDouble(wynikOdczytu[i][34]);

            // KOD is the key, so a KOD repeated in a later row makes Dictionary.Add throw
            // ArgumentException.
            result.Add(tmpSingleRoadData.KOD, tmpSingleRoadData);
        }

        return result;
    }
}
