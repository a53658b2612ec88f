/*
 * String version of the field-based resolver; the cell text is used unchanged as the lookup value.
 */
namespace BansheeGz.BGDatabase.Editor
{
    public class BGExcelIdResolverFieldString : BGExcelIdResolverFieldA<string>
    {
        public BGExcelIdResolverFieldString(BGLogger logger, BGFieldString field) : base(logger, field)
        {
        }

        protected override string Convert(string value)
        {
            return value;
        }
    }
}
