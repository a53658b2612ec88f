/*
 * Builds a BGSyncDataStructure from raw Excel bytes: every non-null sheet becomes a meta named
 * after it, and the string cells of its first row become that meta's fields. A header of "_id"
 * marks the id column instead of a field, "name" maps to the entity name field, and every other
 * header gets a type from AssignFieldType, which scans that column's values. Progress and skipped
 * columns go to the context's logger, or to a new one when none is given.
 */
namespace BansheeGz.BGDatabase.Editor
{
    public class BGExcelDataStructureProviderDelegate : BGExcelSheetReaderA
    {
        public BGSyncDataStructure Extract(BGExcelDataStructureProviderContext context)
        {
            if (context == null) throw new System.Exception("Context is null");

            if (context.content == null) throw new System.Exception("Can not read excel file- content is empty!");
            
            var logger = context.logger ?? new BGLogger(true);

            
            logger.AppendLine("Trying to read xls file..");

            NPOI.SS.UserModel.IWorkbook book;

            //read content
            using (var stream = new System.IO.MemoryStream(context.content))
            {
                // useXml selects the XSSF reader for the XML-based .xlsx format; otherwise HSSF
                // reads the binary .xls format.
                if (!context.useXml) book = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);
                else book = new NPOI.XSSF.UserModel.XSSFWorkbook(stream);
            }

            logger.AppendLine("Content is ok. $ sheets found", book.NumberOfSheets);

            var dataStructure = new BGSyncDataStructure();

            //process sheets
            for (var j = 0; j < book.NumberOfSheets; j++)
            {
                var sheet = book.GetSheetAt(j);
                if (sheet == null) continue;
                logger.AppendLine("Processing $ sheet", sheet.SheetName);

                // The meta is added before the header is read, so a sheet with no rows or no
                // header row still appears in the result, with zero fields.
                var meta = new BGSyncDataStructure.BGSyncMetaData(dataStructure, sheet.SheetName);
                dataStructure.metas.Add(meta);

                if (sheet.PhysicalNumberOfRows != 0)
                {
                    //1st row is always a header
                    var row = sheet.GetRow(0);
                    if (row != null)
                    {
                        ForEachCell(row, (column, cell) =>
                        {
                            if (cell.CellType != NPOI.SS.UserModel.CellType.String)
                            {
                                logger.AppendWarning("Column $ skipped: header cell is not a string", column);
                                return;
                            }

                            var name = cell.StringCellValue;
                            if (string.IsNullOrEmpty(name))
                            {
                                logger.AppendWarning("Column $ skipped: empty header value", column);
                                return;
                            }

                            // The id column is only remembered by index and is not added as a
                            // field, so it gets no type.
                            if ("_id".Equals(name))
                            {
                                meta.idColumn = column;
                                logger.AppendLine("Column $ is ID column.", column);
                                return;
                            }

                            var field = new BGSyncDataStructure.BGSyncFieldData(meta, name);
                            meta.fields.Add(field);

                            if ("name".Equals(name))
                            {
                                field.fieldType = typeof(BGFieldEntityName);
                                return;
                            }

                            field.fieldType = AssignFieldType(field, sheet, column);
                        });
                    }
                }

                logger.AppendLine("$ sheet is processed ok. Found $ fields", sheet.SheetName, meta.fields.Count);
            }

            return dataStructure;
        }

        /// <summary>
        /// Every non-null value narrows three flags, and each flag is re-tested only while still
        /// true, so one failing value turns it off for good. Precedence is bool, int, float, then
        /// string: values 0,1,1 give bool; 0,2 give int because 2 fails the bool test; a value like
        /// abc clears all three.
        /// </summary>
        private System.Type AssignFieldType(BGSyncDataStructure.BGSyncFieldData field, NPOI.SS.UserModel.ISheet sheet, int column)
        {
            /*
             *  bool : 0 or 1
             *  int: number
             *  float: number
                string
            */
            var boolValid = true;
            var intValid = true;
            var floatValid = true;

            var rows = 0;

            try
            {
                ForEachRowNoHeader(sheet, row =>
                {
                    ReadNotNull(row, column, s =>
                    {
                        // rows counts values actually read, telling an empty column apart from one
                        // whose values failed.
                        rows++;
                        //check if bool
                        if (boolValid)
                        {
                            boolValid = s == "0" || s == "1";
                        }

                        //check if int
                        if (intValid)
                        {
                            intValid = int.TryParse(s, System.Globalization.NumberStyles.Any,
                                System.Globalization.CultureInfo.InvariantCulture, out _);
                        }

                        //check if float
                        if (floatValid)
                        {
                            floatValid = float.TryParse(s, System.Globalization.NumberStyles.Any,
                                System.Globalization.CultureInfo.InvariantCulture, out _);
                        }


                        //nothing left
                        if (boolValid || intValid || floatValid) return;

                        // Once no candidate is left, later rows cannot change the outcome, so this
                        // exception leaves both callbacks at once and is swallowed just below.
                        throw new ExitException();
                    });
                });
            }
            catch (ExitException)
            {
            }

            //all columns are empty
            if (rows == 0) return typeof(BGFieldString);

            // An early exit leaves rows above zero and all flags false, so that path falls through
            // to string.
            if (boolValid) return typeof(BGFieldBool);
            if (intValid) return typeof(BGFieldInt);
            if (floatValid) return typeof(BGFieldFloat);

            return typeof(BGFieldString);
        }

        /// <summary>
        /// Private marker type, so the catch above handles only the scan's own early exit and lets
        /// any other failure propagate.
        /// </summary>
        private class ExitException : System.Exception
        {
        }
    }
}
