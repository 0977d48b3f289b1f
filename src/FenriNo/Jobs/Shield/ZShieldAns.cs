/*
 * Job answer carrying a success flag and a shield end time; when no end time is given it is
 * DateTime's default value, DateTime.MinValue.
 */
using System;
using JalriNor;

namespace FenriNo.Jobs.Shield
{
    public class ZShieldAns : ZAnsSimple
    {
        private bool _isSuccessful;

        public ZShieldAns(bool isSuccessful, DateTime endTime = new DateTime())
            : base(isSuccessful)
        {
            _isSuccessful = isSuccessful;
            this.endTime = endTime;
        }

        public override bool isSuccessful
        {
            get { return _isSuccessful; }
        }

        public DateTime endTime { get; private set; }
    }
}
