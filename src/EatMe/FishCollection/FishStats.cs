using Calleza.Packets;
using SmartLocalization;

namespace EatMe.FishCollection
{
	/// <summary>
	/// Battle statistics of one fish, as last sent by the server in SM_FISH_INFO_STATS_UPDATE.
	/// </summary>
	public class FishStats
	{
		private const string STAT_NAME_KEY_FORMAT = "FishStats_{0}";

		private SM_FISH_INFO_STATS_UPDATE stats;

		public void UpdateStats(SM_FISH_INFO_STATS_UPDATE stats)
		{
			this.stats = stats;
		}

		/// <summary>
		/// One row per statistic, labelled with the text of "FishStats_&lt;name&gt;"; no rows before
		/// the first update.
		/// </summary>
		public FishStatisticsItem[] GetFishStatisticsItems()
		{
			if (stats == null)
			{
				return new FishStatisticsItem[0];
			}

			return new FishStatisticsItem[]
			{
				CreateItem("TotalBattles", stats.totalBattles),
				CreateItem("TopOnePlacings", stats.topOnePlacings),
				CreateItem("TopThreePlacings", stats.topThreePlacings),
				CreateItem("FishEaten", stats.fishEaten),
				CreateItem("Deaths", stats.deaths),
				CreateItem("LargestSize", stats.largestSize),
				CreateItem("HighestEvo", stats.highestEvo),
				CreateItem("HighestKillStreak", stats.highestKillStreak),
				CreateItem("Trophies", stats.trophies),
			};
		}

		private FishStatisticsItem CreateItem(string statName, int value)
		{
			return new FishStatisticsItem(LanguageManager.Instance.GetTextValue(string.Format(STAT_NAME_KEY_FORMAT, statName)), value.ToString());
		}
	}
}
