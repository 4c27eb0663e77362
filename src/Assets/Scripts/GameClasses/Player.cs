/*
 * Holds one player's identity, rating, cosmetics and profile details, and draws that player with
 * Unity IMGUI. A player is built from explicit values, from a six-line text record, or through
 * MakeProfile from a longer profile record that adds dates, wins, status and badges. ViewProfile
 * puts the player in the static SelectedProfile and sends a ReqProfile request, and
 * DrawViewProfile then renders SelectedProfile, blanking the details while the static HidingInfo
 * is true. Friend and stance checks read FriendsList and the local player's data in World.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class Player
{
	/// <summary>
	/// Shared by all players. ViewProfile sets it to true, and while it stays true the profile
	/// window shows "---" in place of each detail.
	/// </summary>
	public static bool HidingInfo = true;


	public Rank Rank;

	internal int ID;
	internal string Username;
	internal ChatMessageRepository PrivateMessages = new ChatMessageRepository();
	internal AccountTypes AccountType;
	public int Rating;
	internal ButtonColors Color;
	internal bool Defeated;
	public StoreboughtEmblem SelectedEmblem;
	public StoreboughtTitle SelectedTitle;
	internal bool PendingAllianceRequest;
	
	/// <summary>
	/// Keyed by other players' IDs. IsAlly and IsEnemy read it on the local player's instance,
	/// World.MeReference, not on the player being checked.
	/// </summary>
	internal Dictionary<int, StanceType> Stances = new Dictionary<int, StanceType>();
	internal OnlineStatus Status;
	internal DateTime TimeRegistered;
	internal DateTime LastLoginTime;
	internal int GamesWon;
	
	public List<StoreboughtBadge> Badges = new List<StoreboughtBadge>();


	internal static Texture2D MembersBadgeTexture;
	public Player(int id, string name, AccountTypes accountType, int rating = 0, StoreboughtEmblem icon = null, StoreboughtTitle title = null)
	{
		Rank = Rank.Ranks[RankTypes.Novice];
		ID = id;
		Username = name;
		AccountType = accountType;
		
		Rating = rating;
		SelectedEmblem = icon;
		SelectedTitle = title;
	}
	


	public Player(string playerData)
	{
		Rank = Rank.Ranks[RankTypes.Novice];
		
		// Decode the player's data.
		StringReader data = new StringReader(playerData);

		// Reads the ID, username and rating, then byte codes for account type, title and emblem.
		// The item codes index Store.Items, so Store.LoadStoreItems must have run first.
		ID = Int32.Parse(data.ReadLine());
		Username = data.ReadLine();
		Rating = Int32.Parse(data.ReadLine());
		AccountType = (AccountTypes)Byte.Parse(data.ReadLine());
		SelectedTitle = Store.Items[(ItemTypes)Byte.Parse(data.ReadLine())] as StoreboughtTitle;
		SelectedEmblem = Store.Items[(ItemTypes)Byte.Parse(data.ReadLine())] as StoreboughtEmblem;
	}

	/// <summary>
	/// Marks the ID as Int32.MaxValue until MakeProfile overwrites it; the other fields keep their
	/// defaults.
	/// </summary>
	public Player()
	{
		ID = Int32.MaxValue;
	}

	/// <summary>
	/// For example, title text "Newbie" and username "Sam" give "Newbie Sam".
	/// </summary>
	public string Name
	{
		get { return SelectedTitle.TitleText + " " + Username; }
	}

	public Texture2D Emblem
	{
		get { return SelectedEmblem.Emblem; }
	}

	internal bool IsGuest
	{
		get
		{
			return AccountType == AccountTypes.Guest;
		}
	}

	internal bool IsOnFriendList
	{
		get { return FriendsList.Friends.ContainsKey(ID); }
	}

	internal bool IsMe
	{
		get { return World.MeInfo.ID == ID; }
	}

	internal bool IsAlly
	{
		// The local player always counts as an ally; anyone else counts only under an Alliance
		// stance.
		get { return IsMe || World.MeReference.Stances[ID] == StanceType.Alliance; }
	}

	internal bool IsEnemy
	{
		// The local player is never its own enemy; others count as enemies only under a War
		// stance.
		get { return !IsMe && World.MeReference.Stances[ID] == StanceType.War; }
	}
	
	
	public void ViewProfile()
	{
		// Set first, so the profile window opened by the GUIState change below draws this player.
		SelectedProfile = this;
		World.MRPC("ReqProfile", ID);
		HidingInfo = true;
		GUIHandler.GUIState = GUIStates.ViewingProfile;

	}

	public Color ToColor
	{
		get
		{
			// Blue, Magenta, Green and Black map to Unity's colours of the same name; every other
			// value gives yellow.
			if (Color == ButtonColors.Blue)
			{
				return UnityEngine.Color.blue;
			}
			if (Color == ButtonColors.Magenta)
			{
				return UnityEngine.Color.magenta;
			}
			if (Color == ButtonColors.Green)
			{
				return UnityEngine.Color.green;
			}
			if (Color == ButtonColors.Black)
			{
				return UnityEngine.Color.black;
			}
		
			return UnityEngine.Color.yellow;
		}
	}
	public static Player SelectedProfile;
	/// <summary>
	/// Window callback for the profile view. Friend buttons appear only when a non-guest viewer
	/// looks at another non-guest player: Add if that player is not yet a friend, otherwise Remove.
	/// </summary>
	public static void DrawViewProfile(int windowID)
	{
		if (GUILayout.Button("Back"))
		{
			GUIHandler.GoBack();
		}
		GUILayout.Box(SelectedProfile.Username);
		
		GUILayout.Box(HidingInfo ? "---" : "Games won : " + SelectedProfile.GamesWon);
		GUILayout.Box(HidingInfo ? "---" : "Time registered : " + SelectedProfile.TimeRegistered);
		GUILayout.Box(HidingInfo ? "---" : "Last login time : " + SelectedProfile.LastLoginTime);
		GUILayout.Box(HidingInfo ? "---" : "Status : " + SelectedProfile.Status);
		GUILayout.Box(HidingInfo ? "---" : "Account Type : " + SelectedProfile.AccountType);
		GUILayout.Space(5);
		GUILayout.Box("Badges");
		GUILayout.BeginHorizontal();
		foreach (var badge in SelectedProfile.Badges)
		{
			GUILayout.Box(badge.Emblem);
		}
		GUILayout.EndHorizontal();
		if (!World.IsGuest)
		{
			if (!SelectedProfile.IsGuest && !SelectedProfile.IsOnFriendList && !SelectedProfile.IsMe)
			{
				if (GUILayout.Button("Add " + SelectedProfile.Name + " as a friend"))
				{
					World.MRPC("ReqAddFriend", SelectedProfile.ID);
				}
			}
			else if (!SelectedProfile.IsGuest && !SelectedProfile.IsMe)
			{
				if (GUILayout.Button("Remove " + SelectedProfile.Name + " as a friend"))
				{
					World.MRPC("ReqRemoveFriend", SelectedProfile.ID);
				}
			}
		}
	}
	/// <summary>
	/// Draws one row: a member badge for Member accounts, the emblem at iconWidth by 32 pixels,
	/// then the name and rating. For non-guests that text is a button that opens the profile; for
	/// guests it is a plain box tagged (Guest). With drawFriendButtons set, the friend buttons
	/// follow the profile window's rules and also play the menu sound.
	/// </summary>
	internal void DrawButton(bool drawFriendButtons, int iconWidth = 32)
	{
		GUILayout.BeginHorizontal();
		

		if (AccountType == AccountTypes.Member)
		{
			GUILayout.Box(MembersBadgeTexture);
		}
		GUILayout.Box(SelectedEmblem.Emblem, GUILayout.Width(iconWidth), GUILayout.Height(32));
		if (!IsGuest)
		{
			if (GUILayout.Button(Name + " (" + Rating + ")"))
			{
				ViewProfile();
				GameAudio.PlaySound(GameAudio.MenuInteraction);
			}
		}
		else
		{
			GUILayout.Box(Name + " (" + Rating + ") (Guest)");
		}
		if (drawFriendButtons && !World.IsGuest)
		{
			
			if (!IsGuest && !IsOnFriendList && !IsMe)
			{
				if (GUILayout.Button("Add friend"))
				{
					World.MRPC("ReqAddFriend", ID);
					GameAudio.PlaySound(GameAudio.MenuInteraction);
				}
			}
			else if (!IsGuest && !IsMe)
			{
				if (GUILayout.Button("Remove friend"))
				{
					World.MRPC("ReqRemoveFriend", ID);
					GameAudio.PlaySound(GameAudio.MenuInteraction);
				}
			}
		}
		GUILayout.EndHorizontal();
	}

	public static Player MakeProfile(string profileData)
	{
		// Decode the player's data.
		StringReader data = new StringReader(profileData);

		Player p = new Player();
		p.ID = Int32.Parse(data.ReadLine());
		p.Username = data.ReadLine();
		
		p.Rating = Int32.Parse(data.ReadLine());
		// Dates arrive as DateTime binary longs. After the status, account type, title and emblem
		// bytes comes a badge count and then that many badge codes, so a count of 0 leaves Badges
		// empty.
		p.TimeRegistered = DateTime.FromBinary(long.Parse(data.ReadLine()));
		p.LastLoginTime = DateTime.FromBinary(long.Parse(data.ReadLine()));
		p.GamesWon = Int32.Parse(data.ReadLine());
		p.Status = (OnlineStatus)Byte.Parse(data.ReadLine());
		p.AccountType = (AccountTypes)Byte.Parse(data.ReadLine());
		p.SelectedTitle = Store.Items[(ItemTypes)Byte.Parse(data.ReadLine())] as StoreboughtTitle;
		p.SelectedEmblem = Store.Items[(ItemTypes)Byte.Parse(data.ReadLine())] as StoreboughtEmblem;
		
		var badgeCount = int.Parse(data.ReadLine());
		for (var i = 0; i < badgeCount; i++)
		{
			p.Badges.Add(Store.Items[(ItemTypes)Byte.Parse(data.ReadLine())] as StoreboughtBadge);
		}
		return p;
	}
}
