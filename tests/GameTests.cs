/*
 * Tests drive one built game scene through text orders and check what the ships, asteroids, GUI,
 * save object and effects do in response. The constructor sends console output into a
 * StringWriter, builds the scene and advances one frame before any test runs. Each test then uses
 * Play and the Program helpers to issue orders such as select, move, attack and run, and asserts
 * on ship state, GUI panels and object counts. The Ship helper looks ships up by their scene
 * index.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Program;
using Part = ShipComponentDefinition.ComponentType;

// The example's scene. Ships 0-2: TEAM2's hunter, frigate, cruiser; 3: a TEAM1 hunter; 4: the command ship.
public class GameTests
{
    GUIController gui => GUIController.current;
    /// <summary>
    /// Collects everything written to the console, so a test can compare the game's log messages
    /// with exact text.
    /// </summary>
    StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own log writer and its own
    /// freshly built scene.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(log);
        GameScene.Build("Apollo", "1", "off");
        // One frame runs first so the spawning done at start-up has already happened before any
        // test looks at the scene.
        Engine.Frame();
    }

    /// <summary>
    /// Issues the orders one after another, in the given order, so a later order sees the effects
    /// of the earlier ones.
    /// </summary>
    static void Play(params string[] orders) => Array.ForEach(orders, Order);
    static ShipController Ship(int index) => Program.Ship(index.ToString());
    static bool Shown(Component ui) => ui.gameObject.activeSelf;
    /// <summary>
    /// Takes the direct children of the Asteroids object, so the array holds only the asteroids
    /// spawned under it.
    /// </summary>
    static Transform[] Asteroids() => GameObject.Find("Asteroids").transform.Cast<Transform>().ToArray();

    [Fact]
    public void NewGameSpawnsTheNamedCommandShipAndLogsIt()
    {
        Assert.Equal(("Started new Game with Frigate", 28), (log.ToString().Trim(), Ship(4).gameObject.layer));
        Assert.Equal("Apollo FRIGATE TEAM1 at (0, 0) health 1000 shield 500 energy 100 sounds 0", Describe(Ship(4)));
    }

    [Fact]
    public void ASecondSaveGameDestroysItselfAndTheFirstOutlivesSceneLoads()
    {
        SaveGame first = SaveGame.current, second = new GameObject().AddComponent<SaveGame>();
        Engine.Frame();
        // Unity's bool conversion on a destroyed object gives false, so this checks that the extra
        // SaveGame removed itself within the frame.
        Assert.False(second);
        SceneManager.LoadScene("other");
        Engine.Frame();
        Assert.True(first && SaveGame.current == first);
    }

    [Fact]
    public void TheFieldSpawnsTurnedAsteroidsOnLayer9AroundIt()
    {
        Assert.InRange(Count("Asteroids"), 10, 49);
        foreach (Transform asteroid in Asteroids())
        {
            Assert.Equal((9, 0f), (asteroid.gameObject.layer, asteroid.position.y));
            // The small margins on 5 and 50 allow for floating-point error in the distance from
            // the parent.
            Assert.InRange(Vector3.Distance(asteroid.position, asteroid.parent.position), 4.99f, 50.01f);
            Assert.NotEqual(Quaternion.identity, asteroid.rotation);
        }
    }

    [Fact]
    public void AsteroidsSpinAndAnyHitDestroysThemAShipLosingHullThroughItsShields()
    {
        Transform[] asteroids = Asteroids();
        ShipComponentDefinition laser = Ship(4).components[0].ship_ref;
        Assert.NotEqual(Vector3.zero, asteroids[0].GetComponent<Rigidbody>().angularVelocity);
        // Moving the first asteroid to the command ship's position at the origin makes the ship
        // and the asteroid collide.
        asteroids[0].position = Vector3.zero;
        // A laser projectile is spawned on the second asteroid and given its definition, so the
        // asteroid is destroyed by a projectile and not by a ship.
        UnityEngine.Object.Instantiate(laser.weapon_projectile, asteroids[1].position, Quaternion.identity, null).GetComponent<Projectile>().SetReference(laser);
        Play("run 1");
        Assert.False(asteroids[0] || asteroids[1]);
        Assert.Equal(500, Ship(4).shield);
        // The shield stays at 500 while the hull drops, so an asteroid collision is expected to
        // bypass the shields.
        Assert.InRange(Ship(4).health, 751, 950);
    }

    [Fact]
    public void SelectionCountsEachTypeAndShowsItsPanelsAndHealthBars()
    {
        Play("select 0", "add 3", "add 1");
        Assert.Equal(("Frigate 1, Hunter 2", false), (Units(gui), Shown(gui.ShipImage.transform.parent)));
        Play("toggle 1");
        // Toggling ship 1 removes the only frigate, so a single type remains and the image and
        // name panel now show Hunter.
        Assert.Equal(("Hunter 2", 2, "Hunter", "Hunter", false), (Units(gui), Count("HealthBars"), gui.ShipImage.sprite.name, gui.ShipName.text, Ship(1).isSelected));
        Play("clear");
        Assert.Equal(0, Count("UnitPanel") + Count("HealthBars") + gui.table.Count);
    }

    [Fact]
    public void MovedShipsArriveInFormationWithMarkersAndOnlyTeam1Obeys()
    {
        Play("select 4", "move 10 5");
        Assert.Equal(1, Count("Markers"));
        Play("run 100");
        Assert.Equal((0, new Vector3(10, 0, 5)), (Count("Markers"), Ship(4).transform.position));
        Play("select 3", "add 4", "add 0", "move 0 50");
        Assert.Equal(2, Count("Markers"));
        Play("run 300");
        // Ship 0 belongs to TEAM2 and is expected to stay where it was, while ships 3 and 4 end up
        // side by side near the target.
        Assert.Equal(new[] { new Vector3(40, 0, 0), new Vector3(-25, 0, 47.5f), new Vector3(-5, 0, 52.5f) }, new[] { 0, 3, 4 }.Select(i => Ship(i).transform.position));
        for (int i = 0; i < 50; i++)
            gui.addShipToSelection(GameScene.Spawn(0, ShipController.TEAM.TEAM1, i * 2, -20));
        Play("move 0 -50");
        Assert.Equal(1, Count("Markers"));
    }

    [Fact]
    public void AttackingShipsFireUntilTheirEnergyRunsShortAndSpareTheirTeam()
    {
        // the escort stands in the line of fire
        Play("select 3", "move 20 5", "run 200", "select 4", "add 0", "attack 1");
        Assert.Equal(1, Count("Markers"));
        Play("run 400");
        // The expected values are: the command ship's energy at zero after 10 shots, the frigate's
        // shield at 0 with its health still 500, and the escort's health untouched at 1000.
        Assert.Equal((0f, 10, 0, 0f, 500f, 1000f), (Ship(4).energy, Ship(4).audioSource.playCount, Ship(0).audioSource.playCount, Ship(1).shield, Ship(1).health, Ship(3).health));
    }

    [Fact]
    public void ShieldsTakeHitsFirstUnlessIgnoredAndAShipAtZeroIsGone()
    {
        ShipController frigate = Ship(1);
        frigate.DoDamage(null, 100, 300, true);
        frigate.DoDamage(null, 100, 300, false);
        frigate.DoDamage(null, 100, 300, false);
        // The shield starts at 500 and the hull at 1000, and the two non-ignoring hits are
        // expected to leave only 100 of hull damage, ending at 0 and 900.
        Assert.Equal((0f, 900f), (frigate.shield, frigate.health));
        Play("select 1", "show 1");
        frigate.DoDamage(null, 900, 0, true);
        Play("run 1");
        Assert.False(frigate);
        // Destroying a selected and displayed ship is expected to empty the selection and take
        // down every panel and bar that belonged to it.
        Assert.Equal(0, gui.selected_ships.Count + Count("UnitPanel") + Count("HealthBars") + Count("ShipSystems"));
    }

    [Fact]
    public void TheSystemPanelListsEachComponentWithItsImageAndHealth()
    {
        gui.removeShipDisplayIfIsShipController(Ship(1));
        Play("show 4");
        // Setting the laser to 50 health is expected to show as 0.5 for LASER_TURRET after one
        // frame.
        Ship(4).components[0].current_health = 50;
        Play("run 1");
        Assert.Equal("LASER_TURRET 0.5, SHIELD_GENERATOR 1, REACTOR 1, THRUSTERS 1", Systems(gui));
        Play("hide");
        Assert.Equal(0, Count("ShipSystems") + Count("HealthBars"));
    }

    [Fact]
    public void HealthBarsShowTheFillsAndLayoutOfTheirShipsAndHideBehindTheCamera()
    {
        Play("hover 1", "hover 0", "hover 2");
        Ship(1).DoDamage(null, 0, 250, false);
        Play("run 1");
        HealthBar[] bars = gui.shipHealthDisplayPaneHover.GetComponentsInChildren<HealthBar>();
        Assert.Equal(new[] { "Frigate: health 1 shield 0.5 energy 1 274x30", "Hunter: health 1 shield 0 energy 1 128x10", "Cruiser: health 1 shield 0 energy 1 274x18" }, bars.Select(Describe));
        Camera.main.transform.position = new Vector3(0, 0, 100);
        Ship(0).DoDamage(null, 1000, 0, true);
        Play("run 2");
        Assert.Equal(2, Count("HealthBars"));
        // After the camera is moved to z 100, none of the three bars captured earlier is expected
        // to be active.
        Assert.DoesNotContain(bars, Shown);
    }

    [Fact]
    public void TheDragBoxIsScaledToTheCanvasAndHiddenByMinusOne()
    {
        Play("drag 100 200 960 540");
        // The expected box is two thirds of the 960 by 540 that was dragged, while its x position
        // stays at 100.
        Assert.Equal((true, new Vector2(640, 360), 100f), (Shown(gui.DragBox), gui.DragBox.sizeDelta, gui.DragBox.position.x));
        Play("drag -1 0 0 0");
        Assert.False(Shown(gui.DragBox));
    }

    [Fact]
    public void EscapeTogglesThePauseMenuAndTheMainMenuEndsTheGame()
    {
        Play("key escape");
        Assert.True(Shown(gui.pauseMenu));
        Play("key escape", "menu");
        Assert.False(Shown(gui.pauseMenu) || SaveGame.current || GameObject.Find("Ships"));
        Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheCursorBecomesTheTextureAtTheIndex()
    {
        Play("cursor 1");
        Assert.Same(gui.cursors[1], Cursor.texture);
    }

    [Fact]
    public void AnEffectIsDestroyedOnceItsParticleSystemHasEnded()
    {
        GameObject effect = GameObject.Find("Explosion");
        Play("run 40");
        // The effect is expected to survive 40 run steps but to be gone after a further 20.
        Assert.True(effect);
        Play("run 20");
        Assert.False(effect);
    }

    [Fact]
    public void ComponentsAndShipTypesFindTheirDefinitionByType()
    {
        ShipComponents components = ShipComponents.current;
        Assert.Same(components.GetDefinitionOfComponent(Part.LASER_TURRET), Ship(4).components[0].ship_ref);
        Assert.True(components.GetDefinitionOfComponent(Part.HANGAR) == null && components.GetImageOfComponent(Part.HANGAR) == null);
        // The method is called by its own spelling, and it returns null for CARRIER because that
        // type has no definition.
        Assert.Null(ShipTypes.current.getDefintionFromType(ShipTypeDefinition.Type.CARRIER));
    }
}
