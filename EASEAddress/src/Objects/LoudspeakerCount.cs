using System.Collections.Generic;
using System.Linq;

namespace EASE.Address.Objects
{
    /// <summary>How many loudspeakers of a type there are.</summary>
    public class LoudspeakerCount
    {
        public int Count;
        public string TypeName;

        /// <summary>The counts of the loudspeakers by type, in the order the types first appear.</summary>
        public static List<LoudspeakerCount> Of(IEnumerable<Loudspeaker> loudspeakers)
        {
            return loudspeakers.GroupBy(l => l.Type.ToString()).Select(g => new LoudspeakerCount { Count = g.Count(), TypeName = g.Key }).ToList();
        }
    }
}
