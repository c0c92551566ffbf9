/*
 * Checks that the replay stream's two header types survive a write-then-read through a
 * MemoryStream, and that reading a header fails when the identifier is absent. Each round-trip
 * writes with a BinaryWriter, rewinds the same stream and reads into a fresh header, so a field
 * missing from the write or the read shows up as a changed value.
 */
using System;
using System.IO;
using UltimateReplay.Core;
using UltimateReplay.Storage;
using Xunit;

namespace Program.Tests
{
    public class ReplayStreamTests
    {
        [Fact]
        public void HeaderWrittenThenReadKeepsItsFields()
        {
            var header = new ReplayStreamHeader
            {
                memorySize = 1024, dataOffset = 30, chunkCount = 3, chunkTableOffset = 512, stateBufferOffset = 700, duration = 7.5f
            };
            var stream = new MemoryStream();
            header.OnReplayStreamSerialize(new BinaryWriter(stream));
            // The serialized length must equal the fixed headerSize constant.
            Assert.Equal(ReplayStreamHeader.headerSize, stream.Length);

            // Rewinding is required; without it the reader would start at the end of the written
            // bytes.
            stream.Position = 0;
            var read = new ReplayStreamHeader();
            read.OnReplayStreamDeserialize(new BinaryReader(stream));

            // identityByteSize was never set on the written header, yet it reads back as
            // ReplayIdentity.byteSize, so the write supplies it itself.
            Assert.Equal(ReplayIdentity.byteSize, read.identityByteSize);
            Assert.Equal(1024, read.memorySize);
            Assert.Equal(30, read.dataOffset);
            Assert.Equal(3, read.chunkCount);
            Assert.Equal(512, read.chunkTableOffset);
            Assert.Equal(700, read.stateBufferOffset);
            Assert.Equal(7.5f, read.duration);
        }

        [Fact]
        public void StreamWithoutTheIdentifierIsRejected()
        {
            // The buffer has the full header length, so the expected FormatException cannot come
            // from running out of bytes.
            var stream = new MemoryStream(new byte[ReplayStreamHeader.headerSize]);
            var header = new ReplayStreamHeader();

            Assert.Throws<FormatException>(() => header.OnReplayStreamDeserialize(new BinaryReader(stream)));
        }

        [Fact]
        public void DataHeaderKeepsCompressionAndSize()
        {
            var header = new ReplayStreamDataHeader { compressionLevel = (ReplayCompressionLevel)1, dataSize = 4096 };
            var stream = new MemoryStream();
            header.OnReplayStreamSerialize(new BinaryWriter(stream));
            stream.Position = 0;

            var read = new ReplayStreamDataHeader();
            read.OnReplayStreamDeserialize(new BinaryReader(stream));

            // Length is checked after the read, which leaves it unchanged, so this still measures
            // what the write produced.
            Assert.Equal(ReplayStreamDataHeader.headerSize, stream.Length);
            Assert.Equal((ReplayCompressionLevel)1, read.compressionLevel);
            // dataSize is unsigned, so the expected value needs the u suffix for Assert.Equal to
            // compare matching types.
            Assert.Equal(4096u, read.dataSize);
        }
    }
}
