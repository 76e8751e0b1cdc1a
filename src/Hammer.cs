/*
 * Its effect raises Noah's boat progress by one and logs it.
 */
using UnityEngine;

public class Hammer : Items
{
    public override void Effect()
    {
        WriteToFile.writeTF.noah.progress++;
        WriteToFile.writeTF.logTxt.text += "\n你用榔头敲敲打打，造船进度+1";
    }
}
