using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Threading;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DDD.Events.ApplicationBootstrap;
using DesktopOrganizer2.DDD.Events.IPC;
using log4net;
using ZeroFormatter;

namespace DesktopOrganizer2.DDD.Events.BackgroundTask
{
    /// <summary>
    /// Hands messages from a second start of the program to the running one, through a queue in a
    /// named memory-mapped file. The queue starts with the number of bytes in use, followed by
    /// each message as its length and its serialized bytes.
    /// </summary>
    public static class MemoryMapPump
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(MemoryMapPump).FullName);

        private const string MapName = "DesktopOrganizer2.MemoryMapPump";
        private const int Capacity = 64 * 1024;
        private const int PollInterval = 250;

        /// <summary>
        /// Guards the queue across processes.
        /// </summary>
        private static readonly Mutex queueLock = new Mutex(false, MapName + ".Lock");

        /// <summary>
        /// Kept open by the reader, so the queue lives as long as the running program.
        /// </summary>
        private static MemoryMappedFile _readerMap;
        private static readonly object readerStart = new object();

        /// <summary>
        /// Adds the message to the queue. A message that no longer fits is dropped.
        /// </summary>
        public static void QueueMessage(MMFMessage message)
        {
            var bytes = ZeroFormatterSerializer.Serialize(message);

            using (var map = MemoryMappedFile.CreateOrOpen(MapName, Capacity))
            using (var view = map.CreateViewAccessor())
            {
                queueLock.WaitOne();
                try
                {
                    var used = view.ReadInt32(0);
                    if (4 + used + 4 + bytes.Length > Capacity)
                    {
                        logger.Error($"Message {message.Title} does not fit into the queue");
                        return;
                    }

                    view.Write(4 + used, bytes.Length);
                    view.WriteArray(4 + used + 4, bytes, 0, bytes.Length);
                    view.Write(0, used + 4 + bytes.Length);
                }
                finally
                {
                    queueLock.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Starts reading the queue in the background, once per process. Each message is raised
        /// as IPCMessageReceivedEvent; "NewMainWindow" also as ApplicationNewMainWindowEvent with
        /// the message's content as argument.
        /// </summary>
        public static void StartReading()
        {
            lock (readerStart)
            {
                if (_readerMap != null)
                    return;
                _readerMap = MemoryMappedFile.CreateOrOpen(MapName, Capacity);
            }

            Task.Run(async () =>
            {
                while (true)
                {
                    // A failing message or subscriber is logged, so the reader keeps running.
                    try
                    {
                        foreach (var message in TakeMessages())
                        {
                            Domain.Raise(new IPCMessageReceivedEvent { Command = message.Title, Arguments = message.Content });

                            if (message.Title == "NewMainWindow")
                                Domain.Raise(new ApplicationNewMainWindowEvent { Argument = message.Content ?? string.Empty });
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Reading the message queue", ex);
                    }

                    await Task.Delay(PollInterval).ConfigureAwait(false);
                }
            });
        }

        /// <summary>
        /// Reads every queued message and empties the queue.
        /// </summary>
        private static List<MMFMessage> TakeMessages()
        {
            var messages = new List<MMFMessage>();

            using (var view = _readerMap.CreateViewAccessor())
            {
                queueLock.WaitOne();
                try
                {
                    var used = view.ReadInt32(0);
                    var position = 4;
                    while (position < 4 + used)
                    {
                        var bytes = new byte[view.ReadInt32(position)];
                        view.ReadArray(position + 4, bytes, 0, bytes.Length);
                        messages.Add(ZeroFormatterSerializer.Deserialize<MMFMessage>(bytes));
                        position += 4 + bytes.Length;
                    }

                    view.Write(0, 0);
                }
                finally
                {
                    queueLock.ReleaseMutex();
                }
            }

            return messages;
        }
    }
}
