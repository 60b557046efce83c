/*
 * Three connection-operation kinds built on ConnectionOperationAbstract, differing only in what
 * they add: a cancellable one with a fixed Cancelable flag and a settable IsCancelled, an
 * indefinite one with a fixed Indefinite flag, and a plain one whose constructors set Progress to
 * 100 straight away. Each offers the same two constructors, with or without a meta string, and
 * passes them to the base.
 */
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.DataModels.Dto
{
    public class CancellableConnectionOperation : ConnectionOperationAbstract
    {
        public bool Cancelable { get; } = true;
        public CancellableConnectionOperation(ConnectionOperationType type) : base(type)
        {
        }

        public CancellableConnectionOperation(ConnectionOperationType type, string meta) : base(type, meta)
        {
        }

        public bool IsCancelled { get; set; }
    }

    public class IndefiniteConnectionOperation : ConnectionOperationAbstract
    {
        public bool Indefinite { get; } = true;

        public IndefiniteConnectionOperation(ConnectionOperationType type) : base(type)
        {
        }

        public IndefiniteConnectionOperation(ConnectionOperationType type, string meta) : base(type, meta)
        {
        }
    }

    public class ConnectionOperation : ConnectionOperationAbstract
    {
        public ConnectionOperation(ConnectionOperationType type) : base(type)
        {
            Progress = 100;
        }

        public ConnectionOperation(ConnectionOperationType type, string meta) : base(type, meta)
        {
            Progress = 100;
        }
    }
}
