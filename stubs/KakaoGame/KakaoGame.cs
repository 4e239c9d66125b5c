// Stand-in for the Kakao Game SDK (sign-in and Kakao messaging). Plain: a guest sign-in makes a
// player id and keeps the session in PlayerPrefs, so it survives a restart; linking the guest to a
// Kakao account, signing out and the Google sign-in only change that stored state. Messages are
// recorded, not sent.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result of an SDK call. In the global namespace, as the game's files use it without an import.
/// </summary>
public enum KakaoResult
{
	Success = 200,
	UserCanceled = 9001,
	NotAuthorized = 401,
	NotExistData = 404,
}

namespace KakaoGame.SDK
{
	using KakaoGame.SDK.Kakao;

	/// <summary>
	/// The signed-in session. Calls complete at once.
	/// </summary>
	public static class KGSession
	{
		const string PLAYER_KEY = "KGSDK_PLAYER_ID";
		const string KAKAO_KEY = "KGSDK_KAKAO_LINKED";
		const string GOOGLE_KEY = "KGSDK_GOOGLE";
		const string MESSAGE_KEY = "KGSDK_ALLOW_MESSAGE";

		/// <summary>Stand-in only: every game message sent, as "receiverId:templateId".</summary>
		public static readonly List<string> sentMessages = new List<string>();

		public static bool isLoggedIn { get { return PlayerPrefs.HasKey(PLAYER_KEY); } }
		public static bool isGuest { get { return PlayerPrefs.GetInt(KAKAO_KEY, 0) == 0; } }
		public static bool isGoogleLoggedIn { get { return PlayerPrefs.GetInt(GOOGLE_KEY, 0) == 1; } }

		public static KakaoUser player
		{
			get
			{
				if (!isLoggedIn) return null;
				return new KakaoUser(PlayerPrefs.GetString(PLAYER_KEY), PlayerPrefs.GetInt(MESSAGE_KEY, 1) == 1);
			}
		}

		/// <summary>Signs in the stored session, or starts a new guest one.</summary>
		public static KakaoResult Login()
		{
			if (!isLoggedIn)
			{
				// Each install its own id: not the engine's Random, whose seed is fixed so that runs repeat.
				PlayerPrefs.SetString(PLAYER_KEY, string.Format("{0:D8}", new System.Random().Next(10000000, 99999999)));
				PlayerPrefs.SetInt(KAKAO_KEY, 0);
			}
			return KakaoResult.Success;
		}

		/// <summary>Links the signed-in guest to a Kakao account; the player id stays.</summary>
		public static KakaoResult ConnectKakao()
		{
			if (!isLoggedIn) return KakaoResult.NotAuthorized;
			PlayerPrefs.SetInt(KAKAO_KEY, 1);
			return KakaoResult.Success;
		}

		public static KakaoResult Logout()
		{
			if (!isLoggedIn) return KakaoResult.NotAuthorized;
			PlayerPrefs.DeleteKey(PLAYER_KEY);
			PlayerPrefs.DeleteKey(KAKAO_KEY);
			return KakaoResult.Success;
		}

		public static KakaoResult LoginGoogle()
		{
			PlayerPrefs.SetInt(GOOGLE_KEY, 1);
			return KakaoResult.Success;
		}

		public static KakaoResult LogoutGoogle()
		{
			PlayerPrefs.SetInt(GOOGLE_KEY, 0);
			return KakaoResult.Success;
		}

		/// <summary>The settings view where the player allows or refuses Kakao messages; the stand-in flips it.</summary>
		public static KakaoResult ShowAllowMessageSettingView()
		{
			if (!isLoggedIn || isGuest) return KakaoResult.NotAuthorized;
			PlayerPrefs.SetInt(MESSAGE_KEY, PlayerPrefs.GetInt(MESSAGE_KEY, 1) == 1 ? 0 : 1);
			return KakaoResult.Success;
		}

		public static KakaoResult SendGameMessage(string receiverId, string templateId)
		{
			if (!isLoggedIn || isGuest) return KakaoResult.NotAuthorized;
			sentMessages.Add(receiverId + ":" + templateId);
			return KakaoResult.Success;
		}
	}
}

namespace KakaoGame.SDK.Kakao
{
	/// <summary>The signed-in player as the SDK reports it.</summary>
	public class KakaoUser
	{
		public KakaoUser(string playerId, bool isAllowedMessage)
		{
			PlayerId = playerId;
			IsAllowedMessage = isAllowedMessage;
			PhotoURL = string.Empty;
		}

		public string PlayerId { get; private set; }
		public string PhotoURL { get; private set; }
		public bool IsAllowedMessage { get; private set; }
	}
}
