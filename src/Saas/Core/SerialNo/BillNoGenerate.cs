/*
 * Numbers bills as the Clock date in yyyyMMdd followed by a daily serial. The serial is kept in
 * memory per instance and restarts when the date changes, and the lock stops concurrent callers
 * from getting the same serial.
 */
using Abp.Dependency;
using Abp.Timing;
using Saas.Entities;
using System;

namespace Saas.SerialNo
{
    public class BillNoGenerate : IBillNoGenerate, ISingletonDependency
    {
        private readonly object _lock = new();
        private DateTime _day;
        private int _serial;

        public void SetSerialNo(IMayAutoBillNo entity)
        {
            lock (_lock)
            {
                var now = Clock.Now;
                if (now.Date != _day)
                {
                    _day = now.Date;
                    _serial = 0;
                }

                // The third bill on a day ends in 0003; past 9999 the serial simply grows wider.
                entity.BillNo = now.ToString("yyyyMMdd") + (++_serial).ToString("D4");
            }
        }
    }
}
