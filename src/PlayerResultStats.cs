/*
 * Wraps one player's match-end entry with rank, level and experience, exposing the entry's fields
 * under display names. Values that need the local player's fish set, such as the experience cost
 * and the bonus, are filled only when the entry belongs to the local player. The personal-best
 * checks also store a new best in PlayerPrefs.
 */
using UnityEngine;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using EatMe.GameOver;
using EatMe.FishCollection;
using EatMe.Scripts.Util;

public class PlayerResultStats
{
    private const int NO_RANK_DIFF = 0;

	public int Level;
	protected DeathMatchEndEntry result;
    protected int rank;

    protected PlayerStatsExpData[] expGainDatas;

    /// <summary>
    /// Rank change set by UpdateRankUpInfo; zero means there is no rank-up info to show.
    /// </summary>
    public int RankDiff;

	public PlayerResultStats(int rank, DeathMatchEndEntry result, int level, int exp)
	{
		this.result = result;
		
		this.Level = level;
        this.Exp = exp;
        this.rank = rank;
	}

	public long PlayerId
	{
		get { return result.ownerId; }
	}

	public int Rank
	{
        get { return this.rank;  }	
	}

	public int FishType
	{
		get { return result.fishType; }
	}
	
	public sbyte SkinId
	{
		get { return result.fishSkinId; }
	}
	
	public int KillCount
	{
		get { return result.points; }
	}
	
	public int KillStreakCount
	{
		get { return result.killStreak; }
	}
	
	public string Name
	{
		get { return result.DisplayName; }
	}

	public int Size
	{
		get { return result.foodCount; }
	}

	public int DeathCount
	{
		get { return result.deaths; }
	}

	public int TrophiesGained
	{
		get { return result.trophiesGain; }
	}
	
	public int TotalTrophies
    {
        get { return result.trophies; }
    }

	// Reward is same as Skill points
	public int Reward
	{
		get { return result.points; }
	}

    public GameType CurrentGameType {
        get {
			return Singleton<ServiceGameOver>.Instance.ResultGameType;
        }
    }

    public virtual bool IsMyPlayer
    {
        get
        {
			// An entry is the local player's when its owner id equals the world service's player
			// id.
			return MonoSingleton<WorldService>.Instance.PlayerId == this.result.ownerId;
        }
    }

    public float ExpPercentage
    {
        get { return result.expBarPer; }
    }

    public int Exp { get; private set; }

    public int ExpToNextLevelCost
    {
        get
        {
            // Other players report 0, because PlayerFishSet is null for them.
            return IsMyPlayer ? PlayerFishSet.GetExpRequiredForNextLevel(this.Level) : 0;
        }
    }

    public PlayerStatsExpData[] ExpGainDatas
    {
        get { return expGainDatas; }
    }

    public BonusType bonusType
    {
        get
        {
			return this.IsMyPlayer ? PlayerFishSet.bonus : BonusType.NONE; 
        }
    }

    public bool HasRankUpInfo
    {
        get { return this.RankDiff != NO_RANK_DIFF; }
    }

	public void UpdateRankUpInfo(int trophies,int rankUp)
    {
        // Overwrites the entry's trophies, so TotalTrophies returns the new total afterwards.
        result.trophies = trophies;
		this.RankDiff = rankUp;
    }

    /// <summary>
    /// Gain i is paired with PlayerStatsExpType value i, so the array order must follow the enum
    /// order.
    /// </summary>
    public void InitExpData(float[] expGains)
    {
        this.expGainDatas = new PlayerStatsExpData[expGains.Length];
        for (int i = 0; i < expGains.Length; i++)
        {
            this.expGainDatas[i] = new PlayerStatsExpData((PlayerStatsExpType)i, expGains[i]);
        }
    }

    public bool IsBestKills
    {
        get
        {
			// Reading this writes to PlayerPrefs when it is true. With a stored best of 10 and 12
			// kills, it returns true and stores 12; a second read compares 12 ≥ 12 and is true
			// again. Zero kills never counts.
			bool isBest = IsMyPlayer ? this.KillCount >= PlayerPrefs.GetInt(GameOverController.bestKillKey) && KillCount != 0 : false;
			if (isBest)
			{
				PlayerPrefs.SetInt(GameOverController.bestKillKey, KillCount);
			}
			return isBest;
        }
    }

    public bool IsBestKillStreak
    {
        get
        {
			// Same rule as kills, applied to the kill streak.
			bool isBest = IsMyPlayer ? this.KillStreakCount >= PlayerPrefs.GetInt(GameOverController.bestKillStreakKey) && KillStreakCount != 0 : false;
			if (isBest)
			{
				PlayerPrefs.SetInt(GameOverController.bestKillStreakKey, KillStreakCount);
			}
			return isBest;
        }
    }

    public bool IsBestSize
    {
        get
        {
			// Same rule as kills, applied to size.
			bool isBest = IsMyPlayer ? this.Size >= PlayerPrefs.GetInt(GameOverController.bestSizeKey) && Size != 0 : false;
			if (isBest)
			{
				PlayerPrefs.SetInt(GameOverController.bestSizeKey, Size);
			}
			return isBest;
        }
    }

	FishSet PlayerFishSet
	{
		get
		{
			return IsMyPlayer ? Singleton<FishCollectionService>.Instance.SelectedFishSet : null;
		}
	}
}
