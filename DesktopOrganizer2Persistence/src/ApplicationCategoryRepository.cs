using System;
using System.Collections.Generic;
using System.Linq;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.Interfaces;
using SQLite;

namespace DesktopOrganizer2.Persistence
{
    /// <summary>
    /// The category tree. The root category (Guid.Empty) always exists, stored or not; each
    /// category is built with its sub categories and the applications whose Category is its id.
    /// </summary>
    public class ApplicationCategoryRepository : IRepository<ApplicationCategory>
    {
        public ApplicationCategory GetById(Guid id)
        {
            using (var db = Database.UserData())
            {
                var row = db.Find<ApplicationCategoryRow>(id);
                if (row == null && id != Guid.Empty) return null;
                return Build(db, id, row?.Name ?? string.Empty);
            }
        }

        /// <summary>
        /// The root category first, then every stored category.
        /// </summary>
        public IEnumerable<ApplicationCategory> List()
        {
            using (var db = Database.UserData())
            {
                var result = new List<ApplicationCategory> { Build(db, Guid.Empty, db.Find<ApplicationCategoryRow>(Guid.Empty)?.Name ?? string.Empty) };
                result.AddRange(db.Table<ApplicationCategoryRow>().Where(x => x.Id != Guid.Empty).ToList().Select(x => Build(db, x.Id, x.Name)));
                return result;
            }
        }

        /// <summary>
        /// Always true, since the root category always exists.
        /// </summary>
        public bool HasValues() => true;

        /// <summary>
        /// Stores the category under the root, and its sub categories under it.
        /// </summary>
        public void Add(ApplicationCategory entity)
        {
            using (var db = Database.UserData())
            {
                Insert(db, entity, Guid.Empty);
            }
        }

        /// <summary>
        /// Removes the category with its sub categories and their applications.
        /// </summary>
        public void Delete(ApplicationCategory entity)
        {
            using (var db = Database.UserData())
            {
                Remove(db, entity.Id);
            }
        }

        public void Edit(ApplicationCategory entity)
        {
            using (var db = Database.UserData())
            {
                var parent = db.Find<ApplicationCategoryRow>(entity.Id)?.Parent ?? Guid.Empty;
                db.InsertOrReplace(new ApplicationCategoryRow { Id = entity.Id, Name = entity.Name, Parent = parent });
            }
        }

        private static ApplicationCategory Build(SQLiteConnection db, Guid id, string name)
        {
            var subCategories = db.Table<ApplicationCategoryRow>().Where(x => x.Parent == id && x.Id != id).ToList()
                .Select(x => Build(db, x.Id, x.Name)).ToList();
            var applications = db.Table<ApplicationRow>().Where(x => x.Category == id).ToList()
                .Select(ApplicationRepository.ToApplication).ToList();
            return new ApplicationCategory(id, name, subCategories, applications);
        }

        private static void Insert(SQLiteConnection db, ApplicationCategory category, Guid parent)
        {
            db.InsertOrReplace(new ApplicationCategoryRow { Id = category.Id, Name = category.Name, Parent = parent });
            foreach (var subCategory in category.SubCategories)
            {
                Insert(db, subCategory, category.Id);
            }
        }

        private static void Remove(SQLiteConnection db, Guid id)
        {
            foreach (var child in db.Table<ApplicationCategoryRow>().Where(x => x.Parent == id && x.Id != id).ToList())
            {
                Remove(db, child.Id);
            }
            db.Table<ApplicationRow>().Delete(x => x.Category == id);
            db.Delete<ApplicationCategoryRow>(id);
        }
    }

    [Table("ApplicationCategory")]
    internal class ApplicationCategoryRow
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        public string Name { get; set; }

        [Indexed]
        public Guid Parent { get; set; }
    }
}
