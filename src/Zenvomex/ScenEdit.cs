/*
 * Holds a list entry type, a battle-map loader, a tag-based text file parser and a reader for
 * 8-bit paletted PCX images. CParserFile reads a file line by line and opens a new
 * CParserFileChunk at each bracketed header. It stores every other line in the current chunk as an
 * upper-cased tag plus value. Each Get call consumes the first unread line with its tag, so
 * repeated calls walk through duplicate tags in file order. CBattleMap.Load decodes NAME.PCX
 * through CPalettePCX and sizes its deployment grid from the image.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace Zenvomex {

    /// <summary>
    /// Summary description for ListItem.
    /// </summary>
    public class CListItem {
        public string mString;
        public int    mData;

        public CListItem() {
        }

        // will display the label in the control box of a list of "ListItems"
        public override string ToString() {
            // List controls display an object's ToString, so a CListItem appears as mString while
            // mData travels with it.
            return mString;
        }
    };

    /// <summary>
    /// Handle loading of a battle map PCX.
    /// </summary>
    public class CBattleMap {
        public  CPalettePCX mPCX;
        public  string      mMapName;
        public  int         mWidth;
        public  int         mHeight;
        public  int[]       mDeployment;

        public CBattleMap() {
            mPCX = null;    
            mHeight = 0;
            mWidth = 0;
        }

        /// <summary>
        /// The map is eight units per PCX pixel. Example: an 80 by 64 image gives 640 by 512, so
        /// the grid holds ((640-128)/8)*((512-128)/8) = 64*48 = 3072 cells. A CPalettePCX failure
        /// throws out of Load after mMapName has already changed.
        /// </summary>
        public void Load(string mapName) {
            mMapName = mapName;
            mPCX = new CPalettePCX(mMapName+".PCX");

            mWidth  = mPCX.mBitmap.Width*8;
            mHeight = mPCX.mBitmap.Height*8;

            // allocate the deployment grid
            mDeployment = new Int32[((mWidth-128)/8) * ((mHeight-128)/8)];
        }

        public void Close() {
        }
    }

    /// <summary>
    /// Summary description for CParserFileChunk.
    /// </summary>
    public class CParserFileChunk {
        string mName;

	    TParserFileLine[]	mLines;

        public CParserFileChunk(string name) {
            mName  = name;
            mLines = new TParserFileLine[0];
        }

        public string       Name()      {return mName;}

        /// <summary>
        /// Goes through FindLine, so a found line is marked used just as if its value had been
        /// read.
        /// </summary>
        public bool FindTag(string tag) {
            return (FindLine(tag) != null) ? true : false;
        }

        /// <summary>
        /// The ref value becomes true only for "1" or "TRUE", and is left untouched when the tag is
        /// missing.
        /// </summary>
        public bool GetBool(string tag, ref bool boolean) {
		    string line	= FindLine(tag);
		    if(line!=null) {
			    boolean	= false;
			    if(line=="1" || line.ToUpper()=="TRUE")		boolean=true;
			    return true;
		    }
		    return false;
   	    }

	    /// <summary>
	    /// Convert.ToInt32 throws on text that is not a decimal integer, including the empty value
	    /// of a tag alone on its line. The line is already marked used by then.
	    /// </summary>
	    public bool GetValue(string tag, ref int value) {
		    string line	= FindLine(tag);
		    if(line!=null) {
			    value	= Convert.ToInt32(line);
			    return true;
		    }
		    return false;
   	    }
	    public bool GetFloat(string tag, ref float value) {
		    string line	= FindLine(tag);
		    if(line!=null) {
			    value	= (float)Convert.ToDouble(line);
			    return true;
		    }
		    return false;
   	    }

	    public bool GetUnsigned(string tag, ref uint value) {
		    string line	= FindLine(tag);
		    if(line!=null) {
			    value	= Convert.ToUInt32(line);
			    return true;
		    }
		    return false;
   	    }

	    public bool GetString(string tag, ref string theString ) {
		    string line	= FindLine(tag);
		    if(line!=null) {
			    theString	= line;
			    return true;
		    }
		    return false;
   	    }

	    public bool GetHex(string tag, ref uint value ) {
		    string line	= FindLine(tag);
		    if(line!=null) {
			    value	= Convert.ToUInt32(line, 16);
			    return true;
		    }
		    return false;
   	    }

        /// <summary>
        /// Example: if Tokens yields gold, 100 and extra, the entry gets tag GOLD and value "100
        /// EXTRA", rejoined with single spaces. The array is copied into one a slot larger on every
        /// call.
        /// </summary>
        public void AddLine(string line, uint lineNumber) {
            TParserFileLine newLine;

		    newLine = new TParserFileLine();
		    string[] parts = CUtils.Tokens(line);
		    newLine.tag  = parts[0].ToUpper();
		    newLine.line = "";
	    	for (int x=1; x<parts.GetLength(0); x++) {
		    	if (x != 1) newLine.line += " ";
			    newLine.line += parts[x].ToUpper();
		    }
		    newLine.used = 0;
		
		    TParserFileLine[] newLines = new TParserFileLine[mLines.GetLength(0)+1];
		    mLines.CopyTo(newLines, 0);
		    mLines = newLines;
		    mLines[mLines.GetLength(0)-1] = newLine;
	    }

	    public int GetEntryCount() {
		    return mLines.GetLength(0);
	    }

	    /// <summary>
	    /// Matching ignores tag case and returns the first entry not yet used, marking it. Example:
	    /// with two SPEED lines, successive calls return the first value, then the second, then
	    /// null.
	    /// </summary>
	    public string FindLine(string tag) {
		    string upperTag = tag.ToUpper();
		    for (int i=0; i<mLines.GetLength(0); i++) {
                if (mLines[i].used==0 && mLines[i].tag==upperTag) {
                    mLines[i].used = 1;
                    return mLines[i].line;
                }
            }
	    	return null;
	    }
    }

    /// <summary>
    /// Summary description for CParserFile.
    /// </summary>
    public class CParserFile {
        ArrayList mChunks;
        CParserFileChunk mGlobalChunk;

        /// <summary>
        /// Any exception while opening or reading is caught and shown in a message box, so the
        /// constructor does not throw. Chunks read before a failure are kept.
        /// </summary>
        public CParserFile(string filename) {
		    mGlobalChunk = new CParserFileChunk("");
	    	CParserFileChunk current = mGlobalChunk;
    		mChunks = new ArrayList();

		    // open the file and start parsing
		    FileStream file = null;
		    try {
			    string line;
			    file = new FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			    StreamReader reader = new StreamReader(file);
			    while ((line=CUtils.GetLine(reader)) != null) {
				    string chunkHeader;
				    if ((chunkHeader=IsChunkHeader(line)) != null) {
                        current = new CParserFileChunk(chunkHeader);
                        mChunks.Add(current);
				    }
				    else {
					    // Lines before any header go to mGlobalChunk, which GetChunkCount and
					    // GetChunk(int) do not include.
					    current.AddLine(line, 0);
				    }
			    }
	    	}
		    catch {
			    MessageBox.Show("Failed to load "+filename, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
		    }
		    finally {
			    if (file!=null) file.Close();
		    }
	    }
        /// <summary>
        /// TrimStart and TrimEnd strip repeated brackets, so [[SIDE]] gives SIDE. A line that does
        /// not start with '[' and end with ']' returns null and is stored as an ordinary line.
        /// </summary>
        private string IsChunkHeader(string line) {
		    if (line[0]=='[') {
			    line	= line.TrimStart('[');
			    if (line.EndsWith("]")) {
				    line = line.TrimEnd(']');
				    return line;
			    }
        	}
    		return null;
	    }

        public int  GetChunkCount() {return mChunks.Count;}

        public CParserFileChunk GetChunk( int index) {
		    return (CParserFileChunk)mChunks[index];
	    }
        /// <summary>
        /// Returns the first chunk with a matching name, so a duplicated header is reachable only
        /// by index.
        /// </summary>
        public CParserFileChunk GetChunk(string tag) {

		    for (int i=0; i<mChunks.Count; i++) {
                // Lines are read upper-cased, so a header matches whatever its case in the file.
                if (tag.ToUpper()== ((CParserFileChunk)mChunks[i]).Name() ) {
                    return ((CParserFileChunk)mChunks[i]);
                }
			}
       		return null;
        }

        public CParserFileChunk GetGlobalChunk() {
            return mGlobalChunk;
        }
    }
}

/// <summary>
/// Summary description for CPCXHeader.
/// </summary>
public class CPCXHeader {
    /// <summary>
    /// Fields follow the 128-byte PCX header in file order, read little-endian by BinaryReader: 4
    /// bytes, six 16-bit values, 48 palette bytes, 2 bytes, four 16-bit values and 54 filler bytes.
    /// </summary>
    public byte Id;
    public byte Version;
    public byte Encoding;
    public byte BitsPerPixel;
    public ushort Xmin;
    public ushort Ymin;
    public ushort Xmax;
    public ushort Ymax;
    public ushort Hdpi;
    public ushort Vdpi;
    public byte[] EgaPalette;
    public byte Reserved;
    public byte NumberOfPlanes;
    public ushort BytesPerLine;
    public ushort PaletteInfo;
    public ushort HScreenSize;
    public ushort VScreenSize;
    public byte[] Filler;

    public CPCXHeader() {
        EgaPalette = new byte[48];
        Filler = new byte[54];
    }
}

/// <summary>
/// Summary description for CPalettePCX.
/// </summary>
public class CPalettePCX {
    public CPCXHeader mHeader;
    public Bitmap mBitmap;
    public byte[,] mRawData;

    /// <summary>
    /// Only images whose planes times bits per pixel equal 8 are decoded. Anything else, or any
    /// read error, shows a message and throws FileNotFoundException. The non-paletted throw is
    /// caught by the outer catch, so that case shows two messages.
    /// </summary>
    public CPalettePCX(string filename) {
        mHeader = new CPCXHeader();

        FileStream file = null;
        try {
            // open the file and start parsing
            file = new FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            BinaryReader reader= new BinaryReader(file);
            mHeader.Id = reader.ReadByte();
            mHeader.Version = reader.ReadByte();
            mHeader.Encoding = reader.ReadByte();
            mHeader.BitsPerPixel = reader.ReadByte();
            mHeader.Xmin = reader.ReadUInt16();
            mHeader.Ymin = reader.ReadUInt16();
            mHeader.Xmax = reader.ReadUInt16();
            mHeader.Ymax = reader.ReadUInt16();
            mHeader.Hdpi = reader.ReadUInt16();
            mHeader.Vdpi = reader.ReadUInt16();
            mHeader.EgaPalette = reader.ReadBytes(48);
            mHeader.Reserved = reader.ReadByte();
            mHeader.NumberOfPlanes = reader.ReadByte();
            mHeader.BytesPerLine = reader.ReadUInt16();
            mHeader.PaletteInfo = reader.ReadUInt16();
            mHeader.HScreenSize = reader.ReadUInt16();
            mHeader.VScreenSize = reader.ReadUInt16();
            mHeader.Filler = reader.ReadBytes(54);

            // decode bits per pixel and planes
            int scanlineBits = mHeader.NumberOfPlanes * mHeader.BitsPerPixel;
            if (scanlineBits == 8) {
                int plane, i;
                int bytesPerScan = mHeader.BytesPerLine;
                int scanLength = bytesPerScan * mHeader.NumberOfPlanes;
                // The bounds are inclusive: Xmin 0 and Xmax 639 give a width of 640.
                int width = mHeader.Xmax-mHeader.Xmin+1;
                int height = mHeader.Ymax-mHeader.Ymin+1;
                byte data, dataByte = 0, runCount;
                byte[] scanLine = new byte[scanLength];
                byte[] palette = new byte[768];
                mBitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                mRawData = new byte[width, height];
 

                for (i=0; i<height; i++) {
                    // A run can carry over from one plane into the next within a row, but it is
                    // reset at the start of each row.
                    runCount = 0;
                    for (plane=0; plane<mHeader.NumberOfPlanes; plane++) {
                        int bytesScanned = 0;
                        while (bytesScanned < bytesPerScan) {
                            if (runCount == 0) {
                                data = reader.ReadByte();
                                // Both top bits set marks a run: the low six bits give the count
                                // and the next byte the value, so 0xC3 followed by 0x07 writes
                                // three 7s. Any other byte is one literal pixel.
                                if ((data & 0xc0) == 0xc0) {
                                    runCount = (byte)(data & 0x3f);
                                    dataByte = reader.ReadByte();
                                }
                                else {
                                    runCount = 1;
                                    dataByte = data;
                                }
                            }

                            while (runCount != 0 && bytesScanned < bytesPerScan) {
                                scanLine[bytesScanned+plane*bytesPerScan] = dataByte;
                                runCount--;
                                bytesScanned++;
                            }
                        }
                    }
                    // The loop reuses plane as the x coordinate. Only the first width bytes of
                    // each scan line are kept, dropping any extra bytes when BytesPerLine is
                    // larger.
                    for (plane=0; plane<width; plane++) {
                        mRawData[plane, i] = scanLine[plane];
                    }
                }

	            // The palette is the last 768 bytes, 256 RGB triples. Seeking 769 back and reading
	            // one byte skips the byte just before it.
	            reader.BaseStream.Seek (-769, SeekOrigin.End); 
                reader.ReadByte();

                // If this read throws, palette keeps its zero-filled allocation and every pixel
                // comes out black.
                try {
                    palette = reader.ReadBytes(768);
                }
                catch {
                    Console.WriteLine("Failed Palette...");
                }

                for (i=0; i<height; i++) {
                    for (plane=0; plane<width; plane++) {
                        // Index 5, for example, reads palette[15], [16] and [17] as red, green and
                        // blue. The three-argument FromArgb makes the pixel fully opaque.
                        int lookUp = mRawData[plane, i];
                        int red, green, blue;
                        red   = palette[0+lookUp*3];
                        green = palette[1+lookUp*3];
                        blue  = palette[2+lookUp*3];
                        mBitmap.SetPixel(plane, i, System.Drawing.Color.FromArgb(red, green, blue));
                    }
                }
            }
            else {
                MessageBox.Show("PCX is not a paletted file:"+filename, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                throw new FileNotFoundException();
            }
        }
        catch {
            MessageBox.Show("Failed to load PCX file "+filename, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            throw new FileNotFoundException();
        }
        finally {
            if (file!=null) file.Close();
        }
    }
}
