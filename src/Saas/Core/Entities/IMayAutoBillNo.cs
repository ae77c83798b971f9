/*
 * A bill number that IBillNoGenerate implementations write into.
 */
namespace Saas.Entities
{
    public interface IMayAutoBillNo
    {
        string BillNo { get; set; }
    }
}
