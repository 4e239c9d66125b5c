/*
 * Runs the shop NPC's speech bubble. Init shows the object, loads the NPC preview, can play an
 * idle sound, then restarts one coroutine. The coroutine hides the bubble for 2 seconds, then
 * loops forever, showing a text looked up by "{npcText}_{index}" every 5 seconds. The index is
 * random from 0 to 4 and never repeats twice in a row. The loop runs until the GameObject is
 * deactivated or the coroutine is restarted.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIShopNpc : MonoBehaviour
{
    //-- Inspector values
    public UIPreviewShop npc;
    public GameObject objSpeechBubble;
    public UILabel lblNpcText;

    //-- Member values
    private string npcText;
    private int npcTextIndex;
    private int tmpNpcTextIndex;


    //-- Methods

    //-----------------------------------------------------------------------------------
    public void Init(string npcText_p, bool withSound_p)
    {
        gameObject.SetActive(true);
        npcText = npcText_p;
        npc.LoadPreview("NPC_2");
        if (withSound_p)
        {
            Lobby.instance.audioManager.PlayRandomSound("NPC02_IDLE");
        }
        // npcTextIndex is not reset here, so a new Init goes on from the last index shown.
        RefreshNpcText();
    }

    //-----------------------------------------------------------------------------------
    private void RefreshNpcText()
    {
        // Stopping by name first keeps only one loop running when Init is called again. This works
        // because the coroutine is also started by its string name.
        StopCoroutine("RefreshNpcTextProcess");
        StartCoroutine("RefreshNpcTextProcess");
    }

    //-----------------------------------------------------------------------------------
    private IEnumerator RefreshNpcTextProcess()
    {
        objSpeechBubble.gameObject.SetActive(false);
        yield return new WaitForSeconds(2.0f);

        objSpeechBubble.gameObject.SetActive(true);
        while (true)
        {
            // With npcText "A", the first key looked up is "A_0", since npcTextIndex starts at 0.
            lblNpcText.text = TextDataManager.instance.GetText(string.Format("{0}_{1}", npcText, npcTextIndex));
            yield return new WaitForSeconds(5.0f);
            // After each pass tmpNpcTextIndex equals npcTextIndex, so this loop always draws at
            // least once. It repeats until the integer Random.Range(0, 5) gives a value from 0 to
            // 4 that differs from the current one.
            while (tmpNpcTextIndex == npcTextIndex)
            {
                tmpNpcTextIndex = UnityEngine.Random.Range(0, 5);
            }
            npcTextIndex = tmpNpcTextIndex;
        }
    }

    //-----------------------------------------------------------------------------------
    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
