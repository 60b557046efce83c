using DesktopOrganizer2.DataModels.Abstract;
using System;
using System.Collections.Generic;

namespace DesktopOrganizer2.Interfaces
{
    /// <summary>
    /// Used to define what any repository has to be capable of doing.
    /// </summary>
    /// <typeparam name="T">Object which inherits from the entity class</typeparam>
    public interface IRepository<T> where T : Entity
    {
        /// <summary>
        /// Get item from the index
        /// </summary>
        /// <param name="id">id of the target item</param>
        T GetById(Guid id);

        /// <summary>
        /// List all items of type T
        /// </summary>
        IEnumerable<T> List();


        /// <summary>
        /// Reports whether the repository holds any items, so callers need not enumerate List.
        /// </summary>
        bool HasValues();

        /// <summary>
        /// Add a new item of type T
        /// </summary>
        /// <param name="entity">value to save</param>
        void Add(T entity);

        /// <summary>
        /// Delete a new item of type T from the index
        /// </summary>
        /// <param name="entity"></param>
        void Delete(T entity);

        /// <summary>
        /// Edit an item of type T
        /// </summary>
        /// <param name="entity"></param>
        void Edit(T entity);
    }
}
