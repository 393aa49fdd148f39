/// <summary>
/// Holds fixed build identifiers as compile-time string constants, grouped in one internal class.
/// </summary>
internal class BuildInformation
	{
		public const string Release = "3.30.000.000";

		public const string BuildNumber = "infoBox Main_2022-11-30.001";

		public const string Changeset = "36738";

		public const string StartTime = "2022-11-30T09:01:41";
	}
