/*
 * Its effect raises Noah's hp by one and logs the drink.
 */
using UnityEngine;

public class Mug : Items
{
    public override void Effect()
    {
        WriteToFile.writeTF.noah.hp++;
        WriteToFile.writeTF.logTxt.text += "\n你用水杯接了雨水喝，生命值+1";
    }
}
