/*
 * Resolves a row's id through a field value: the id column's text is converted to T by the
 * subclass, then the field's GetEntityByValue finds the matching entity, whose id is returned.
 */
namespace BansheeGz.BGDatabase.Editor
{
    public abstract class BGExcelIdResolverFieldA<T> : BGExcelIdResolverA, BGExcelIdFieldResolverI
    {
        protected readonly BGField field;

        public BGField Field => field;

        protected BGExcelIdResolverFieldA(BGLogger logger, BGField field) : base(logger)
        {
            this.field = field;
        }

        public override BGId ResolveId(BGExcelSheetReaderEntity reader, BGEntitySheetInfo info, NPOI.SS.UserModel.IRow row)
        {
            var entityId = BGId.Empty;
            if (info.IndexId >= 0)
                reader.ReadNotNull(row, info.IndexId, s =>
                {
                    T value;
                    try
                    {
                        value = Convert(s);
                    }
                    catch (System.Exception)
                    {
                        // Unconvertible text is logged against the field's owner and leaves the id
                        // Empty instead of stopping the import.
                        logger.AppendError(field.Owner, "Index assignment failure: can not parse $ as " + BGUtil.GetTypeName(field.FieldType), s);
                        return;
                    }

                    // The cast relies on field being a BGField<T>, which subclasses ensure through
                    // their typed constructor parameters.
                    var result = ((BGField<T>) field).GetEntityByValue(value);
                    if (result != null) entityId = result.Id;
                });

            return entityId;
        }

        protected abstract T Convert(string value);
    }
}
