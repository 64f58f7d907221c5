/*
 * Tests the level designer scene and its screen recorder. Cell maps grid coordinates to world
 * points, Mouse turns a cell into a screen-space "mouse" command through Camera.main, and Paint
 * chains a type button with a held left click. Painted lists the children of "Obstacles", which is
 * where painted bricks end up. Every test loads LevelDesigner after World.New. The capture test
 * works in a temporary current directory, so the files it writes are counted on their own and
 * deleted afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The level designer and the screen recorder, in the start's LevelDesigner scene.
public class DesignerTests
{
    // The grid's cell (column, row), counted from the top-left one at (-2.1, 3.9); cells are 0.6 x 0.3.
    static Vector2 Cell(int col, int row) => new Vector2(-2.1f + 0.6f * col, 3.9f - 0.3f * row);

    /// <summary>
    /// For example, Cell(7, 17) is (-2.1 + 4.2, 3.9 - 5.1) = (2.1, -1.2) in world space, which the
    /// main camera converts to a pixel position. Button 0 is the left mouse button and 1 is the
    /// right.
    /// </summary>
    static string Mouse(int col, int row, int button)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(Cell(col, row));
        // Invariant culture keeps a '.' decimal point in the command whatever the machine's locale
        // is.
        return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1} {2}", p.x, p.y, button);
    }

    // Picks the type with its button and holds the left button over the cell for the frames.
    static void Paint(string button, int col, int row, int frames = 1) =>
        World.Run("call LevelDesigner.BlockButtons " + button, Mouse(col, row, 0), "frames " + (frames - 1), "release");

    /// <summary>
    /// Re-read on every use, so it reflects the obstacles at the moment of the call.
    /// </summary>
    static Transform[] Painted => World.Find("Obstacles").transform.Cast<Transform>().ToArray();

    /// <summary>
    /// The 0.01 tolerance absorbs float error in the 0.6 and 0.3 steps and in the screen round
    /// trip.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual) => Assert.True(Vector2.Distance(expected, actual) < 0.01f, expected + " != " + actual);

    [Fact]
    public void StartLaysTheGridAndHoldingTheLeftButtonReplacesTheCellWithThePickedObstacle()
    {
        World.New();
        World.Run("scene LevelDesigner", "frames 1");
        Assert.True(GameManager.Instance.isLevelDesigner);
        Transform squares = World.Find("HelperSquares").transform;
        // The grid is 8 columns by 18 rows, giving 144 helper squares. The first and last children
        // sit on the corner cells (0, 0) and (7, 17).
        Assert.Equal(8 * 18, squares.childCount);
        Near(Cell(0, 0), squares.GetChild(0).position);
        Near(Cell(7, 17), squares.GetChild(8 * 18 - 1).position);

        Paint("Single", 3, 2);
        Assert.Equal("SINGLE(Clone)", Painted.Single().name);
        Near(Cell(3, 2), Painted.Single().position);
        // Painted obstacles sit at z = -0.1, in front of the grid.
        Assert.Equal(-0.1f, Painted.Single().position.z);
        // The first frame erases the brick, the second paints the bomb.
        Paint("Bomb", 3, 2, frames: 2);
        Assert.Equal("BOMB(Clone)", Painted.Single().name);
        Near(Cell(3, 2), Painted.Single().position);
        World.NoErrors();
    }

    [Fact]
    public void TheRightButtonErasesACellAndDeleteCurrentBricksClearsTheRest()
    {
        World.New();
        World.Run("scene LevelDesigner", "frames 1");
        // The left button stays down while the drag moves from cell (0, 0) to cell (1, 0), so one
        // stroke paints a bonus on both cells.
        World.Run("call LevelDesigner.BlockButtons Bonus", Mouse(0, 0, 0));
        Vector3 next = Camera.main.WorldToScreenPoint(Cell(1, 0));
        World.Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1}", next.x, next.y), "release");
        Paint("Undestructible", 2, 0);
        Assert.Equal(3, Painted.Length);

        // The right button erases only the obstacle under the cursor. The bonus on (1, 0) and the
        // block on (2, 0) remain, in that order.
        World.Run(Mouse(0, 0, 1), "release 1");
        Assert.Equal(new[] { "BONUS(Clone)", "UNDESTRUCTIBLE(Clone)" }, Painted.Select(t => t.name));
        Near(Cell(1, 0), Painted[0].position);
        World.Run("call LevelDesigner.DeleteCurrentBricks", "frames 1");
        Assert.Empty(Painted);
        // DeleteCurrentBricks removes painted obstacles but leaves all 144 helper squares.
        Assert.Equal(8 * 18, World.Find("HelperSquares").transform.childCount);
        World.NoErrors();
    }

    // Bricks on every cell that the obstacle will cover, then the obstacle painted from its top-left cell.
    [Theory]
    [InlineData("SingleMonster", "SINGLEMONSTER(Clone)", 2, 2)]
    [InlineData("Cannon", "CANNON(Clone)", 1, 2)]
    public void MonstersAndCannonsClearAndCoverTheirLargerCells(string button, string painted, int cols, int rows)
    {
        World.New();
        World.Run("scene LevelDesigner", "frames 1");
        // Fills every cell the larger obstacle will cover, for example a 1 x 2 block for the
        // cannon, so that painting it must clear each of them.
        for (int i = 0; i < rows; i++)
            for (int j = 0; j < cols; j++) Paint("Single", 3 + j, 2 + i);
        Assert.Equal(cols * rows, Painted.Length);

        Paint(button, 3, 2, frames: 2);
        Assert.Equal(painted, Painted.Single().name);
        Bounds b = Painted.Single().GetComponent<BoxCollider2D>().bounds;
        // The collider's top-left must be the top-left corner of cell (3, 2): its centre (-0.3,
        // 3.3) moved by half a cell, (-0.3, +0.15), gives (-0.6, 3.45). Its bottom-right must be
        // the opposite corner of the last covered cell.
        Near(Cell(3, 2) + new Vector2(-0.3f, 0.15f), new Vector2(b.min.x, b.max.y));
        Near(Cell(3 + cols - 1, 2 + rows - 1) + new Vector2(0.3f, -0.15f), new Vector2(b.max.x, b.min.y));
        World.NoErrors();
    }

    // Held low on the screen, the monster's and the cannon's probe finds the bottom wall but the cursor finds nothing.
    [Theory]
    [InlineData("SingleMonster")]
    [InlineData("Cannon")]
    public void MonstersAndCannonsPaintNothingWhereTheCursorFindsNoCell(string button)
    {
        World.New();
        // Screen point (200, 50) lies below the grid, so no cell is under the cursor.
        World.Run("scene LevelDesigner", "frames 1", "call LevelDesigner.BlockButtons " + button, "mouse 200 50 0", "frames 1", "release");
        Assert.Empty(Painted);
        World.NoErrors();
    }

    [Fact]
    public void SCapturesIntoScreenshotFolderEveryTenthOfASecondAndHeldPSavesAShotEachFrame()
    {
        // The original directory is kept so it can be restored. The test has to leave the
        // temporary one before that one can be deleted.
        string cwd = Directory.GetCurrentDirectory(), dir = Path.Combine(Path.GetTempPath(), "shots-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
        try
        {
            World.New();
            // S starts the capture. Over the remaining 59 frames, ten numbered files appear in
            // ScreenshotFolder, and the first is numbered 0002.
            World.Run("scene LevelDesigner", "frames 1", "key S", "frames 59");
            string[] shots = Directory.GetFiles("ScreenshotFolder").Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Equal(10, shots.Length);
            Assert.Equal("0002 shot.png", shots[0]);
            // The first four bytes are the start of the standard PNG signature, which shows the
            // file really is an encoded image.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(Path.Combine("ScreenshotFolder", shots[0])).Take(4));

            World.Run("key P hold", "frames 2", "keyup P");
            // P is held for its press frame and two more, and each frame writes one ScreenRecord
            // file into the current directory, giving 3.
            Assert.Equal(3, Directory.GetFiles(".", "ScreenRecord*.png").Length);
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
            Directory.Delete(dir, true);
        }
        // Runs after the directory is restored, so a logged error still fails the test without
        // leaving the temporary folder behind.
        World.NoErrors();
    }
}
