/*
 * Declares ad kinds and message kinds as plain enums, each with a NONE member.
 */
using UnityEngine;

public enum ADTYPE
{
    NONE,
    BANNER,
    SPLASH,
    INTER,
    VIDEO,
    REWARD,
    FULLSCREEN
}

public enum MessageType
{
    HIDELOGO,
    GAMEHALL,
    GAMEMENU,
    GAME,
    GAMEOVER,
    GOLD,
    LOCK,
    RELIFE,
    NEXT,
    EASY,
    SETUI,
    RANKUI,
    NONE,
    NOAD
}
