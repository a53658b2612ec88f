/*
 * Builds a three-row "Items" table with a name, int, float and bool field plus one add-on, and
 * writes it to the workbook file named on the command line. It then reads that file back into an
 * empty database and infers a structure from the same bytes. The read-back passes the new database
 * as both targets, so its tables come from the structure sheets before their rows are filled.
 */
using System;
using System.IO;
using BansheeGz.BGDatabase;
using BansheeGz.BGDatabase.Editor;
using NPOI.SS.UserModel;

// Plays the caller's part: exports a small database to the given file, reads it back and infers its structure.
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.WriteLine("Usage: dotnet run --project example -- out.xlsx   (or out.xls)");
            return 1;
        }

        var path = args[0];
        // The check ignores case, so "OUT.XLSX" gives the XML format; any other ending, ".xls"
        // included, gives the older binary one.
        var useXml = path.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase);
        // Only the XML format gets an assets config, so images are exported and imported only for
        // .xlsx.
        var assetsConfig = useXml ? new BGSyncAssetsConfig() : null;
        var logger = new BGLogger(true);

        var repo = new BGRepo();
        var meta = new BGMetaEntity(repo, BGId.NewId, "Items");
        var name = new BGFieldEntityName(meta, BGId.NewId, "name");
        var price = new BGFieldInt(meta, BGId.NewId, "price");
        var weight = new BGFieldFloat(meta, BGId.NewId, "weight");
        var rare = new BGFieldBool(meta, BGId.NewId, "rare");
        // For i = 0, 1, 2 this gives Item0 (price 10, weight 0.5, not rare), Item1 (20, 1.5, not
        // rare) and Item2 (30, 2.5, rare).
        for (var i = 0; i < 3; i++)
        {
            var entity = meta.NewEntity(BGId.NewId);
            name[entity] = "Item" + i;
            price[entity] = 10 * (i + 1);
            weight[entity] = 0.5f + i;
            rare[entity] = i == 2;
        }

        repo.Addons.Add(BGAddon.Create(typeof(BGAddon).FullName, "example add-on config"));

        var writer = new BGExcelWriter(logger, repo, repo, repo, useXml, false, assetsConfig: assetsConfig);
        using (var stream = File.Create(path)) writer.Book.Write(stream);

        var imported = new BGRepo();
        IWorkbook book;
        using (var stream = File.OpenRead(path)) book = WorkbookFactory.Create(stream);
        new BGExcelReader(logger, imported, imported, book, assetsConfig: assetsConfig);

        var structure = new BGExcelDataStructureProviderDelegate().Extract(new BGExcelDataStructureProviderContext {content = File.ReadAllBytes(path), useXml = useXml, logger = logger});

        Console.WriteLine(logger);
        imported.ForEachMeta(table =>
        {
            Console.WriteLine("Imported table " + table.Name + ":");
            table.ForEachEntity(entity =>
            {
                var line = "  " + entity.Id;
                table.ForEachField(field => line += " " + field.Name + "=" + field.GetString(entity));
                Console.WriteLine(line);
            });
        });
        foreach (var table in structure.metas)
        {
            var line = "Inferred table " + table.name + " (id column " + table.idColumn + "):";
            foreach (var field in table.fields) line += " " + field.name + "=" + field.fieldType.Name;
            Console.WriteLine(line);
        }

        return 0;
    }
}
