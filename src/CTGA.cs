/*
 * Loads an uncompressed true-colour TGA image from disk into mBitmap, a 32-bit ARGB bitmap, filled
 * pixel by pixel with SetPixel. The 18-byte header gives the image type, size, depth and row
 * order, and pixels are read straight after it. Failures and compressed types are reported in a
 * message box rather than thrown, so mBitmap may be null, blank or partly filled afterwards.
 */
using System.IO;

using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;


public class CTGA
{
    public Bitmap mBitmap;


	public CTGA( string filename)
	{
		FileStream	f			= null;
		try
		{
			f					= new FileStream( filename, FileMode.Open, FileAccess.Read);
			BinaryReader br			= new BinaryReader( f);
			byte [] fileDescription;

			// Image Descriptor
			int     BitsPerPixel;
			bool	BottomToTop		= true;

			fileDescription		= br.ReadBytes(18);
			BitsPerPixel		= fileDescription[16];
			// Header sizes are little-endian 16-bit values: bytes 0x80 and 0x02 give 128 + 256*2 =
			// 640.
			int width			= fileDescription[ 12] + 256 * fileDescription[ 13];
			int height			= fileDescription[ 14] + 256 * fileDescription[ 15];
			// When bit 5 of the descriptor byte is set, rows are stored top to bottom; otherwise
			// the loop below fills from the last row upward.
			if ((fileDescription[17] & 0x20)!=0)
			{
				BottomToTop =false;
			}

			// Read in the bitmap (first of all generic RGB images, so no decompression is done)
			mBitmap			= new Bitmap( width, height, PixelFormat.Format32bppArgb);

			// In the TGA format, type 2 is uncompressed true-colour; other types are not decoded
			// and leave the bitmap blank.
			if	(fileDescription[2] == 2)
			{
				int x, y, Start, End, ChangeY;
				int r = 0,g = 0,b = 0;
				Color c;
				Start = 0;
				End = height;
				ChangeY = 1;
				if (BottomToTop)
				{
					Start = height - 1;
					End = -1;
					ChangeY = -1;
				}
				for (y = Start; y != End; y = (y + ChangeY))
				{
					for (x = 0; x < width; x++)
					{
						// 32 Bit Image
						if (BitsPerPixel == 32)
						{
							b = br.ReadByte();
							g = br.ReadByte();
							r = br.ReadByte();
							// The alpha byte is skipped, and FromArgb(r,g,b) makes every pixel
							// opaque.
							br.ReadByte();
						}
						// 24 Bit Image
						else if (BitsPerPixel == 24)
						{
							b = br.ReadByte();
							g = br.ReadByte();
							r = br.ReadByte();
						}
						// 15 or 16 Bit Image
						else if	((BitsPerPixel == 16) || (BitsPerPixel == 15))
						{
							ushort RGB16;
							RGB16	= br.ReadUInt16();
							// Each 5-bit channel is widened to 8 bits: 31 becomes 7|248 = 255, and
							// 16 becomes 0|128 = 128.
							r		= (RGB16 >> 10) & 0x1F;
							r		= ((r & 0x07) | (r << 3));
							g		= (RGB16 >> 5) & 0x1F;
							g		= ((g & 0x07) | (g << 3));
							b		= (RGB16 ) & 0x1F;
							b		= ((b & 0x07) | (b << 3));  
						}
						c = Color.FromArgb( r, g, b);
						mBitmap.SetPixel( x, y, c);
					}
				}
			}
			else
			{
				MessageBox.Show("TGA is not a simple file, perhaps compressed?:"+filename,"Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}
		catch
		{
			MessageBox.Show("Failed to load TGA:"+filename,"Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
		}
		finally
		{
			if	(f!=null)	f.Close();
		}
	}
}
