/*
 * Its effect raises Noah's mood by one and logs the carving.
 */
using UnityEngine;

public class Graver : Items
{
    public override void Effect()
    {
        WriteToFile.writeTF.noah.mood++;
        WriteToFile.writeTF.logTxt.text += "\n你在墓志铭上又刻下了一句话，心情+1";
    }
}
