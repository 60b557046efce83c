// Stand-in for Squirrel: the result of a check, the releases that would bring the program up to date.
using System.Collections.Generic;

namespace Squirrel
{
    public class UpdateInfo
    {
        internal UpdateInfo(List<ReleaseEntry> releasesToApply)
        {
            ReleasesToApply = releasesToApply;
        }

        public List<ReleaseEntry> ReleasesToApply { get; }
    }
}
