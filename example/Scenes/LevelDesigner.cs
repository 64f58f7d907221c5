// The LevelDesigner scene: the level tool's grid of helper squares between the walls, one brick prefab per
// ObstacleType to paint with, the buttons that pick the type, and the screen recorder.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        static readonly string[] DesignerButtons =
        {
            "Single", "Double", "Triple", "Bonus", "Bomb", "Invisible", "Undestructible", "Cannon", "TopBreak", "Wind",
            "SingleMonster", "DoubleMonster", "TripleMonster", "IceBrick", "FireBrick", "Space", "SpaceScale", "Satallite",
            "SpaceSpawner", "Lightning", "LaserBeam", "ShiftingBrick",
        };

        [Scene("LevelDesigner")]
        static void LevelDesigner()
        {
            Camera(5f);
            Borders();
            GameObject designer = Obj("LevelDesigner");
            Add<LevelDesigner>(designer, d =>
            {
                d.helperSquare = HelperSquarePrefab();
                d.helperSquareParent = Obj("HelperSquares");
                d.obstaclesParent = Obj("Obstacles");
                // Indexed by ObstacleType: SINGLE first, each cell as big as obstacles[0].
                d.obstacles = Enum.GetValues(typeof(ObstacleType)).Cast<ObstacleType>().Select(BrickPrefab).ToArray();
            });
            Game().levelDesigner = designer;
            GameObject canvas = Obj("Canvas");
            Add<Canvas>(canvas);
            foreach (string name in DesignerButtons) Add<Button>(Obj(name, canvas));
            Add<ScreenRecord>(Obj("ScreenRecord"));
        }

        // A cell of the grid: the size of obstacles[0]'s collider before its scale.
        static GameObject HelperSquarePrefab() => Prefab("HelperSquare", p =>
        {
            p.tag = "HelperSquare";
            Add<SpriteRenderer>(p);
            Add<BoxCollider2D>(p, c => c.size = new Vector2(1, 0.5f));
        });
    }
}
