/*
 * A shared generator whose SetSerialNo changes nothing, so BillNo stays as it was.
 */
using Saas.Entities;

namespace Saas.SerialNo
{
    public class NullBillNoGenerate : IBillNoGenerate
    {
        public static NullBillNoGenerate Instance { get; } = new();

        public void SetSerialNo(IMayAutoBillNo entity)
        {
        }
    }
}
