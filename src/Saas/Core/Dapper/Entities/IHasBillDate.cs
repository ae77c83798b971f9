/*
 * A bill date property that code run at save time can read or set.
 */
using System;

namespace Saas.Dapper.Entities
{
    public interface IHasBillDate
    {
        DateTime BillDate { get; set; }
    }
}
