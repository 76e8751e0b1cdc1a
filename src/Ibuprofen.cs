/*
 * Its effect raises Noah's hp by two and logs the pill.
 */
using UnityEngine;

public class Ibuprofen : Items
{
    public override void Effect()
    {
        WriteToFile.writeTF.noah.hp += 2;
        WriteToFile.writeTF.logTxt.text += "\n你吃了一片布洛芬，身体舒服了些，生命值+2";
    }
}
