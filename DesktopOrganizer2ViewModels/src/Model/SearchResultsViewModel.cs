/*
 * Drives a search screen over an index of local Windows files. TestForIndex checks whether the
 * application repository holds any data, and ApplicationExplorePc starts indexing. DoSearch
 * queries the search repository, drops results whose file no longer exists, and regroups the rest
 * by directory. The flat list and the grouped list live in private fields, are exposed as
 * read-only wrappers, and are announced by name after each search. In design mode the view model
 * fills itself with two sample files built through a substitute for native file operations.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Fake;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using GalaSoft.MvvmLight;
using log4net;
using NSubstitute;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class SearchResultsViewModel : DesktopOrganizerViewModelBase
    {

        private static readonly ILog logger = LogManager.GetLogger(typeof(SearchResultsViewModel).FullName);

        private readonly WindowsFilesystemFactory _factory;
        private readonly IRepository<DataModels.Abstract.Entity> _applicationRepository;
        private readonly ICustomApplicationRepository<WindowsFile> _searchRepository;
        private readonly IExplorePc _explorePc;

        public SearchResultsViewModel()
        {
           _foundFiles = new List<WindowsFile>();

            // In the design-time branch _searchRepository and _explorePc stay null, so only the
            // preview data is usable.
            if (ViewModelBase.IsInDesignModeStatic)
            {
                _factory = new WindowsFilesystemFactory(Substitute.For<INativeFileOperations>());
                _foundFiles.Add(_factory.Produce("c:\\swapfile.sys") as WindowsFile);
                _foundFiles.Add(_factory.Produce(@"c:\windows\explorer.exe") as WindowsFile);
                _applicationRepository = new FakeFileResultRepository();
                var foundFilesByDirectoryName = DirectoryProcessFoundFiles();
                _foundFilesByDirectoryName = foundFilesByDirectoryName.OrderBy(x => x.DirectoryName).ToList();
            }
            else
            {
                _searchRepository = Ioc.resolver.GetInstance<ICustomApplicationRepository<WindowsFile>>();
                _applicationRepository = Ioc.resolver.GetInstance<IRepository<DataModels.Abstract.Entity>>();
                _factory = Ioc.resolver.GetInstance<WindowsFilesystemFactory>();
                _searchQuery = string.Empty;
                _explorePc = Ioc.resolver.GetInstance<IExplorePc>();
                _foundFilesByDirectoryName = new List<SearchResultByDirectoryDto>();

            }
            
        }
        /// <summary>
        /// Starts true, so IndexIsBuild reports a built index until TestForIndex has read the
        /// repository.
        /// </summary>
        private bool _indexIsBuild = true;

        public async Task TestForIndex()
        {
            await Task.Run(() =>
            {
                // HasValues runs on a thread-pool thread, and the change is also raised from that
                // thread.
                _indexIsBuild = _applicationRepository.HasValues();
                RaisePropertyChanged("IndexIsBuild");
            });
        }

        public bool IndexIsBuild => _indexIsBuild;
        private bool _searchYieldedNoResults;
        public bool SearchYieldedNoResults => _searchYieldedNoResults;

        private IList<SearchResultByDirectoryDto> _foundFilesByDirectoryName;

        /// <summary>
        /// Reflects files left after the existence filter, not raw query hits.
        /// </summary>
        public bool HasResults => _foundFiles.Any();

        private string _searchQuery;
        public string SearchQuery
        {
            get
            {
                return _searchQuery;
            }
            set
            {
                _searchQuery = value;
                RaisePropertyChanged("SearchQuery");
            }
        }


        public async Task ApplicationExplorePc()
        {
            // Set to true before indexing starts, so the view leaves the no-index state while
            // IndexFilesOnPc is still running.
            _indexIsBuild = true;
            RaisePropertyChanged("IndexIsBuild");
            await _explorePc.IndexFilesOnPc();
        }

        private IList<WindowsFile> _foundFiles;

        public async Task DoSearch()
        {
            
            // Searches with whatever SearchQuery currently holds, including an empty string.
            var searchQueryResult = await _searchRepository.SearchQuery(_searchQuery);
            // Each hit is checked on disk with File.Exists. For example, five hits of which two
            // files were deleted leave three files, and HasResults becomes true.
            _foundFiles = searchQueryResult.Where(x => File.Exists(x.FullPath)).ToList();

            // True only after a search that kept no files; before the first search it stays false.
            _searchYieldedNoResults = !_foundFiles.Any();

            RaisePropertyChanged("FoundFiles");
            RaisePropertyChanged("HasResults");
            RaisePropertyChanged("SearchYieldedNoResults");

            // Grouping runs after the flat-list notifications, so FoundFilesByDirectoryName is
            // announced last.
            var foundFilesByDirectoryName = DirectoryProcessFoundFiles();
            _foundFilesByDirectoryName = foundFilesByDirectoryName.OrderBy(x => x.DirectoryName).ToList();
            RaisePropertyChanged("FoundFilesByDirectoryName");
        }

        /// <summary>
        /// Groups found files by their Directory, keeping only the full paths, then rebuilds each
        /// file through the factory and sorts each group by name. For example, c:\a\y.txt,
        /// c:\b\z.txt and c:\a\x.txt give two groups: c:\a with x.txt and y.txt, and c:\b with
        /// z.txt. FileNames stays a deferred sequence, so the factory runs again each time it is
        /// enumerated.
        /// </summary>
        private IEnumerable<SearchResultByDirectoryDto> DirectoryProcessFoundFiles()
        {
            return
                _foundFiles
                    .GroupBy(r => r.Directory, r => r.FullPath)
                    .Select(d =>
                        new SearchResultByDirectoryDto()
                        {
                            DirectoryName = d.Key,
                            FileNames = d.Select(x => _factory.Produce<WindowsFile>(x) as WindowsFile).OrderBy(x => x.Name)
                        });
        }



        /// <summary>
        /// Each read wraps the current list in a new read-only collection; the groups were already
        /// sorted by directory name when the list was built.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<SearchResultByDirectoryDto> FoundFilesByDirectoryName => new System.Collections.ObjectModel.ReadOnlyCollection<SearchResultByDirectoryDto>(_foundFilesByDirectoryName);

        public System.Collections.ObjectModel.ReadOnlyCollection<WindowsFile> FoundFiles => new System.Collections.ObjectModel.ReadOnlyCollection<WindowsFile>(_foundFiles);

    }
}
