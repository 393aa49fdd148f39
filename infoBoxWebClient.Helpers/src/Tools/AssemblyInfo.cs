namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    using System;

    /// <summary>
    /// This reads metadata of one assembly. Config, ConfigPath and BuildDate always use the entry
    /// assembly instead.
    /// </summary>
    public sealed class AssemblyInfo
	{
		#region Konstruktoren...

		/// <summary>
		/// Standardkonstruktor, welcher die Info-Daten der unter TordelorTools2
		/// laufende Anwendung liefert.
		/// </summary>
		public AssemblyInfo()
		{
            Assembly = ClientToolbox.AppEntryType.Assembly;
		}

		/// <summary>
		/// Konstruktor, welcher einfach das übergebene Assembly zum Auswerten
		/// hernimmt.
		/// </summary>
		/// <param name="assembly">
		/// Gibt Auskunft über die zugrundeliegende Version.
		/// </param>
		public AssemblyInfo(System.Reflection.Assembly assembly)
		{
			// A null assembly means the entry assembly, the same as the parameterless constructor.
			if (assembly==null)
			{
				Assembly = ClientToolbox.AppEntryType.Assembly;
			}
			else
			{
				Assembly = assembly;
			}
		}
		#endregion

		#region Eigenschaften...

		/// <summary>
		/// Referenz auf das Assembly Objekt.
		/// </summary>
		public System.Reflection.Assembly Assembly { get; }

		/// <summary>
		/// Name der Assembly.
		/// </summary>
		public string Title
		{
			get
			{
				object[] customAttributes=Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
				
				if (customAttributes.Length>0) 
				{
					System.Reflection.AssemblyTitleAttribute titleAttribute=(System.Reflection.AssemblyTitleAttribute)customAttributes[0];
					
					if (titleAttribute.Title!=null && titleAttribute.Title!="") 
					{
						return titleAttribute.Title;
					}
				}
				// If there is no non-empty title attribute, the file name of the CodeBase URI
				// without extension is used.
				return System.IO.Path.GetFileNameWithoutExtension(Assembly.CodeBase);
            }
		} 

		/// <summary>
		/// Version(1.0.00.00) der Assembly.
		/// </summary>
		public string Version
		{
			get
			{
				return Assembly.GetName().Version.ToString();
			}
		}

		/// <summary>
		/// Beschreibung der Assembly.
		/// </summary>
		public string Description
		{
			get 
			{
				object[] customAttributes=Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false);
				
				if (customAttributes.Length!=0) 
				{
					return ((System.Reflection.AssemblyDescriptionAttribute)customAttributes[0]).Description;
				}

				return "";
			}
		}

		/// <summary>
		/// Produktname der Assembly.
		/// </summary>
		public string Product
		{
			get 
			{
				object[] customAttributes=Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false);

				if (customAttributes.Length==0) 
				{
					return "";
				}
				
				return ((System.Reflection.AssemblyProductAttribute)customAttributes[0]).Product;
			}
		}
		
		/// <summary>
		/// Copyright-Anzeige der Assembly.
		/// </summary>
		public string Copyright
		{
			get
			{
				object[] customAttributes=Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false);
				
				if (customAttributes.Length==0) 
				{
					return "";
				}
				
				return ((System.Reflection.AssemblyCopyrightAttribute)customAttributes[0]).Copyright;
			}
		}

		/// <summary>
		/// Name der Firma, welche die Assembly herausgegeben hat.
		/// </summary>
		public string Company
		{
			get 
			{
				object[] customAttributes=Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
				
				if (customAttributes.Length==0) 
				{
					return "";
				}

				return ((System.Reflection.AssemblyCompanyAttribute)customAttributes[0]).Company;
			}
		}

		/// <summary>
		/// Pfad des Assembly Verzeichnisses
		/// </summary>
		public string Directory
		{
			get
			{
				return System.IO.Path.GetDirectoryName(Path);
			}
		}

		/// <summary>
		/// Pfad der Assembly Datei mit Name.
		/// </summary>
		public string Path
		{
			get
			{
				// Location is empty for assemblies loaded from bytes. Directory, Name and the
				// config lookup then get an empty path.
				return Assembly.Location;
			}
		}
		
		/// <summary>
		/// Name der Assembly Datei mit Endung.
		/// </summary>
		public string Name
		{
			get
			{
				return System.IO.Path.GetFileName(Path);
			}
		}

		/// <summary>
		/// Konfiguration der IBExpress.exe.
		/// </summary>
		public System.Configuration.Configuration Config
		{
            get
            {
                // This returns null when the config cannot be opened. ConfigPath then throws a
                // NullReferenceException.
                return AssemblyConfig.GetAssemblyConfig(ClientToolbox.AppEntryType.Assembly);
            }
		}

		/// <summary>
		/// Pfad der Konfigurationdatei.
		/// </summary>
		public string ConfigPath
        {
			get
			{
				return AssemblyConfig.GetAssemblyConfig(ClientToolbox.AppEntryType.Assembly).FilePath;
			}
		}

		/// <summary>
		/// Liefert das Builddatum zurück.
		/// </summary>
		public string BuildDate
		{
			get
			{
				const int peHeaderOffset = 60;
				const int linkerTimestampOffset = 8;

				// Only the first 2048 bytes are read, so the PE signature offset plus 12 must fall
				// inside this buffer or ToInt32 throws.
				byte[] b=new byte[2048];
				
				System.IO.Stream s = null;

				try
				{
					// This reads the entry assembly's file, not the Assembly property of this
					// instance.
					s = new System.IO.FileStream(ClientToolbox.AppEntryType.Assembly.Location, System.IO.FileMode.Open, System.IO.FileAccess.Read);
					s.Read(b, 0, 2048);
				}
				finally
				{
					if (s!=null)
					{
						s.Close();
					}
				}

				// The PE format stores, at offset 60 of the DOS header, the file offset of the
				// "PE\0\0" signature. The linker timestamp sits 8 bytes after it, past the 4-byte
				// signature and the 2-byte machine and section-count fields. If the signature is
				// at 128, the timestamp is read from 136.
				int index = BitConverter.ToInt32(b, peHeaderOffset);
				int secondsSince1970     = BitConverter.ToInt32(b, index + linkerTimestampOffset);
				DateTime result          = new System.DateTime(1970, 1, 1, 0, 0, 0);
				result = result.AddSeconds(secondsSince1970);
				// Only the whole-hour part of the local UTC offset is added. Half-hour zones lose
				// their minutes.
				result = result.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(result).Hours);

				// The result is "+build" followed by 14 digits (year, month, day, hour, minute,
				// second).
				return "+build" + result.ToString("yyyyMMddHHmmss");
			}
		}
		#endregion
	}
}
