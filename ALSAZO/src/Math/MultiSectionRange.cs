/*
 * Keeps a set of numeric intervals as a list of Range objects and merges each newly added interval
 * with the ones it overlaps, so overlapping input collapses into one section. All adding goes
 * through the start/stop overload of AddRange. Includes and GetBoundaries only read the list. The
 * Ranges property hands out the live list itself, so edits made through it bypass the merging.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALSAZO.Math
{
    public class MultiSectionRange
    {
        /// <summary>
        /// New sections are inserted before the first section that starts after them, so the list
        /// stays ordered by Start as long as it was ordered before.
        /// </summary>
        private readonly List<Range> _ranges = new List<Range>();

        public MultiSectionRange() { }

        public MultiSectionRange(Range cRange)
        {
            _ranges.Add(cRange);
        }

        public MultiSectionRange(double dStart, double dStop)
        {
            _ranges.Add(new Range(dStart, dStop));
        }

        public List<Range> Ranges { get { return _ranges; } }

        public void AddRange(Range cRangeToAdd)
        {
            AddRange(cRangeToAdd.Start, cRangeToAdd.Stop);
        }

        public void AddRange(MultiSectionRange cRangeToAdd)
        {
            for (int i = 0; i < cRangeToAdd._ranges.Count; i++)
            {
                double dStart = cRangeToAdd._ranges[i].Start;
                double dStop = cRangeToAdd._ranges[i].Stop;
                AddRange(dStart, dStop);
            }
        }

        public void AddRange(double dStart, double dStop)
        {
            // First drop every section lying wholly inside the new interval, walking backwards so
            // each removal leaves the indices still to be visited unchanged.
            for (int j = _ranges.Count - 1; j >= 0; j--)
            {
                bool bIncluded = _ranges[j].IsIncluded(dStart, dStop);

                if (bIncluded)
                {
                    _ranges.RemoveAt(j);
                    if (j < _ranges.Count - 1)
                        j++;
                }
            }

            int iFirstIncluded = -1;
            int iLastIncluded = -1;
            // A section holding dStart is stretched to dStop, and a later section holding dStop is
            // pulled back to dStart; the scan stops at that second section.
            for (int i = 0; i < _ranges.Count; i++)
            {
                if (_ranges[i].Includes(dStart))
                {
                    _ranges[i].Stop = System.Math.Max(_ranges[i].Stop, dStop);
                    iFirstIncluded = i;
                }
                else if (_ranges[i].Includes(dStop))
                {
                    _ranges[i].Start = dStart;
                    iLastIncluded = i;
                    break;
                }
            }

            // Example: sections [1,5] and [20,22] plus 2..21 give [1,21] and [2,22], and this step
            // joins them into [1,22].
            if (iFirstIncluded >= 0 && iLastIncluded >= 0)
            {  // We merges 2 Ranges
                _ranges[iFirstIncluded].Stop = _ranges[iLastIncluded].Stop;
                _ranges.RemoveAt(iLastIncluded);
            }

            // Neither end fell inside an existing section, so the interval stands alone and goes
            // before the first section starting after dStop, or at the end.
            if (iFirstIncluded < 0 && iLastIncluded < 0)
            {  // need to add new Range
                int iInsertIndex = _ranges.Count;
                for (int i = 0; i < _ranges.Count; i++)
                {
                    if (_ranges[i].Start > dStop)
                    {
                        iInsertIndex = i;
                        break;
                    }
                }
                _ranges.Insert(iInsertIndex, new Range(dStart, dStop));
            }
        }

        /// <summary>
        /// Endpoints count as inside, as in Range.Includes.
        /// </summary>
        public bool Includes(double dValue)
        {
            for (int i = 0; i < _ranges.Count; i++)
            {
                if (_ranges[i].Includes(dValue))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false with both outputs zero when empty; otherwise gives the smallest Start and
        /// the largest Stop, found by scanning every section rather than by relying on their order.
        /// </summary>
        public bool GetBoundaries(out double dFirstStart, out double dLastStop)
        {
            if (_ranges.Count == 0)
            {
                dFirstStart = 0;
                dLastStop = 0;
                return false;
            }
            double dMinVal = _ranges[0].Start;
            double dMaxVal = _ranges[0].Stop;
            for (int i = 1; i < _ranges.Count; i++)
            {
                if (_ranges[i].Start < dMinVal) dMinVal = _ranges[i].Start;
                if (_ranges[i].Stop > dMaxVal) dMaxVal = _ranges[i].Stop;
            }
            dFirstStart = dMinVal;
            dLastStop = dMaxVal;
            return true;
        }

        public void DebugPrint()
        {
            for (int i = 0; i < _ranges.Count; i++)
            {
            }
        }

        /// <summary>
        /// cTest2 is the same object as cTest, so all five additions change one instance; the final
        /// 2..21 removes [10,15] and [16,17] and merges the rest into [1,22].
        /// </summary>
        public static void TestClass()
        {
            MultiSectionRange cTest = new MultiSectionRange(1, 5);
            MultiSectionRange cTest2 = cTest;
            cTest2.AddRange(16, 17);
            cTest.AddRange(10, 15);
            cTest.AddRange(20, 22);
            cTest.DebugPrint();
            cTest.AddRange(2, 21);
            cTest.DebugPrint();
        }
    }
}
