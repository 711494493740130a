/*
 * Holds per-friend state for the friend list, plus a small invitation record. GameInvitation is a
 * read-only snapshot of who sent an invite and when it expires. FriendData stores social and
 * server identity, presence and two timestamps. Its derived properties turn those timestamps into
 * seconds remaining, and from those into join and gift availability and Status.
 * UpdateSocialFriendData fills it from a platform profile and zeroes PlayerId until the server
 * maps the social id.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using Calleza.Enums;
using Calleza.Packets;

namespace EatMe.FriendList {
	public class GameInvitation {
		public readonly long PlayerId;
		public readonly string DisplayName;
		public readonly DateTime InvitationExpireTime;

		public GameInvitation(long playerId, string displayName, DateTime invitationExpireTime) {
			PlayerId = playerId;
			DisplayName = displayName;
			InvitationExpireTime = invitationExpireTime;
		}
	}
}

public class FriendData  {
	public enum FriendType {
		FaceBook,
		GameCenter,
		PlayService
	}

	public enum FriendStatus {
		Offline,
		InLobby,
		InGame
	}

	public string SocialNetworkId;
	public long PlayerId;
	public long pwfHostId;
	public string Name;
	public Texture2D Image;
	public FriendType Type;
	public PWF_STATE pwfState;
	public string ImageUrl;
	public int GameCount;
	public bool Online;
	public bool HasNotifiedInLast24h; 
	public DateTime endTimeStamp;
	public bool SameServer;
	public int Karma;
	public DateTime mayGiveGiftTimestamp;

	public bool SentToServerForValidation;

	public EMPublicPlayerInfoPD PlayerInfo;
	public EatMePlayerStatsPD PlayerStats;

	public bool InGame {
		get {
			// Requires both a future end time and Online. An unset end time gives -1 seconds, so
			// this reads false.
			return timeRemainInSec > 0 && Online;
		}
	}

	public bool ServerValidatedFriend  {
		// A zero PlayerId means the server has not matched this social id to a player.
		get { return PlayerId != 0; }
	}

	public bool IsSocialFriendType {
		get { return Type == FriendType.GameCenter || Type == FriendType.PlayService; }
	}

	public bool IsOnline {
		get { return Online; }
	}

	public bool CanJoinBattle {
		get { return InGame && TimeLeftToJoinSec > 0; }
	}

	public int TimeLeftToJoinSec {
		// Keeps a 100-second margin before the end time. With 250 seconds remaining this gives 150
		// to join; with 80 remaining it gives 0.
		get { return Mathf.Max(timeRemainInSec - 100, 0); }
	}

	public int timeRemainInSec {
		get { return GetTimeRemainByDateTime(endTimeStamp); }
	}

	public int mayGiveGiftTimeRemainInSec {
		get { return GetTimeRemainByDateTime(mayGiveGiftTimestamp); }
	}

	public bool IsSendGiftAvailable {
		// An unset gift timestamp yields -1, so gifting counts as available, and so does any time
		// already passed.
		get { return mayGiveGiftTimeRemainInSec <= 0; }
	}

	public FriendStatus Status {
		get { return Online ? (InGame ? FriendStatus.InGame : FriendStatus.InLobby) : FriendStatus.Offline; }
	}
		
	public void UpdateSocialFriendData (IUserProfile friend)
	{
		SocialNetworkId = friend.id;
		PlayerId = 0; // let's check with server's id for this social id
		Name = friend.userName;
		Image = friend.image;
		// Android maps to the Play services type and every other platform to Game Center.
		Type = Application.platform == RuntimePlatform.Android ? FriendType.PlayService : FriendType.GameCenter;
		Online = false;
		HasNotifiedInLast24h = false;
	}

	private int GetTimeRemainByDateTime(DateTime dateTime) {
		// DateTime.MinValue means unset and returns -1. Otherwise it returns the gap to the local
		// clock in seconds, cut toward zero, which is negative once the time has passed.
		return dateTime != DateTime.MinValue ? (int)(dateTime - DateTime.Now).TotalSeconds : -1;
	}
}
