/*
 * Shows an armor-type tooltip for the unit panel this script sits on. On Start it finds the
 * tooltip panel as the second child of its grandparent and caches that panel's first seven
 * children in a fixed order. DisplayTooltip reads the armor label from this object's second child,
 * shows the panel, and activates the child whose case matches the label's text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltips : MonoBehaviour
{

    private GameObject tooltip;
    private Text text;
    private BaseBehaviour legionnaire;


    private GameObject tooltipMediumArmor;
    private GameObject tooltipHeavyArmor;
    private GameObject tooltipLightArmor;
    private GameObject tooltipFortifiedArmor;
    private GameObject tooltipHeroArmor;
    private GameObject tooltipUnarmored;
    private GameObject tooltipInvulnerable;

    private GameObject target;
    private Text targetArmor;
    private Text targetAttack;

    // Use this for initialization
    void Start()
    {
        // The panel is located through sibling position, so reordering the hierarchy changes which
        // object is shown.
        tooltip = transform.parent.parent.GetChild(1).gameObject;

        // Child order must be Medium, Heavy, Light, Fortified, Hero, Unarmored, Invulnerable to
        // match the switch below.
        tooltipMediumArmor = tooltip.transform.GetChild(0).gameObject;
        tooltipHeavyArmor = tooltip.transform.GetChild(1).gameObject;
        tooltipLightArmor = tooltip.transform.GetChild(2).gameObject;
        tooltipFortifiedArmor = tooltip.transform.GetChild(3).gameObject;
        tooltipHeroArmor = tooltip.transform.GetChild(4).gameObject;
        tooltipUnarmored = tooltip.transform.GetChild(5).gameObject;
        tooltipInvulnerable = tooltip.transform.GetChild(6).gameObject;
    }

    public void DisplayTooltip(string text)
    {
        print("hej");
        // The label is fetched on every call, so it reflects the text currently displayed.
        targetArmor = transform.GetChild(1).GetComponent<Text>();
        tooltip.SetActive(true);
        print(targetArmor.text);
        // Matching is exact and case-sensitive. A label with any other text shows the panel with
        // no armor child activated.
        switch (targetArmor.text)
        {
            case "Medium":
                target = tooltipMediumArmor;
                target.SetActive(true);

                break;

            case "Light":
                target = tooltipLightArmor;
                target.SetActive(true);

                break;

            case "Heavy":
                target = tooltipHeavyArmor;
                target.SetActive(true);

                break;

            case "Unarmored":
                target = tooltipUnarmored;
                target.SetActive(true);

                break;

            case "Fortified":
                target = tooltipFortifiedArmor;
                target.SetActive(true);

                break;

            case "Hero":
                target = tooltipHeroArmor;
                target.SetActive(true);

                break;

            case "Invulnerable":
                target = tooltipInvulnerable;
                target.SetActive(true);

                break;


        }



    }




}
