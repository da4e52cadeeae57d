/*
 * Plain data classes for Google Play achievement, event and leaderboard records; they hold public
 * fields only and carry no behavior.
 */
namespace Prime31
{
	/// <summary>
	/// GooglePlay achievement metadata.
	/// </summary>
	public class GPGAchievementMetadata
	{
		/// <summary>
		/// Step progress appears both as integers, completedSteps and numberOfSteps, and as
		/// preformatted strings.
		/// </summary>
		public string formattedCompletedSteps;
		public string achievementId;
		public string achievementDescription;
		public int numberOfSteps;
		public int type;
		public double lastUpdatedTimestamp;
		public string formattedNumberOfSteps;
		public int state;
		public double progress;
		public string revealedIconUrl;
		public string unlockedIconUrl;
		public string name;
		public int completedSteps;
		public long xpValue;
	}


	/// <summary>
	/// GooglePlay event.
	/// </summary>
	public class GPGEvent
	{
		public long count;
		public string eventDescription;
		public string eventId;
		public string imageUrl;
		public string name;
		public bool visible;
	}
	
	
	/// <summary>
	/// GooglePlay leaderboard metadata.
	/// </summary>
	public class GPGLeaderboardMetadata
	{
		/// <summary>
		/// A leaderboard keeps only its id, title, icon address and order value.
		/// </summary>
		public string title;
		public double order;
		public string leaderboardId;
		public string iconUrl;
	}
}
