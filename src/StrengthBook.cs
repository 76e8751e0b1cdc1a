/*
 * Its effect raises Noah's strength by one and logs the practice.
 */
using UnityEngine;

public class StrengthBook : Items
{
    public override void Effect()
    {
        WriteToFile.writeTF.noah.strength++;
        WriteToFile.writeTF.logTxt.text += "\n你照着武术书练了一套拳，武力值+1";
    }
}
