/*
 * Plain, fully settable tab description. Each new instance gets a fresh Guid Id, which callers can
 * overwrite because its setter is public. It holds the tab's view model, icon, order and start-up
 * argument.
 */
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using GalaSoft.MvvmLight;
using MahApps.Metro.IconPacks;
using System;

namespace DesktopOrganizer2.DataModels.Abstract
{
    public abstract class Tab : ITab
    {
        public Tab() { Id = Guid.NewGuid(); }

        public DesktopOrganizerTabType TabType { get; set; }

        public int Sequence { get; set; }

        public string HeaderText { get; set; }

        public Guid Id { get; set; }

        public Guid TabManagerId { get; set; }

        public bool Focused { get; set; }

        public ViewModelBase ViewModel { get; set; }

        public PackIconModernKind Icon { get; set; }

        public string StartUpArgument { get; set; }

    }
}
