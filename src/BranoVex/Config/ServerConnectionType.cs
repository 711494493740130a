/*
 * Values are implicit, running from None at 0 to MAX at 23, so MAX equals the number of entries
 * before it and inserting an entry shifts every later value.
 */
namespace BranoVex.Config
{
	public enum ServerConnectionType : int
	{
        None,
        LOCAL_TEST,
        DEV,
        QA,
        STAGE_USA_EAST,
        STAGE_USA_WEST,
        STAGE_EU_WEST,
        STAGE_EU_CENTRAL,
        STAGE_SINGAPOR,
        STAGE_MUMBAI,
        STAGE_SYDNEY,
        STAGE_SEOUL,
        STAGE_SAO_PAULO,
        PROD,
        PROD_USA_EAST,
        PROD_USA_WEST,
        PROD_EU_WEST,
        PROD_EU_CENTRAL,
        PROD_SINGAPOR,
        PROD_MUMBAI,
        PROD_SYDNEY,
        PROD_SEOUL,
        PROD_SAO_PAULO,
        MAX
	}
}
