using System;

namespace Zenvomex
{
	public partial class CSideData
	{
		/// <summary>
		/// Reads an addon list such as WEAPONS.TXT: each chunk is one addon, its header the name
		/// and its FILE line the file, numbered by position.
		/// </summary>
		void ReadAddons(int type, string filename)
		{
			CParserFile data = new CParserFile(filename);

			mAddonCount[type] = Math.Min(data.GetChunkCount(), MAX_ARENA_ADDONS);

			for (int n=0 ; n<mAddonCount[type] ; n++)
			{
				CParserFileChunk chunk = data.GetChunk(n);

				mAddons[type,n].name	= chunk.Name();
				mAddons[type,n].file	= "";
				mAddons[type,n].index	= n;
				chunk.GetString("FILE", ref mAddons[type,n].file);
			}
		}
	}
}
