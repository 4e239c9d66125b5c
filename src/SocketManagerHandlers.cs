#if SOCKET_GAME_DATA
using LitJson;
using WR3.Protocol;

/// <summary>
/// SocketManager's part that reads and writes the player data (GameData, UserData.cs) and the
/// screens. Out of the build (SOCKET_GAME_DATA) until GameData, UserData.cs, Lobby,
/// UIChampWaitingPanel and UISystemPopup compile; then the #if goes.
/// </summary>
public partial class SocketManager
{
    partial void RefreshMyPlayer()
    {
        playerId = WebServer.instance.userID;
        level = GameData.level;
        photoUrl = GameData.myPhotoURL;
        guildName = GameData.guildData != null ? GameData.guildData.guildName : string.Empty;
        character = GameData.curPlaySetting.character;
        ride = GameData.curPlaySetting.ride;
        pet = GameData.curPlaySetting.pet;
        capsule = GameData.curPlaySetting.capsule;
        startStage = GameOptions.GetChampionshipWarpStage();
    }

    partial void OpenErrorPopup(string text_p)
    {
        UISystemPopup.instance.Open(text_p, null);
    }

    partial void OnSocketMessage(SocketReceiveObject receive_p)
    {
        ChampionshipPartyRoomData room = GameData.championshipPartyRoomData;
        switch (receive_p.messageId)
        {
            case MessageId.LS2C_NotifyChangeRoomInfo:
                LS2C_NOTIFY_CHANGE_ROOM_INFO info = LS2C_NOTIFY_CHANGE_ROOM_INFO.GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(receive_p.buffer);
                GameData.championshipPartyRoomData = new ChampionshipPartyRoomData(info.RoomInfo.Value);
                GameData.championshipPartyRoomData.PlayerOrderListSort();
                RefreshRoomPanel(true);
                break;
            case MessageId.LS2C_CharacterSlotAppear:
                GamePlayer appear = LS2C_CHARACTER_SLOT_APPEAR.GetRootAsLS2C_CHARACTER_SLOT_APPEAR(receive_p.buffer).Player.Value;
                if (room == null)
                    return;
                room.AddChampionshipPartyReadyPlayer(new ChampionshipPartyReadyPlayerData(appear));
                if (room.playerOrderList.Contains(appear.PlayerId) == false)
                    room.playerOrderList.Add(appear.PlayerId);
                RefreshRoomPanel(false);
                break;
            case MessageId.LS2C_CharacterSlotChange:
                GamePlayer change = LS2C_CHARACTER_SLOT_CHANGE.GetRootAsLS2C_CHARACTER_SLOT_CHANGE(receive_p.buffer).Player.Value;
                if (room == null || room.playerList.ContainsKey(change.PlayerId) == false)
                    return;
                room.playerList[change.PlayerId] = new ChampionshipPartyReadyPlayerData(change);
                RefreshRoomPanel(false);
                break;
            case MessageId.LS2C_CharacterSlotDisappear:
                string leaver = LS2C_CHARACTER_SLOT_DISAPPEAR.GetRootAsLS2C_CHARACTER_SLOT_DISAPPEAR(receive_p.buffer).PlayerId;
                if (room == null)
                    return;
                // The server confirms our own leaving the same way.
                if (leaver == WebServer.instance.userID)
                {
                    GameData.championshipPartyRoomData = null;
                    return;
                }
                room.RemoveChampionshipPartyReadyPlayer(leaver);
                room.playerOrderList.Remove(leaver);
                RefreshRoomPanel(false);
                break;
            case MessageId.LS2C_Chat:
                LS2C_CHAT chat = LS2C_CHAT.GetRootAsLS2C_CHAT(receive_p.buffer);
                if (Lobby.instance == null || Lobby.instance.uiChampWaitingPanel == null || Lobby.instance.uiChampWaitingPanel.gameObject.activeSelf == false)
                    return;
                if (chat.Type == ChatType.ChatType_Normal)
                    Lobby.instance.uiChampWaitingPanel.RefreshSpeech(chat.PlayerId, chat.Msg);
                // Our own emoticon was shown when it was sent.
                else if (chat.Type == ChatType.ChatType_Emoticon && chat.PlayerId != WebServer.instance.userID)
                    Lobby.instance.uiChampWaitingPanel.UIPreviewCharacterStartAni(chat.PlayerId, chat.Msg);
                break;
            case MessageId.CS2C_GuildChat:
                // chatData: {"type":"STATUS","playerId","status"} or {"type":"CHAT","playerId","msg"}.
                JsonData data = JsonMapper.ToObject(CS2C_GUILD_CHAT.GetRootAsCS2C_GUILD_CHAT(receive_p.buffer).ChatData);
                if ((string) data["type"] == "STATUS" && Lobby.instance != null && Lobby.instance.uiChampWaitingPanel != null)
                    Lobby.instance.uiChampWaitingPanel.RefreshInviteFriendStatus((string) data["playerId"], Util.ParseEnum((string) data["status"], UserStatus.OFF));
                break;
        }
    }

    /// <summary>
    /// A whole new room opens the waiting screen; a change refreshes it.
    /// </summary>
    private void RefreshRoomPanel(bool isNewRoom_p)
    {
        if (Lobby.instance == null || Lobby.instance.uiChampWaitingPanel == null)
            return;

        UIChampWaitingPanel panel = Lobby.instance.uiChampWaitingPanel;
        if (panel.gameObject.activeSelf == false)
        {
            if (isNewRoom_p)
                panel.Open();
            return;
        }

        panel.RefreshUserDatas();
        panel.RefreshPartyBonus();
        panel.RefreshLockSlot();
    }
}
#endif
