using System.Threading.Tasks;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.ViewModels.Model;

namespace DesktopOrganizer2.Controls
{
    /// <summary>
    /// Interaction logic for SearchResults.xaml: the files found by the search, listed by folder.
    /// </summary>
    public partial class SearchResults : ControlBase
    {
        public SearchResults()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the search for the query the search view handed to the model.
        /// </summary>
        public Task DoSearch()
        {
            return (DataContext as SearchResultsViewModel).DoSearch();
        }
    }
}
