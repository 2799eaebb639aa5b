/*
 * Packs a named save state (scene number, named binary blobs and item IDs) into one byte array and
 * reads it back. The first constructor takes the parts and serializes them at once. The byte
 * constructor parses the same layout and leaves the cached array unset, so the first StateData
 * read re-serializes the parsed parts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class GameState
{
	private uint sceneId;

	private string stateName;

	private Dictionary<string, byte[]> ioStates;

	private uint[] itemIDs;

	private byte[] stateData;

	public uint SceneId
	{
		get
		{
			return this.sceneId;
		}
	}

	public string StateName
	{
		get
		{
			return this.stateName;
		}
	}

	public Dictionary<string, byte[]> IoStates
	{
		get
		{
			return this.ioStates;
		}
	}

	public uint[] Items
	{
		get
		{
			return this.itemIDs;
		}
	}

	public byte[] StateData
	{
		get
		{
			if (this.stateData == null || this.stateData.Length < 1)
			{
				this.stateData = this.GetStateData();
			}
			return this.stateData;
		}
	}

	public GameState(string stateName, Dictionary<string, byte[]> ioStates, uint[] itemIDs, uint levelNumber = 0u)
	{
		if (stateName == null || stateName == string.Empty)
		{
			this.stateName = "NoNameState";
		}
		else
		{
			this.stateName = stateName;
		}
		// At least one state is required, and null or empty throws here. itemIDs must not be null,
		// since serialization reads its Length.
		if (ioStates == null || ioStates.Count < 1)
		{
			throw new NullReferenceException();
		}
		this.ioStates = ioStates;
		this.itemIDs = itemIDs;
		this.sceneId = levelNumber;
		this.stateData = this.GetStateData();
	}

	public GameState(byte[] stateData)
	{
		int offset = 0;
		this.sceneId = BitConverter.ToUInt32(stateData, offset);
		offset += 4;
		int nameLength = BitConverter.ToInt32(stateData, offset);
		offset += 4;
		try
		{
			this.stateName = Encoding.Unicode.GetString(stateData, offset, nameLength);
		}
		catch (Exception)
		{
			// The offset still advances by the stored length, so the remaining fields parse even
			// when the name cannot.
			this.stateName = "No name";
		}
		offset += nameLength;
		this.ioStates = new Dictionary<string, byte[]>();
		byte statesCount = stateData[offset];
		offset++;
		// A copy used only to slice value ranges out of the input.
		List<byte> data = new List<byte>(stateData);
		for (int i = 0; i < statesCount; i++)
		{
			byte keyLength = stateData[offset];
			offset++;
			string key = Encoding.Unicode.GetString(stateData, offset, keyLength);
			offset += keyLength;
			byte valueLength = stateData[offset];
			offset++;
			byte[] value = data.GetRange(offset, valueLength).ToArray();
			offset += valueLength;
			this.ioStates.Add(key, value);
		}
		// Zero items leaves itemIDs an empty array, as it was written.
		this.itemIDs = new uint[0];
		byte itemsCount = stateData[offset];
		if (itemsCount >= 1)
		{
			offset++;
			List<uint> items = new List<uint>();
			for (int j = 0; j < itemsCount; j++)
			{
				items.Add(BitConverter.ToUInt32(stateData, offset));
				offset += 4;
			}
			this.itemIDs = items.ToArray();
		}
	}

	/// <summary>
	/// Layout: scene ID (4 bytes), name byte length (4), name, state count (1), then for each state
	/// key length (1), key, value length (1) and value, then item count (1) and 4 bytes per item.
	/// For scene 3, name "AB" and no states or items, that is 4+4+4+1+1 = 14 bytes.
	/// </summary>
	private byte[] GetStateData()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] bytes = BitConverter.GetBytes(this.sceneId);
		memoryStream.Write(bytes, 0, bytes.Length);
		bytes = this.StringToBytes(this.stateName);
		memoryStream.Write(BitConverter.GetBytes(bytes.Length), 0, BitConverter.GetBytes(bytes.Length).Length);
		memoryStream.Write(bytes, 0, bytes.Length);
		memoryStream.WriteByte((byte)this.ioStates.Count);
		foreach (KeyValuePair<string, byte[]> current in this.ioStates)
		{
			bytes = this.StringToBytes(current.Key);
			memoryStream.WriteByte((byte)bytes.Length);
			memoryStream.Write(bytes, 0, bytes.Length);
			// Value lengths are one byte, so an array longer than 255 bytes is refused rather than
			// written with a wrong length that would corrupt every later field.
			if (current.Value.Length > byte.MaxValue)
			{
				throw new ArgumentException("State of " + current.Key + " is longer than 255 bytes");
			}
			memoryStream.WriteByte((byte)current.Value.Length);
			memoryStream.Write(current.Value, 0, current.Value.Length);
		}
		memoryStream.WriteByte((byte)this.itemIDs.Length);
		foreach (uint itemID in this.itemIDs)
		{
			bytes = BitConverter.GetBytes(itemID);
			memoryStream.Write(bytes, 0, bytes.Length);
		}
		return memoryStream.ToArray();
	}

	public byte[] StringToBytes(string str)
	{
		List<byte> list = new List<byte>();
		foreach (char value in str)
		{
			// Writes two bytes per char in the platform's byte order; on little-endian platforms
			// this matches the Encoding.Unicode decoding in the byte-array constructor.
			list.AddRange(BitConverter.GetBytes(value));
		}
		return list.ToArray();
	}
}
