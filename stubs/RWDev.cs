// Stand-in for the RR3036 reader's SDK (Rdpk.RWDev), the reader itself and the tags in its field,
// none of which can be had here. Only the members that the form calls, in the forms of its calls:
// an int return code, 0 for success, else one that the form's own tables explain.
// The tags in the field are read at ConnectReader from the text file that RR3036_FIELD names
// (see README.md); a tag keeps what is written to it while the program runs.
using System;
using System.Collections.Generic;
using System.IO;

namespace Rdpk
{
	public static class RWDev
	{
		class Tag
		{
			public string Type;
			public byte[] UID;			//ISO14443B: PUPI
			public int BlockSize;
			public byte[] Memory;		//ISO15693 blocks, Mifare One blocks, Ultralight pages
			public byte[] AppData;		//ISO14443B
			public byte[] ProInf;		//ISO14443B
		}

		const byte readerAddress = 0x00;
		static Dictionary<string, Tag> seen = new Dictionary<string, Tag>();
		static List<Tag> field = new List<Tag>();
		static bool connected = false;
		static bool rfOn = false;
		static string workMode = "";
		static Tag selected = null;		//ISO14443A tag selected
		static int authSector = -1;		//Mifare One sector opened by its key

		static byte[] Hex(string s)
		{
			byte[] buffer = new byte[s.Length / 2];
			for (int i = 0; i < buffer.Length; i++)
				buffer[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
			return buffer;
		}

		static Tag NewTag(string[] f)
		{
			Tag tag = new Tag();
			tag.Type = f[0];
			tag.UID = Hex(f[1]);
			if (tag.Type == "ISO15693")
			{
				tag.BlockSize = int.Parse(f[2]);
				tag.Memory = new byte[tag.BlockSize * int.Parse(f[3])];
			}
			else if (tag.Type == "ISO14443B")
			{
				tag.AppData = Hex(f[2]);
				tag.ProInf = Hex(f[3]);
			}
			else if (tag.UID.Length == 7) //Ultralight: 16 pages of 4 bytes
			{
				tag.Memory = new byte[64];
				tag.UID.CopyTo(tag.Memory, 0);
			}
			else //Mifare One: 256 blocks of 16 bytes
			{
				tag.Memory = new byte[256 * 16];
				tag.UID.CopyTo(tag.Memory, 0);
				for (int sector = 0; sector < 40; sector++)
					Hex("FFFFFFFFFFFFFF078069FFFFFFFFFFFF").CopyTo(tag.Memory, Trailer(sector) * 16);
			}
			return tag;
		}

		static List<Tag> LoadField()
		{
			List<Tag> tags = new List<Tag>();
			string path = Environment.GetEnvironmentVariable("RR3036_FIELD");
			if (path == null || path == "")
				return tags;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] f = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (f.Length == 0)
					continue;
				string key = f[0] + " " + f[1];
				if (!seen.ContainsKey(key))
					seen[key] = NewTag(f);
				tags.Add(seen[key]);
			}
			return tags;
		}

		static Tag FindTag(string type, byte[] uid)
		{
			foreach (Tag tag in field)
				if (tag.Type == type && (uid == null || Convert.ToBase64String(tag.UID) == Convert.ToBase64String(uid)))
					return tag;
			return null;
		}

		//reader commands pass mode null; tag commands need the RF field on and their work mode
		static int Check(byte address, string mode)
		{
			if (!connected || (address != readerAddress && address != 0xFF))
				return 0x30;
			if (mode != null && !rfOn)
				return 0x05;
			if (mode != null && mode != workMode)
				return 0x1F;
			return 0;
		}

		static int Refuse(byte code, ref byte errorCode)
		{
			errorCode = code;
			return 0x10;
		}

		static int Trailer(int sector)
		{
			return sector < 32 ? sector * 4 + 3 : 128 + (sector - 32) * 16 + 15;
		}

		static int Sector(int block)
		{
			return block < 128 ? block / 4 : 32 + (block - 128) / 16;
		}

		//Ultralight: any of its 16 pages; Mifare One: a block of the sector opened by its key
		static bool Reachable(byte block)
		{
			return selected != null && (selected.UID.Length == 7 ? block <= 15 : Sector(block) == authSector);
		}

		#region Reader
		public static int ConnectReader()
		{
			if (!Urovo.Device.bthOn)
				return 0x30;
			field = LoadField();
			connected = true;
			rfOn = true;
			workMode = "ISO15693";
			selected = null;
			authSector = -1;
			return 0;
		}

		public static int DisconnectReader()
		{
			if (!connected)
				return 0x36;
			connected = false;
			return 0;
		}

		public static int GetReaderInfo(ref byte address, byte[] version, ref byte readerType, byte[] trType, ref byte scanTime)
		{
			int ret = Check(address, null);
			if (ret != 0)
				return ret;
			address = readerAddress;
			version[0] = 1;
			version[1] = 0;
			return 0;
		}

		public static int OpenRF(byte address)
		{
			return SetRF(address, true);
		}

		public static int CloseRF(byte address)
		{
			return SetRF(address, false);
		}

		static int SetRF(byte address, bool on)
		{
			int ret = Check(address, null);
			if (ret == 0)
				rfOn = on;
			return ret;
		}

		public static int ChangeTo15693(byte address)
		{
			return ChangeTo(address, "ISO15693");
		}

		public static int ChangeTo14443A(byte address)
		{
			return ChangeTo(address, "ISO14443A");
		}

		public static int ChangeTo14443B(byte address)
		{
			return ChangeTo(address, "ISO14443B");
		}

		static int ChangeTo(byte address, string mode)
		{
			int ret = Check(address, null);
			if (ret == 0)
				workMode = mode;
			return ret;
		}
		#endregion

		#region ISO15693
		public static int Inventory(byte address, byte flags, byte afi, byte[] DSFIDAndUID, ref byte tagNum)
		{
			tagNum = 0;
			int ret = Check(address, "ISO15693");
			if (ret != 0)
				return ret;
			foreach (Tag tag in field)
				if (tag.Type == "ISO15693")
				{
					// The DSFID is always written as 0 here, whereas an ISO 15693 tag reports the
					// DSFID value stored on it.
					DSFIDAndUID[tagNum * 9] = 0x00; //DSFID
					tag.UID.CopyTo(DSFIDAndUID, tagNum * 9 + 1);
					tagNum++;
				}
			return tagNum == 0 ? 0x0E : 0;
		}

		public static int GetTagInfo(byte address, byte afi, byte[] UID, ref byte DSFID, byte[] UIDinfo,
			ref byte tagAFI, ref byte blockLen, byte[] memorySize, ref byte ICReference)
		{
			int ret = Check(address, "ISO15693");
			if (ret != 0)
				return ret;
			Tag tag = FindTag("ISO15693", UID);
			if (tag == null)
				return 0x0E;
			DSFID = 0x00;
			tag.UID.CopyTo(UIDinfo, 0);
			blockLen = (byte)tag.BlockSize;
			return 0;
		}

		public static int ReadSingleBlock(byte address, byte infoFlag, byte[] UID, byte blockNum, ref byte blockSize, byte[] blockData)
		{
			Tag tag;
			int ret = Block15693(address, infoFlag, UID, blockNum, blockData, out tag);
			if (ret != 0)
				return ret;
			Array.Copy(tag.Memory, blockNum * tag.BlockSize, blockData, 0, tag.BlockSize);
			blockSize = (byte)tag.BlockSize;
			return 0;
		}

		public static int WriteSingleBlock(byte address, byte infoFlag, byte[] UID, byte blockNum, byte[] blockData)
		{
			Tag tag;
			int ret = Block15693(address, infoFlag, UID, blockNum, blockData, out tag);
			if (ret != 0)
				return ret;
			Array.Copy(blockData, 0, tag.Memory, blockNum * tag.BlockSize, tag.BlockSize);
			return 0;
		}

		//infoFlag's 0x04 bit asks for blocks of 8 bytes, else of 4
		static int Block15693(byte address, byte infoFlag, byte[] UID, byte blockNum, byte[] blockData, out Tag tag)
		{
			tag = null;
			int ret = Check(address, "ISO15693");
			if (ret != 0)
				return ret;
			tag = FindTag("ISO15693", UID);
			if (tag == null)
				return 0x0E;
			if (tag.BlockSize != ((infoFlag & 0x04) != 0 ? 8 : 4) || blockData.Length < tag.BlockSize)
				return 0x01;
			if ((blockNum + 1) * tag.BlockSize > tag.Memory.Length)
				return 0x03;
			return 0;
		}
		#endregion

		#region ISO14443A
		public static int ISO14443ARequest(byte address, byte mode, byte[] tagType, ref byte errorCode)
		{
			int ret = Check(address, "ISO14443A");
			if (ret != 0)
				return ret;
			selected = null;
			authSector = -1;
			Tag tag = FindTag("ISO14443A", null);
			if (tag == null)
				return Refuse(0x20, ref errorCode);
			tagType[0] = (byte)(tag.UID.Length == 7 ? 0x44 : 0x04); //ATQA
			tagType[1] = 0x00;
			return 0;
		}

		public static int ISO14443AULAnticoll(byte address, byte[] UID, ref byte errorCode)
		{
			int ret = Check(address, "ISO14443A");
			if (ret != 0)
				return ret;
			Tag tag = FindTag("ISO14443A", null);
			if (tag == null || tag.UID.Length != 7)
				return Refuse(0x33, ref errorCode);
			tag.UID.CopyTo(UID, 0);
			selected = tag;
			return 0;
		}

		public static int ISO14443AAnticoll(byte address, byte[] UID, ref byte errorCode)
		{
			int ret = Check(address, "ISO14443A");
			if (ret != 0)
				return ret;
			Tag tag = FindTag("ISO14443A", null);
			if (tag == null || tag.UID.Length != 4)
				return Refuse(0x30, ref errorCode);
			tag.UID.CopyTo(UID, 0);
			return 0;
		}

		public static int ISO14443ASelect(byte address, byte[] UID, ref byte SAK, ref byte errorCode)
		{
			int ret = Check(address, "ISO14443A");
			if (ret != 0)
				return ret;
			Tag tag = FindTag("ISO14443A", UID);
			if (tag == null)
				return Refuse(0x21, ref errorCode);
			selected = tag;
			// Every tag selected here answers SAK 0x18, whereas a real ISO 14443A card answers
			// with its own SAK, which differs between card types.
			SAK = 0x18; //Mifare One of 40 sectors
			return 0;
		}

		//keyType 0: key A, bytes 0 to 5 of the sector trailer; 1: key B, bytes 10 to 15
		public static int ISO14443AAuthKey(byte address, byte keyType, byte sector, byte[] key, ref byte errorCode)
		{
			int ret = Check(address, "ISO14443A");
			if (ret != 0)
				return ret;
			authSector = -1;
			if (selected == null || selected.UID.Length != 4 || sector > 39)
				return Refuse(0x22, ref errorCode);
			for (int i = 0; i < 6; i++)
				if (selected.Memory[Trailer(sector) * 16 + keyType * 10 + i] != key[i])
					return Refuse(0x22, ref errorCode);
			authSector = sector;
			return 0;
		}

		//Mifare One: a block of the sector opened; Ultralight: 4 pages from the one asked, rolling over
		public static int ISO14443ARead(byte address, byte block, byte[] data, ref byte errorCode)
		{
			int ret = Check(address, "ISO14443A");
			if (ret != 0)
				return ret;
			if (!Reachable(block))
				return Refuse(0x23, ref errorCode);
			for (int i = 0; i < 16; i++)
				data[i] = selected.UID.Length == 7 ? selected.Memory[(block * 4 + i) % 64] : selected.Memory[block * 16 + i];
			return 0;
		}

		public static int ISO14443AWrite(byte address, byte block, byte[] data, ref byte errorCode)
		{
			int ret = Check(address, "ISO14443A");
			if (ret != 0)
				return ret;
			if (!Reachable(block))
				return Refuse(0x24, ref errorCode);
			int size = selected.UID.Length == 7 ? 4 : 16;
			Array.Copy(data, 0, selected.Memory, block * size, size);
			return 0;
		}
		#endregion

		#region ISO14443B
		public static int ISO14443BRequestNoAFI(byte address, byte slots, byte[] appData, byte[] PUPI, byte[] proInf, ref byte answerLen)
		{
			int ret = Check(address, "ISO14443B");
			if (ret != 0)
				return ret;
			Tag tag = FindTag("ISO14443B", null);
			if (tag == null)
				return 0x0E;
			tag.UID.CopyTo(PUPI, 0);
			tag.AppData.CopyTo(appData, 0);
			tag.ProInf.CopyTo(proInf, 0);
			answerLen = (byte)(tag.UID.Length + tag.AppData.Length + tag.ProInf.Length);
			return 0;
		}
		#endregion
	}
}
