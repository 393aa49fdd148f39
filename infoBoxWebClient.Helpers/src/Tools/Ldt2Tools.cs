/*
 * Static LDT2 helpers: one deletes a saved file and reports success as a bool, the other
 * recognises the two shipping type names treated as LDT2.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
	public static class Ldt2Tools
	{
		/// <summary>
		/// Success code of an LDT2 session
		/// </summary>
		public const string AbrufOK = "Abruf.OK";

		/// <summary>
		/// Delete file
		/// </summary>
		public static bool DeleteLdt2Sav(string path)
		{
			try
			{
				File.Delete(path);
				// A missing file in an existing folder gives true; a missing folder throws and
				// gives false.
				if (File.Exists(path))
				{
					return false;
				}
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}
		
		public static bool ShippingTypeIsLDT2(string name)
		{
			if (name == "LDT2" || name == "SFTP2")
			{
				return true;
			}

			return false;
		}
	}
}
