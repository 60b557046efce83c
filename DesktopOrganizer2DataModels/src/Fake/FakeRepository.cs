/*
 * Keeps entities in a plain list and matches them by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DataModels.Fake
{
    /// <summary>
    /// A repository kept in memory, for the designer, where no container and no database exist.
    /// </summary>
    public abstract class FakeRepository<T> : IRepository<T> where T : Entity
    {
        protected readonly List<T> Items = new List<T>();

        public T GetById(Guid id)
        {
            return Items.FirstOrDefault(x => x.Id == id);
        }

        public IEnumerable<T> List()
        {
            // ToList hands out a copy, so a caller can enumerate it while items are added.
            return Items.ToList();
        }

        public bool HasValues()
        {
            return Items.Any();
        }

        public void Add(T entity)
        {
            Items.Add(entity);
        }

        public void Delete(T entity)
        {
            // Removes every item that has the Id, not only this instance; an unknown Id changes
            // nothing.
            Items.RemoveAll(x => x.Id == entity.Id);
        }

        public void Edit(T entity)
        {
            // An edit is a delete followed by an add, so the edited entity moves to the end of the
            // list.
            Delete(entity);
            Add(entity);
        }
    }
}
