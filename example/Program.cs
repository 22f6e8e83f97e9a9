/*
 * Drives the game from standard input. It builds the scene from the command-line arguments, then
 * reads one order per line: a word and its arguments, applied through GUIController.current and
 * followed by one or more engine frames. A failing order, such as a bad number, a missing argument
 * or an index out of range, prints "error: " and its message, and the loop goes on. "status"
 * prints a text picture of the scene.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Does Unity's part: builds the scene, then takes a player's orders, one a line, from standard input.
public static class Program
{
    public static void Main(string[] args)
    {
        GameScene.Build(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Order(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    // an order, then a frame
    public static void Order(string line)
    {
        // Repeated spaces give no empty words. A blank line runs no frame.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        GUIController gui = GUIController.current;
        int frames = 1;
        KeyCode[] keys = new KeyCode[0];
        switch (w[0])
        {
            // "run 50" advances 50 frames; "run 0" advances none.
            case "run": frames = int.Parse(w[1]); break;
            // The key name is matched case-insensitively, as in "key escape", and the key is held
            // only in the first frame.
            case "key": keys = new[] { Enum.Parse<KeyCode>(w[1], true) }; break;
            case "select": gui.setShipAsSelection(Ship(w[1])); break;
            case "add": gui.addShipToSelection(Ship(w[1])); break;
            case "toggle": gui.toggleShipSelection(Ship(w[1])); break;
            case "clear": gui.removeShipsFromSelection(); break;
            case "move": gui.moveShipsTowards(new Vector3(float.Parse(w[1]), 0, float.Parse(w[2]))); break;
            case "attack": gui.AttackWithSelection(Ship(w[1])); break;
            case "show": gui.setShipForDisplay(Ship(w[1])); break;
            case "hide": gui.removeShipDisplay(); break;
            case "hover": gui.showHealthBar(Ship(w[1])); break;
            case "unhover": gui.removeHealthBar(Ship(w[1])); break;
            case "drag": gui.setDragBox(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4])); break;
            case "cursor": gui.setCursor(int.Parse(w[1])); break;
            case "menu": gui.BackToMainMenu(); break;
            case "status": Status(gui); break;
            // An unknown word throws before any frame runs, and Main prints it.
            default: throw new Exception("unknown order " + w[0]);
        }
        for (int i = 0; i < frames; i++)
        {
            // Passing the keys only on the first frame makes GetKeyDown true once per order.
            Engine.Frame(i == 0 ? keys : new KeyCode[0]);
            gui.MoveEvent(); // as a moving mouse would
        }
    }

    public static ShipController Ship(string index)
    {
        // Indexes the active ships under "Ships" in the order they were added. A destroyed ship
        // drops out at the end of its frame and shifts later indices down. An index out of range
        // throws, and Main prints the error.
        return GameObject.Find("Ships").GetComponentsInChildren<ShipController>()[int.Parse(index)];
    }

    // the objects under the parent, shown or hidden
    public static int Count(string parent)
    {
        return GameObject.Find(parent).transform.Cast<Transform>().Count();
    }

    // what a player would see
    static void Status(GUIController gui)
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // Stops after the scene line when gui equals null, which Object's equality also reports
        // for a destroyed object.
        if (gui == null)
            return;
        for (int i = 0; i < Count("Ships"); i++)
            Console.WriteLine($"ship {i} {Describe(Ship(i.ToString()))}");
        foreach (DictionaryEntry e in gui.table)
            Console.WriteLine($"selection {e.Key} {e.Value}");
        Console.WriteLine("unit panel " + Units(gui));
        Console.WriteLine("near info " + (gui.ShipImage.transform.parent.gameObject.activeSelf ? gui.ShipImage.sprite.name + " " + gui.ShipName.text : "hidden"));
        // Inactive health bars are included and printed as "hidden".
        Console.WriteLine("health bars " + string.Join(", ", gui.shipHealthDisplayPaneHover.GetComponentsInChildren<HealthBar>(true).Select(Describe)));
        Console.WriteLine("systems " + Systems(gui));
        Transform asteroid = GameObject.Find("Asteroids").transform.Cast<Transform>().FirstOrDefault();
        // The asteroid's position is added only when the field has a child.
        Console.WriteLine($"markers {Count("Markers")} projectiles {Count("Bullets")} asteroids {Count("Asteroids")}{(asteroid ? " first at " + At(asteroid) : "")} effects {Count("Effects")}");
        Console.WriteLine($"drag box {(gui.DragBox.gameObject.activeSelf ? $"{gui.DragBox.sizeDelta.x}x{gui.DragBox.sizeDelta.y}" : "hidden")}, pause menu {(gui.pauseMenu.gameObject.activeSelf ? "open" : "closed")}, cursor {(Cursor.texture ? Cursor.texture.name : "default")}");
    }

    // the command ship shows its name
    static string Name(ShipController ship)
    {
        // Only active labels are found, so a ship whose name label is hidden prints its object
        // name.
        TextMesh[] label = ship.GetComponentsInChildren<TextMesh>();
        return label.Length > 0 ? label[0].text : ship.gameObject.name;
    }

    public static string Describe(ShipController ship)
    {
        return $"{Name(ship)} {ship.ship_type} {ship.team_membership} at {At(ship.transform)} health {ship.health} shield {ship.shield} energy {ship.energy} sounds {ship.audioSource.playCount}{(ship.isSelected ? " selected" : "")}";
    }

    public static string Describe(HealthBar bar)
    {
        Vector2 size = ((RectTransform)bar.transform).sizeDelta;
        // Fill amounts print with up to two decimals: 0.456 prints as 0.46, and 1 as 1.
        return $"{Name(bar.shipController)}: health {bar.healthBar.fillAmount:0.##} shield {bar.shieldBar.fillAmount:0.##} energy {bar.energyBar.fillAmount:0.##} "
            + (bar.gameObject.activeSelf ? $"{size.x}x{size.y}" : "hidden");
    }

    public static string Units(GUIController gui)
    {
        // Sorted, so the line does not depend on the order of the panel's children.
        return string.Join(", ", gui.unitPanel.GetComponentsInChildren<SelectionItem>().Select(item => item.image.sprite.name + " " + item.amount.text).OrderBy(s => s));
    }

    public static string Systems(GUIController gui)
    {
        return string.Join(", ", gui.shipdata_display_pane.GetComponentsInChildren<ShipSystemDisplay>().Select(system => system.image.sprite.name + " " + system.healthBar.fillAmount));
    }

    static string At(Transform t)
    {
        // Only x and z, the ground plane. Height is left out.
        return $"({t.position.x:0.##}, {t.position.z:0.##})";
    }
}
