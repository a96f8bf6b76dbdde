/*
 * Startup and map loading are checked against the test data files. Each test builds its own
 * CEditor, which reloads the side data and strings from DATA. One test also confirms that a loaded
 * map fits the view and sizes the deployment grid. Two of the checks open a file with
 * FileShare.None, which fails if a reader left it open. The parser is tested directly for hex
 * values and for the error form it shows when a file cannot be opened.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zenvomex;

public class EditorTests
{
	[Fact]
	public void SideDataIsLoadedAndResolvedAtStart()
	{
		using (CEditor editor = new CEditor())
		{
			CSideData data = CEditor.mSideData;

			Assert.Equal(2, data.mNumFormations);
			Assert.Equal("LINE", data.mFormations[1].mName);
			Assert.Equal(32, data.mFormations[1].mWidth);

			Assert.Equal(3, data.mBonusCount);
			Assert.Equal("SHIELDWALL", data.mBonus[2].bonusTag);

			// ReadAddons: one chunk an addon, numbered in file order, FILE line kept.
			Assert.Equal(3, data.mAddonCount[0]);
			// Addon type 0 and type 1 are counted separately; the count is the chunk count, capped
			// at MAX_ARENA_ADDONS.
			Assert.Equal(2, data.mAddonCount[1]);
			Assert.Equal("BOW", data.mAddons[0, 2].name);
			Assert.Equal("BOW.TXT", data.mAddons[0, 2].file);
			// The index is the chunk's position in the file, so the third chunk gets 2.
			Assert.Equal(2, data.mAddons[0, 2].index);
			Assert.Equal("TOWER", data.mAddons[1, 1].name);

			Assert.Equal(3, data.mSquadCount);
			TSquadTemplate pikemen = data.mSquads[data.GetSquadFromName("pikemen")];
			Assert.Equal(64, pikemen.men);
			Assert.Equal(3, pikemen.stringID);
			Assert.Equal(3u, pikemen.formations);
			Assert.Equal(0, pikemen.defaultFormation);
			Assert.Equal(1, pikemen.allowedAddons[0, 1]);	// *SPEAR
			Assert.Equal(0, pikemen.allowedAddons[0, 0]);
			Assert.Equal(1, pikemen.allowedAddons[1, 1]);	// TOWER
			// The three default bonus values are compared in order.
			Assert.Equal(new[] { 3, 1, 0 }, new[] { pikemen.defaultBonuses[0], pikemen.defaultBonuses[1], pikemen.defaultBonuses[2] });

			TSquadTemplate archers = data.mSquads[1];
			Assert.Equal(1, archers.defaultFormation);
			Assert.Equal(0, archers.allowedAddons[1, 0] + archers.allowedAddons[1, 1]);

			Assert.Equal(new Size(32, 32), archers.icon.mBitmap.Size);
			// (31,0) is the top-right pixel of the 32 by 32 icon.
			Assert.Equal(Color.FromArgb(40, 120, 40), archers.icon.mBitmap.GetPixel(31, 0));

			// The icon's file is closed once read.
			new CTGA("DATA\\UI\\TEXTURES\\ICONS\\ARCHERS.TGA");
			// FileShare.None throws if any handle to the file is still open, so this passes only
			// if CTGA closed it.
			new FileStream("DATA\\UI\\TEXTURES\\ICONS\\ARCHERS.TGA", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
		}
	}

	[Fact]
	public void ParserReadsHexValuesAndReportsAFileItCannotOpen()
	{
		CParserFileChunk chunk = new CParserFileChunk("FLAGS");
		chunk.AddLine("MASK 1f", 0);
		uint mask = 0;
		Assert.True(chunk.GetHex("MASK", ref mask));
		// "1f" is read as hex, which is 31.
		Assert.Equal(0x1Fu, mask);

		string shown = null;
		// Waits for whatever form the CParserFile constructor shows for the missing file and
		// records its caption.
		Drive.Answer<Form>(() => new CParserFile("DATA\\NONE.TXT"), box =>
		{
			shown = box.Text;
			box.Close();
		});
		Assert.Equal("Error", shown);
	}

	[Fact]
	public void LoadMapReadsThePcxAndSizesTheGrid()
	{
		using (CEditor editor = Drive.Editor(true))
		{
			CBattleMap map = CEditor.mBattleMap;
			Assert.Equal("DATA\\MAPS\\VALLEY", map.mMapName);
			Assert.Equal(new Size(64, 48), map.mPCX.mBitmap.Size);
			Assert.Equal(512, map.mWidth);
			Assert.Equal(48, CEditor.GetOrderTileWidth());
			// (512-128)/8 = 48 columns; the height, 384 as the scale check uses, gives (384-128)/8
			// = 32 rows.
			Assert.Equal(32, CEditor.GetOrderTileHeight());
			// The grid holds one int per tile, row by row.
			Assert.Equal(48 * 32, map.mDeployment.Length);

			// A run of grass opens each row; the road crosses rows 22 to 24.
			Assert.Equal(Color.FromArgb(96, 160, 64), map.mPCX.mBitmap.GetPixel(0, 0));
			Assert.Equal(Color.FromArgb(160, 128, 80), map.mPCX.mBitmap.GetPixel(5, 23));

			// The view is rescaled to fit the window.
			UserControl1 view = Drive.View(editor);
			// The scale is chosen so that the whole 512 by 384 map fits the client area; it is
			// compared to three decimal places.
			Assert.Equal(System.Math.Min(view.ClientSize.Width / 512f, view.ClientSize.Height / 384f), Drive.Get<float>(view, "mScale"), 3);

			// Cancel keeps the map that was loaded.
			Drive.Answer<TextEntryBox>(() => Drive.Menu(editor, "&File", "&Load Map..."), box => Drive.Click(box, "Cancel"));
			// Assert.Same shows that the map object was not even replaced.
			Assert.Same(map, CEditor.mBattleMap);

			Drive.Menu(editor, "&File", "E&xit");
			// Closing a form shown without ShowDialog disposes it.
			Assert.True(editor.IsDisposed);
		}
	}

	[Fact]
	public void StringStoreLooksUpTagsFromTheTextFiles()
	{
		using (CEditor editor = new CEditor())
		{
			Assert.Equal("Hill Archers", CEditor.mStringStore.GetString("IDS_SQUADNAME2"));
			Assert.Equal("Swordsmen of the Vale", CEditor.mStringStore.GetString("ids_squadname1"));
			// Lookup ignores case, and an unknown tag comes back as "<Unknown: TAG>" with the tag
			// in upper case.
			Assert.Equal("<Unknown: IDS_NONE>", CEditor.mStringStore.GetString("ids_none"));

			// Each text file is closed once read.
			new CStringStore();
			// The same open check as for the icon, here for a text file read by CStringStore.
			new FileStream("DATA\\TEXT\\TEXT0.TXT", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
		}
	}
}
