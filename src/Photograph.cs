/*
 * Its effect raises Noah's mood by two and logs the memory.
 */
using UnityEngine;

public class Photograph : Items
{
    public override void Effect()
    {
        WriteToFile.writeTF.noah.mood += 2;
        WriteToFile.writeTF.logTxt.text += "\n你看着家人的照片，想起了回家的路，心情+2";
    }
}
