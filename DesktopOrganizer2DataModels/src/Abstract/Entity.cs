/*
 * Base for view-model entities whose Guid identity is fixed at construction and cannot change
 * afterwards.
 */
using GalaSoft.MvvmLight;
using System;

namespace DesktopOrganizer2.DataModels.Abstract
{
    public abstract class Entity : ViewModelBase
    {
        public Entity(Guid id)
        {
            this.Id = id;
        }

        public Guid Id { get; }
    }
}
