/*
 * Builds the costume quick-setting for a story stage. For each of the four slots, it uses the
 * choice the player made earlier in this session, or else the item's current costume, but only
 * when the stage's item is open. RefreshLocalSetting records each new pick in savedPlaySetting for
 * later Init calls. RefreshTabs shows the chosen character on the story panel's player icon.
 */
using UnityEngine;
using LitJson;

public class UIStorySetting : UIQuickSetting
{
    private string stageId;
    private PlaySetting savedPlaySetting = new PlaySetting();

    public void Init(string stageID_p)
    {
        StoryData _storyData = ResourceManager.instance.GetStoryData(stageID_p);
        PlaySetting _playSetting = new PlaySetting();

        // Only the first character of the stage id is compared, so moving from "A01" to "A02"
        // keeps saved picks while "B01" clears them.
        if (string.IsNullOrEmpty(stageId) || stageId[0] != stageID_p[0])
        {
            stageId = stageID_p;
            savedPlaySetting = new PlaySetting();
        }

        // With no story data every slot stays unset and the setting is opened empty.
        if (_storyData != null)
        {
            CharacterData _character = GameData.GetCharacterData(_storyData.character);
            // A saved pick is only used while the stage's item is open; a closed item leaves the
            // slot empty.
            if (_character != null && _character.isOpen)
            {
                if (!string.IsNullOrEmpty(savedPlaySetting.character))
                {
                    _playSetting.character = savedPlaySetting.character;
                }
                else
                {
                    _playSetting.character = _character.GetCurrentSelectedCostume();
                }
            }

            RideData _ride = GameData.GetRideData(_storyData.ride);
            if (_ride != null && _ride.isOpen)
            {
                if (!string.IsNullOrEmpty(savedPlaySetting.ride))
                {
                    _playSetting.ride = savedPlaySetting.ride;
                }
                else
                {
                    _playSetting.ride = _ride.GetCurrentSelectedCostume();
                }
            }

            PetData _pet = GameData.GetPetData(_storyData.pet);
            if (_pet != null && _pet.isOpen)
            {
                if (!string.IsNullOrEmpty(savedPlaySetting.pet))
                {
                    _playSetting.pet = savedPlaySetting.pet;
                }
                else
                {
                    _playSetting.pet = _pet.GetCurrentSelectedCostume();
                }
            }

            CapsuleData _capsule = GameData.GetCapsuleData(_storyData.capsule);
            if (_capsule != null && _capsule.isOpen)
            {
                if (!string.IsNullOrEmpty(savedPlaySetting.capsule))
                {
                    _playSetting.capsule = savedPlaySetting.capsule;
                }
                else
                {
                    _playSetting.capsule = _capsule.GetCurrentSelectedCostume();
                }
            }
        }

        Init(_playSetting, UIQuickSetting.SettingType.Costume, false);
    }

    protected override void RefreshTabs()
    {
        base.RefreshTabs();

        // When no character is chosen, the icon is refreshed with an empty string instead of a
        // stale id.
        if (GetPlaySetting() != null && !string.IsNullOrEmpty(GetPlaySetting().character))
        {
            Lobby.instance.uiStoryPanel.RefreshPlayerIconSprite(GetPlaySetting().character);
        }
        else
        {
            Lobby.instance.uiStoryPanel.RefreshPlayerIconSprite(string.Empty);
        }
    }

    protected override void RefreshLocalSetting(string id_p)
    {
        // The base update runs first, then the pick is stored under the slot of the active tab.
        base.RefreshLocalSetting(id_p);

        // A tab outside these four cases records nothing here.
        switch (currentTab)
        {
            case UIQuickSetting.TabType.Character:
                savedPlaySetting.character = id_p;
                break;

            case UIQuickSetting.TabType.Ride:
                savedPlaySetting.ride = id_p;
                break;

            case UIQuickSetting.TabType.Pet:
                savedPlaySetting.pet = id_p;
                break;

            case UIQuickSetting.TabType.Capsule:
                savedPlaySetting.capsule = id_p;
                break;
        }
    }
}
