using UnityEngine;

public class CommandShipController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        foreach(TextMesh textMesh in GetComponentsInChildren<TextMesh>(true))
        {
            textMesh.text = SaveGame.current.command_ship_name;
            textMesh.gameObject.SetActive(true);
        }
    }

}
