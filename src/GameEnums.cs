// The game-wide enums that several scripts share. Enums with one main user sit in that user's file
// (GiftType and InGamePanels in InGameUIManager, LoginType and the PlayerPrefs keys in GameConstants,
// Items in StanCustomInAppManager).

public enum GameState
{
    START,
    IDLE,
    PLAYING,
    FREEZE,
    TURN,
    LEVELFINISHED
}

public enum BonusTypes
{
    FIREBALL,
    FIREAMMO,
    SLOWDOWN,
    TINYBAR,
    LIFE,
    TRIPLEBALL,
    RANDOMBOMB,
    MAXIBAR,
    SHIELD,
    HELPERCANNON,
    WALL
}

public enum ObstacleType
{
    SINGLE,
    DOUBLE,
    TRIPLE,
    INVISIBLE,
    BOMB,
    BONUS,
    UNDESTRUCTIBLE,
    TOPBREAKABLE,
    WINDBRICK,
    ICEBRICK,
    FIREBRICK,
    SPACEBRICK,
    SATELLITEBRICK,
    SPACESPAWNERBRICK,
    SPACESCALINGBRICK,
    LIGHNINGBRICK,
    LASERBEAMBRICK,
    SHIFTCURRENT,
    SHIFTUNDESTRUCTABLE,
    SINGLEMONSTER,
    DOUBLEMONSTER,
    TRIPLEMONSTER,
    CANNON
}

public enum CollisionPoint
{
    FROMTOP,
    FROMBOTTOM,
    FROMLEFT,
    FROMRIGHT
}

public enum GravityType
{
    NONE,
    LEFT,
    RIGHT,
    UP,
    DOWN
}

public enum BossType
{
    ACT1,
    ACT2,
    ACT3,
    ACT4,
    ACT5,
    ACT6
}

// The names are the Animator's state names: OpponentManager plays them by ToString.
public enum CharacterAnimStates
{
    Idle,
    Walk,
    Attack,
    Impact,
    Death
}

public enum LevelSelectorUIPanels
{
    NONE,
    GIFTCIRCLE,
    RATEUS,
    PARKOURLEVEL,
    PURCHASELIFE,
    PURCHASEGEM,
    MARKET,
    DOUBLEYOURGIFT,
    CONFIRMLEVELENTRANCE,
    NOTENOUGHSTARS
}

public enum SoundTypes
{
    STARGAINED,
    GAMEOVER,
    TURNOVER,
    GAMEWONLOW,
    GAMEWONHIGH,
    BUTTONCLICK,
    ARMADILLONEXTLEVEL,
    GIFTGAINED,
    ARPEFFECT,
    POWERUPEFFECT
}

public enum InGameSoundTypes
{
    BALLCOLLIDEWITHSTICK,
    BALLCOLLIDEWITHWALLS,
    INGAMEBONUS,
    BOMBEXPLOSIONSOUND,
    EXCELLENTCURVE,
    MEGACURVE,
    BRICK,
    OPPONENTHIT
}

public enum BonusAndMiscSoundTypes
{
    SLOWDOWN,
    FIREBALL,
    FIREAMMO,
    CANNONFIRE,
    BRICKSPAWNER,
    JUMPERTRIANGLE,
    SHIELD,
    HELPERCANNON,
    WALL,
    PORTALIN,
    PORTALOUT
}

public enum BgSoundTypes
{
    MENUBGMUSIC,
    INGAMEBGMUSIC
}
