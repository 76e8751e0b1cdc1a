/*
 * Its effect raises Noah's strength by one and logs the whittling.
 */
using UnityEngine;

public class Knife : Items
{
    public override void Effect()
    {
        WriteToFile.writeTF.noah.strength++;
        WriteToFile.writeTF.logTxt.text += "\n你用刀削木练手，武力值+1";
    }
}
