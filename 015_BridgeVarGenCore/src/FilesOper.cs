/*
 * Static file and path helpers for the application. XML files are saved through XmlSerializer
 * behind a temporary backup that is restored if serialization fails, and loaded back with a ref
 * flag reporting success. CSV data moves as rows of ';'-separated cells, read as windows-1250 and
 * written as UTF-8. The open-file dialogs and GetLastDirectory share one small text file, named by
 * the caller as lastPathFile, that holds the last folder a picture or CSV was picked from.
 * Failures surface in three ways: message boxes, an out errorMessage, or a ref bool flag.
 */
using BridgeVarGen.Core;
using LC_CDM;
using LC_DWGJson;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.Json;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;

namespace BridgeVarGen.Core
{
    public static class FilesOper
    {
        /// <summary>
        /// Sets savingFileOK to true only after Serialize returns. Any failure shows the exception
        /// text in a message box and sets the flag to false instead of throwing.
        /// </summary>
        public static void SaveAsXMLFormat<T>(T ObjectToSerialize, string XmlFilename, ref bool savingFileOK)
        {
            string source = XmlFilename;

            bool checkOutput = false;

            if (System.IO.File.Exists(XmlFilename))  //Jeżeli jest możliwość że może nie zadziałać serializacja na start biorę starą wersję pliku BAK i robię kopie zapasową pliku xml
            {
                checkOutput = true;

                // Swaps the last three characters for "$xml", so "model.xml" gets the backup
                // "model.$xml"; the name is only sensible when the target ends in a three-letter
                // extension.
                source = source.Remove(source.Length - 3) + "$xml";

                // A backup left over from an earlier interrupted save is overwritten by the copy
                // of the current file.
                System.IO.File.Copy(XmlFilename, source, true);
                // File.OpenWrite does not truncate an existing file, so without this delete a
                // shorter new document would leave trailing bytes of the old one.
                System.IO.File.Delete(XmlFilename);
            }

            Stream writer = null;
            try
            {
                writer = System.IO.File.OpenWrite(XmlFilename);
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, ObjectToSerialize);
                savingFileOK = true;

                if (checkOutput)    //jeżeli wszystko poszło dobrze a robiłem kopie zapasową pliku to usuwam ją, bo nowa jest dobra
                    System.IO.File.Delete(source);
            }
            catch (Exception ex)    //sytuacja w której się stało więc probuję przywrócić stan sprzed operacji
            {
                if (checkOutput)
                {
                    // The handle from OpenWrite must be closed first, because Windows refuses to
                    // delete a file that is still open.
                    if (System.IO.File.Exists(XmlFilename))
                    {
                        if (writer != null) writer.Close();
                        System.IO.File.Delete(XmlFilename);
                    }
                    // Puts the untouched backup back under the original name, so the file on disk
                    // is the one from before this call.
                    System.IO.File.Move(source, XmlFilename);
                }
                MessageBox.Show(ex.ToString(), "BestPalRuszt - serialization XML", MessageBoxButton.OK, MessageBoxImage.Error);

                savingFileOK = false;
            }
            finally
            {
                // Also runs after the catch block has closed the stream; closing a Stream twice
                // has no effect.
                if (writer != null) writer.Close();
            }
        }



        /// <summary>
        /// Returns default(T) whenever the file cannot be opened or deserialized, after showing the
        /// error, so callers must check readingFileOK rather than the result.
        /// </summary>
        public static T LoadFromXMLFile<T>(string XmlFilename, ref bool readingFileOK)
        {
            T loadedData = default(T);

            // A null or empty name returns before readingFileOK is assigned, so the flag keeps
            // whatever value the caller passed in.
            if (string.IsNullOrEmpty(XmlFilename)) return default(T);
            StreamReader r = null;
            XmlSerializer s = null;
            try
            {
                r = new StreamReader(XmlFilename);
                s = new XmlSerializer(typeof(T));
                loadedData = (T)s.Deserialize(r);
                readingFileOK = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Błąd importu danych", MessageBoxButton.OK, MessageBoxImage.Error);
                readingFileOK = false;
            }
            finally
            {
                if (r != null) r.Close();
            }

            return loadedData;
        }

        /// <summary>
        /// Prints the document to the console as "&lt;name&gt;" for each element followed by its
        /// text nodes; end tags, attributes and other node kinds are skipped. Exceptions from a
        /// missing or malformed file propagate to the caller.
        /// </summary>
        public static void ReadXMLFile(string xmlFileName)
        {
            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader(xmlFileName);
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            Console.Write("<{0}>", reader.Name);
                            break;
                        case XmlNodeType.Text:
                            Console.Write(reader.Value);
                            break;
                    }
                }
            }
            finally
            {
                if (reader != null) reader.Close();
            }
        }


        /// <summary>
        /// Returns one list per physical line, or null after a message box if the file cannot be
        /// opened or read. An empty file gives an empty list. FileShare.ReadWrite lets the file be
        /// read while another program still has it open for writing.
        /// </summary>
        public static List<List<string>> ReadCSVfile(string filePath)
        {
            List<List<string>> outList = new List<List<string>>();
            try
            {
                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var sr = new StreamReader(fs, Encoding.GetEncoding("windows-1250")))  // obsługa Polskich znaków
                {
                    while (!sr.EndOfStream)
                    {
                        var row = sr.ReadLine();
                        if (row == null) continue;
                        // Splits on every ';' and keeps quote characters as plain text, so "a;b"
                        // yields two cells and a trailing ';' yields a final empty cell.
                        var items = row.Split(';').ToList();

                        outList.Add(items);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Nie można odczytać pliku CSV:\n" + ex.Message);
                // Callers can tell a read failure (null) from an empty file (empty list).
                return null;
            }

            return outList;
        }


        /// <summary>
        /// Zapisuje dane do pliku CSV (standard UTF-8, separator ";", wielolinijkowe oraz puste komórki wspierane).
        /// </summary>
        public static bool SaveToCSVfile(string filePath, List<List<string>> data, out string errorMessage)
        {
            // Stays null on success; on failure it carries the message, and the method returns
            // false instead of throwing.
            errorMessage = null;
            try
            {
                // A bare file name has no directory part, so nothing is created and the file goes
                // to the current directory.
                string dir = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);

                var sb = new StringBuilder();
                // Builds the whole file in memory first, so an error in any row (such as a null
                // row) stops the method before the target file is opened or truncated.
                foreach (var row in data)
                {
                    var escapedItems = row.Select(item => EscapeCsv(item));
                    sb.AppendLine(string.Join(";", escapedItems));
                }

                // FileMode.Create replaces an existing file completely. Encoding.UTF8 makes the
                // StreamWriter emit a byte-order mark at the start.
                using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                using (var sw = new StreamWriter(fs, Encoding.UTF8))
                {
                    sw.Write(sb.ToString());
                }
                return true;
            }
            catch (IOException ex)
            {
                errorMessage = "Błąd zapisu pliku (plik może być używany): " + ex.Message;
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                errorMessage = "Brak uprawnień do zapisu pliku: " + ex.Message;
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = "Nieoczekiwany błąd zapisu: " + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Obsługuje poprawne escape dla CSV (cudzysłowy, średniki, nowe linie).
        /// </summary>
        private static string EscapeCsv(string value)
        {
            // A null cell becomes an empty cell. A value holding ';', '"' or a line break is
            // wrapped in quotes with inner quotes doubled, so a;"b" is written as "a;""b""". Any
            // other value passes through unchanged.
            if (value == null) return "";
            // Sprawdzamy: czy wartość zawiera separator lub cudzysłów lub nową linię
            bool needsQuotes = value.Contains(';') || value.Contains('"') || value.Contains('\n') || value.Contains('\r');
            if (needsQuotes)
            {
                value = value.Replace("\"", "\"\""); // duplikuj cudzysłowy
                return $"\"{value}\"";
            }
            return value;
        }





        /// <summary>
        /// Dialogowe okienko wyboru i odczytu pliku TXT
        /// </summary>
        public static string OpenFileDialog_Txt(string tekstOkienka)
        {
            // Returns an empty string when the dialog is cancelled, never null.
            string path = "";

            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = tekstOkienka,
                Filter = "txt files (*.txt) | *.txt",
                FilterIndex = 2,
                RestoreDirectory = true
            };

            if (dlg.ShowDialog() == true)
            {
                path = dlg.FileName;
            }

            return path;
        }
        /// <summary>
        /// Dialogowe okienko wstawiania mapy tła z pliku (różne formaty graficzne)
        /// </summary>
        public static ImageSource OpenFileDialog_CatchPicture(string initialDir, string lastPathFile)
        {
            // Returns null both when the dialog is cancelled and when the chosen file cannot be
            // decoded as an image. The folder is remembered only after a successful load.
            ImageSource sauce = null;
            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = "Import mapy z pliku graficznego",
                Filter = "Pliki graficzne|*.bmp;*.jpg;*.jpeg;*.png;|Wszystkie pliki|*.*",
                InitialDirectory = initialDir

            };

            if (dlg.ShowDialog() == true)
            {
                try
                {
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(dlg.FileName);
                    // OnLoad decodes the whole image during EndInit, so the file is not held open
                    // afterwards and decoding errors are raised inside this try block.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();

                    sauce = bitmap;
                    SaveLastDirectory(lastPathFile, Path.GetDirectoryName(dlg.FileName));
                    return sauce;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Błąd wczytywania obrazu:\n" + ex.Message);
                    return null;
                }
            }
            else return null;
        }

        /// <summary>
        /// Dialogowe okienko wyboru pliku mapy tła (różne formaty graficzne); zwraca ścieżkę lub null, gdy anulowano
        /// </summary>
        public static string OpenFileDialog_GetPicturePath(string initialDir, string lastPathFile)
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = "Import mapy z pliku graficznego",
                Filter = "Pliki graficzne|*.bmp;*.jpg;*.jpeg;*.png;|Wszystkie pliki|*.*",
                InitialDirectory = initialDir
            };

            // ShowDialog returns a nullable bool, so both false and null count as cancelled.
            if (dlg.ShowDialog() != true)
                return null;
            SaveLastDirectory(lastPathFile, Path.GetDirectoryName(dlg.FileName));
            return dlg.FileName;
        }

        /// <summary>
        /// Dialogowe okienko wyboru i odczytu pliku CSV
        /// </summary>
        public static string OpenFileDialog_CSV(string tekstOkienka, string initialDir, string lastPathFile)
        {
            string path = string.Empty;

            var dlg = new OpenFileDialog
            {
                Title = tekstOkienka,
                Filter = "csv files (*.csv) | *.csv",
                FilterIndex = 2,
                RestoreDirectory = true,
                InitialDirectory = initialDir,
            };

            // GetValueOrDefault turns a null dialog result into false. Cancelling leaves path as
            // string.Empty and does not touch lastPathFile.
            if (dlg.ShowDialog().GetValueOrDefault())
            {
                path = dlg.FileName;
                SaveLastDirectory(lastPathFile, Path.GetDirectoryName(dlg.FileName));

            }
            return path;
        }



        /// <summary>
        /// Counts files matching the pattern in the given directory only; subdirectories are not
        /// searched.
        /// </summary>
        public static int analizeCatalogue(DirectoryInfo di)
        {
            FileInfo[] Files = di.GetFiles("BPRobl_*.bpr");
            var FilesIndex = Files.Length;
            return FilesIndex;
        }




        public static string[] GetResourceNames()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // Looks up the WPF compiled-resource container named after the assembly, for example
            // "MyApp.g.resources". The returned keys are its entry names.
            var resourceName = assembly.GetName().Name + ".g.resources";

            using var stream = assembly.GetManifestResourceStream(resourceName);
            using var reader = new ResourceReader(stream);

            return reader.Cast<System.Collections.DictionaryEntry>()
                         .Select(entry => (string)entry.Key)
                         .ToArray();
        }

        /// <summary>
        /// Converts the assembly's CodeBase URI to a local path, and unescapes it so that
        /// characters such as spaces (%20) are restored, before taking the directory part.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }

        }


        /// <summary>
        /// Builds the path as text only and does not create the folder. The result always ends in a
        /// backslash, for example with folder "Data" the result is the assembly directory +
        /// "\Data\".
        /// </summary>
        public static string DajSciezkeDoPodfolderuAplikacji(string folder = null)
        {
            string sciezka = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            if (folder == null) sciezka += "\\";
            else sciezka = sciezka + "\\" + folder + "\\";

            return sciezka;
        }


        // Wczytaj ostatni katalog
        public static string GetLastDirectory(string lastPathFile)
        {
            // Uses the saved text only if it names a directory that still exists. A missing file,
            // a read error or a deleted folder all fall back to the user's Pictures folder.
            if (File.Exists(lastPathFile))
            {
                try
                {
                    string savedPath = File.ReadAllText(lastPathFile);
                    if (Directory.Exists(savedPath))
                        return savedPath;
                }
                catch
                {
                    // Jeżeli wystąpi jakikolwiek bład (np. brak pliku, nieprawidłowy format)
                    // zwróci domyślny katalog
                }
            }
            // Domyślny katalog (np. folder Moje Obrazy użytkownika)
            return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        // Zapisz aktualny katalog
        public static void SaveLastDirectory(string lastPathFile, string dir)
        {
            // Overwrites lastPathFile with just the directory text, which is exactly what
            // GetLastDirectory reads back. Write errors are swallowed, so a failed save never
            // disturbs the dialog that called it.
            try
            {
                File.WriteAllText(lastPathFile, dir);
            }
            catch
            {
                // Ignoruj błędy zapisu
            }
        }



        /// <summary>
        /// Returns Documents\BVG\Data, creating any missing levels of that path on the way, since
        /// CreateDirectory builds the whole chain.
        /// </summary>
        public static string GiveAndCreateBaseDirectory()
        {
            string baseDir = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            "BVG", "Data"
            );
            if (!System.IO.Directory.Exists(baseDir))
                System.IO.Directory.CreateDirectory(baseDir);
            return baseDir;
        }






        /// <summary>
        /// Edits the list in place. Rows whose first cell is "" are dropped, and every remaining
        /// row is cut down to its first correctColumnDataNr cells, using the first row's cell count
        /// as the width of all rows.
        /// </summary>
        public static void ClearDataFromEmptyStrings(List<List<string>> data, int correctColumnDataNr)
        {

            if (data.Count > 0)
            {
                var rowAmount = data.Count;
                var colAmount = data[0].Count;

                // Walks from the last row upward, so removing a row does not shift the indices of
                // rows still to be visited.
                for (int row = rowAmount - 1; row > -1; row--)      //rzędy
                {
                    var dataRow = data[row];

                    if (dataRow[0] == "")
                    {
                        data.Remove(dataRow);
                        continue;
                    }

                    // With 5 columns and correctColumnDataNr = 3, this removes indices 4 and then
                    // 3, leaving cells 0 to 2. A value of 0 or less empties the row.
                    for (int column = colAmount - 1; column > correctColumnDataNr - 1; column--)      //kolumny
                    {
                        data[row].RemoveAt(column);
                    }

                }

            }
        }


    }
}
