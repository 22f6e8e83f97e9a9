/*
 * One entry of the unit panel: a ship type's icon and a count shown as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionItem : MonoBehaviour
{
    public Image image;
    public Text amount;

    public void setShipTypeDefinitionAndAmount(ShipTypeDefinition definition, int amount)
    {
        image.sprite = definition.unitIcon;
        this.amount.text = amount.ToString();
    }
}
