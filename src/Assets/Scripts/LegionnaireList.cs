/*
 * Drives a six-slot button overlay. Each slot copies its sprite from a list of GameObjects, so one
 * overlay can show the team, an upgrade tier, a confirm prompt or a sell button. ChangeTiers is
 * the common path: it stores the list, rebuilds the slot image lists from the hierarchy, copies
 * sprites, then refreshes prices. Slots become transparent and unclickable when their source
 * sprite is "EmptySprite" or the legionnaire costs more gold than the ResourceHandler holds. The
 * switch methods act only after the camera Animator's "WaveCompleted" flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.RT;

public class LegionnaireList : MonoBehaviour
{
    /// <summary>
    /// Kept out of serialization so the inspector never overwrites the list assigned at runtime
    /// through ChangeTeam.
    /// </summary>
    [NonSerialized]
    public List<GameObject> ActiveTeamList = new List<GameObject>();
    /// <summary>
    /// The list currently shown; UpdateCanAfford walks it and indexes Images in parallel, so it
    /// must hold at most six entries.
    /// </summary>
    public List<GameObject> ActiveListInOverlay;
    private List<Image> Images;
    private List<Image> BackgroundImages;
    /// <summary>
    /// Placeholder and confirm objects that MakeAndSwitchConfirmList places into slots; only their
    /// Image sprites are read.
    /// </summary>
    public GameObject empty;
    public GameObject confirm;
    [NonSerialized]
    public List<GameObject> teamList;
    /// <summary>
    /// Zero alpha, used to hide a slot while leaving it in the layout.
    /// </summary>
    private Color transparent = new Color(0, 0, 0, 0);
    public List<Image> teamListImages;
    public List<Image> teamListBackgroundImages;
    private float xx;
    float yy = 1;
    private ResourceHandler resourceHandler;
    private GameObject target;
    private Animator cameraAnimator;
    public bool updateListActive;

    public GameObject targetedLegionnaire;
    private GameFlowScript gameFlow;
    private List<GameObject> confirmList;

    void Start()
    {
        gameFlow = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        cameraAnimator = Camera.main.GetComponent<Animator>();

    }

    /// <summary>
    /// Marks the upgrade view as active even when the wave flag blocks the switch, so
    /// updateListActive can be true while the overlay still shows the old list.
    /// </summary>
    public void switchToUpgradeList(List<GameObject> tierList, GameObject targeted)
    {
        updateListActive = true;

        if (cameraAnimator.GetBool("WaveCompleted"))
        {
            targetedLegionnaire = targeted;
            ChangeTiers(tierList);
        }
    }
    public void switchToConfirmList(List<GameObject> tierList, GameObject targeted)
    {
        updateListActive = false;

        if (cameraAnimator.GetBool("WaveCompleted"))
        {
            targetedLegionnaire = targeted;
            ChangeTiers(tierList);
        }
    }
    /// <summary>
    /// Restores the team list and clears the target, since "Sell" pricing reads
    /// targetedLegionnaire. ChangeTiers already refreshes prices, so the trailing UpdateCanAfford
    /// repeats that work.
    /// </summary>
    public void SwitchToTeamPanel()
    {
        targetedLegionnaire = null;
        updateListActive = false;
        ChangeTiers(ActiveTeamList);
        ActiveListInOverlay = ActiveTeamList;
        UpdateCanAfford();
    }

    public void ChangeTeam(List<GameObject> sentList)
    {
        ActiveTeamList = sentList;
        targetedLegionnaire = null;
        updateListActive = false;
        ChangeTiers(ActiveTeamList);
        ActiveListInOverlay = ActiveTeamList;
        UpdateCanAfford();
    }

    /// <summary>
    /// Requires InitImages to have run, because Images is indexed directly. Entries with
    /// BaseBehaviour show a red price and are disabled when gold is short. A "Sell" entry shows a
    /// green refund. Anything else shows a blank price.
    /// </summary>
    public void UpdateCanAfford()
    {
        resourceHandler = GameObject.FindWithTag("MainUI").transform.Find("ResourcePanel").GetComponent<ResourceHandler>();
        if (ActiveListInOverlay != null)
        {

            for (int i = 0; i < ActiveListInOverlay.Count; i++)
            {

                Image knapp = Images[i];
                if (ActiveListInOverlay[i].GetComponent<BaseBehaviour>())
                {
                    transform.Find("Prices").transform.GetChild(i).GetComponent<Text>().text = ActiveListInOverlay[i].GetComponent<BaseBehaviour>().Price.ToString();
                    transform.Find("Prices").transform.GetChild(i).GetComponent<Text>().color = Color.red;

                    // For example, with 40 gold and a price of 50, both the icon and its parent
                    // frame stop receiving raycasts, so the slot cannot be clicked.
                    if (resourceHandler.Gold < ActiveListInOverlay[i].GetComponent<BaseBehaviour>().Price)
                    {
                        knapp.color = transparent;
                        knapp.transform.parent.GetComponent<Image>().raycastTarget = false;
                        knapp.raycastTarget = false;
                    }
                    else
                    {
                        knapp.color = Color.white;
                        knapp.transform.parent.GetComponent<Image>().raycastTarget = true;
                        knapp.raycastTarget = true;
                    }
                }
                else if (ActiveListInOverlay[i].GetComponent<Image>().sprite.name == "Sell")
                {
                    transform.Find("Prices").transform.GetChild(i).GetComponent<Text>().color = Color.green;

                    // The full totalWorth is refunded in the wave the unit was built and half
                    // afterwards, so a worth of 30 shows 15 later. A "Sell" slot therefore needs a
                    // targeted legionnaire whose parent has a Slot.
                    if (targetedLegionnaire.GetComponent<BaseBehaviour>().WaveBuilt == gameFlow.WaveNumber)
                    {
                        transform.Find("Prices").transform.GetChild(i).GetComponent<Text>().text = targetedLegionnaire.transform.parent.GetComponent<Slot>().totalWorth.ToString();
                    }
                    else
                    {
                        transform.Find("Prices").transform.GetChild(i).GetComponent<Text>().text = (targetedLegionnaire.transform.parent.GetComponent<Slot>().totalWorth / 2).ToString();
                    }
                }
                else
                {
                    transform.Find("Prices").transform.GetChild(i).GetComponent<Text>().text = " ";
                }
            }
        }

    }

    /// <summary>
    /// The order matters: images must be rebuilt before sprites are copied, and prices are updated
    /// last so they match the new list.
    /// </summary>
    public void ChangeTiers(List<GameObject> sentList)
    {
        UpdateTiers(sentList);
        InitImages();
        UpdateTierImages(sentList);
        UpdateCanAfford();

    }
    void UpdateTiers(List<GameObject> sentList)
    {

        ActiveListInOverlay = sentList;
    }

    /// <summary>
    /// Index 2 yields [empty, empty, confirm, empty, empty, empty]. An index outside 0–5 gives six
    /// empty slots.
    /// </summary>
    public void MakeAndSwitchConfirmList(int indexOfConfirm)
    {
        confirmList = new List<GameObject>();
        for (int i = 0; i < 6; i++)
        {
            if (indexOfConfirm == i)
            {
                confirmList.Add(confirm);
            }
            else
            {
                confirmList.Add(empty);
            }

        }

        ChangeTiers(confirmList);
    }

    /// <summary>
    /// Foreground icons sit under child 0 → 1 and backgrounds under child 0 → 0, each in six
    /// numbered slots whose first child holds the Image.
    /// </summary>
    public void InitImages()
    {
        Images = new List<Image>();
        BackgroundImages = new List<Image>();

        for (int i = 0; i < 6; i++)
        {

            Images.Add(transform.GetChild(0).GetChild(1).GetChild(i).GetChild(0).GetComponent<Image>());
            BackgroundImages.Add(transform.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<Image>());
        }
    }

    /// <summary>
    /// Reads sentList[0..5] for each image, so sentList needs at least six entries.
    /// </summary>
    void UpdateTierImages(List<GameObject> sentList)
    {
        int i = 0;
        foreach (Image knapp in Images)
        {

            knapp.sprite = sentList[i].GetComponent<Image>().sprite;
            if (sentList[i].GetComponent<Image>().sprite.name == "EmptySprite")
            {
                knapp.color = transparent;
                knapp.raycastTarget = false;
                knapp.transform.parent.GetComponent<Image>().raycastTarget = false;
            }
            else
            {
                knapp.color = Color.white;
                knapp.raycastTarget = true;
                knapp.transform.parent.GetComponent<Image>().raycastTarget = true;
            }
            i++;


        }

        //Background images
        i = 0;
        foreach (Image knapp in BackgroundImages)
        {

            knapp.sprite = sentList[i].GetComponent<Image>().sprite;
            if (sentList[i].GetComponent<Image>().sprite.name == "EmptySprite")
            {
                knapp.color = transparent;
                knapp.transform.parent.GetComponent<Image>().color = transparent;
                knapp.raycastTarget = false;
                knapp.transform.parent.GetComponent<Image>().raycastTarget = false;
            }
            else if (sentList[i].GetComponent<Image>().sprite.name == "Confirm")
            {
                knapp.raycastTarget = false;
                knapp.transform.parent.GetComponent<Image>().raycastTarget = false;

            }
            else if (sentList[i].GetComponent<Image>().sprite.name == "Sell")
            {

                knapp.raycastTarget = false;
                knapp.transform.parent.GetComponent<Image>().raycastTarget = false;
            }
            else
            {
                // A normal entry gets a black-tinted copy of the sprite on a white frame.
                knapp.color = Color.black;
                knapp.transform.parent.GetComponent<Image>().color = Color.white;
                knapp.raycastTarget = true;
                knapp.transform.parent.GetComponent<Image>().raycastTarget = true;


            }
            i++;


        }




    }
}
