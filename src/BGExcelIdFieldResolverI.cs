/*
 * Declares a contract whose implementers expose one BGField through the read-only Field property.
 */
namespace BansheeGz.BGDatabase.Editor
{
    public interface BGExcelIdFieldResolverI
    {
        BGField Field { get; }
    }
}
