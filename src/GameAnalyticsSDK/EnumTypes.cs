/*
 * GameAnalytics enums for error severity, gender, progression status and resource flow; each
 * starts with Undefined, which is 0 and the default.
 */
#pragma warning disable 1591
namespace GameAnalyticsSDK 
{
	public enum GAErrorSeverity
	{
		Undefined,
		Debug,
		Info,
		Warning,
		Error,
		Critical
	}

	public enum GAGender
	{
		Undefined,
		male,
	    female
	}

	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	}

	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}
}
#pragma warning restore 1591
