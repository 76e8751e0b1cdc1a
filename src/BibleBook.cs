/*
 * Its effect raises Noah's mood by one and logs the reading.
 */
using UnityEngine;

public class BibleBook : Items
{
    public override void Effect()
    {
        WriteToFile.writeTF.noah.mood++;
        WriteToFile.writeTF.logTxt.text += "\n你读了一段圣经，内心平静了些，心情+1";
    }
}
