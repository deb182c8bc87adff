/*
 * Holds fixed intro and interface strings; GetText indexes textsAJ, where only index 0 exists, so
 * any other index throws.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class GameTexts
{
    public static string[] introTextsAJ = {
        "Once upon a time..."/*0*/,

        "...there was a world..."/*1*/,

        "...and a portal to it from other dimensions..."/*2*/,
        
        "...and mosters flooded the world..."/*3*/
    };

    public static string[] textsAJ = {
        "Finished" // 0
};

    public static string GetText(int _textIndex)
    {
        return textsAJ[_textIndex];
    }
}
