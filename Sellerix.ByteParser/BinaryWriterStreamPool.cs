using System.Collections.Concurrent;
using System.IO;

namespace Sellerix.ByteParser
{
    /// <summary>
    /// Keeps emptied writer streams for reuse; a nested DTO takes its own while the outer one is
    /// out.
    /// </summary>
    public class BinaryWriterStreamPool
    {
        public static readonly BinaryWriterStreamPool Instance = new BinaryWriterStreamPool();

        private readonly ConcurrentBag<BinaryWriterStream> items = new ConcurrentBag<BinaryWriterStream>();

        public BinaryWriterStream GetObject()
        {
            return items.TryTake(out var item) ? item : new BinaryWriterStream();
        }

        public void PutObject(BinaryWriterStream item)
        {
            item.SetLength(0);
            items.Add(item);
        }
    }

    /// <summary>
    /// A MemoryStream with the BinaryWriter that writes to it.
    /// </summary>
    public class BinaryWriterStream : MemoryStream
    {
        public BinaryWriter BinaryWriter { get; }

        public BinaryWriterStream()
        {
            BinaryWriter = new BinaryWriter(this);
        }
    }
}
