/*
 * Holds the game's level table as a scene singleton: the first LevelParameters to wake becomes
 * Instance and fills levels with 181 Level entries numbered 0 to 180, so levels[n].LevelNo equals
 * n. Each entry carries three time values, a RequiredStars count and bonus and boss flags. Any
 * later copy destroys its own GameObject before building anything, so the table is built once, by
 * the component that holds Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelParameters : MonoBehaviour
{

    /// <summary>
    /// Static, so every script reaches the same table through the class; in the shown code it is
    /// assigned only in Awake.
    /// </summary>
    public static LevelParameters Instance;
    /// <summary>
    /// Public and serialized, but Initialize replaces it in Awake, so entries typed into the
    /// Inspector are discarded at runtime on the component that becomes Instance.
    /// </summary>
    public List<Level> levels;

    // Use this for initialization
    void Awake()
    {
        // The first component to wake claims Instance and builds the list; Initialize is never
        // reached on a duplicate.
        if (Instance == null)
        {
            Instance = this;
            Initialize();
        }
        else
        {
            // Destroys the whole GameObject, not only this component, so any other components on a
            // duplicate object go with it.
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Creates a new list on every call, so calling it again swaps in fresh Level objects and drops
    /// any changes made to the old ones; code holding a reference to the old list keeps seeing that
    /// list.
    /// </summary>
    public void Initialize()
    {
        levels = new List<Level>();
     
        // Arguments are levelNo, hardTime, mediumTime, lowTime, requiredStars, isBonus,
        // isBossLevel, and the constructor copies them unchecked, so swapping isBonus and
        // isBossLevel still compiles. In normal entries the times rise from HardTime to LowTime,
        // as 65, 75, 85 here.
        levels.Add(new Level(0, 65, 75, 85,0, false, false));
        levels.Add(new Level(1, 65, 75, 85,0,  false, false));
        levels.Add(new Level(2, 75, 95, 105,0, false, false));
        levels.Add(new Level(3, 85, 95, 105,0, false, false));
        levels.Add(new Level(4, 95, 105, 115,0, false, false));
        levels.Add(new Level(5, 100, 110, 120,0, false, false));
        levels.Add(new Level(6, 100, 110, 120,0, false, false));
        levels.Add(new Level(7, 95, 115, 135,0, false, false));
        levels.Add(new Level(8, 95, 115, 135,0, false, false));
        levels.Add(new Level(9, 105, 125, 135,0, false, false));
        
        // Bonus entries use the times differently: HardTime is larger than MediumTime and LowTime
        // is 0, as 3, 2, 0 here. Bonus levels sit at 10, 20, 31, 40, 50, 61, 70, 80, 91, 100, 110,
        // 121, 130, 140, 151, 160 and 170.
        levels.Add(new Level(10,3,2,0, 0, true, false)); // Bhonus Level

        // Level 11 is the only entry below 20 with a nonzero RequiredStars (23). From level 20 on,
        // every level whose number is a multiple of ten has one, rising by 23 each step: 43 at 20,
        // 66 at 30, 89 at 40, up to 411 at 180; level 10 and all other entries have 0.
        levels.Add(new Level(11, 85, 100, 125,23, false, false));
        levels.Add(new Level(12, 95, 110 , 135,0, false, false));
        levels.Add(new Level(13, 95, 115, 130,0, false, false));
        levels.Add(new Level(14, 95, 115, 130, 0, false, false));
        // Boss entries come every 15 levels, at 15, 30, 45 and so on up to 180; they use
        // normal-style rising times, with no special pattern in the values.
        levels.Add(new Level(15, 85, 105, 120,0, false, true));
        levels.Add(new Level(16, 85, 105, 125,0, false, false));
        levels.Add(new Level(17, 85, 105, 125, 0, false, false));
        levels.Add(new Level(18, 95, 115, 135,0, false, false));
        levels.Add(new Level(19, 85, 100, 120,0, false, false));

        levels.Add(new Level(20, 5, 3, 0, 43, true, false)); // Bhonus Level


        levels.Add(new Level(21, 80, 100, 120,0, false, false));
        levels.Add(new Level(22, 130, 150, 170,0, false, false));
        levels.Add(new Level(23, 85, 105, 120, 0, false, false));
        levels.Add(new Level(24, 85, 105, 120, 0, false, false));
        levels.Add(new Level(25, 95, 110, 135,0, false, false));
        levels.Add(new Level(26, 105, 120, 145,0, false, false));
        levels.Add(new Level(27, 110, 135, 160,0, false, false));
        levels.Add(new Level(28, 90, 110, 130,0, false, false));
        levels.Add(new Level(29, 90, 110, 130,0, false, false));
        // Where a boss falls on a multiple of ten (30, 60, 90, 120, 150, 180), that entry keeps
        // the boss flag and takes that step's RequiredStars, here 66, and the bonus entry moves to
        // the next number, here 31, with RequiredStars 0.
        levels.Add(new Level(30, 110, 130, 150,66, false, true));

        levels.Add(new Level(31, 7, 5, 0, 0, true, false)); //Bhonus Level

        levels.Add(new Level(32, 85, 100, 125,0, false, false));
        levels.Add(new Level(33, 80, 100, 120,0, false, false));
        levels.Add(new Level(34, 90, 110, 130,0, false, false));
        levels.Add(new Level(35, 100, 120, 140,0, false, false));
        levels.Add(new Level(36, 125, 145, 165,0, false, false));
        levels.Add(new Level(37, 110, 135, 150,0, false, false));
        levels.Add(new Level(38, 90, 110, 130,0, false, false));
        levels.Add(new Level(39, 140, 160, 180,0, false, false));


		levels.Add(new Level(40, 12, 7, 0, 89, true, false)); // Bhonus Level


		levels.Add(new Level(41, 120, 145, 170,0, false, false));
        levels.Add(new Level(42, 100, 120, 140,0, false, false));
        levels.Add(new Level(43, 100, 120, 140,0, false, false));
        levels.Add(new Level(44, 150, 175, 210,0, false, false));
        levels.Add(new Level(45, 140, 160, 190, 0, false, true));
        levels.Add(new Level(46, 110, 135, 160,0, false, false));
        levels.Add(new Level(47, 115, 140, 170, 0, false, false));
        levels.Add(new Level(48, 120, 145, 170, 0, false, false));
        levels.Add(new Level(49, 145, 170, 195, 0, false, false));
        

		levels.Add(new Level(50, 15, 10, 0, 112, true, false)); // bonus


		levels.Add(new Level(51, 85, 100, 115,0, false, false));
        levels.Add(new Level(52, 120, 145, 170,0, false, false));
        levels.Add(new Level(53, 100, 125, 155,0, false, false));
        levels.Add(new Level(54, 130, 155, 180,0, false, false));
        levels.Add(new Level(55, 100, 120, 145,0, false, false));
        levels.Add(new Level(56, 120, 145, 170,0, false, false));
        levels.Add(new Level(57, 145, 170, 195,0, false, false));  
        levels.Add(new Level(58, 140, 165, 185,0, false, false)); 
        levels.Add(new Level(59, 120,145, 170,0, false, false));
        // At 60 the boss again carries the RequiredStars value, 135, and the bonus that would have
        // been at 60 follows at 61.
        levels.Add(new Level(60, 170, 190, 220, 135, false, true));

        levels.Add(new Level(61, 20, 15, 0, 0, true, false)); // Bhonus Level


        levels.Add(new Level(62, 95, 120, 140,0, false, false));
        levels.Add(new Level(63, 100, 120, 140,0, false, false));
        levels.Add(new Level(64, 110, 135, 160,0, false, false));
        levels.Add(new Level(65, 105, 125, 155,0, false, false));
        levels.Add(new Level(66, 140, 160, 180,0, false, false));
        levels.Add(new Level(67, 100, 120, 145,0, false, false));
        levels.Add(new Level(68, 140, 165, 185,0, false, false));
        levels.Add(new Level(69, 110, 140, 170,0, false, false));
        

		levels.Add(new Level(70, 22, 17, 0, 158, true, false)); //Bhonus Level


		levels.Add(new Level(71, 110, 140, 180,0, false, false));
        levels.Add(new Level(72, 120, 145, 170,0, false, false));
        levels.Add(new Level(73, 170, 200, 230,0, false, false));
        levels.Add(new Level(74, 105, 120, 145,0, false, false));
        levels.Add(new Level(75, 170, 195, 220, 0, false, true));
        levels.Add(new Level(76, 90, 110, 130,0, false, false)); 
        levels.Add(new Level(77, 120, 155, 180,0, false, false));
        levels.Add(new Level(78, 140, 165, 185,0, false, false));
        levels.Add(new Level(79, 130, 155, 170,0, false, false));
        // The bonus entry follows straight after 79 with no blank line; its number, 80, fits the
        // multiple-of-ten pattern, and its RequiredStars is 181.
        levels.Add(new Level(80, 25, 17, 0, 181, true, false)); // Bhonus Level
        levels.Add(new Level(81, 110, 130, 150,0, false, false));
        levels.Add(new Level(82, 150, 180, 210,0, false, false));
        levels.Add(new Level(83, 150, 180, 210,0, false, false));
        levels.Add(new Level(84, 120, 150, 180,0, false, false));
        levels.Add(new Level(85, 110, 150, 180,0, false, false));
        levels.Add(new Level(86, 100, 125, 150,0, false, false));
        levels.Add(new Level(87, 125, 150, 175,0, false, false));
        levels.Add(new Level(88, 200, 250, 300,0, false, false));
        levels.Add(new Level(89, 225, 275, 325,0, false, false));
        levels.Add(new Level(90, 150, 175, 200, 204, false, true));

        levels.Add(new Level(91, 27, 20, 0, 0, true, false)); // Bhonus Level


        levels.Add(new Level(92, 100, 120, 140,0, false, false));
        levels.Add(new Level(93, 115, 135, 140,0, false, false));
        levels.Add(new Level(94, 100, 125, 150,0, false, false));
        levels.Add(new Level(95, 110, 130, 155,0, false, false));  
        levels.Add(new Level(96, 100, 120, 140,0, false, false));
        levels.Add(new Level(97, 100, 125, 140,0, false, false));
        levels.Add(new Level(98, 120, 145, 165,0, false, false));
        levels.Add(new Level(99, 110, 130, 150,0, false, false));
        // Bonus entries from here on use 30, 20 or 32, 25, except 121 with 27, 20 and 151 with 35,
        // 30.
        levels.Add(new Level(100, 30, 20, 0,227, true, false)); // bhonus
        levels.Add(new Level(101, 105, 120, 145,0, false, false));

        levels.Add(new Level(102, 105, 120, 140,0, false, false));
        levels.Add(new Level(103, 105, 130, 155,0, false, false));
        levels.Add(new Level(104, 105, 135, 150,0, false, false));
        // isBossLevel: true is a named argument for the same seventh parameter, so it behaves
        // exactly like passing true by position.
        levels.Add(new Level(105, 150, 175, 200,0, false, isBossLevel: true));
        levels.Add(new Level(106, 110, 130, 155,0, false, false));
        levels.Add(new Level(107, 105, 130, 155,0, false, false));
        levels.Add(new Level(108, 100, 125, 150,0, false, false));
        levels.Add(new Level(109, 100, 125, 140,0, false, false));
        levels.Add(new Level(110, 32, 25, 0,250, true, false)); // Bhonus

		levels.Add(new Level(111, 90, 115, 135, 0, false, false));
        levels.Add(new Level(112, 100, 120, 140,0, false, false));
        levels.Add(new Level(113, 95, 115, 135,0, false, false));  
        levels.Add(new Level(114, 95, 115, 130,0, false, false));  
        levels.Add(new Level(115, 135, 170, 200, 0, false, false));
        levels.Add(new Level(116, 90, 115, 135,0, false, false));
        levels.Add(new Level(117, 100, 125, 150,0, false, false)); 
        levels.Add(new Level(118, 100, 135, 175, 0, false, false));
        levels.Add(new Level(119, 90, 120, 150,0, false, false));
        levels.Add(new Level(120, 150, 175, 200, 273, false, isBossLevel: true));
        
        
        levels.Add(new Level(121, 27, 20, 0, 0, true, false)); // Bhonus Level

        // Levels 122 to 131 repeat the times and flags of 92 to 101, and 132 to 139 repeat 102 to
        // 109; only the bonus entry's RequiredStars differs (296 at 130 against 227 at 100).
        levels.Add(new Level(122, 100, 120, 140,0, false, false));
        levels.Add(new Level(123, 115, 135, 140,0, false, false));
        levels.Add(new Level(124, 100, 125, 150,0, false, false));
        levels.Add(new Level(125, 110, 130, 155,0, false, false));  
        levels.Add(new Level(126, 100, 120, 140,0, false, false));
        levels.Add(new Level(127, 100, 125, 140,0, false, false));
        levels.Add(new Level(128, 120, 145, 165,0, false, false));
        levels.Add(new Level(129, 110, 130, 150,0, false, false));
        levels.Add(new Level(130, 30, 20, 0,296, true, false)); // Bhonus level
        levels.Add(new Level(131, 105, 120, 145,0, false, false));

        levels.Add(new Level(132, 105, 120, 140,0, false, false));
        levels.Add(new Level(133, 105, 130, 155,0, false, false));
        levels.Add(new Level(134, 105, 135, 150,0, false, false));
        levels.Add(new Level(135, 150, 175, 200,0, false, isBossLevel: true));
        levels.Add(new Level(136, 110, 130, 155,0, false, false));
        levels.Add(new Level(137, 105, 130, 155,0, false, false));
        levels.Add(new Level(138, 100, 125, 150,0, false, false));
        levels.Add(new Level(139, 100, 125, 140,0, false, false));

        levels.Add(new Level(140, 32, 25, 0,319, true, false)); // Bhonus
        levels.Add(new Level(141, 120, 155, 185,0, false, false));

        levels.Add(new Level(142, 100, 120, 140,0, false, false));
        levels.Add(new Level(143, 135, 165, 195,0, false, false));
        levels.Add(new Level(144, 135, 165, 190,0, false, false));
        levels.Add(new Level(145, 135, 170, 200,0, false, false));
        levels.Add(new Level(146, 90, 115, 135,0, false, false));
        levels.Add(new Level(147, 100, 125, 150,0, false, false));
        levels.Add(new Level(148, 100, 135, 175,0, false, false));
        levels.Add(new Level(149, 120, 150, 180,0, false, false));
        levels.Add(new Level(150, 150, 175, 200, 342,false, isBossLevel: true));
        
        levels.Add(new Level(151, 35, 30, 0, 0, true, false)); // Bhonus Level

        // The same block repeats again: 152 to 169 match 92 to 109 in times and flags, and 171 to
        // 180 match 141 to 150, with RequiredStars still rising by 23 at each multiple of ten.
        levels.Add(new Level(152, 100, 120, 140,0, false, false));
        levels.Add(new Level(153, 115, 135, 140,0, false, false));
        levels.Add(new Level(154, 100, 125, 150,0, false, false));
        levels.Add(new Level(155, 110, 130, 155,0, false, false));  
        levels.Add(new Level(156, 100, 120, 140,0, false, false));
        levels.Add(new Level(157, 100, 125, 140,0, false, false));
        levels.Add(new Level(158, 120, 145, 165,0, false, false));
        levels.Add(new Level(159, 110, 130, 150,0, false, false));
        
        levels.Add(new Level(160, 30, 20, 0,365, true, false)); // bhonus
        levels.Add(new Level(161, 105, 120, 145,0, false, false));

        levels.Add(new Level(162, 105, 120, 140,0, false, false));
        levels.Add(new Level(163, 105, 130, 155,0, false, false));
        levels.Add(new Level(164, 105, 135, 150,0, false, false));
        levels.Add(new Level(165, 150, 175, 200,0, false, isBossLevel: true));
        levels.Add(new Level(166, 110, 130, 155,0, false, false));
        levels.Add(new Level(167, 105, 130, 155,0, false, false));
        levels.Add(new Level(168, 100, 125, 150,0, false, false));
        levels.Add(new Level(169, 100, 125, 140,0, false, false));
        levels.Add(new Level(170, 32, 25, 0,388, true, false)); // Bhonus

        levels.Add(new Level(171, 120, 155, 185,0, false, false));
        levels.Add(new Level(172, 100, 120, 140,0, false, false));
        levels.Add(new Level(173, 135, 165, 195,0, false, false));
        levels.Add(new Level(174, 135, 165, 190,0, false, false));
        levels.Add(new Level(175, 135, 170, 200,0, false, false));
        levels.Add(new Level(176, 90, 115, 135,0, false, false));
        levels.Add(new Level(177, 100, 125, 150,0, false, false));
        levels.Add(new Level(178, 100, 135, 175,0,false, false));
        levels.Add(new Level(179, 120, 150, 180,0, false, false));
        levels.Add(new Level(180, 150, 175, 200, 411, false, isBossLevel: true));
       
    }

    /// <summary>
    /// Serializable, so Unity shows the list entries in the Inspector; the fields are plain public
    /// values with no validation, so a maintainer editing a row must keep the argument order in the
    /// constructor.
    /// </summary>
    [System.Serializable]
    public class Level
    {
        public int LevelNo;
        public int HardTime, MediumTime, LowTime;
        public int RequiredStars;
        

        public bool IsBonusLevel, IsBossLevel;

        public Level(int levelNo,  int hardTime, int mediumTime, int lowTime, int requiredStars, bool isBonus, bool isBossLevel)
        {
            LevelNo = levelNo;
            HardTime = hardTime;
            MediumTime = mediumTime;
            LowTime = lowTime;
            RequiredStars = requiredStars;
            IsBonusLevel = isBonus;
            IsBossLevel = isBossLevel;
        }
    }

}
