/*
 * Checks the Filter extensions on in-memory queryables: antivirus entries are narrowed by an
 * AntivirusFilter that holds several sub-filters, and notification details by a NotificationFilter
 * together with an owner id passed on its own. Each test builds filters and runs them through a
 * local Ids helper, which keeps the rows that pass and turns them into sorted ids. It then
 * compares those ids with the ones expected from fixed sample lists. The sample lists are static
 * and shared by every test in their class, so no test may change them.
 */
namespace Store.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;
    using LANDETRO.SEP.Store.Base.Utility;
    using Xunit;
    using AvDescriptionFilter = LANDETRO.SEP.Store.Base.Data.Antivirus.Filters.DescriptionFilter;
    using NotificationDescriptionFilter = LANDETRO.SEP.Core.NotificationServices.Base.DescriptionFilter;

    /// <summary>
    /// The filter rules of the antivirus entries and of the notifications, on queries in memory.
    /// </summary>
    public class AntivirusFilterTests
    {
        /// <summary>
        /// Entries 1 and 2 differ only in the case of the description's first letter and in the
        /// virus name, while entry 3 shares no text with them. The dates fall on the 1st, 5th and
        /// 10th of January, at midnight, for the bound tests.
        /// </summary>
        private static readonly List<AntivirusEntry> Entries = new List<AntivirusEntry>
        {
            new AntivirusEntry { Id = 1, HostName = "pc-1", Description = "Trojan found in mail", VirusName = "Win.Trojan.A", DateFound = new DateTime(2020, 1, 1) },
            new AntivirusEntry { Id = 2, HostName = "pc-2", Description = "trojan found in mail", VirusName = "Win.Worm.B", DateFound = new DateTime(2020, 1, 5) },
            new AntivirusEntry { Id = 3, HostName = "pc-3", Description = "Adware", VirusName = "Adware.C", DateFound = new DateTime(2020, 1, 10) },
        };

        /// <summary>
        /// Sorting the ids keeps the assertions independent of the order Filter returns. The filter
        /// is passed as given, so the null case below goes straight to the extension.
        /// </summary>
        private static List<int> Ids(AntivirusFilter filter)
        {
            return Entries.AsQueryable().Filter(filter).Select(e => e.Id).OrderBy(i => i).ToList();
        }

        [Fact]
        public void NoFilterOrEmptyFilterReturnsEverything()
        {
            // Both a null filter and one with no sub-filters must leave all three entries.
            Assert.Equal(new[] { 1, 2, 3 }, Ids(null));
            Assert.Equal(new[] { 1, 2, 3 }, Ids(new AntivirusFilter()));
        }

        [Fact]
        public void FiltersCombineWithAnd()
        {
            // The host filter is a collection of names: an entry passes when its host is one of
            // them, so this keeps entries 1 and 3.
            var hosts = new HostNameFilter();
            hosts.AddRange(new[] { "pc-1", "pc-3" });
            // The lower-case 'trojan' still matches entry 1's 'Win.Trojan.A', so the virus-name
            // search ignores case and matches part of the name. Entry 3 ('Adware.C') then drops
            // out, which shows the two sub-filters are joined with AND.
            var virus = new VirusNameFilter { SearchText = "trojan" };

            Assert.Equal(new[] { 1, 3 }, Ids(new AntivirusFilter { hosts }));
            Assert.Equal(new[] { 1 }, Ids(new AntivirusFilter { hosts, virus }));
        }

        [Fact]
        public void DescriptionMatchesWholeTextUnlessWildcardIsSet()
        {
            // Both forms ignore case: the exact match takes the whole text, the wildcard any part of it.
            var exact = new AvDescriptionFilter { SearchText = "TROJAN FOUND IN MAIL" };
            var partOnly = new AvDescriptionFilter { SearchText = "found" };
            // Entry 3's description 'Adware' holds no 'found', so even the wildcard form returns
            // only entries 1 and 2.
            var wildcard = new AvDescriptionFilter { SearchText = "found", UseWildcardMatching = true };

            Assert.Equal(new[] { 1, 2 }, Ids(new AntivirusFilter { exact }));
            Assert.Empty(Ids(new AntivirusFilter { partOnly }));
            Assert.Equal(new[] { 1, 2 }, Ids(new AntivirusFilter { wildcard }));
        }

        [Fact]
        public void DateFoundBoundsAreInclusiveAndMayBeOpen()
        {
            // A FromDate of 5 January keeps the entries of the 5th and the 10th, so the lower
            // bound includes its own day. The unset ToDate leaves the range open above.
            Assert.Equal(new[] { 2, 3 }, Ids(new AntivirusFilter { new DateFoundFilter { FromDate = new DateTime(2020, 1, 5) } }));
            // A ToDate alone keeps the 1st and the 5th, with the lower end open.
            Assert.Equal(new[] { 1, 2 }, Ids(new AntivirusFilter { new DateFoundFilter { ToDate = new DateTime(2020, 1, 5) } }));
            // Equal bounds keep just the entry dated that midnight, so both ends are inclusive at
            // the same time.
            Assert.Equal(new[] { 2 }, Ids(new AntivirusFilter { new DateFoundFilter { FromDate = new DateTime(2020, 1, 5), ToDate = new DateTime(2020, 1, 5) } }));
        }
    }

    /// <summary>
    /// Every query runs for one fixed owner, which Filter takes as an argument separate from the
    /// filter.
    /// </summary>
    public class NotificationFilterTests
    {
        private const string Owner = "OWNER-1";

        private static readonly List<NotificationDetails> Details = Build();

        /// <summary>
        /// Details 1 and 4 share the patch warning but have different owners, and 2 and 3 share the
        /// antivirus alert, with 2 read and 3 deleted. This lets criteria on the notification be
        /// told apart from criteria on the detail, and detail 4 never belongs to the queried owner.
        /// </summary>
        private static List<NotificationDetails> Build()
        {
            var patch = new Notification { Source = NotificationSource.PatchManagement, Category = NotificationCategory.Warning, Date = new DateTime(2020, 2, 1), DeviceName = "pc-1" };
            var av = new Notification { Source = NotificationSource.AntiVirus, Category = NotificationCategory.Critical, Date = new DateTime(2020, 3, 1), DeviceName = "pc-2" };
            return new List<NotificationDetails>
            {
                new NotificationDetails { Id = 1, OwnerGuid = "owner-1", Notification = patch, Text = "Patch KB1 is missing" },
                new NotificationDetails { Id = 2, OwnerGuid = "owner-1", Notification = av, Text = "Virus found", IsRead = true },
                new NotificationDetails { Id = 3, OwnerGuid = "owner-1", Notification = av, Text = "Virus removed", IsDeleted = true },
                new NotificationDetails { Id = 4, OwnerGuid = "owner-2", Notification = patch, Text = "Patch KB1 is missing" },
            };
        }

        /// <summary>
        /// Ids works as the antivirus helper does: sorted ids of the details that pass, here always
        /// for Owner.
        /// </summary>
        private static List<int> Ids(NotificationFilter filter)
        {
            return Details.AsQueryable().Filter(filter, Owner).Select(d => d.Id).OrderBy(i => i).ToList();
        }

        [Fact]
        public void WithoutFilterOnlyTheOwnersUndeletedNotificationsAreReturned()
        {
            // The owner is matched ignoring case.
            Assert.Equal(new[] { 1, 2 }, Ids(null));
            // An empty NotificationFilter behaves like null: detail 3 is hidden because it is
            // deleted, and detail 4 because of its owner.
            Assert.Equal(new[] { 1, 2 }, Ids(new NotificationFilter()));
        }

        [Fact]
        public void DeletedStatusFilterReplacesTheDefaultHidingOfDeleted()
        {
            // Asking for deleted details returns only detail 3, so once a deleted-status criterion
            // is set, the undeleted details 1 and 2 are dropped rather than joined with it.
            Assert.Equal(new[] { 3 }, Ids(new NotificationFilter { DeletedStatusFilter = new DeletedStatusFilter { Status = NotificationDeletedStatus.Deleted } }));
            // Another criterion keeps the default: deleted stay hidden.
            Assert.Equal(new[] { 2 }, Ids(new NotificationFilter { ReadStatusFilter = new ReadStatusFilter { Status = NotificationReadStatus.Read } }));
        }

        [Fact]
        public void CriteriaOnTheNotificationCombineWithAnd()
        {
            // The source filter is a collection as well. AntiVirus keeps details 2 and 3 and drops
            // the patch ones.
            var sources = new SourceFilter();
            sources.Add(NotificationSource.AntiVirus);
            var filter = new NotificationFilter
            {
                SourceFilter = sources,
                DateFilter = new DateFilter { FromDate = new DateTime(2020, 3, 1) },
                DescriptionFilter = new NotificationDescriptionFilter { SearchText = "VIRUS" },
                ReadStatusFilter = new ReadStatusFilter { Status = NotificationReadStatus.Unread },
            };
            // The date from 1 March and the text 'VIRUS' still keep 2 and 3. Detail 3 is deleted
            // and detail 2 is read, so asking for unread leaves nothing.
            Assert.Empty(Ids(filter));

            // Switching the same filter to Read lets detail 2 through, which shows the empty
            // result came from the read status alone.
            filter.ReadStatusFilter.Status = NotificationReadStatus.Read;
            Assert.Equal(new[] { 2 }, Ids(filter));

            // The antivirus notification is dated 1 March, so a lower bound of 2 March leaves
            // nothing again. The one filter object is changed in place, so each change adds to the
            // previous ones.
            filter.DateFilter.FromDate = new DateTime(2020, 3, 2);
            Assert.Empty(Ids(filter));
        }
    }
}
