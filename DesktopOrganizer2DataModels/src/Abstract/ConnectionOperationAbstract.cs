/*
 * Base for a tracked transfer or status entry: each instance gets a fresh random Id and fixed Type
 * and Meta. Progress changes notify both Progress and IsBusy for bound views.
 */
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using GalaSoft.MvvmLight;
using System;

namespace DesktopOrganizer2.DataModels.Abstract
{
    public abstract class ConnectionOperationAbstract : ViewModelBase, IOperationDescription, IHasId
    {
        private double _progress;

        public ConnectionOperationAbstract(ConnectionOperationType type)
        {
            Id = Guid.NewGuid();
            Type = type;
            Meta = string.Empty;
        }

        public ConnectionOperationAbstract(ConnectionOperationType type, string meta)
        {
            Id = Guid.NewGuid();
            Type = type;
            Meta = meta;
        }

        /// <summary>
        /// Random id to reference the operation
        /// </summary>
        public Guid Id { get; set; }

        public bool Cancelable { get; }

        public bool Indefinite { get; }


        public double Progress
        {
            get => _progress;
            set
            {
                _progress = value;

                this.RaisePropertyChanged(nameof(this.Progress));
                // IsBusy is computed from Progress, so it must be re-announced whenever Progress
                // changes.
                this.RaisePropertyChanged(nameof(this.IsBusy));
            }
        }

        /// <summary>
        /// For example, 99.5 is busy and 100 is not. Negative values also count as busy.
        /// </summary>
        public bool IsBusy => Progress < 100;

        /// <summary>
        /// Kind of operation. 
        /// </summary>
        public ConnectionOperationType Type { get; private set; }

        /// <summary>
        /// Relevant context of the operation
        /// </summary>
        public string Meta { get; private set; }


    }
}
