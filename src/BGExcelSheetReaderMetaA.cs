/*
 * Provides the shared steps for reading the header-driven meta and field sheets. Read finds a
 * sheet by name and maps each acceptable header cell's text to its column in the static
 * Name2Column dictionary. It then checks that every expected key appeared and passes each data row
 * to the caller. Get, GetBool, GetIndex and GetId all read cells through that same dictionary, so
 * they only work inside Read's callbacks. Because the dictionary is static and shared, two reads
 * must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BansheeGz.BGDatabase;
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
	public abstract class BGExcelSheetReaderMetaA : BGExcelSheetReaderA
	{
		/// <summary>
		/// Cleared before each header pass and again after a successful read; after a failed read
		/// it keeps the partial mapping until the next Read.
		/// </summary>
		private static readonly Dictionary<string, int> Name2Column = new Dictionary<string, int>();

		/// <summary>
		/// Every early return inside the subsection leaves success false. The sheet info is created
		/// before the row-count check, so the caller's info gets it even when the sheet is empty or
		/// its headers are invalid.
		/// </summary>
		protected static bool Read<T>(IWorkbook book, BGLogger logger, string sheetName, string[] keys, Func<ISheet, T> sheetInfoProvider, Action<T> headersProcessedAction, Action<IRow> forEachRowAction) where T : BGSheetInfoA
		{
			var success = false;
			logger.SubSection (()=>
			{
				var sheet = book.GetSheet(sheetName);
				if (logger.AppendWarning(sheet==null,"Unable to read repo: Sheet [$] is not found.",sheetName)) return;
				var sheetInfo = sheetInfoProvider(sheet);
				logger.AppendLine("Sheet $ was found. Trying to read header row..", sheetName);

				if (logger.AppendWarning(sheet.PhysicalNumberOfRows == 0, "Unable to read repo: Sheet [$] have no rows.",sheetName)) return;

				Name2Column.Clear();
                // read headers
                ForEachCell(sheet.GetRow(0), (i, cell) =>
				{
					// A bad header cell is only warned about and left out of the map; if that
					// leaves an expected key missing, Validate rejects the sheet later.
					if (logger.AppendWarning(cell.CellType != CellType.String, "[$]->[error:not a string],", i)) return;

					var name = ReadAsString(cell);
					if (logger.AppendWarning(string.IsNullOrEmpty(name), "[$]->[error:empty string],", i)) return;

					// Header names are matched to the keys exactly, with case-sensitive
					// string.Equals.
					if (logger.AppendWarning(!keys.Any(key => name.Equals(key)), "[$]->[error:unknown header $],", i, name)) return;

					if (logger.AppendWarning(Name2Column.ContainsKey(name), "[$]->[error:duplicate header $],", i, name)) return;

					Name2Column[name] = i;
				});

				logger.AppendLine("Header row was processed. Validating..");
				// This callback runs before validation, so its index lookups must tolerate absent
				// headers, and GetIndex returns -1 for those.
				headersProcessedAction(sheetInfo);
				if (logger.AppendWarning(!Validate(logger, keys), "Header row is $.", "invalid")) return;

				logger.AppendLine("Header row is valid. Reading data..");
				var rows = ForEachRowNoHeader(sheet, forEachRowAction);
				logger.AppendLine("$ data rows was processed. Processing finished.", rows);
				Name2Column.Clear();
				success=true;
			}, "Reading ($) meta sheet",sheetName);
			return success;
		}

		private static bool Validate(BGLogger logger, string[] headers)
		{
			// The map only ever holds distinct known keys, so equal counts mean every key is
			// present. For example, with keys _id, _name, _type and only _id and _name mapped, 2
			// is not 3, so each key is checked and _type is reported.
			if (Name2Column.Count == headers.Length) return true;

			foreach (var header in headers)
			{
				Validate(logger, header);
			}
			return false;
		}

		private static void Validate(BGLogger logger, string header)
		{
			logger.AppendWarning(!Name2Column.ContainsKey(header), "Unable to read repo: No ($) cell in headers row.",header );
		}

		protected static string Get(IRow row, string key)
		{
			// Get, GetBool and GetId index Name2Column directly, so a key absent from the header
			// throws KeyNotFoundException; after validation every expected key is present.
			return ReadAsString(row.GetCell(Name2Column[key]));
		}
		protected static bool GetBool(IRow row, string key)
		{
			return "1".Equals(ReadAsString(row.GetCell( Name2Column[key])));
		}
		protected static int GetIndex(string key)
		{
			return !Name2Column.ContainsKey(key) ? -1 : Name2Column[key];
		}

		public static bool GetId(IRow row, string key, out BGId id, Action<string> error)
		{
			// id stays BGId.Empty on both failure paths, and error is called once before false is
			// returned.
			id = BGId.Empty;
			var s = ReadAsString(row.GetCell(Name2Column[key]));
			if (string.IsNullOrEmpty(s))
			{
				error("empty id");
				return false;
			}
			try
			{
				// Any exception from the BGId constructor counts as an invalid id and is reported
				// with the raw cell text.
				id=new BGId(s);
			}
			catch (Exception)
			{
				error("invalid id ("+s+")");
				return false;
			}
			return true;
		}
	}

}
