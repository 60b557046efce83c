/*
 * Code-behind class for a resource dictionary, with an empty constructor.
 */
using System.Windows;

namespace DesktopOrganizer2
{
    public partial class OptionalExpander : ResourceDictionary
    {
        public OptionalExpander()
        {
        }
    }
}
