// Stand-in for the graphics host's binary persistence streams (IBinaryReader2, IBinaryWriter): thin
// adapters over System.IO.BinaryReader and BinaryWriter, with the reader's stream position and seek.
using System.IO;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.Visualization.Hosting
{
    /// <summary>Reads a control's saved data through a BinaryReader.</summary>
    public class BinaryReaderAdapter : IBinaryReader2
    {
        private readonly BinaryReader m_reader;

        /// <summary>An adapter over the given reader; its stream must be seekable for SeekStream.</summary>
        public BinaryReaderAdapter(BinaryReader reader)
        {
            m_reader = reader;
        }

        /// <summary>Reads a Boolean.</summary>
        public bool ReadBoolean()
        {
            return m_reader.ReadBoolean();
        }

        /// <summary>Reads a 32-bit integer.</summary>
        public int ReadInt32()
        {
            return m_reader.ReadInt32();
        }

        /// <summary>Reads an unsigned 32-bit integer.</summary>
        public uint ReadUInt32()
        {
            return m_reader.ReadUInt32();
        }

        /// <summary>Reads a length-prefixed string.</summary>
        public string ReadString()
        {
            return m_reader.ReadString();
        }

        /// <summary>Reads up to count bytes.</summary>
        public byte[] ReadBytes(int count)
        {
            return m_reader.ReadBytes(count);
        }

        /// <summary>Returns the stream position.</summary>
        public long GetCurrentStreamPosition()
        {
            return m_reader.BaseStream.Position;
        }

        /// <summary>Moves the stream to a position from its start.</summary>
        public void SeekStream(long position)
        {
            m_reader.BaseStream.Seek(position, SeekOrigin.Begin);
        }
    }

    /// <summary>Writes a control's data through a BinaryWriter.</summary>
    public class BinaryWriterAdapter : IBinaryWriter
    {
        private readonly BinaryWriter m_writer;

        /// <summary>An adapter over the given writer.</summary>
        public BinaryWriterAdapter(BinaryWriter writer)
        {
            m_writer = writer;
        }

        /// <summary>Writes a Boolean.</summary>
        public void Write(bool value)
        {
            m_writer.Write(value);
        }

        /// <summary>Writes a 32-bit integer.</summary>
        public void Write(int value)
        {
            m_writer.Write(value);
        }

        /// <summary>Writes an unsigned 32-bit integer.</summary>
        public void Write(uint value)
        {
            m_writer.Write(value);
        }

        /// <summary>Writes a length-prefixed string.</summary>
        public void Write(string value)
        {
            m_writer.Write(value);
        }

        /// <summary>Writes bytes.</summary>
        public void Write(byte[] value)
        {
            m_writer.Write(value);
        }
    }
}
