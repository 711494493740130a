namespace EatMe.FishCollection
{
	/// <summary>
	/// One row of the fish statistics popup: a localized label and the value already formatted.
	/// </summary>
	public class FishStatisticsItem
	{
		public readonly string Name;
		public readonly string Statistics;

		public FishStatisticsItem(string name, string statistics)
		{
			Name = name;
			Statistics = statistics;
		}
	}
}
