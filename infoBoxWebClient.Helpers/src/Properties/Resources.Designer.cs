namespace Tordelor.InfoBoxWebClient.Helpers.Properties
{
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// The library's images and icons (Properties/Resources.resx), shared with the programs.
	/// </summary>
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[DebuggerNonUserCode]
	public class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new ResourceManager("Tordelor.InfoBoxWebClient.Helpers.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		public static Bitmap pdf => (Bitmap)ResourceManager.GetObject("pdf", resourceCulture);

		public static Bitmap find => (Bitmap)ResourceManager.GetObject("find", resourceCulture);

		public static Bitmap find_next => (Bitmap)ResourceManager.GetObject("find_next", resourceCulture);

		public static Bitmap find_previous => (Bitmap)ResourceManager.GetObject("find_previous", resourceCulture);

		public static Bitmap earth_lock => (Bitmap)ResourceManager.GetObject("earth_lock", resourceCulture);

		public static Bitmap imgLogoGaldera => (Bitmap)ResourceManager.GetObject("imgLogoGaldera", resourceCulture);

		public static Bitmap doctor => (Bitmap)ResourceManager.GetObject("doctor", resourceCulture);

		public static Bitmap folder => (Bitmap)ResourceManager.GetObject("folder", resourceCulture);

		public static Bitmap text_binary => (Bitmap)ResourceManager.GetObject("text_binary", resourceCulture);

		public static Bitmap text_rich => (Bitmap)ResourceManager.GetObject("text_rich", resourceCulture);

		public static Bitmap text => (Bitmap)ResourceManager.GetObject("text", resourceCulture);

		public static Icon infoBox => (Icon)ResourceManager.GetObject("infoBox", resourceCulture);

		public static Icon webClient => (Icon)ResourceManager.GetObject("webClient", resourceCulture);
	}
}
