/*
 * Defines the fixed binary headers of a replay stream and small helpers around them.
 * ReplayStreamHeader begins a stream with a magic identifier followed by the offsets, counts and
 * duration used to locate the rest of the data. ReplayStreamDataHeader records a compression level
 * and a data size. Both structs read and write themselves through IReplayStreamSerialize, called
 * via the generic utility methods. ReplayStreamTaskID hands out distinct integer ids from one
 * shared, locked list until they are released.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UltimateReplay.Storage
{
	using UltimateReplay.Core;
	using UltimateReplay.Storage;
    #region Structures

    public struct ReplayStreamHeader : IReplayStreamSerialize
	{
		//
		// Static variables
		//
		public const int replayIdentifier = 808604245;

        /// <summary>
        /// Serialized length: 4 bytes for the identifier, 2 for the ushort, and 4*6 = 24 for the
        /// five ints and the float, which gives 30.
        /// </summary>
        public static readonly int headerSize = 4+sizeof(ushort)+4*6;     //identifier + (ushort) + 5*(int) + (float)

		//
		// Fields
		//
		[ReplayTextSerialize("Identity Byte Size")]
		public ushort identityByteSize;

		[ReplayTextSerialize("Memory Size")]
		public int memorySize;

		[ReplayTextSerialize("Data File offset")]
		public int dataOffset;

		[ReplayTextSerialize("Chunk Count")]
		public int chunkCount;

		[ReplayTextSerialize("Chunk Table File Offset")]
		public int chunkTableOffset;

		[ReplayTextSerialize("State Buffer File Offset")]
		public int stateBufferOffset;

		[ReplayTextSerialize("Duration")]
		public float duration;

		//
		// IReplayStreamSerialize implementation
		//
		public void OnReplayStreamSerialize(BinaryWriter writer)
		{
			// Writes in the exact order OnReplayStreamDeserialize reads. The identity size comes
			// from ReplayIdentity.byteSize, not from the struct's field.
			writer.Write(replayIdentifier);
			writer.Write(ReplayIdentity.byteSize);
			writer.Write(this.memorySize);
			writer.Write(this.dataOffset);
			writer.Write(this.chunkCount);
			writer.Write(this.chunkTableOffset);
			writer.Write(this.stateBufferOffset);
			writer.Write(this.duration);
		}

		public void OnReplayStreamDeserialize(BinaryReader reader)
		{
			int identifier = reader.ReadInt32();

			// A stream whose first four bytes differ from the identifier is rejected before any
			// other field is read.
			if(ReplayStreamHeader.replayIdentifier != identifier)
				throw new FormatException("The specified stream does not contain valid UltimateReplay data");

			this.identityByteSize = reader.ReadUInt16();
			this.memorySize = reader.ReadInt32();
			this.dataOffset = reader.ReadInt32();
			this.chunkCount = reader.ReadInt32();
			this.chunkTableOffset = reader.ReadInt32();
			this.stateBufferOffset = reader.ReadInt32();
			this.duration = reader.ReadSingle();
		}
	}

	public struct ReplayStreamDataHeader : IReplayStreamSerialize
	{
		//
		// Static variables
		//
		public static readonly int headerSize = 2+sizeof(uint);

		//
		// Fields
		//
		public ReplayCompressionLevel	compressionLevel;
		public uint						dataSize;

		//
		// IReplayStreamSerialize implementation
		//
		public void OnReplayStreamSerialize(BinaryWriter writer)
		{
			// Narrowed to a ushort, which matches the 2 bytes counted in headerSize and the
			// ReadUInt16 cast on read.
			writer.Write((ushort)this.compressionLevel);
			writer.Write(this.dataSize);
		}

		public void OnReplayStreamDeserialize(BinaryReader reader)
		{
			this.compressionLevel = (ReplayCompressionLevel)reader.ReadUInt16();
			this.dataSize = reader.ReadUInt32();
		}
	}

    #endregion
    #region Utility Functions

    static class ReplayStreamSerializationUtility
	{
		//
		// Static methods
		//
		public static void StreamSerialize<T>(T item, System.IO.BinaryWriter writer) where T : IReplayStreamSerialize
		{
			item.OnReplayStreamSerialize(writer);
		}

		/// <summary>
		/// Taken by ref so that, when T is a struct, the fields filled in land in the caller's
		/// variable and not in a copy.
		/// </summary>
		public static void StreamDeserialize<T>(ref T item, System.IO.BinaryReader reader) where T : IReplayStreamSerialize
		{
			item.OnReplayStreamDeserialize(reader);
		}
	}

	struct ReplayStreamTaskID
	{
		//
		// Static variables
		//
		public static ReplayStreamTaskID empty = new ReplayStreamTaskID() { id = -1 };

		//
		// Static fields
		//
		static List<int> usedTasks = new List<int>();

		//
		// Private fields
		//
		int id;

		//
		// Constructors
		//
		private ReplayStreamTaskID(int id)
		{
			this.id = id;
		}

		//
		// Static methods
		//
		public static ReplayStreamTaskID GenerateID()
		{
			lock (usedTasks)
			{
				int seed = 0;
				int next = -1;
				
				// Find unique id

				while (next == -1)
				{
					// seed++ yields the old value, and (27 + seed) then uses the incremented one.
					// Candidates are therefore 0*28 = 0, 1*29 = 29, 2*30 = 60, and so on. The
					// first one not in usedTasks is taken.
					int newSeed = seed++ * (27 + seed);

					if (usedTasks.Contains(newSeed) == false)
						next = newSeed;
				}

				usedTasks.Add(next);
				
				return new ReplayStreamTaskID(next);
			}
		}

		/// <summary>
		/// Releasing an id that is not in the list has no effect.
		/// </summary>
		public static void ReleaseID(ReplayStreamTaskID taskID)
		{
			lock (usedTasks)
			{
				if (usedTasks.Contains(taskID.id) == true)
					usedTasks.Remove(taskID.id);
			}
		}
	}

    #endregion 


}
