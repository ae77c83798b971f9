/*
 * Writes a bill number into an entity that can take one automatically.
 */
using Saas.Entities;

namespace Saas.SerialNo
{
    public interface IBillNoGenerate
    {
        void SetSerialNo(IMayAutoBillNo entity);
    }
}
