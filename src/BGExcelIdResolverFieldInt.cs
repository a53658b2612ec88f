/*
 * Integer version of the field-based resolver: text is parsed with invariant culture, and a parse
 * exception is caught and logged by the base.
 */
using System.Globalization;

namespace BansheeGz.BGDatabase.Editor
{
    public class BGExcelIdResolverFieldInt : BGExcelIdResolverFieldA<int>
    {
        public BGExcelIdResolverFieldInt(BGLogger logger, BGFieldInt field) : base(logger, field)
        {
        }

        protected override int Convert(string value)
        {
	        return int.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
