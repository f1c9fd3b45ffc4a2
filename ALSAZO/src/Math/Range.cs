/*
 * Holds one closed numeric interval with settable bounds and answers whether it contains a point
 * or lies within a larger interval.
 */
using System;

namespace ALSAZO.Math
{
    public class Range
    {
        private double _startValue;
        private double _stopValue;

        public Range() { }

        public Range(double dStart, double dStop)
        {
            _startValue = dStart;
            _stopValue = dStop;
        }

        public double Start { get { return _startValue; } set { _startValue = value; } }
        public double Stop { get { return _stopValue; } set { _stopValue = value; } }

        public bool IsIncluded(Range largerRange)
        {
            // Equal bounds count, so an interval is included in itself.
            return largerRange.Start <= _startValue && largerRange.Stop >= _stopValue;
        }

        public bool IsIncluded(double dStartLargerRange, double dStopLargerRange)
        {
            return dStartLargerRange <= _startValue && dStopLargerRange >= _stopValue;
        }

        /// <summary>
        /// Both bounds are inclusive; when Start is above Stop, no value matches.
        /// </summary>
        public bool Includes(double dValue)
        {
            return _startValue <= dValue && _stopValue >= dValue;
        }
    }
}
