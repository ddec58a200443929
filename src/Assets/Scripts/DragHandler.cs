/*
 * Lets a build-panel tile be clicked or dragged onto a map Slot to buy, upgrade or sell towers. A
 * drag starts by remembering the tile's position and turning off its raycast blocking, so the
 * pointer sees what lies beneath it. OnDrag tracks the Slot under the pointer, and OnEndDrag snaps
 * the tile back and, on an empty slot during the building phase, pays for and spawns the tower
 * from the team list. Clicks act on the overlay instead: while it shows an upgrade list, the
 * button's sprite name picks selling, confirming or choosing a tier. The static itemBeingDragged
 * and recentPointerData are shared by every tile.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Handles drgging of towers from build panel to map
public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler

{
    /// <summary>
    /// Shared by all tiles; set when a drag starts and cleared on drop or by PrematureOnEnd.
    /// </summary>
    public static GameObject itemBeingDragged;


    /// <summary>
    /// Screen position the tile returns to after a drop.
    /// </summary>
    Vector3 startPosition;

    private ResourceHandler resourceHandler;
    private LegionnaireList buildOverlay;
    private Slot slot;
    private ClickHandler click;
    /// <summary>
    /// Index into the team or upgrade lists, parsed from the parent object's name.
    /// </summary>
    private int tier;
    private GameObject swipeManager;
    private Animator cameraAnimator;
    private bool isDragging;
    public static PointerEventData recentPointerData;
    private Vector3 portalPosition;
    private GameFlowScript gameFlow;
    private TextAnimation mainTextAnimation;

    private BaseBehaviour draggedBaseBehaviour;

    // Start
    void Start()
    {
        mainTextAnimation = GameObject.FindWithTag("TextAnimation").transform.Find("MainText").GetComponent<TextAnimation>();
        portalPosition = GameObject.Find("portal 1").transform.position;
        gameFlow = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        buildOverlay = GameObject.FindGameObjectWithTag("buildOverlay").GetComponent<LegionnaireList>();
        cameraAnimator = Camera.main.GetComponent<Animator>();
        resourceHandler = GameObject.FindWithTag("MainUI").transform.Find("ResourcePanel").GetComponent<ResourceHandler>();
        swipeManager = GameObject.Find("SwipeManager");
        click = GameObject.Find("ClickHandler").GetComponent<ClickHandler>();
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // The parent's name must be an integer, or int.Parse throws here before anything else
        // runs.
        tier = int.Parse(transform.parent.name);
        //If confirm or sell is pressed on overlay
        if (buildOverlay.updateListActive)
        {
            GameObject targetedLegionnaire = buildOverlay.targetedLegionnaire;
            BaseBehaviour objectTargetedStats = targetedLegionnaire.GetComponent<BaseBehaviour>();

            slot = targetedLegionnaire.transform.parent.GetComponent<Slot>();
            if (GetComponent<Image>().sprite.name == "Sell")
            {
                // Opens a confirm list for 5; the Confirm branch below treats a tier of 5 as a
                // sale.
                buildOverlay.MakeAndSwitchConfirmList(5);
            }

            else if (GetComponent<Image>().sprite.name == "Confirm")
            {
                // Check if the sell button was pressed, sell
                if (tier == 5)
                {
                    // If tower was built this wave, refund for 100% of the value, if nor 50%
                    if (objectTargetedStats.WaveBuilt == gameFlow.WaveNumber)
                    {
                        // A sale in the same wave refunds the slot's full totalWorth, so a worth
                        // of 75 returns 75.
                        mainTextAnimation.pushText("Sold " + targetedLegionnaire.name + " for 100% and receveied " + slot.totalWorth + " gold");
                        resourceHandler.AddGold((slot.totalWorth));
                    }
                    else
                    {
                        // Integer division rounds down, so a totalWorth of 75 refunds 37.
                        mainTextAnimation.pushText("Sold " + targetedLegionnaire.name + " for 50% and receveied " + slot.totalWorth / 2 + " gold");
                        resourceHandler.AddGold((slot.totalWorth) / 2);
                    }
                    // Networth drops by the full worth, whatever the refund was.
                    resourceHandler.AddNetworth(-1 * slot.totalWorth);
                    // Zeroed so the next tower built on this slot starts its worth from nothing.
                    slot.totalWorth = 0;
                    buildOverlay.SwitchToTeamPanel();
                    Destroy(targetedLegionnaire);
                }
                // Else upgrade towers tier
                else
                {
                    slot = targetedLegionnaire.transform.parent.GetComponent<Slot>();

                    // The value of the spawned item
                    GameObject spawned = null;

                    // Instantiate spawned tile on map, only update networth with the difference in price between the two towers
                    mainTextAnimation.pushText("Upgraded " + targetedLegionnaire.name + " to " + click.ClickedTarget.name + " for " + click.ClickedTarget.GetComponent<BaseBehaviour>().Price + " gold ");
                    // The chosen upgrade's price is charged in full and added to the slot's worth,
                    // so a later sale refunds the base price plus all upgrades.
                    resourceHandler.PayGold(click.ClickedTarget.GetComponent<BaseBehaviour>().Price);
                    slot.totalWorth += click.ClickedTarget.GetComponent<BaseBehaviour>().Price;
                    resourceHandler.AddNetworth(click.ClickedTarget.GetComponent<BaseBehaviour>().Price);

                    // The new tower takes the old one's position; Unity's Destroy takes effect at
                    // the end of the frame, so the old object's parent and WaveBuilt can still be
                    // read below.
                    spawned = Instantiate(click.ClickedTarget.gameObject, targetedLegionnaire.transform.position, Quaternion.identity);
                    Destroy(targetedLegionnaire);
                    spawned.SetActive(true);
                    //Spawn only if there actually is an item to spawn
                    if (spawned != null)
                    {
                        // Look towards portal
                        spawned.transform.LookAt(portalPosition);
                        spawned.name = click.ClickedTarget.gameObject.name;
                        // Carries over the original build wave, so the same-wave full refund
                        // follows the first purchase, not the upgrade.
                        spawned.GetComponent<BaseBehaviour>().WaveBuilt = objectTargetedStats.WaveBuilt;
                        spawned.transform.SetParent(targetedLegionnaire.transform.parent);
                        spawned.SetActive(true);
                    }
                    buildOverlay.SwitchToTeamPanel();
                }
            }
            //Else change information
            else if (buildOverlay.updateListActive)
            {
                // Any other button in the update list previews the tier-th entry of the selected
                // tower's upgrades and opens its confirm list.
                click.ChangeInfoTarget(click.ClickedTarget.GetComponent<UpgradesScript>().list[tier].GetComponent<BaseBehaviour>());
                buildOverlay.MakeAndSwitchConfirmList(tier);
            }
            else
            {
                click.ChangeInfoTarget(click.ClickedTarget.GetComponent<UpgradesScript>().list[tier].GetComponent<BaseBehaviour>());
            }
        }
        else
        {
            // Without the update overlay, a click only shows info for the tier-th team unit.
            click.ChangeInfoTarget(buildOverlay.ActiveTeamList[tier].GetComponent<BaseBehaviour>());
        }

    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        //If build list is not active, begin dragging
        if (buildOverlay.updateListActive == false)
        {
            // Registers this tile as the active drag with the game flow.
            gameFlow.objectDragged = gameObject.GetComponent<DragHandler>();
            // Turning off the swipe manager keeps the drag from also swiping the view.
            swipeManager.SetActive(false);
            itemBeingDragged = gameObject;
            startPosition = transform.position;
            // Lets raycasts pass through the tile, so pointerEnter reports the slot beneath it.
            GetComponent<CanvasGroup>().blocksRaycasts = false;
            isDragging = true;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        //If build list is not active, and you dragged of the build panel, get your object straight
        if (buildOverlay.updateListActive == false)
        {
            if (eventData.pointerEnter != null)
            {
                // Null when the pointer is over something that is not a Slot, which OnEndDrag
                // treats as having no drop target.
                slot = eventData.pointerEnter.gameObject.GetComponent<Slot>();

            }

            else
            {
                slot = null;
            }
            if (isDragging == true && itemBeingDragged != null)
            {
                // Follows the raw screen position of the mouse.
                transform.position = Input.mousePosition;
                recentPointerData = eventData;
            }
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        // End a tile drag, placing the tower on the slot under the pointer
        if (buildOverlay.updateListActive == false)
        {
            // Re-activate build panel
            gameFlow.objectDragged = null;
            swipeManager.SetActive(true);

            isDragging = false;
            if (itemBeingDragged != null)
            {
                // The overlay is looked up again before it is used on drop.
                buildOverlay = GameObject.FindGameObjectWithTag("buildOverlay").GetComponent<LegionnaireList>();
                gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
                // The tile always returns to its panel; the placed tower is a separate spawned
                // copy.
                transform.position = startPosition;

                if (slot != null)
                {
                    // Clears the slot's highlight whether or not a tower is placed.
                    slot.ResetColor();
                    //if slot is empty, spawn tower, only during the "building phase"
                    if ((slot.Item == null) == true && cameraAnimator.GetBool("WaveCompleted") == true)
                    {

                        // Spawn tower prefab on slot

                        tier = int.Parse(transform.parent.name);
                        // The price comes from the team-list prefab for this tile's tier.
                        draggedBaseBehaviour = buildOverlay.ActiveTeamList[tier].GetComponent<BaseBehaviour>();
                        GameObject spawned = null;

                        // Worth and payment are recorded before the prefab is spawned.
                        slot.totalWorth += draggedBaseBehaviour.Price;
                        resourceHandler.PayGold(draggedBaseBehaviour.Price);
                        mainTextAnimation.pushText("Bought " + buildOverlay.ActiveTeamList[tier].name + " for " + draggedBaseBehaviour.Price + " gold");
                        spawned = Instantiate(buildOverlay.ActiveTeamList[tier], slot.transform.position, Quaternion.identity);
                        //Spawn only if there actually is an item to spawn
                        if (spawned != null)
                        {
                            spawned.name = buildOverlay.ActiveTeamList[tier].name;
                            spawned.transform.SetParent(slot.transform);
                            spawned.SetActive(true);

                            // Look towards portal
                            spawned.transform.LookAt(portalPosition);
                            // Stamped with the current wave, so a sale in this wave refunds in
                            // full.
                            spawned.GetComponent<BaseBehaviour>().WaveBuilt = gameFlow.WaveNumber;
                        }

                        // Upgrade networth and resources

                        resourceHandler.AddNetworth(draggedBaseBehaviour.Price);


                    }

                }
                // Reset variables
                itemBeingDragged = null;
            }
        }
    }

    // Cancel any drag in progress (if the build window was clicked away from)
    public void PrematureOnEnd()
    {
        // Clears the drag state and returns the tile without buying anything.
        isDragging = false;
        itemBeingDragged = null;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        transform.position = startPosition;
    }

}
