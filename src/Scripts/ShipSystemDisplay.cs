/*
 * One row of the systems pane: the component's type picks the icon, and the bar shows current
 * health as a fraction of max, so 30 of 120 gives 0.25. It needs setDisplayComponent before
 * updateDisplay.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipSystemDisplay : MonoBehaviour
{
    public Image image;
    public Image healthBar;

    private ShipComponent component;

    public void setDisplayComponent(ShipComponent component)
    {
        this.component = component;
        image.sprite = ShipComponents.current.GetImageOfComponent(component.type);
        updateDisplay();
    }

    public void updateDisplay()
    {
        healthBar.fillAmount = component.current_health / component.max_health;
    }
}
