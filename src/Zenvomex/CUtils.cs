/*
 * Static helpers for reading line-based text data: GetLine yields the next meaningful uppercased
 * line, and GetInt, Tokens and CSVTokens split such lines into fields.
 */
using System;
using System.IO;

namespace Zenvomex
{
	public class CUtils
	{
		#region Fairly internalish

		public CUtils()
		{
		}

		/// <summary>
		/// Returns 0 for any string Convert.ToInt32 rejects, so a bad field looks the same as a
		/// real zero.
		/// </summary>
		public static int	atoi( string s)
		{
			try
			{
				return(Convert.ToInt32( s));
			}
			catch
			{
				return(0);
			}
		}

		/// <summary>
		/// Skips blank lines and lines starting with //, and returns null at end of stream.
		/// </summary>
		public static string	GetLine( StreamReader sr)
		{
			string	line;
			do
			{
				line	= sr.ReadLine();
				if	(line!=null)
				{
					line	= line.Trim().ToUpper();
				}
			}
			while	((line!=null)&&((line.Length==0)||(line.StartsWith("//"))));
			return(line);
		}

		public static int	GetInt( StreamReader sr)
		{
			string	line;
			char[]	sep     = {' ','\t',','};

			int		ret		= 0;

			line	= GetLine(sr);

			string[]	bits	= line.Split(sep);

			try
			{
				// Only the first field is parsed: "12, 5" yields 12, and unparsable text yields 0.
				ret	= Convert.ToInt32( bits[0]);
			}
			catch
			{
			}
			return(ret);
		}

		/// <summary>
		/// Trims spaces and double quotes from both ends of each element in place.
		/// </summary>
		public static void	StripCSVFromStrings( string[] line)
		{
			char[]	sep     = {' ','"'};
			for	(int i=0;i<line.GetLength(0);i++)
			{
				string	ns	= line[i].TrimEnd(sep);
				ns	= ns.TrimStart(sep);
				line[i]	= ns;
			}
		}

		public static string[ ]	Tokens( string line)
		{
			string[]	bits;
			string[]	nbits;
			char[]	sep     = {' ','\t',','};
			bits			= line.Split(sep);

			int k = 0,j=0;
			// The first pass counts non-empty pieces so the result is sized exactly: "A,  B"
			// splits into four pieces but yields [A, B].
			for	(k=0;k<bits.GetLength(0);k++)
			{
				if	(bits[k].Length>0)	j++;
			}

			nbits	= new string[j];
			j		= 0;

			for	(k=0;k<bits.GetLength(0);k++)
			{
				if	(bits[k].Length>0)
				{
					nbits[j]	= bits[k];
					j++;
				}
			}

			return(nbits);
		}

		public static string[ ]	CSVTokens( string line)
		{
			string[]	bits;
			char[]	sep     = {','};
			// Empty fields are kept, so "a,,b" gives three entries.
			bits	= line.Split(sep);
			return(bits);
		}
		#endregion

	}
}
