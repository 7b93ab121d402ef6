// Stand-in for UNET (UnityEngine.Networking): messages and their little-endian binary writer and reader.
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader)
        {
        }

        public virtual void Serialize(NetworkWriter writer)
        {
        }
    }

    // Strings are a ushort byte count followed by their UTF-8 bytes (null is written as "").
    public class NetworkWriter
    {
        readonly MemoryStream stream = new MemoryStream();
        readonly BinaryWriter writer;

        public NetworkWriter()
        {
            writer = new BinaryWriter(stream);
        }

        public void Write(string value)
        {
            // No length limit is checked here, whereas UNET's NetworkWriter throws for strings
            // longer than its 32 KB limit.
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            writer.Write((ushort)bytes.Length);
            writer.Write(bytes);
        }

        public void Write(short value)
        {
            writer.Write(value);
        }

        public void Write(ushort value)
        {
            writer.Write(value);
        }

        public void Write(byte[] buffer, int count)
        {
            writer.Write(buffer, 0, count);
        }

        public byte[] ToArray()
        {
            return stream.ToArray();
        }
    }

    public class NetworkReader
    {
        readonly BinaryReader reader;

        public NetworkReader(byte[] buffer)
        {
            reader = new BinaryReader(new MemoryStream(buffer));
        }

        public string ReadString()
        {
            ushort count = reader.ReadUInt16();
            return Encoding.UTF8.GetString(reader.ReadBytes(count));
        }
    }
}
