/*
 * Strategies that map one sheet row to a BGId: read it from the id column, give none at all, or
 * take the id of the entity at the same position in an existing meta. All share the logger held by
 * the abstract base and are called through ResolveId.
 */
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
    #region main resolver

    public abstract class BGExcelIdResolverA
    {
        protected readonly BGLogger logger;

        protected BGExcelIdResolverA(BGLogger logger)
        {
            this.logger = logger;
        }

        public abstract BGId ResolveId(BGExcelSheetReaderEntity reader, BGEntitySheetInfo info, IRow row);
    }

    #endregion

    #region id resolvers

    public class BGExcelIdResolverId : BGExcelIdResolverA
    {
        public BGExcelIdResolverId(BGLogger logger) : base(logger)
        {
        }

        public override BGId ResolveId(BGExcelSheetReaderEntity reader, BGEntitySheetInfo info, IRow row)
        {
            var result = BGId.Empty;
            // Stays Empty when there is no id column (negative index) or ReadNotNull never calls
            // back for that cell.
            if (info.IndexId >= 0) reader.ReadNotNull(row, info.IndexId, s => { result = new BGId(s); });

            return result;
        }
    }

    public class BGExcelIdResolverNoId : BGExcelIdResolverA
    {
        public BGExcelIdResolverNoId(BGLogger logger) : base(logger)
        {
        }

        public override BGId ResolveId(BGExcelSheetReaderEntity reader, BGEntitySheetInfo info, IRow row)
        {
            return BGId.Empty;
        }
    }

    public class BGExcelIdResolverIndex : BGExcelIdResolverA
    {
        private readonly BGMetaEntity mainMeta;

        public BGExcelIdResolverIndex(BGLogger logger, BGMetaEntity mainMeta) : base(logger)
        {
            this.mainMeta = mainMeta;
        }

        public override BGId ResolveId(BGExcelSheetReaderEntity reader, BGEntitySheetInfo info, IRow row)
        {
            if (mainMeta == null) return BGId.Empty;

            // Row 0 is the header, so data row 1 maps to entity 0.
            var entityIndex = row.RowNum - 1;

            // Rows past the meta's entity count get a fresh id rather than reusing one.
            if (entityIndex < 0 || entityIndex >= mainMeta.CountEntities) return BGId.NewId;

            return mainMeta.GetEntity(entityIndex).Id;
        }
    }

    #endregion
}
