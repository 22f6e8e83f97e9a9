/*
 * Keeps a screen overlay of bars in step with one ShipController. setDisplayComponent stores the
 * ship and caches the RectTransform, then calls updateDisplay, which fills the health, shield and
 * energy images, places the overlay above the ship on screen and picks a layout for the ship's
 * kind. updateDisplay relies on rect_trans, so setDisplayComponent must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public Image healthBar;
    public Image shieldBar;
    public Image energyBar;

    [HideInInspector]
    public ShipController shipController;
    private RectTransform rect_trans;
    public void setDisplayComponent(ShipController shipController)
    {
        this.shipController = shipController;
        rect_trans = GetComponent<RectTransform>();
        updateDisplay();
    }

    public void updateDisplay()
    {
        // remove old bar if component is null, this can happen when its destroyed cause of damages
        if (shipController == null)
        {
            // A destroyed ship compares equal to null in Unity, so the overlay removes itself and
            // returns before reading the ship's fields.
            Destroy(gameObject);
            return;
        }

        setHealthDisplay(shipController.health, shipController.max_health);
        setShieldDisplay(shipController.shield, shipController.max_shield);
        setEnergyDisplay(shipController.energy, shipController.max_energy);

        // The z of the screen point is the depth in front of the camera, so a negative z means the
        // ship is behind the view.
        rect_trans.position = Camera.main.WorldToScreenPoint(shipController.transform.position + new Vector3(0f, shipController.healthBarOffset, 0f));
        
        // show the health bar or not - when the position is behind us, we dont want to see it!
        if (rect_trans.position.z > 0)
        {
            gameObject.SetActive(true);

            if (shipController.hasShields)
            {
                // Screen.width / 7 is integer division: at 1920 pixels the bar is 274 wide.
                rect_trans.sizeDelta = new Vector2(Screen.width / 7, 30f);
            }
            else if (shipController.isHunter)
            {
                // Hunters show only health, in a smaller bar; ships that are neither hunters nor
                // shielded hide only the shield row.
                shieldBar.transform.parent.gameObject.SetActive(false);
                energyBar.transform.parent.gameObject.SetActive(false);
                rect_trans.sizeDelta = new Vector2(Screen.width / 15, 10f);
            }
            else
            {
                shieldBar.transform.parent.gameObject.SetActive(false);
                rect_trans.sizeDelta = new Vector2(Screen.width / 7, 18f);
            }
        }       
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void setHealthDisplay(float current, float max)
    {
        // Turns raw values into a percent, e.g. 30 of 120 gives 25.
        setHealthDisplay(100f * current / max);
    }

    public void setHealthDisplay(float percent)
    {

        setFillAmount(healthBar, percent);
    }

    public void setShieldDisplay(float current, float max)
    {
        setShieldDisplay(100f * current / max);
    }

    public void setShieldDisplay(float percent)
    {

        setFillAmount(shieldBar, percent);
    }

    public void setEnergyDisplay(float current, float max)
    {
        setEnergyDisplay(100f * current / max);
    }

    public void setEnergyDisplay(float percent)
    {

        setFillAmount(energyBar, percent);
    }


    private void setFillAmount(Image img, float percent)
    {
        // Clamps to 0..100, so 130 percent still shows a full bar.
        if (percent > 100f) percent = 100f;
        if (percent < 0f) percent = 0;

        img.fillAmount = percent / 100f;
    }
}
