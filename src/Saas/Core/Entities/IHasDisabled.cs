/*
 * A disabled flag; the sample expects the HasDisabled data filter to hide flagged rows.
 */
namespace Saas.Entities
{
    public interface IHasDisabled
    {
        bool IsDisabled { get; set; }
    }
}
