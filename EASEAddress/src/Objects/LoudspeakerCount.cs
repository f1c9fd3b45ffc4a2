using System.Collections.Generic;
using System.Linq;

namespace EASE.Address.Objects
{
    /// <summary>How many (c) loudspeakers of a type (d) there are.</summary>
    public class LoudspeakerCount
    {
        public int c;
        public string d;

        /// <summary>The counts of the loudspeakers by type, in the order the types first appear.</summary>
        public static List<LoudspeakerCount> Of(IEnumerable<Loudspeaker> loudspeakers)
        {
            return loudspeakers.GroupBy(l => l.w.ToString()).Select(g => new LoudspeakerCount { c = g.Count(), d = g.Key }).ToList();
        }
    }
}
