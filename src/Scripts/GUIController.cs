/*
 * Serves as the scene's UI hub, reached through the static current field, and tracks the player's
 * ship selection. Selection changes go through addShipToSelection and removeShipFromSelection.
 * These keep selected_ships, the per-type counts in table, each ship's selected flag and the hover
 * health bars in step, then rebuild the unit panel. setShipForDisplay fills the system pane with
 * one display per ship component, and MoveEvent refreshes those displays and the health bars at
 * most once per physics step. Move and attack orders reach only TEAM1 ships and leave markers
 * under MarkerParent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GUIController : MonoBehaviour
{
    public static GUIController current;
    public RectTransform Canvas;
    /// <summary>
    /// The ship whose components are shown in shipdata_display_pane, or null when the pane is
    /// empty.
    /// </summary>
    private ShipController display;
    public Transform shipdata_display_pane;
    public GameObject systemDisplayPrefab;
    public Transform shipHealthDisplayPaneHover;
    public GameObject healthBarPrefab;

    public RectTransform DragBox;
    public Transform MarkerParent;
    public GameObject navMarkerPrefab;
    public GameObject attackMarkerPrefab;
    public Transform unitPanel;
    public GameObject unitSelectionItem;
    public Image ShipImage;
    public Text ShipName;
    public List<ShipController> selected_ships = new List<ShipController>();
    /// <summary>
    /// Maps each selected ShipTypeDefinition.Type to a boxed int count of selected ships of that
    /// type; a key is dropped once its count falls to zero.
    /// </summary>
    public Hashtable table = new Hashtable();

    public Transform pauseMenu;

    public Texture2D[] cursors;

    /// <summary>
    /// Set by every FixedUpdate and cleared by MoveEvent, so a positive value means a physics step
    /// has run since the last refresh.
    /// </summary>
    private float time;

    void Awake()
    {
        // Each new instance overwrites current, so the most recently awakened controller is the
        // one other scripts reach.
        current = this;
    }

    private void FixedUpdate()
    {
        time = Time.fixedDeltaTime;
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            TogglePauseMenu();
    }

    public void setCursor(int index)
    {
        // The hotspot is the texture's top-left corner; index must lie within cursors or the
        // lookup throws.
        Cursor.SetCursor(cursors[index], Vector2.zero, CursorMode.Auto);
    }

    public void TogglePauseMenu()
    {
        pauseMenu.gameObject.SetActive(!pauseMenu.gameObject.activeSelf);
    }

    public void BackToMainMenu()
    {
        // A destroyed Unity object compares equal to null, so removing the persisted SaveGame lets
        // a later SaveGame's Awake become current instead of destroying itself.
        Destroy(SaveGame.current.gameObject);
        SceneManager.LoadScene("main_menu");
    }
    public void MoveEvent()
    {
        // Calls within the same physics step find time already zero and do nothing, which
        // throttles the refresh to the fixed-update rate.
        if (time > 0f)
        {
            time = 0f;
            // actions to be done during fixed update here

            foreach (Transform transform in shipdata_display_pane.transform)
            {
                transform.GetComponent<ShipSystemDisplay>().updateDisplay();
                
            }

            foreach (Transform transform in shipHealthDisplayPaneHover.transform)
            {
                transform.GetComponent<HealthBar>().updateDisplay();
            }
        }
    }
    public void setShipForDisplay(ShipController to_display)
    {
        // Clears the previous ship's displays first; its health bar stays if that ship is still
        // selected, because removeHealthBar skips selected ships.
        removeShipDisplay();
        this.display = to_display;
        foreach(ShipComponent shipComponent in display.components)
        {
            GameObject gameObject = Instantiate(systemDisplayPrefab, this.shipdata_display_pane);
            ShipSystemDisplay shipSystemDisplay = gameObject.GetComponent<ShipSystemDisplay>();
            shipSystemDisplay.setDisplayComponent(shipComponent);
        }

        showHealthBar(to_display);
    }

    public void removeShipDisplay()
    {
        // Destroy is deferred to the end of the frame, so destroying children while iterating them
        // is allowed.
        foreach (Transform transform in shipdata_display_pane.transform)
        {
            Destroy(transform.gameObject);
        }
        removeHealthBar(display);
        display = null;
    }

    public void removeShipDisplayIfIsShipController(ShipController sc)
    {
        if (display == sc)
        {
            removeShipDisplay();
        }
    }

    public void showHealthBar(ShipController sc)
    {
        if (sc == null) return;

        // Returns early if a bar already exists for this ship, so this method never adds a second
        // bar for the same ship.
        foreach (Transform transform in shipHealthDisplayPaneHover.transform)
        {
            if (transform.GetComponent<HealthBar>().shipController.Equals(sc))
            {
                return;
            }
        }

        GameObject gameObject = Instantiate(healthBarPrefab, shipHealthDisplayPaneHover);
        HealthBar healthBar = gameObject.GetComponent<HealthBar>();
        healthBar.setDisplayComponent(sc);
    }
    public void updateHealthBarIfVisible(ShipController sc)
    {
        if (sc == null) return;

        foreach (Transform transform in shipHealthDisplayPaneHover.transform)
        {
            if (transform.GetComponent<HealthBar>().shipController.Equals(sc))
            {
                transform.GetComponent<HealthBar>().updateDisplay();
                return;
            }
        }
    }
    public void removeHealthBar(ShipController sc)
    {
        if (sc == null) return;
        // A selected ship keeps its bar; the selection-removal methods call setSelected(false)
        // before calling this.
        if (sc.isSelected) return;

        foreach (Transform transform in shipHealthDisplayPaneHover.transform)
        {
            // Every matching bar is destroyed, not just the first.
            if (transform.GetComponent<HealthBar>().shipController.Equals(sc))
            {
                Destroy(transform.gameObject);
            }
        }
    }
    public void updateShipSelectionDisplay()
    {
        foreach (Transform transform in unitPanel)
        {
            Destroy(transform.gameObject);
        }
        // Rebuilds the panel with one item per ship type, carrying that type's selected count.
        foreach(ShipTypeDefinition.Type key in table.Keys)
        {
            GameObject gameObject = Instantiate(unitSelectionItem, unitPanel);
            gameObject.GetComponent<SelectionItem>().setShipTypeDefinitionAndAmount(ShipTypes.current.getDefintionFromType(key), (int)table[key]);
        }

        // The icon and name show only when exactly one type is selected; zero or several types
        // hide them. Hashtable keys have no index, so the single key is read through a loop that
        // breaks after one pass.
        if (table.Keys.Count == 1)
        {
            foreach (ShipTypeDefinition.Type key in table.Keys)
            {
                setNearInfo(ShipTypes.current.getDefintionFromType(key));
                break;
            }
        }
        else
        {
            setNearInfo(null);
        }
    }

    public void setNearInfo(ShipTypeDefinition nearInfo)
    {
        if (nearInfo == null)
        {
            ShipImage.transform.parent.gameObject.SetActive(false);
            ShipName.text = string.Empty;
        }
        else
        {
            ShipImage.transform.parent.gameObject.SetActive(true);
            ShipImage.sprite = nearInfo.unitIcon;
            ShipName.text = nearInfo.ShipName;
        }
    }

    public void setDragBox(float x, float y, float width, float height)
    {

        // A -1 in any argument acts as the signal to hide the box.
        if (x == -1 || y == -1 || width == -1 || height == -1)
            DragBox.gameObject.SetActive(false);
        else
        {
            DragBox.gameObject.SetActive(true);

            // Converts screen pixels to canvas units. For example, a 480-pixel drag on a
            // 1920-pixel screen with an 800-unit canvas gives 200. The position stays in screen
            // coordinates.
            float scaleX = width / Screen.width * Canvas.sizeDelta.x;
            float scaleY = height / Screen.height * Canvas.sizeDelta.y;

            DragBox.sizeDelta = new Vector2(scaleX, scaleY);
            DragBox.transform.position = new Vector3(x, y, 0);
        }
    }

    public void setShipAsSelection(ShipController sc)
    {
        removeShipsFromSelection();
        addShipToSelection(sc);
    }

    public void addShipToSelection(ShipController sc)
    {
        if (!selected_ships.Contains(sc))
        { // only add the ship when it is not already in the list
            selected_ships.Add(sc);
        }
        sc.setSelected(true);

        if (table.ContainsKey(sc.ship_type))
        {
            // Hashtable stores values as object, so the count must be unboxed to int before it can
            // be incremented.
            table[sc.ship_type] = (int)table[sc.ship_type] + 1; // we need this cast cause c# is c# damnit!
        }
        else
        {
            table[sc.ship_type] = 1;
        }
        showHealthBar(sc);
        updateShipSelectionDisplay();
    }

    public void removeShipFromSelection(ShipController sc)
    {
        if (selected_ships.Contains(sc))
        {
            selected_ships.Remove(sc);
        }
        sc.setSelected(false);

        if (table.ContainsKey(sc.ship_type))
        {
            table[sc.ship_type] = (int)table[sc.ship_type] - 1;
            // uglyfeature: remove the key if the amount reaches zero
            if ((int)table[sc.ship_type] <= 0)
            {
                // Dropping empty keys keeps table.Keys.Count equal to the number of types still
                // selected, which decides whether updateShipSelectionDisplay shows the near info.
                table.Remove(sc.ship_type);
            }
        }
        updateShipSelectionDisplay();
        removeHealthBar(sc);
    }


    public void toggleShipSelection(ShipController sc)
    {
        if (selected_ships.Contains(sc))
        {
            removeShipFromSelection(sc);
        }
        else
        {
            addShipToSelection(sc);
        }
        sc.setSelected(selected_ships.Contains(sc));
    }

    public void removeShipsFromSelection()
    {
        // Flags and bars are cleared per ship before the list is emptied, so the loop never
        // changes the list it iterates.
        foreach (ShipController sc in selected_ships)
        {
            sc.setSelected(false);
            removeHealthBar(sc);
        }

        selected_ships.Clear();
        table.Clear();
        updateShipSelectionDisplay();
    }

    public void moveShipsTowards(Vector3 towards)
    {
        // Keeps the group's formation. The centre of the ships' XZ bounding box is found, with
        // each Vector2's y holding world z. Each ship then heads to towards + (its position −
        // centre). For example, ships at x=0 and x=10 give a centre of 5, so an order to x=100
        // sends them to 95 and 105.
        if (selected_ships.Count > 1)
        {
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);

            foreach (ShipController sc in selected_ships)
            {
                if (sc.transform.position.x < min.x) min.x = sc.transform.position.x;
                if (sc.transform.position.x > max.x) max.x = sc.transform.position.x;
                if (sc.transform.position.z < min.y) min.y = sc.transform.position.z;
                if (sc.transform.position.z > max.y) max.y = sc.transform.position.z;
            }

            Vector2 center = Vector2.Lerp(min, max, 0.5f);
            // Every selected ship counts toward the centre, but only TEAM1 ships receive orders.
            bool is_many = selected_ships.Count > 50;

            if (is_many)
            { // place only one marker when there are too many ships
                insertNewPosMarker(new Vector2(towards.x, towards.z));
            }

            foreach (ShipController sc in selected_ships)
            {
                if (sc.team_membership == ShipController.TEAM.TEAM1)
                {
                    Vector2 direction = center - new Vector2(sc.transform.position.x, sc.transform.position.z);

                    Vector3 dest = towards - new Vector3(direction.x, 0, direction.y);

                    sc.setTargetVector(dest);

                    if (!is_many)
                    { // add a marker for each ship
                        insertNewPosMarker(new Vector2(dest.x, dest.z));
                    }
                }
            }




        }
        else if (selected_ships.Count == 1 && selected_ships[0].team_membership == ShipController.TEAM.TEAM1)
        {
            // A single TEAM1 ship goes exactly to the clicked point.
            selected_ships[0].setTargetVector(towards);
            insertNewPosMarker(new Vector2(towards.x, towards.z));
        }
    }

    public void AttackWithSelection(ShipController target)
    {
        if (selected_ships.Count > 0)
        {
            // Ships aim at the target's child named Hull, while the marker is placed at the
            // target's own XZ position.
            Transform targetPoint = target.transform.Find("Hull");
            insertAttackMarker(new Vector2(target.transform.position.x, target.transform.position.z));

            foreach (ShipController sc in selected_ships)
            {
                if (sc.team_membership == ShipController.TEAM.TEAM1)
                {
                    sc.AttackTarget(targetPoint);
                }
            }
        }
    }

    private void insertNewPosMarker(Vector2 vec)
    {
        // Markers are placed at y=0 with the prefab's own rotation.
        Instantiate(navMarkerPrefab, new Vector3(vec.x, 0, vec.y), navMarkerPrefab.transform.rotation, MarkerParent);
    }

    private void insertAttackMarker(Vector2 vec)
    {
        Instantiate(attackMarkerPrefab, new Vector3(vec.x, 0, vec.y), attackMarkerPrefab.transform.rotation, MarkerParent);
    }
}
